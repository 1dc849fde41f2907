/*
 * Stores, per user, how tool strips are drawn: a flag for own colours, the font and font colour, a
 * three-step background gradient, and the highlight and border colours of buttons. Each property
 * reads and writes the settings store under its own name through the single synchronized Default
 * instance. When no user value exists, the settings system converts the default strings in the
 * attributes to Color or Font. Changes are only held in memory until the settings are saved
 * through the base class.
 */
using System.Configuration;
using System.Drawing;

namespace BrataRex.Common
{
    public sealed class ToolStripSettings : ApplicationSettingsBase
    {
        private static ToolStripSettings defaultInstance = (ToolStripSettings)Synchronized(new ToolStripSettings());

        public static ToolStripSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Defaults to True. The flag is only stored here; nothing in this class applies the
        /// colours or chooses between them.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool OwnColor
        {
            get { return (bool)this["OwnColor"]; }
            set { this["OwnColor"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Black")]
        public Color FontColor
        {
            // The cast to Color assumes the store holds a Color under this name; a value of any
            // other type throws InvalidCastException here.
            get { return (Color)this["FontColor"]; }
            set { this["FontColor"] = value; }
        }

        /// <summary>
        /// The default string gives a family and a point size and is converted to a Font when it is
        /// first read.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Microsoft Sans Serif, 8.25pt")]
        public Font Font
        {
            get { return (Font)this["Font"]; }
            set { this["Font"] = value; }
        }

        /// <summary>
        /// Together with GradientMiddle and GradientEnd, the default gradient runs from White
        /// through Gainsboro to Silver.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("White")]
        public Color GradientBegin
        {
            get { return (Color)this["GradientBegin"]; }
            set { this["GradientBegin"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Gainsboro")]
        public Color GradientMiddle
        {
            get { return (Color)this["GradientMiddle"]; }
            set { this["GradientMiddle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Silver")]
        public Color GradientEnd
        {
            get { return (Color)this["GradientEnd"]; }
            set { this["GradientEnd"] = value; }
        }

        /// <summary>
        /// By default, buttons are highlighted Orange when pressed, Gold when checked and
        /// LightSkyBlue when selected, with a SteelBlue border when selected.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Orange")]
        public Color ButtonPressedHighlight
        {
            get { return (Color)this["ButtonPressedHighlight"]; }
            set { this["ButtonPressedHighlight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Gold")]
        public Color ButtonCheckedHighlight
        {
            get { return (Color)this["ButtonCheckedHighlight"]; }
            set { this["ButtonCheckedHighlight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("LightSkyBlue")]
        public Color ButtonSelectedHighlight
        {
            get { return (Color)this["ButtonSelectedHighlight"]; }
            set { this["ButtonSelectedHighlight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("SteelBlue")]
        public Color ButtonSelectedBorder
        {
            get { return (Color)this["ButtonSelectedBorder"]; }
            set { this["ButtonSelectedBorder"] = value; }
        }
    }
}

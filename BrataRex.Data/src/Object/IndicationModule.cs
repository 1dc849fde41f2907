using System;
using System.Drawing;

using BrataRex.Data;
using BrataRex.Data.Enumerators;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// This class represents the Indication object.
    /// </summary>
    public class IndicationModule
    {
        /// <summary>
        /// Starts as off, so a new module shows the off text and off colour until a value is set.
        /// </summary>
        private bool currentValue = false;
        private Font font;
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Returns the on or off text for the current value, optionally wrapped in parentheses, for
        /// example "(Till)" when on. Every combination of the two flags is covered, so the empty
        /// default is only returned when the text itself is empty.
        /// </summary>
        public string GetStatusText(bool withParenthesis)
        {
            string strStatus = "";
            if (currentValue && withParenthesis == true)
                strStatus = "(" + this.onText + ")";
            else if (currentValue && withParenthesis == false)
                strStatus = this.onText;
            else if (!currentValue && withParenthesis == true)
                strStatus = "(" + this.offText + ")";
            else if (!currentValue && !withParenthesis)
                strStatus = this.offText;
            return strStatus;
        }

        /// <summary>
        /// With invert false, on gives onColor and off gives offColor. With invert true, an off
        /// value gives onColor and an on value gives offColor, so the two colours swap.
        /// </summary>
        public Color CurrentColor(bool invert)
        {
            if (this.currentValue && (!invert))
                return this.onColor;
            else if ((!currentValue))
            {
                if (invert == false)
                    return this.offColor;
                else
                    return this.onColor;
            }
            else
                return this.offColor;
        }

        #region Properties
        /// <summary>
        /// This property contains/sets the current value.
        /// </summary>
        public bool CurrentValue
        {
            get { return this.currentValue; }
            set { this.currentValue = value; }
        }

        private string onText = "";
        /// <summary>
        /// This property contains/sets the text for value = on
        /// </summary>
        public string OnText
        {
            get { return this.onText; }
            set { this.onText = value; }
        }

        private string offText = "";
        /// <summary>
        /// This property contains/sets the text for value = off
        /// </summary>
        public string OffText
        {
            get { return this.offText; }
            set { this.offText = value; }
        }

        /// <summary>
        /// These field defaults apply only until the constructor runs, which then replaces them
        /// with the colour scheme values.
        /// </summary>
        private Color onColor = Color.LightGreen;
        /// <summary>
        /// This property contains/sets the color for value = on
        /// </summary>
        public Color OnColor
        {
            get { return this.onColor; }
            set { this.onColor = value; }
        }

        private Color offColor = Color.DarkGreen;
        /// <summary>
        /// This property contains/sets the color for value = off
        /// </summary>
        public Color OffColor
        {
            get { return this.offColor; }
            set { this.offColor = value; }
        }

        private string alarmClass = "";
        /// <summary>
        /// This property contains/sets the alram class.
        /// </summary>
        public string AlarmClass
        {
            get { return this.alarmClass; }
            set { this.alarmClass = value; }
        }

        /// <summary>
        /// This property contains/sets the address of the module.
        /// </summary>
        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }
        private string address = "";
        #endregion

        /// <summary>
        /// Colours and font come from the shared settings schemes, so every new module follows the
        /// active scheme. The Settings objects must already be available when a module is
        /// constructed.
        /// </summary>
        public IndicationModule()
        {
            offColor = BrataRex.Settings.ColorScheme.Object.Indication.OffColor;
            onColor = BrataRex.Settings.ColorScheme.Object.Indication.OnColor;
            Font = BrataRex.Settings.FontScheme.Object.Indication;
        }
    }
}

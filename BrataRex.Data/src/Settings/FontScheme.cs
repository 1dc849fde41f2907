/*
 * Gives every object type a display font as a public static, replaceable field, all starting as
 * the system's default font.
 */
using System.Drawing;

namespace BrataRex.Settings
{
    /// <summary>
    /// The fonts the object types are shown in.
    /// </summary>
    public class FontScheme
    {
        public class Object
        {
            /// <summary>
            /// Assigned once when the type is initialised; assigning a new Font to one field leaves
            /// the other types' fields as they were.
            /// </summary>
            public static Font Alarm = SystemFonts.DefaultFont;
            public static Font AnalogIn = SystemFonts.DefaultFont;
            public static Font AnalogOut = SystemFonts.DefaultFont;
            public static Font Condition = SystemFonts.DefaultFont;
            public static Font Curve = SystemFonts.DefaultFont;
            public static Font Group = SystemFonts.DefaultFont;
            public static Font Indication = SystemFonts.DefaultFont;
            public static Font Manoeuvre = SystemFonts.DefaultFont;
            public static Font Pulse = SystemFonts.DefaultFont;
            public static Font Regulator = SystemFonts.DefaultFont;
            public static Font TimeSchedule = SystemFonts.DefaultFont;
            public static Font User = SystemFonts.DefaultFont;
        }
    }
}

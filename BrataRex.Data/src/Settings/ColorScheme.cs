/*
 * Holds the default display colour of each object type in public static, settable fields of the
 * nested Object class. The colours come in three groupings: a normal colour alone; normal plus
 * alarm and acknowledge colours; or an off and an on colour. Any code can replace a field or
 * change a colour through its property. Every later reader sees that change, since the instances
 * are shared.
 */
using System.Drawing;

namespace BrataRex.Settings
{
    /// <summary>
    /// The colours the object types are shown in.
    /// </summary>
    public class ColorScheme
    {
        /// <summary>
        /// Inside ColorScheme the name Object means this nested class; System.Object is still
        /// reachable through the object keyword.
        /// </summary>
        public class Object
        {
            public class ColorListNormal
            {
                private Color normalColor;

                public ColorListNormal(Color normalColor)
                {
                    this.normalColor = normalColor;
                }

                public Color NormalColor { get { return normalColor; } set { normalColor = value; } }
            }

            /// <summary>
            /// Extends the single normal colour, so an alarm entry can also be used wherever a
            /// ColorListNormal is expected.
            /// </summary>
            public class ColorListAlarm : ColorListNormal
            {
                private Color alarmColor;
                private Color acknowledgeColor;

                public ColorListAlarm(Color normalColor, Color alarmColor, Color acknowledgeColor)
                    : base(normalColor)
                {
                    this.alarmColor = alarmColor;
                    this.acknowledgeColor = acknowledgeColor;
                }

                public Color AlarmColor { get { return alarmColor; } set { alarmColor = value; } }
                public Color AcknowledgeColor { get { return acknowledgeColor; } set { acknowledgeColor = value; } }
            }

            public class ColorListOffOn
            {
                private Color offColor;
                private Color onColor;

                public ColorListOffOn(Color offColor, Color onColor)
                {
                    this.offColor = offColor;
                    this.onColor = onColor;
                }

                public Color OffColor { get { return offColor; } set { offColor = value; } }
                public Color OnColor { get { return onColor; } set { onColor = value; } }
            }

            public static ColorListAlarm Alarm = new ColorListAlarm(Color.Green, Color.Red, Color.Yellow);
            /// <summary>
            /// Each field gets its own instance, so changing AnalogIn's colour leaves AnalogOut and
            /// the others black.
            /// </summary>
            public static ColorListNormal AnalogIn = new ColorListNormal(Color.Black);
            public static ColorListNormal AnalogOut = new ColorListNormal(Color.Black);
            public static ColorListNormal Condition = new ColorListNormal(Color.Black);
            public static ColorListNormal Curve = new ColorListNormal(Color.Black);
            public static ColorListNormal Group = new ColorListNormal(Color.Black);
            public static ColorListNormal Pulse = new ColorListNormal(Color.Black);
            public static ColorListNormal Regulator = new ColorListNormal(Color.Black);
            public static ColorListNormal TimeSchedule = new ColorListNormal(Color.Black);
            public static ColorListOffOn Manoeuvre = new ColorListOffOn(Color.Gray, Color.Green);
            public static ColorListOffOn Indication = new ColorListOffOn(Color.Gray, Color.Green);
            public static ColorListOffOn User = new ColorListOffOn(Color.Gray, Color.Green);
            /// <summary>
            /// A plain Color rather than a colour list, shared by all object types.
            /// </summary>
            public static Color ForcedColor = Color.Orange;
        }
    }
}

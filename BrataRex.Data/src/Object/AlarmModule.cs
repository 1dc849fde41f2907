/*
 * Holds the alarm state and display settings of one object. These are the active and acknowledge
 * flags, the normal, alarm and acknowledge texts, an alarm class, three colours and a font. The
 * constructor replaces the colour defaults and the font with values from the global colour and
 * font schemes. CurrentAlarmStatusText picks the alarm or normal text from the active flag. The
 * alarm class can be read raw or converted to a letter with a localized prefix.
 */
using System;
using System.Drawing;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    public class AlarmModule
    {
        /// <summary>
        /// Function to get the current alarmstatus as a text string
        /// </summary>
        /// <returns>
        /// returns the current alarmtext as a string
        /// </returns>
        public string CurrentAlarmStatusText()
        {
            // When active, this returns alarmText even if it is still the default empty string.
            if (alarmActivate)
            {
                return alarmText;
            }
            return normalText;
        }

        /// <summary>
        /// Starts false, so a new module reports the normal text.
        /// </summary>
        private bool alarmActivate;

        private string normalText = LM.Text("Normal");
        /// <summary>
        /// Starts true, unlike alarmActivate.
        /// </summary>
        private bool acknowledgeActivate = true;
        private string alarmText = "";
        private string alarmClass = "";
        

        private Font font;

        public Font Font
        {
            get { return font; }
            set { font = value; }
        }
        /// <summary>
        /// The constructor overwrites this colour default and the other two.
        /// </summary>
        private Color normalColor = Color.White;

        public Color NormalColor
        {
            get { return normalColor; }
            set { normalColor = value; }
        }
        private Color alarmColor = Color.Red;

        public Color AlarmColor
        {
            get { return alarmColor; }
            set { alarmColor = value; }
        }
        private Color acknowledgeColor = Color.Gray;

        public Color AcknowledgeColor
        {
            get { return acknowledgeColor; }
            set { acknowledgeColor = value; }
        }

        public bool AcknowledgeActivate
        {
            get { return acknowledgeActivate; }
            set { acknowledgeActivate = value; }
        }
        public bool AlarmActivate
        {
            get { return alarmActivate; }
            set { alarmActivate = value; }
        }
        private string acknowledgeText = LM.Text("Kvitt");

        public string AlarmText
        {
            get { return alarmText; }
            set { alarmText = value; }
        }

        public string AlarmClass
        {
            get { return alarmClass; }
            set { alarmClass = value; }
        }

        public string AlarmClassLongNumber
        {
            get
            {
                // Prefixes the raw class value, so 3 gives the localized class word followed by
                // ":3".
                return LM.Text("Klass") + ":" + string.Format("{0}", alarmClass);
            }
        }

        public string AlarmClassAsShortLetter
        {
            get
            {
                try
                {
                    // The letters A through F pass through unchanged.
                    if(alarmClass == "A" || alarmClass == "B" || alarmClass == "C" || alarmClass == "D" || alarmClass == "E" || alarmClass == "F")
                    {
                        return alarmClass;
                    }
                    // A numeric class becomes a letter offset from 64. For example, 1 gives 65,
                    // which is 'A', and 3 gives 'C'. A null class converts to 0 and returns "0".
                    int alarmClassInt = Convert.ToInt32(alarmClass) + 64;
                    if (alarmClassInt == 64)
                    {
                        return "0";
                    }
                    else
                    {
                        return ((char)alarmClassInt).ToString();
                    }
                }
                catch (Exception)
                {
                    // Text that is not a number, such as "G" or an empty string, makes
                    // Convert.ToInt32 throw, so the raw value is returned.
                    return alarmClass;
                }
            }
        }
        public string AlarmClassAsLongLetter
        {
            get
            {
                // Same prefix as AlarmClassLongNumber, but uses the letter form, so 2 gives the
                // class word followed by ":B".
                return LM.Text("Klass") + ":" + string.Format("{0}", AlarmClassAsShortLetter);
            }
        }


        public string NormalText
        {
            get { return normalText; }
            set { normalText = value; }
        }

        public string AcknowledgeText
        {
            get { return acknowledgeText; }
            set { acknowledgeText = value; }
        }

        public AlarmModule()
        {
            // Overrides the field defaults with the current colour scheme.
            acknowledgeColor = BrataRex.Settings.ColorScheme.Object.Alarm.AcknowledgeColor;
            alarmColor = BrataRex.Settings.ColorScheme.Object.Alarm.AlarmColor;
            normalColor = BrataRex.Settings.ColorScheme.Object.Alarm.NormalColor;
            Font = BrataRex.Settings.FontScheme.Object.Alarm;
        }
    }
}

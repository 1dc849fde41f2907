/*
 * Holds the state of one alarm limit: active and acknowledge flags, alarm text and class, limit
 * text, type, restore value, blocking flag, three colors and a font. CurrentColor turns the two
 * flags and a blink phase supplied by the caller into the color to draw. CompareTo orders alarms
 * with AcknowledgeActivate false first, then AlarmActivate true, then ascending numeric class. The
 * constructor replaces the literal default colors with those from the color scheme in settings and
 * sets the font from the font scheme.
 */
using System;

using System.Drawing;
using BrataRex.Common;
using BrataRex.Settings;


namespace BrataRex.Data.Object
{
    ///////////////////////////////////////////////////
    /// AlarmLimitModule


    public class AlarmLimitModule : IComparable
    {
        // message data fields
        private bool        acknowledgeActivate   = true;
        /// <summary>
        /// AcknowledgeActivate starts true and AlarmActivate false, so a new instance draws in its
        /// normal color and sorts behind any instance whose AcknowledgeActivate is false.
        /// </summary>
        private bool        alarmActivate         = false;
        /// <summary>
        /// Only stored and exposed; neither CurrentColor nor CompareTo reads it.
        /// </summary>
        private bool        alarmBlocking         = false;

        private String      alarmText             = "";
        /// <summary>
        /// May hold a number or one of the letters A to F. CompareTo needs a number, while the
        /// letter properties accept both.
        /// </summary>
        private String      alarmClass            = "";

        private Color       normalColor           = Color.White;
        private Color       alarmColor            = Color.Red;
        private Color       acknowledgeColor      = Color.Gray;
        private Font font;

        public String         Limit                 
        {
          get { return limit; }
          set { limit = value;}
        }

        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// position is unboxed to bool as the blink phase, so it must be a boxed bool. With
        /// AlarmActivate true, AcknowledgeActivate false alternates alarm and normal color (steady
        /// alarm when blinking is off in settings), and AcknowledgeActivate true gives steady
        /// alarm. With AlarmActivate false, AcknowledgeActivate false alternates normal and
        /// acknowledge color (steady acknowledge when blinking is off), and AcknowledgeActivate
        /// true gives normal.
        /// </summary>
        public Color CurrentColor(object position)
        {
          if ( alarmActivate == true )
                {
                     if ( acknowledgeActivate == false )
                     {
                          if ( ( bool ) position || ( CommonSettingsProperties.Default.ActivateAlarmBlink == false ) )
                               return alarmColor;
                          else
                               return normalColor;
                     }
                     else
                          return alarmColor;
                }

                 else
                 {
                     if ( acknowledgeActivate == false )
                     {
                          if ( ( bool ) position && ( CommonSettingsProperties.Default.ActivateAlarmBlink == true ) )
                               return normalColor;
                          else
                               return acknowledgeColor;
                     }
                     else
                          return normalColor;
                }
        }

        public Color NormalColor
        {
          get { return normalColor; }
          set { normalColor = value;}
        }

        public Color AlarmColor
        {
          get { return alarmColor; }
          set { alarmColor = value;}
        }

        public Color AcknowledgeColor
        {
          get { return acknowledgeColor; }
          set { acknowledgeColor = value;}
        }

        public Boolean AcknowledgeActivate
        {
          get { return acknowledgeActivate; }
          set { acknowledgeActivate = value;}
        }

        public Boolean AlarmActivate
        {
          get { return alarmActivate; }
          set { alarmActivate = value;}
        }

        public String AlarmText
        {
          get { return alarmText; }
          set { alarmText = value;}
        }

        public String AlarmClass
        {
          get { return alarmClass; }
          set { alarmClass = value;}
        }

        /// <summary>
        /// Gives the translated "Klass" label, a colon and the raw class; for class "2" the text
        /// ends in ":2".
        /// </summary>
        public String AlarmClassLongNumber
        {
            get { return BrataRex.Common.LanguageResourceManager.LM.Text("Klass") + ":" + alarmClass; }
        }

        /// <summary>
        /// Letters A to F pass through. A number n becomes the character with code n + 64, so "1"
        /// gives "A" and "3" gives "C", while "0" gives "0". Text that is neither, including an
        /// empty string, fails conversion and comes back unchanged.
        /// </summary>
        public String AlarmClassAsShortLetter
        {
            get
            {
                try
                {
                    if (alarmClass == "A" || alarmClass == "B" || alarmClass == "C" || alarmClass == "D" ||
                       alarmClass == "E" || alarmClass == "F")
                        return alarmClass;
                    int intAlarmClass = System.Convert.ToInt32(alarmClass) + 64;
                    if (intAlarmClass == 64)
                        return "0";
                    return ((char)intAlarmClass).ToString();
                }
                catch (Exception)
                {
                    return alarmClass;
                }
            }
        }

        /// <summary>
        /// Same as AlarmClassLongNumber but with the letter form, so class "2" ends in ":B".
        /// </summary>
        public String AlarmClassAsLongLetter
        {
            get { return BrataRex.Common.LanguageResourceManager.LM.Text("Klass") + ":" + AlarmClassAsShortLetter; }
        }
        public Boolean AlarmBlocking
        {
          get { return alarmBlocking; }
          set { alarmBlocking = value;}
        }

        public String Type {
            get { return type; }
            set { type = value; }
        }

        public double Restore {
            get { return restore; }
            set { restore = value; }
        }


        #region Construktor
        /// <summary>
        /// Colors and font are read from the settings schemes each time an instance is built,
        /// replacing the field defaults.
        /// </summary>
        public AlarmLimitModule()
        {
            acknowledgeColor = ColorScheme.Object.Alarm.AcknowledgeColor;
            alarmColor = ColorScheme.Object.Alarm.AlarmColor;
            normalColor = ColorScheme.Object.Alarm.NormalColor;
            this.Font = Settings.FontScheme.Object.Alarm;
        }
        #endregion


        #region IComparable Members

        /// <summary>
        /// Both AlarmClass values are parsed with int.Parse before any branch, so a letter or empty
        /// class throws FormatException even when the flags alone would decide. obj must be an
        /// AlarmLimitModule.
        /// </summary>
        public int CompareTo(object obj)
        {
            AlarmLimitModule msgModule = (AlarmLimitModule)obj;
            int returnValue = 0;

            int iAlarmClass1 = int.Parse(AlarmClass);
            int iAlarmClass2 = int.Parse(msgModule.AlarmClass);

            // The branches encode one ordering: AcknowledgeActivate false before true; when the
            // acknowledge flags are equal, AlarmActivate true before false; then the lower class
            // first. Example: active and acknowledged against inactive and unacknowledged returns
            // 1, because the acknowledge flag is compared first.
            if (alarmActivate == true && msgModule.alarmActivate == true)
            {
                if (acknowledgeActivate == false && msgModule.acknowledgeActivate == false)
                {
                    returnValue = CompareInt(iAlarmClass1, iAlarmClass2);
                }
                else if (acknowledgeActivate == false && msgModule.acknowledgeActivate == true)
                {
                    return -1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == false)
                {
                    return 1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == true)
                {
                    returnValue = CompareInt(iAlarmClass1, iAlarmClass2);
                }
            }
            else if (alarmActivate == true && msgModule.alarmActivate == false)
            {
                if (acknowledgeActivate == false && msgModule.acknowledgeActivate == false)
                {
                    returnValue = -1;
                }
                else if (acknowledgeActivate == false && msgModule.acknowledgeActivate == true)
                {
                    return -1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == false)
                {
                    return 1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == true)
                {
                    returnValue = -1;
                }
            }
            else if (alarmActivate == false && msgModule.alarmActivate == true)
            {
                if (acknowledgeActivate == false && msgModule.acknowledgeActivate == false)
                {
                    returnValue = 1;
                }
                else if (acknowledgeActivate == false && msgModule.acknowledgeActivate == true)
                {
                    return -1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == false)
                {
                    return 1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == true)
                {
                    returnValue = 1;
                }
            }
            else if (alarmActivate == false && msgModule.alarmActivate == false)
            {
                if (acknowledgeActivate == false && msgModule.acknowledgeActivate == false)
                {
                    returnValue = CompareInt(iAlarmClass1, iAlarmClass2);
                }
                else if (acknowledgeActivate == false && msgModule.acknowledgeActivate == true)
                {
                    return -1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == false)
                {
                    return 1;
                }
                else if (acknowledgeActivate == true && msgModule.acknowledgeActivate == true)
                {
                    returnValue = CompareInt(iAlarmClass1, iAlarmClass2);
                }
            }

            return returnValue;
        }

        #endregion
        #region Help routines

        /// <summary>
        /// Returns -1, 0 or 1 by comparing the two values directly.
        /// </summary>
        private int CompareInt(int value1, int value2)
        {
            int returnValue = 0;
            if (value1 == value2)
                returnValue = 0;
            if (value1 < value2)
                returnValue = -1;
            if (value1 > value2)
                returnValue = 1;

            return returnValue;
        }

        #endregion
        private String    limit                 ="";
        private String type = "";
        private double restore;
    }
}

/*
 * Models one alarm point: it loads its settings from a database row or an ALARM XML element,
 * writes them back as the same element, and takes its live alarm and acknowledge flags from a
 * DynamicList.Dynamic entry. Those two flags drive what the object reports: status text, display
 * color, numeric value and the "1"/"0" strings for prefixed lookups. Colors and font come from
 * ColorScheme and FontScheme at construction and again each time a color is computed. When the
 * object is shown as an event, the event code selects text and color instead of the live flags.
 */
using System;
using System.Xml;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Settings;
using System.Drawing;
using BrataRex.Common;
using BrataRex.Common.Functions;


namespace BrataRex.Data.Object
{
    public class Alarm : Base
    {
        private bool alarmActivate = false;
        /// <summary>
        /// Starts true, so a new alarm counts as acknowledged until InitDynamic copies the real
        /// flag.
        /// </summary>
        private bool acknowledgeActivate = true;
        private string alarmClass = "";
        private string alarmText = "";
        private string normalText = LM.Text("Normal");
        private string acknowledgeText = LM.Text("Kvitt");
        /// <summary>
        /// These defaults hold only until SetSettingsScheme runs, which the constructor and both
        /// color methods call, so scheme colors replace anything set through the color properties.
        /// </summary>
        private Color normalColor = Color.White;
        private Color alarmColor = Color.Red;
        private Color acknowledgeColor = Color.Gray;
        private Color lastColor = Color.White;
        private string alarmBlocking = "";
        private bool acknowledgeBlocking = false;
        /// <summary>
        /// Both Set overloads read this through Convert.ToInt32, so a delay beyond the int range
        /// cannot be loaded even though the field is long.
        /// </summary>
        private long delay = 0;
        private string nonc = ""; // 'N'ormal 'O'pen  'N'ormal 'C'loase       


        /// <summary>
        /// Reads the alarm-specific values from positions 8 to 13 of the row after base.Set has
        /// handled the common columns. Any exception, such as a short row or a non-numeric delay,
        /// becomes false, and fields assigned before it stay set.
        /// </summary>
        public override bool Set(object[] o)
        {
            try
            {
                base.Set(o);
                int index = 7;
                AlarmText = o[index + 1].ToString();
                AlarmClass = o[index + 2].ToString();
                AlarmBlocking = o[index + 3].ToString();
                // Any non-empty text counts as blocking: "0" gives true, while "" or a DBNull
                // cell, which converts to empty text, gives false.
                if (o[index + 4].ToString().Length == 0)
                {
                    AcknowledgeBlocking = false;
                }
                else
                {
                    AcknowledgeBlocking = true;
                }


                Delay = Convert.ToInt32(o[index + 5]);


                NONC = o[index + 6].ToString();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the alarm from an ALARM element's attributes in any order. A non-element, a
        /// differently named element or one without attributes returns false with nothing changed.
        /// A non-numeric DELAY is not caught here and throws to the caller.
        /// </summary>
        public bool Set(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
                return false;

            if (Node.Name != "ALARM")
                return false;

            if (Node.Attributes == null)
                return false;

            string key = null;
            string value = null;
            XmlAttributeCollection attributeCollection = Node.Attributes;
            for (int i = 0; i < attributeCollection.Count; i++)
            {
                key = attributeCollection.Item(i).Name;
                value = attributeCollection.Item(i).Value;
                switch (key)
                {
                    case "ALTXT":
                        AlarmText = value;
                        break;
                    case "ALCLASS":
                        AlarmClass = value;
                        break;
                    case "ALBLOCK":
                        AlarmBlocking = value;
                        break;
                    case "ACBLOCK":
                        // Only the exact text "True" sets blocking. Get writes bool.ToString, so a
                        // saved element reads back unchanged, but "true" or "1" read as false.
                        if (value == "True")
                            AcknowledgeBlocking = true;
                        else
                            AcknowledgeBlocking = false;
                        break;
                    case "DELAY":
                        Delay = Convert.ToInt32(value);
                        break;
                    case "NO":
                        NONC = value;
                        break;
                    default:
                        // Any other attribute name is passed to the two-argument Set as a key and
                        // value.
                        Set(key, value);
                        break;
                }
            }
            return true;
        }

        public override bool Get(XmlTextWriter writer)
        {
            writer.WriteStartElement("ALARM");
            // base.Get runs between the start tag and the alarm attributes, so it may write only
            // attributes: XmlTextWriter rejects an attribute once element content has been
            // written.
            base.Get(writer);
            writer.WriteAttributeString("ALTXT", AlarmText);
            writer.WriteAttributeString("ALCLASS", AlarmClass);
            writer.WriteAttributeString("ALBLOCK", AlarmBlocking);
            writer.WriteAttributeString("ACBLOCK", AcknowledgeBlocking.ToString());
            writer.WriteAttributeString("DELAY", Delay.ToString());
            writer.WriteAttributeString("NO", NONC);
            writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Applies a live-state entry only when the object IDs match exactly; otherwise nothing
        /// changes and the result is false.
        /// </summary>
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            if (this.ObjectID != dyn.ObjectID)
                return false;

            this.ManualPosition = dyn.Manuel;
            this.AlarmActivate = dyn.Alarm;
            this.AcknowledgeActivate = dyn.Ack;

            return base.InitDynamic(dyn);
        }

        public Color NormalColor
        {
            set { normalColor = value; }
            get { return normalColor; }
        }

        public Color AlarmColor
        {
            set { alarmColor = value; }
            get { return alarmColor; }
        }

        public Color AcknowledgeColor
        {
            set { acknowledgeColor = value; }
            get { return acknowledgeColor; }
        }

        public bool AcknowledgeActivate
        {
            set { acknowledgeActivate = value; }
            get { return acknowledgeActivate; }
        }

        public bool UnAcknowledgeActivate
        {
            get { return !acknowledgeActivate; }
        }

        public bool AlarmActivate
        {
            set { alarmActivate = value; }
            get { return alarmActivate; }
        }

        /// <summary>
        /// Chooses the same way as StatusText: alarm text while active, otherwise normal text,
        /// whatever the acknowledge state.
        /// </summary>
        public string CurrentAlarmStatusText()
        {
            if (alarmActivate == true)
                return alarmText;
            else
                return normalText;
        }

        public string AlarmText
        {
            set { alarmText = value; }
            get { return alarmText; }
        }

        public override string AlarmClass
        {
            set { alarmClass = value; }
            get { return alarmClass; }

        }

        public string AlarmClassLongNumber
        {
            get { return LM.Text("Klass") + ":" + alarmClass; }
        }

        public override string AlarmClassAsLongLetter
        {
            get { return LM.Text("Klass") + ":" + AlarmClassAsShortLetter; }
        }

        /// <summary>
        /// Stored class to letter: "A" to "F" pass through, and numeric text is shifted by adding
        /// 64 to its value, so "1" gives 65, which is "A", and "3" gives 67, which is "C". "0"
        /// gives 64 and is returned as "0". Text such as "" or "X" makes Convert.ToInt32 throw and
        /// is returned unchanged from the catch.
        /// </summary>
        public string AlarmClassAsShortLetter
        {
            get
            {
                try
                {
                    if (alarmClass == "A" || alarmClass == "B" || alarmClass == "C" ||
                        alarmClass == "D" || alarmClass == "E" || alarmClass == "F")
                    {
                        return alarmClass;
                    }
                    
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
                    return alarmClass;
                }
            }
        }

        /// <summary>
        /// Returns "1" or "0". The prefix's last letter picks the condition: A means not
        /// acknowledged, B means active and not acknowledged, C means active or not acknowledged,
        /// and any other ending means active. A leading "i" inverts the answer through the !=
        /// below. Example: "iB" on an active, acknowledged alarm gives second false and first true,
        /// so the result is "1".
        /// </summary>
        public override string GetValueFromPrefix(string prefix)
        {
            bool first = false;
            bool second = false;
            if (prefix.StartsWith("i"))
            {
                first = true;
            }
            if (prefix.EndsWith("A"))
            {
                if (acknowledgeActivate == false)
                {
                    second = true;
                }
                else
                {
                    second = false;
                }
            }
            else if (prefix.EndsWith("B"))
            {
                if (acknowledgeActivate == false && alarmActivate == true)
                {
                    second = true;
                }
                else
                {
                    second = false;
                }
            }
            else if (prefix.EndsWith("C"))
            {
                if (acknowledgeActivate == false || alarmActivate == true)
                {
                    second = true;
                }
                else
                {
                    second = false;
                }
            }
            else
            {
                if (alarmActivate == true)
                {
                    second = true;
                }
                else
                {
                    second = false;
                }
            }
            return Convert.ToDouble(first != second).ToString();
        }

        public string NormalText
        {
            set { normalText = value; }
            get { return normalText; }
        }

        public string AlarmBlocking
        {
            set { alarmBlocking = value; }
            get { return alarmBlocking; }
        }

        public bool AcknowledgeBlocking
        {
            set { acknowledgeBlocking = value; }
            get { return acknowledgeBlocking; }
        }

        public override long Delay
        {
            set { delay = value; }
            get { return delay; }
        }

        public string NONC
        {
            set { nonc = value; }
            get { return nonc; }
        }

        /// <summary>
        /// The scheme colors and font are set before the object type; the text fields keep their
        /// declared defaults until a Set call fills them.
        /// </summary>
        public Alarm()
        {
            this.objectTypeName = LM.Text("Larm");
            SetSettingsScheme();
            this.ObjectType = BrataRex.Data.Enumerators.ObjectType.Alarm;
        }

        private void SetSettingsScheme()
        {
            this.acknowledgeColor = ColorScheme.Object.Alarm.AcknowledgeColor;
            this.alarmColor = ColorScheme.Object.Alarm.AlarmColor;
            this.normalColor = ColorScheme.Object.Alarm.NormalColor;
            this.Font = FontScheme.Object.Alarm;
        }

        public override bool IsAlarm()
        {
            return alarmActivate;
        }

        public override bool IsNotAcknowledge()
        {
            return !acknowledgeActivate;
        }

        protected override string StatusText()
        {
            if (alarmActivate == true)
            {
                return alarmText;
            }
            else
            {
                return normalText;
            }
        }

        /// <summary>
        /// position must be a boxed bool, or the casts throw. The scheme is reloaded first so that
        /// scheme changes show at the next call. Acknowledged states stay steady: the alarm color
        /// while active and the normal color when clear.
        /// </summary>
        protected override Color CurrentColor(object position)
        {
            SetSettingsScheme();
            if (alarmActivate == true)
            {
                if (acknowledgeActivate == true)
                {
                    return alarmColor;
                }
                else
                {
                    // Active and unacknowledged: with blinking on, the color alternates between
                    // alarm and normal as position flips; with blinking off, it stays the alarm
                    // color.
                    if (((bool)position == true) || CommonSettingsProperties.Default.ActivateAlarmBlink == false)
                    {
                        return alarmColor;
                    }
                    else
                    {
                        return normalColor; 
                    }
                }
            }
            else
            {
                if (acknowledgeActivate == true)
                {
                    return normalColor;
                }
                else
                {
                    // Clear but unacknowledged: with blinking on, a true phase shows the normal
                    // color and a false phase the acknowledge color; with blinking off, it stays
                    // the acknowledge color.
                    if ((bool)position == true && CommonSettingsProperties.Default.ActivateAlarmBlink == true)
                    {
                        return normalColor;
                    }
                    else
                    {
                        return this.AcknowledgeColor;
                    }
                }
            }
        }

        public override bool CanAlarm()
        {
            return true;
        }

        public override double GetCurrentValue
        {
            get
            {
                return Functions.BoolToDouble(this.alarmActivate);
            }
        }

        /// <summary>
        /// Known codes map to alarm, normal or acknowledge text, and acknowledge text is followed
        /// by the user string. An unknown code gives a localized label followed by the raw code, so
        /// the code stays visible.
        /// </summary>
        protected override string StatusTextFromEventCode()
        {
            if (EventCode == "ALARM_ON")
            {
                return alarmText;
            }
            else if (EventCode == "ALARM_OFF")
            {
                return normalText;
            }
            else if (EventCode == "ACKNOWLEDGE")
            {
                return acknowledgeText + " " + EventUserStr;
            }
            else
            {
                return LM.Text("Saknas") + ": " + EventCode;
            }
        }

        protected override Color CurrentColorFromEventCode()
        {
            SetSettingsScheme();
            if (EventCode == "ALARM_ON")
            {
                return alarmColor;
            }
            else if (EventCode == "ALARM_OFF")
            {
                return normalColor;
            }
            else if (EventCode == "ACKNOWLEDGE")
            {
                return acknowledgeColor;
            }
            // Any unrecognised event code falls back to the alarm color.
            return alarmColor;
        }
    }
}

/*
 * Models an analog input as a display object with a current value, a min/max range, a unit, a
 * decimal count and up to three alarm limits. Configuration arrives as a positional object array
 * (Set(object[])) or an ANALOGIN XML element (Set(XmlNode)), and Get writes the XML form back. At
 * runtime InitDynamic stores the reading and parses a STATUS XML string into per-limit alarm and
 * acknowledge flags plus a calibration offset. Those flags then drive IsAlarm, IsNotAcknowledge,
 * the blinking colour in CurrentColor, the status text and GetValueFromPrefix. When an event is
 * shown instead of live data, the EventCode and EventCodeEx properties pick the limit, text and
 * colour.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;

using System.IO;

using BrataRex.Common.Functions;
using BrataRex.Data.Enumerators;

namespace BrataRex.Data.Object
{
    public class AnalogIn : Base, IForcedObject
    {

        /// <summary>
        /// Position in this list is the limit index used everywhere else: index 0..2 matches
        /// LIMIT1..LIMIT3 in the status XML, the A/D/G/J/M..C/F/I/L/O prefix suffixes and the
        /// 1-based ALARMLIMIT value of an event.
        /// </summary>
        private List<AlarmLimitModule> AlarmLimits = new List<AlarmLimitModule>();
        private int numberOfDecimal;
        /// <summary>
        /// Raw reading written by InitDynamic; Status formats it and GetCurrentValue exposes it.
        /// </summary>
        private double currentValue = 0.0;
        /// <summary>
        /// Becomes true on the first AddAlarmLimit and nothing in this class sets it back to false.
        /// </summary>
        private bool hasLimit = false;
        /// <summary>
        /// Reloaded from the colour scheme by SetSettingsScheme on every CurrentColor and
        /// CurrentColorFromEventCode call, so a value given through NormalColor lasts only until
        /// the next colour request.
        /// </summary>
        private Color normalColor = Color.Yellow;
        private string mode = "0";
        /// <summary>
        /// Replaced on every InitDynamic; it falls back to 0 when the status string has no
        /// CALIBRATION element.
        /// </summary>
        private double calibrationOffset = 0;

        /// <summary>
        /// Loads the localized type name, the scheme colour and the font, then tags the object as
        /// an analog input.
        /// </summary>
        public AnalogIn()
        {
            objectTypeName = Common.LanguageResourceManager.LM.Text("Analog in");
            SetSettingsScheme();
            ObjectType = ObjectType.AnalogIn;
        }

        /// <summary>
        /// Called again before each colour decision, so changes to the colour or font scheme show
        /// up on the next redraw.
        /// </summary>
        private void SetSettingsScheme()
        {
            normalColor = Settings.ColorScheme.Object.AnalogIn.NormalColor;
            Font = Settings.FontScheme.Object.AnalogIn;
        }
        // Set status data
        private class AIAlarmLimit
        {
            /// <summary>
            /// Alarm and Ack each hold three slots, one per LIMIT1..LIMIT3, and start as false
            /// until the status XML sets them.
            /// </summary>
            public bool[] Alarm;
            public bool[] Ack;

            public AIAlarmLimit()
            {
                Alarm = new bool[3];
                Ack = new bool[3];
            }
        }
        /// <summary>
        /// Expects a string shaped like &lt;STATUS&gt;&lt;ALARMLIMIT&gt;&lt;LIMIT1 ALARM="1"
        /// ACK="0"/&gt;...&lt;/ALARMLIMIT&gt;&lt;CALIBRATION OFFSET="..."/&gt;&lt;/STATUS&gt;. It
        /// returns null for an empty string, malformed XML, a first node that is not STATUS, a
        /// STATUS with no children, or a first child that is not an ALARMLIMIT element with
        /// children. Because FirstChild is used, a leading XML declaration or comment also gives
        /// null. The offset is read before the ALARMLIMIT checks, so it can be set even when null
        /// is returned.
        /// </summary>
        private AIAlarmLimit GetAIStatus(string szAlarmStatus, out double offset)
        {
            offset = 0;
            if (szAlarmStatus.Length == 0)
                return null;

            // Interpret the AlarmStatus xml

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities named in the
            // status string.
            xmlDoc.XmlResolver = null;
            StringReader reader = new StringReader(szAlarmStatus);
            try
            {
                xmlDoc.Load(reader);
            }
            catch (XmlException)
            {
                return null;
            }

            XmlNode root = xmlDoc.FirstChild;
            if (root.Name != "STATUS")
            {
                return null;
            }

            if (!root.HasChildNodes)
            {
                return null;
            }

            // The offset is taken only when CALIBRATION is the last child of STATUS and OFFSET is
            // its first attribute.
            XmlNode calibrationNode = root.LastChild;
            if (calibrationNode != null && calibrationNode.Name == "CALIBRATION" && calibrationNode.Attributes != null && calibrationNode.Attributes.Count > 0 && calibrationNode.Attributes.Item(0).Name == "OFFSET")
            {
                offset = Functions.StringToDouble(calibrationNode.Attributes.Item(0).Value);
            }

            AIAlarmLimit ai = new AIAlarmLimit();
            XmlNode node = root.FirstChild;

            if (node.NodeType != XmlNodeType.Element)
            {
                return null;
            }
            if (node.Name != "ALARMLIMIT")
            {
                return null;
            }

            if (!node.HasChildNodes)
            {
                return null;
            }
            XmlNodeList nodeList = node.ChildNodes;

            // limitIndex is reset for each child, so any element name other than LIMIT1..LIMIT3
            // writes into slot 0. A child with no attribute collection, such as a text node, makes
            // the whole parse return null.
            int limitIndex = 0;
            foreach (XmlNode alarmNode in nodeList)
            {

                // Read XML for alarm status
                limitIndex = 0;
                if (alarmNode.Name == "LIMIT1")
                {
                    limitIndex = 0;
                }
                else if (alarmNode.Name == "LIMIT2")
                {
                    limitIndex = 1;
                }
                else if (alarmNode.Name == "LIMIT3")
                {
                    limitIndex = 2;
                }

                //Store the attributes for this limit
                if (alarmNode.Attributes == null)
                    return null;

                XmlAttributeCollection attrs = alarmNode.Attributes;
                for (int i = 0; i < attrs.Count; i++)
                {
                    string name = attrs.Item(i).Name;
                    string value = attrs.Item(i).Value;
                    if (name == "ALARM")
                    {
                        // Only the exact text "1" counts as true. ALARM="1" ACK="0" gives
                        // Alarm[i]=true and Ack[i]=false, while "true" or "01" would read as
                        // false.
                        ai.Alarm[limitIndex] = value == "1";
                    }
                    else if (name == "ACK")
                    {
                        ai.Ack[limitIndex] = value == "1";
                    }
                }
            }

            return ai;
        }


        /// <summary>
        /// Reads a positional row after base.Set has consumed its part. With startPoint 7, min,
        /// max, unit and decimal count sit at indexes 8, 9, 10 and 11, and index 14 must hold
        /// "true" for limits to be read. Each of the three limit groups starts at 16, 21 and 26
        /// with a non-empty marker, followed by the limit at +1, the text at +3 and the class at
        /// +4. Any exception makes it return false, but fields assigned before the failure keep
        /// their new values.
        /// </summary>
        public override bool Set(object[] o)
        {
            try
            {
                base.Set(o);

                const int startPoint = 7;
                // Save Min and Max limit values
                MinLimit = Functions.StringToDouble(o[startPoint + 1].ToString());
                MaxLimit = Functions.StringToDouble(o[startPoint + 2].ToString());

                // Save unit and number of decimal
                Unit = o[startPoint + 3].ToString();
                NumberOfDecimal = Convert.ToInt32(o[startPoint + 4]);

                //Alarmlimits
                if (o[startPoint + 7].ToString() == "true")
                {

                    // The (string) cast throws when the cell holds some other type, which lands in
                    // the catch. A blank group is skipped without leaving a gap, so if group one
                    // is blank, group two becomes list index 0.
                    if ((string)o[startPoint + 9] != "")
                    {
                        AlarmLimitModule lim = new AlarmLimitModule();
                        lim.Limit = o[startPoint + 10].ToString();
                        lim.AlarmText = o[startPoint + 12].ToString();
                        lim.AlarmClass = o[startPoint + 13].ToString();
                        AddAlarmLimit(lim);
                    }
                    if ((string)o[startPoint + 14] != "")
                    {
                        AlarmLimitModule lim = new AlarmLimitModule();
                        lim.Limit = o[startPoint + 15].ToString();
                        lim.AlarmText = o[startPoint + 17].ToString();
                        lim.AlarmClass = o[startPoint + 18].ToString();
                        AddAlarmLimit(lim);
                    }
                    if ((string)o[startPoint + 19] != "")
                    {
                        AlarmLimitModule lim = new AlarmLimitModule();
                        lim.Limit = o[startPoint + 20].ToString();
                        lim.AlarmText = o[startPoint + 22].ToString();
                        lim.AlarmClass = o[startPoint + 23].ToString();
                        AddAlarmLimit(lim);
                    }

                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Ignores dynamic data addressed to another object and returns false without changing
        /// anything. A status that fails to parse leaves the previous alarm and acknowledge flags
        /// as they were, but the offset is still overwritten.
        /// </summary>
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            if (ObjectID != dyn.ObjectID) return false;
            ManualPosition = dyn.Manuel;
            CurrentValue = Functions.StringToDouble(dyn.CurrenValue); ;

            // Set alerm & ack activate
            double crOffset = 0;
            AIAlarmLimit currentAlarmStatus = GetAIStatus(dyn.Status, out crOffset);
            CalibrationOffset = crOffset;

            if (currentAlarmStatus != null)
            {
                // Flags are copied by list position, so status slot i lands on the i-th added
                // limit; the status arrays have three slots.
                for (int i = 0, n = GetAlarmLimits().Count; i < n; i++)
                {
                    SetAlarmLimitAlarmActivate(i, currentAlarmStatus.Alarm[i]);
                    SetAlarmLimitAcknowledgeActivate(i, currentAlarmStatus.Ack[i]);
                }
            }
            return base.InitDynamic(dyn);
        }

        public double CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }
        public override double GetCurrentValue
        {
            get { return currentValue; }
        }
        public override double CalibrationOffset
        {
            get { return calibrationOffset; }
            set { calibrationOffset = value; }
        }
        /// <summary>
        /// The last letter picks a test and a limit index: A-C alarm active, D-F not acknowledged,
        /// G-I alarm active and not acknowledged, J-L not acknowledged or alarm active, M-O the
        /// limit value. A leading "i" inverts the boolean tests, and true/false are returned as
        /// "1"/"0". For example, with limit 0 in alarm, "A" gives "1" and "iA" gives "0". A limit
        /// index beyond the list makes the test false, so "D" gives "0" and "iD" gives "1".
        /// </summary>
        public override string GetValueFromPrefix(string prefix)
        {
            bool boolStatus = false;
            bool rectanglePosition = false;

            if (prefix.StartsWith("i"))
            {
                boolStatus = true;
            }
            if (prefix.EndsWith("A") || prefix.EndsWith("B") || prefix.EndsWith("C"))
            {
                int idx = 0;
                if (prefix.EndsWith("A")) { idx = 0; }
                else if (prefix.EndsWith("B")) { idx = 1; }
                else if (prefix.EndsWith("C")) { idx = 2; }

                // AlarmActivate drives the A-C tests, while AcknowledgeActivate true is treated as
                // acknowledged in the D-L tests below.
                if (idx < AlarmLimits.Count && AlarmLimits[idx].AlarmActivate)
                    rectanglePosition = true;
                else
                    rectanglePosition = false;

                return Convert.ToDouble(boolStatus != rectanglePosition).ToString();
            }
            else if (prefix.EndsWith("D") || prefix.EndsWith("E") || prefix.EndsWith("F"))
            {
                int idx = 0;
                if (prefix.EndsWith("D")) { idx = 0; }
                else if (prefix.EndsWith("E")) { idx = 1; }
                else if (prefix.EndsWith("F")) { idx = 2; }

                if (idx < AlarmLimits.Count && !AlarmLimits[idx].AcknowledgeActivate)
                    rectanglePosition = true;
                else
                    rectanglePosition = false;

                return Convert.ToDouble(boolStatus != rectanglePosition).ToString();
            }
            else if (prefix.EndsWith("G") || prefix.EndsWith("H") || prefix.EndsWith("I"))
            {
                int idx = 0;
                if (prefix.EndsWith("G")) { idx = 0; }
                else if (prefix.EndsWith("H")) { idx = 1; }
                else if (prefix.EndsWith("I")) { idx = 2; }

                if (idx < AlarmLimits.Count && !AlarmLimits[idx].AcknowledgeActivate && AlarmLimits[idx].AlarmActivate)
                    rectanglePosition = true;
                else
                    rectanglePosition = false;

                return Convert.ToDouble(boolStatus != rectanglePosition).ToString();
            }
            else if (prefix.EndsWith("J") || prefix.EndsWith("K") || prefix.EndsWith("L"))
            {
                int idx = 0;
                if (prefix.EndsWith("J")) { idx = 0; }
                else if (prefix.EndsWith("K")) { idx = 1; }
                else if (prefix.EndsWith("L")) { idx = 2; }

                if (idx < AlarmLimits.Count && (!AlarmLimits[idx].AcknowledgeActivate || AlarmLimits[idx].AlarmActivate))
                    rectanglePosition = true;
                else
                    rectanglePosition = false;

                return Convert.ToDouble(boolStatus != rectanglePosition).ToString();
            }
            else if (prefix.EndsWith("M") || prefix.EndsWith("N") || prefix.EndsWith("O"))
            {
                int idx = 0;
                if (prefix.EndsWith("M")) { idx = 0; }
                else if (prefix.EndsWith("N")) { idx = 1; }
                else if (prefix.EndsWith("O")) { idx = 2; }

                // With limit "25" on index 1, "N" returns "25". "iN" rounds 25 to a nonzero int,
                // so it returns "0", while a limit of 0 would give "1".
                double dValue;
                if (idx < AlarmLimits.Count && (AlarmLimits[idx] != null) && double.TryParse(AlarmLimits[idx].Limit, out dValue))
                {
                    if (boolStatus)
                    {
                        int bValue = Convert.ToInt32(dValue);
                        return Convert.ToDouble(boolStatus != Convert.ToBoolean(bValue)).ToString();
                    }
                    return dValue.ToString();
                }
            }

            // Unknown suffixes and missing or unparsable M-O limits fall through to the formatted
            // value without unit or alarm text.
            return Status(false);
        }

        public bool HasLimit
        {
            get { return hasLimit; }
        }
        public int NumberOfDecimal
        {
            get { return numberOfDecimal; }
            set { numberOfDecimal = value; }
        }

        public override double MinLimit
        {
            get { return minLimit; }
            set { minLimit = value; }
        }
        public override double MaxLimit
        {
            get { return maxLimit; }
            set { maxLimit = value; }
        }
        /// <summary>
        /// Counts only non-null entries, so a list holding nothing but nulls counts as having no
        /// limits for colouring and for Get.
        /// </summary>
        private bool HasAlarmLimit()
        {
            for (int idx = 0; idx < AlarmLimits.Count; idx++)
            {
                if (AlarmLimits[idx] != null)
                {
                    return true;
                }
            }

            return false;
        }
        public Color NormalColor
        {
            get { return normalColor; }
            set { normalColor = value; }
        }
        public string Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Uses the first non-null limit's colour, not the colour of the limit that is in alarm;
        /// green when there is none.
        /// </summary>
        private Color GetAlarmColor()
        {
            for (int i = 0; i < AlarmLimits.Count; i++)
            {
                if (AlarmLimits[i] != null)
                {
                    return AlarmLimits[i].AlarmColor;
                }
            }
            return Color.Green;
        }
        private Color GetAcknowledgeColor()
        {
            for (int i = 0; i < AlarmLimits.Count; i++)
            {
                if (AlarmLimits[i] != null)
                {
                    return AlarmLimits[i].AcknowledgeColor;
                }
            }
            return Color.Green;
        }
        private Color GetNormalColor()
        {
            for (int i = 0; i < AlarmLimits.Count; i++)
            {
                if (AlarmLimits[i] != null)
                {
                    return AlarmLimits[i].NormalColor;
                }
            }
            return Color.Green;
        }

        /// <summary>
        /// Builds a format like "{0:N2}" from NumberOfDecimal, so 3.14159 with two decimals and
        /// unit "bar" gives "3.14 bar". If that format throws, the value is formatted with no
        /// decimals instead. Alarm text in parentheses is added only when the unit is requested, a
        /// limit is in alarm and GetActiveAlarmLimit finds a limit.
        /// </summary>
        private string Status(bool withUnit)
        {
            String statusText = "";

            String mask = "{0:N" + NumberOfDecimal + "}";
            String unitString = "";
            if (withUnit)
            {
                unitString = " " + unit;
            }

            try
            {
                statusText = String.Format(Common.Language.DisplayNumberFormatInfoWithOutDigitGrouping, mask, currentValue) + unitString;
            }
            catch (Exception)
            {
                statusText = String.Format(Common.Language.DisplayNumberFormatInfoWithOutDigitGrouping, "{0:N0}", currentValue) + unitString;
            }

            if (IsAlarm())
            {

                if (withUnit)
                {
                    // Check for status text
                    AlarmLimitModule lim = GetActiveAlarmLimit();
                    if (lim != null)
                    {
                        statusText += "(" + lim.AlarmText + ")";
                    }
                }
            }

            return statusText;
        }
        protected override string StatusText()
        {

            return Status(true);
        }

        /// <summary>
        /// True when any limit has its alarm flag set.
        /// </summary>
        public override bool IsAlarm()
        {
            for (int i = 0; i < AlarmLimits.Count; i++)
            {
                if (AlarmLimits[i].AlarmActivate)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True when any limit is not acknowledged, whether or not it is still in alarm.
        /// </summary>
        public override bool IsNotAcknowledge()
        {
            for (int i = 0; i < AlarmLimits.Count; i++)
            {
                if (!AlarmLimits[i].AcknowledgeActivate)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// position is cast to bool and acts as the blink phase. An unacknowledged alarm switches
        /// between alarm colour and normal colour on each phase when blinking is enabled, and shows
        /// steady alarm colour otherwise. An acknowledged alarm shows steady alarm colour. An alarm
        /// that has cleared but is not acknowledged switches between normal colour and acknowledge
        /// colour. An object with no limits, or with all limits quiet and acknowledged, uses the
        /// normal colour.
        /// </summary>
        protected override Color CurrentColor(object position)
        {
            SetSettingsScheme();
            if (HasAlarmLimit())
            {
                if (IsAlarm())
                {
                    if (IsNotAcknowledge())
                    {
                        if ((bool)position || !Common.CommonSettingsProperties.Default.ActivateAlarmBlink)
                        {
                            return GetAlarmColor();
                        }
                        else
                        {
                            return normalColor;
                        }
                    }
                    else
                    {
                        return GetAlarmColor();
                    }
                }
                else
                {
                    if (IsNotAcknowledge())
                    {
                        if ((bool)position && Common.CommonSettingsProperties.Default.ActivateAlarmBlink)
                        {
                            return normalColor;
                        }
                        else
                        {
                            return GetAcknowledgeColor();
                        }
                    }
                    else
                    {
                        return normalColor;
                    }
                }
            }
            else
            {
                return normalColor;
            }
        }

        /// <summary>
        /// While an event is being shown (EventCode not empty), the class comes from the event's
        /// limit; otherwise it comes from the currently active limit. It is empty when neither
        /// gives a limit.
        /// </summary>
        public override string AlarmClass
        {
            get
            {
                AlarmLimitModule lim = null;

                if (EventCode != "")
                {
                    lim = GetAlarmLimitEvent();
                }
                else
                {
                    lim = GetActiveAlarmLimit();
                }

                if (lim != null)
                {
                    return lim.AlarmClass;
                }

                return "";

            }
        }

        public List<AlarmLimitModule> GetAlarmLimits()
        {
            return AlarmLimits;
        }

        /// <summary>
        /// Walks the limits in order and keeps one pick. A limit replaces the pick when it is
        /// unacknowledged and the pick is acknowledged, otherwise when it is in alarm and the pick
        /// is not, otherwise, when both flags are equal, the better alarm class wins. For example,
        /// [quiet, acknowledged] followed by [alarming, acknowledged] selects the second. An empty
        /// list gives null.
        /// </summary>
        public AlarmLimitModule GetActiveAlarmLimit()
        {
            AlarmLimitModule largest = null;

            if (AlarmLimits != null && AlarmLimits.Count > 0)
            {

                foreach (AlarmLimitModule lim in AlarmLimits)
                {
                    if (largest == null)
                    {
                        largest = lim;
                    }
                    else
                    {
                        if (Convert.ToInt32(largest.AcknowledgeActivate) > Convert.ToInt32(lim.AcknowledgeActivate))
                        {
                            largest = lim;
                        }
                        else if (Convert.ToInt32(largest.AlarmActivate) < Convert.ToInt32(lim.AlarmActivate))
                        {
                            largest = lim;
                        }
                        else if (Convert.ToInt32(largest.AcknowledgeActivate) == Convert.ToInt32(lim.AcknowledgeActivate) && Convert.ToInt32(largest.AlarmActivate) == Convert.ToInt32(lim.AlarmActivate))
                        {
                            // scelect the one with highest alamrclass, AlarmState and AcknowledgeState
                            largest = GetHighestAlarmClassLimit(largest, lim);
                        }
                    }
                }

                // A pick that is neither in alarm nor unacknowledged is returned as null, so
                // callers get a limit only when something needs attention.
                if (!largest.AlarmActivate)
                {
                    if (largest.AcknowledgeActivate)
                    {
                        return null;
                    }
                }

            }
            return largest;
        }

        /// <summary>
        /// Compares only the first character of each short class, converted as character code minus
        /// 48, so '1'..'9' become 1..9 and '0' becomes 100. The lower number wins, a non-empty
        /// class beats an empty one, two empty classes return al2, and equal numbers return al1.
        /// For example, "2" against "0" compares 2 with 100 and returns al1.
        /// </summary>
        private AlarmLimitModule GetHighestAlarmClassLimit(AlarmLimitModule al1, AlarmLimitModule al2)
        {
            string classAl1 = al1.AlarmClassAsShortLetter;
            string classAl2 = al2.AlarmClassAsShortLetter;

            if (classAl1.Length == 0 && classAl2.Length > 0)
            {
                return al2;
            }
            else if (classAl2.Length == 0 && classAl1.Length > 0)
            {
                return al1;
            }
            else if (classAl2.Length == 0 && classAl1.Length == 0)
            {
                return al2;
            }
            else
            {
                char cl1 = classAl1[0];
                int iClassAl1 = cl1;

                // 0 omdöbes till 100
                iClassAl1 = iClassAl1 - 48;
                if (iClassAl1 == 0)
                {
                    iClassAl1 = 100;
                }

                char cl2 = classAl2[0];
                int iClassAl2 = cl2;

                // 0 omdöbes till 100
                iClassAl2 = iClassAl2 - 48;
                if (iClassAl2 == 0)
                {
                    iClassAl2 = 100;
                }

                if (iClassAl1 < iClassAl2)
                {
                    return al1;
                }
                else if (iClassAl1 > iClassAl2)
                {
                    return al2;
                }
                else
                {
                    return al1;
                }
            }
        }

        /// <summary>
        /// Chooses the limit the same way as AlarmClass, from the event or from the active limit.
        /// </summary>
        public string AlarmClassLongNumber
        {
            get
            {
                AlarmLimitModule lim = null;

                if (EventCode != "")
                {
                    lim = GetAlarmLimitEvent();
                }
                else
                {
                    lim = GetActiveAlarmLimit();
                }

                if (lim != null)
                {
                    return lim.AlarmClassLongNumber;
                }

                return "";

            }
        }
        /// <summary>
        /// Same limit choice as AlarmClass, returning the long letter form, or an empty string when
        /// no limit applies.
        /// </summary>
        public override string AlarmClassAsLongLetter
        {
            get
            {
                AlarmLimitModule lim = null;

                if (EventCode != "")
                {
                    lim = GetAlarmLimitEvent();
                }
                else
                {
                    lim = GetActiveAlarmLimit();
                }

                if (lim != null)
                {
                    return lim.AlarmClassAsLongLetter;
                }

                return "";

            }
        }
        /// <summary>
        /// Same limit choice as AlarmClass, returning the short letter form that
        /// GetHighestAlarmClassLimit also ranks by.
        /// </summary>
        public string AlarmClassAsShortLetter
        {
            get
            {
                AlarmLimitModule lim = null;

                if (EventCode != "")
                {
                    lim = GetAlarmLimitEvent();
                }
                else
                {
                    lim = GetActiveAlarmLimit();
                }

                if (lim != null)
                {
                    return lim.AlarmClassAsShortLetter;
                }

                return "";

            }
        }

        /// <summary>
        /// The event's ALARMLIMIT value is 1-based, so "2" selects list index 1. A missing, zero or
        /// out-of-range value falls back to the first limit, and null is returned only when there
        /// are no limits.
        /// </summary>
        public AlarmLimitModule GetAlarmLimitEvent()
        {
            if (AlarmLimits != null && AlarmLimits.Count > 0)
            {
                int evAlarmLim = GetEventAlarmLimit() - 1;

                if (evAlarmLim >= 0 && evAlarmLim < AlarmLimits.Count)
                {
                    return AlarmLimits[evAlarmLim];
                }
                else
                {
                    return AlarmLimits[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Appends without checking for duplicates or the three-slot status size, and marks the
        /// object as having limits.
        /// </summary>
        public void AddAlarmLimit(AlarmLimitModule alarmLimit)
        {
            hasLimit = true;
            this.AlarmLimits.Add(alarmLimit);
        }

        /// <summary>
        /// An index at or beyond the list size is ignored; a negative index passes the check and
        /// the list indexer throws.
        /// </summary>
        public void SetAlarmLimitAlarmActivate(int index, bool alarmActivate)
        {
            if (AlarmLimits.Count > index)
            {
                AlarmLimits[index].AlarmActivate = alarmActivate;
            }
        }
        /// <summary>
        /// Same bounds rule as SetAlarmLimitAlarmActivate; true here means the limit counts as
        /// acknowledged.
        /// </summary>
        public void SetAlarmLimitAcknowledgeActivate(int index, bool acknowledgeActivate)
        {
            if (AlarmLimits.Count > index)
            {
                AlarmLimits[index].AcknowledgeActivate = acknowledgeActivate;
            }
        }
        public override bool CanAlarm()
        {
            return true;
        }

        /// <summary>
        /// Reads the ALARMLIMIT attribute from an &lt;EVENTEX .../&gt; root in EventCodeEx and
        /// returns it as a 1-based limit number. It returns 0 for an empty string, malformed XML, a
        /// wrong root or a missing attribute, and also when the value is not a number or does not
        /// fit in a short.
        /// </summary>
        private int GetEventAlarmLimit()
        {
            if (EventCodeEx == "")
                return 0;

            // Interpret the eventcodeex xml
            string AlarmLimitIndex = "0";
            string key, value;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            StringReader reader = new StringReader(EventCodeEx);
            try
            {
                xmlDoc.Load(reader);
            }
            catch (XmlException)
            {
                return 0;
            }
            XmlNode root = xmlDoc.FirstChild;
            if (root.NodeType != XmlNodeType.Element)
            {
                return 0;
            }
            if (root.Name != "EVENTEX")
            {
                return 0;
            }
            if (root.Attributes == null)
            {
                return 0;
            }

            XmlAttributeCollection attrColl = root.Attributes;
            for (int i = 0; i < attrColl.Count; i++)
            {
                key = attrColl.Item(i).Name;
                value = attrColl.Item(i).Value;

                switch (key)
                {

                    case "ALARMLIMIT":
                        AlarmLimitIndex = value;
                        break;

                }
            }

            short index = 0;
            try
            {
                index = Convert.ToInt16(AlarmLimitIndex);
            }
            catch
            {
                index = 0;
            }

            return index;
        }

        /// <summary>
        /// Turns the shown event code into text. ALARM_ON uses the event's 1-based limit to return
        /// that limit's alarm text, or a fixed error message when the limit does not exist.
        /// ACKNOWLEDGE appends the event user. An unknown code is returned with a localized prefix,
        /// and any exception is reported as text instead of being thrown.
        /// </summary>
        protected override string StatusTextFromEventCode()
        {
            try
            {

                if (EventCode == "ALARM_ON")
                {
                    int index = GetEventAlarmLimit();

                    index--;
                    if (index < 0 || index >= AlarmLimits.Count)
                    {
                        return "Error: Larmgräns saknas????";
                    }
                    return AlarmLimits[index].AlarmText;
                }
                else if (EventCode == "ALARM_OFF")
                {
                    return Common.LanguageResourceManager.LM.Text("Normal");
                }
                else if (EventCode == "ACKNOWLEDGE")
                {
                    return Common.LanguageResourceManager.LM.Text("Kvitt") + String.Format(" {0}", EventUserStr);
                }
                else if (EventCode == "AUTO")
                {
                    return Common.LanguageResourceManager.LM.Text("Forcerad");
                }

                return Common.LanguageResourceManager.LM.Text("Saknas") + ":" + String.Format(" {0}", EventCode);
            }
            catch (Exception e)
            {
                return Common.LanguageResourceManager.LM.Text("Fel") + ":" + String.Format(" {0}", e.Message);
            }

        }

        /// <summary>
        /// Event colours come from the first non-null limit, not from the event's own limit. AUTO
        /// uses the scheme's forced colour, and unknown codes are drawn in the alarm colour.
        /// </summary>
        protected override Color CurrentColorFromEventCode()
        {
            SetSettingsScheme();
            if (EventCode == "ALARM_ON")
            {
                return GetAlarmColor();
            }
            else if (EventCode == "ALARM_OFF")
            {
                return GetNormalColor();
            }
            else if (EventCode == "ACKNOWLEDGE")
            {
                return GetAcknowledgeColor();
            }
            else if (EventCode == "AUTO")
            {
                return Settings.ColorScheme.Object.ForcedColor;
            }

            return GetAlarmColor();
        }

        /// <summary>
        /// Counterpart of Get. It accepts only an ANALOGIN element, handles UNIT, MIN, MAX and
        /// NODEC itself and passes every other attribute to the two-argument Set. A NODEC value
        /// that is not an integer throws out of this method.
        /// </summary>
        public bool Set(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
            {
                return false;
            }

            if (Node.Name != "ANALOGIN")
            {
                return false;
            }

            if (Node.Attributes == null)
            {
                return false;
            }



            string key, value;
            XmlAttributeCollection attrs = Node.Attributes;
            for (int i = 0; i < attrs.Count; i++)
            {
                key = attrs.Item(i).Name;
                value = attrs.Item(i).Value;

                switch (key){
                    case "UNIT":
                        Unit = value;
                        break;
                    case "MIN":
                        MinLimit = Functions.StringToDouble(value);
                        break;
                    case "MAX":
                        MaxLimit = Functions.StringToDouble(value);
                        break;
                    case "NODEC":
                        NumberOfDecimal = Convert.ToInt32(value);
                        break;
                    default:
                        Set(key, value);
                        break;
                }
            }

            // Only the first child node is examined, and only when it is ALARMLIMITS. Each of its
            // children becomes one limit built from TEXT, CLASS and LIMIT, appended in document
            // order, which fixes the limit indexes.
            if (Node.HasChildNodes)
            {
                XmlNode Child = Node.ChildNodes[0];
                if (Child.Name == "ALARMLIMITS" && Child.HasChildNodes)
                {
                    foreach (XmlNode alarmLimitNode in Child.ChildNodes)
                    {
                        XmlAttributeCollection alAttrs = alarmLimitNode.Attributes;
                        AlarmLimitModule lim = new AlarmLimitModule();
                        for (int i = 0; i < alAttrs.Count; i++)
                        {
                            key = alAttrs.Item(i).Name;
                            value = alAttrs.Item(i).Value;

                            switch (key)
                            {
                                case "TEXT":
                                    lim.AlarmText = value;
                                    break;
                                case "CLASS":
                                    lim.AlarmClass = value;
                                    break;
                                case "LIMIT":
                                    lim.Limit = value;
                                    break;
                            }
                        }
                        AddAlarmLimit(lim);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Writes base attributes first, then range, unit and decimals, then an ALARMLIMITS child
        /// only when a non-null limit exists, the same first-child layout that Set(XmlNode) reads.
        /// Alarm and acknowledge flags are runtime state and are not written.
        /// </summary>
        public override bool Get(XmlTextWriter writer)
        {
            writer.WriteStartElement("ANALOGIN");
            base.Get(writer);

            writer.WriteAttributeString("UNIT", Unit);
            writer.WriteAttributeString("MIN", MinLimit.ToString());
            writer.WriteAttributeString("MAX", MaxLimit.ToString());
            writer.WriteAttributeString("NODEC", NumberOfDecimal.ToString());

            if (HasAlarmLimit())
            {
                writer.WriteStartElement("ALARMLIMITS");
                foreach (AlarmLimitModule lim in AlarmLimits)
                {
                    writer.WriteStartElement("ALARMLIMIT");
                    writer.WriteAttributeString("TEXT", lim.AlarmText);
                    writer.WriteAttributeString("CLASS", lim.AlarmClass);
                    writer.WriteAttributeString("LIMIT", lim.Limit);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }


            writer.WriteEndElement();
            return true;
        }
    }
}

/*
 * Models a time-schedule object, and in its nested Data class the schedule itself: start and stop
 * times grouped by day type, plus name, CCU, number, object ID, user and delays. The outer class
 * is filled from a row or a TIMESCHEDULE element, takes its live value through InitDynamic, and
 * shows it as on or off text. Data moves between an XML string and a days array indexed by day
 * type. CreateFromXMLString parses text into days, TimePoints flattens days or rebuilds them from
 * a flat list, SortTimes orders and deduplicates each day, GetXMLString writes days back out, and
 * Identical compares two schedules field by field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BrataRex.Data.Enumerators;
using System.Xml;
using System.IO;
using System.Security;
using BrataRex.Common.Functions;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Common;
using BrataRex.Settings;
using BrataRex.Enumerators;

namespace BrataRex.Data.Object
{
    public class TimeSchedule : Base
    {
        private int ccuNumber;
        private int number;
        private double currentValue;
        private Color normalColor;

        /// <summary>
        /// After base.Set, reads the CCU number from o[8] and the number from o[9]. Any exception
        /// gives false, and properties assigned before it keep their values.
        /// </summary>
        public override bool Set(object[] o)
        {
            try
            {
                base.Set(o);

                int i = 7;

                CCUNumber = Convert.ToInt32(o[i + 1]);
                Number = Convert.ToInt32(o[i + 2]);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts only a TIMESCHEDULE element with attributes. CCU and NR are parsed as integers,
        /// which throws on non-numeric text, and every other attribute goes to Set(name, value).
        /// Child elements are not read here.
        /// </summary>
        public bool Set(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
                return false;
            if (Node.Name != "TIMESCHEDULE")
                return false;
            if (Node.Attributes == null)
                return false;

            string attributeName, attributeValue;
            XmlAttributeCollection attrList = Node.Attributes;
            for (int i = 0; i < attrList.Count; i++)
            {
                attributeName = attrList.Item(i).Name;
                attributeValue = attrList.Item(i).Value;

                switch (attributeName)
                {
                    case "CCU":
                        CCUNumber = Convert.ToInt32(attributeValue);
                        break;
                    case "NR":
                        Number = Convert.ToInt32(attributeValue);
                        break;
                    default:
                        Set(attributeName, attributeValue);
                        break;
                }
            }

            return true;
        }
        /// <summary>
        /// Writes the base attributes plus CCU and NR inside a TIMESCHEDULE element, which are the
        /// attributes Set(XmlNode) reads back.
        /// </summary>
        public override bool Get(XmlTextWriter writer)
        {
            writer.WriteStartElement("TIMESCHEDULE");
            base.Get(writer);
            writer.WriteAttributeString("CCU", CCUNumber.ToString());
            writer.WriteAttributeString("NR", Number.ToString());
            writer.WriteEndElement();
            return true;
        }
        /// <summary>
        /// Sätter dynamiska variabler i objektet
        /// </summary>
        /// <param name="dyn">Det dynamiska objektet med de variabler som ska sättas</param>
        /// <returns>True eller false beroende på lyckat resultat eller ej</returns>
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            // Only an update carrying this object's ObjectID is applied; the value text is
            // converted with Functions.StringToDouble.
            if (ObjectID != dyn.ObjectID)
                return false;
            CurrentValue = Functions.StringToDouble(dyn.CurrenValue);
            ManualPosition = dyn.Manuel;
            return base.InitDynamic(dyn);
        }
        public override int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        public int CCUNumber
        {
            get
            {
                return ccuNumber;
            }
            set
            {
                ccuNumber = value;
            }
        }

        /// <summary>
        /// Suffixes are checked before the invert flag, so any prefix ending in A or B, iA
        /// included, gives the localized N/A text. Otherwise a prefix starting with i returns the
        /// inverted state as "0" or "1" from the rounded value: 1 gives "0" and 0.2 gives "1". Any
        /// other prefix returns the raw value's ToString in the current culture.
        /// </summary>
        public override string GetValueFromPrefix(string prefix)
        {
            bool invert = false;
            if (prefix.StartsWith("i"))
                invert = true;

            if (prefix.EndsWith("A"))
            {
                return LM.Text("N/A");
            }
            else if (prefix.EndsWith("B"))
            {
                return LM.Text("N/A");
            }
            else
            {
                if (invert)
                {
                    int intValue = Convert.ToInt32(currentValue);
                    return Convert.ToDouble(!(invert == Convert.ToBoolean(intValue))).ToString();
                }
                else
                    return currentValue.ToString();
            }
        }

        public double CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
            }
        }

        public TimeSchedule()
        {
            objectTypeName = LM.Text("Tidkanal");
            SetSettingsScheme();
            ObjectType = ObjectType.TimeSchedule;
        }

        void SetSettingsScheme()
        {
            normalColor = ColorScheme.Object.TimeSchedule.NormalColor;
            Font = FontScheme.Object.TimeSchedule;
        }

        public override double GetCurrentValue
        {
            get { return currentValue; }
        }

        /// <summary>
        /// Text is shown when the CCU number is 0 or there is a server connection, and only if
        /// ObjectID is not the text "0". A value above 0.5 reads as TILL; anything else, including
        /// exactly 0.5, reads as FRÅN. Every other case returns an empty string.
        /// </summary>
        protected override string StatusText()
        {
            if (CCUNumber == 0 || Variables.ConnectedToAvalonServer)
            {
                if (ObjectID != "0")
                {
                    if (currentValue > 0.5)
                        return LM.Text("TILL");
                    return LM.Text("FRÅN");
                }
                else
                    return "";
            }
            return "";
        }

        /// <summary>
        /// In picture mode an empty status becomes T and the number, e.g. T12 when disconnected
        /// with a nonzero CCU and number 12.
        /// </summary>
        public override string StatusText(bool bildmode)
        {
            string showString = StatusText();
            if (bildmode && showString == "")
                showString = "T" + number;
            return showString;
        }
        public override bool IsAlarm()
        {
            return false;
        }
        public override bool IsNotAcknowledge()
        {
            return false;
        }

        protected override Color CurrentColor(object position)
        {
            // The scheme is re-read on each call and normalColor is always returned.
            SetSettingsScheme();
            if (position != null)
                return normalColor;
            else
                return normalColor;
        }

        public override bool CanAlarm()
        {
            return false;
        }

        protected override string StatusTextFromEventCode()
        {
            // A TIME_CHANGE event gives the localized Ändrad av text followed by EventUserStr;
            // other events give the generic tidkanal text.
            if (EventCode == "TIME_CHANGE")
                return LM.Text("Ändrad av") + " " + String.Format("{0}", EventUserStr);
            return LM.Text("tidkanal");
        }

        protected override Color CurrentColorFromEventCode()
        {
            return Color.Gray;
        }

        #region DATA
        /// <summary>
        /// Klass för Tidskanaldata
        /// </summary>
        public class Data : ICloneable
        {
            /// <summary>
            /// One Day per day type, in the same positions as dayTypeName and the EnumDayType
            /// casts. The constructor and the TimePoints setter fill every slot.
            /// </summary>
            private Day[] days;
            private string name;
            private string startDelay;
            private string stopDelay;
            private string ccu;
            private string number;
            private string objectID;

            private string userID;

            /// <summary>
            /// Backing list for TimePoints; it is rebuilt on each read rather than kept in step
            /// with days.
            /// </summary>
            List<TimePoint> timePoints = new List<TimePoint>();

            /// <summary>
            /// Sammanslagning av dagarna. Lastar in dagarna i en lista med timpoints
            /// </summary>
            public List<TimePoint> TimePoints
            {
                get
                {
                    // The same list instance is cleared and refilled on every read, so a list
                    // obtained earlier changes too. After a set, the instance is the caller's own
                    // list, which the next read clears and refills.
                    timePoints.Clear();
                    for (int i = 0; i < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES; i++)
                    {
                        foreach (StartStopTime sst in days[i].Times)
                        {
                            TimePoint tp = new TimePoint();
                            tp.StartTime = sst.Start;
                            tp.StopTime = sst.Stop;
                            tp.DayType = (EnumDayType)i;
                            timePoints.Add(tp);
                        }
                    }

                    return timePoints;
                }
                set
                {
                    // Setting first replaces all days with fresh empty ones, so the assigned list
                    // becomes the whole schedule rather than an addition to it.
                    days = new Day[Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES]; for (int i = 0; i < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES; i++) { days[i] = new Day(); }

                    timePoints = value;

                    foreach (TimePoint tp in timePoints)
                    {
                        int dta = (int)tp.DayType;

                        // Day types outside 0 to MAX_NUMBER_OF_DAYTYPES - 1 are reported on the
                        // console and dropped. Times are added straight to the list, so the
                        // per-day cap in AddTimes does not apply here.
                        if (dta < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES && dta >= 0)
                        {
                            StartStopTime sst = new StartStopTime();

                            sst.Start = tp.StartTime;
                            sst.Stop = tp.StopTime;

                            days[dta].Times.Add(sst);
                        }
                        else
                            Console.WriteLine(LM.Text("utanför"));
                    }
                }
            }
            /// <summary>
            /// Fördröjning innan tidskanalen startar.
            /// </summary>
            public string StartDelay
            {
                get
                {
                    return startDelay;
                }
                set
                {
                    startDelay = value;
                }
            }
            /// <summary>
            /// Fördröjning innan tidskanalen stoppar.
            /// </summary>
            public string StopDelay
            {
                get
                {
                    return stopDelay;
                }
                set
                {
                    stopDelay = value;
                }
            }
            public string CCU
            {
                get
                {
                    return ccu;
                }
                set
                {
                    ccu = value;
                }
            }

            public string ObjectID
            {
                get
                {
                    return objectID;
                }
                set
                {
                    objectID = value;
                }
            }
            public string UserID
            {
                get
                {
                    return userID;
                }
                set
                {
                    userID = value;
                }
            }
            public string Number
            {
                get
                {
                    return number;
                }
                set
                {
                    number = value;
                }
            }
            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }
            public Day[] Days
            {
                get
                {
                    return days;
                }
                set
                {
                    // A null assignment is ignored, so days is never replaced by null through this
                    // setter.
                    if (value == null)
                        return;

                    days = value;
                }
            }

            /// <summary>
            /// XML element names for the day types; a name's index is its slot in days, e.g. Monday
            /// is 2. GetXMLString indexes this array up to MAX_NUMBER_OF_DAYTYPES, so that constant
            /// must not exceed these 14 entries.
            /// </summary>
            static string[] dayTypeName = { "Everyday", "Weekday", "Monday",
                                        "Tuesday", "Wednesday", "Thursday", 
                                        "Friday", "Saturday", "Sunday", 
                                        "Eve", "Holiday",
                                        "Specday1", "Specday2", "Specday3" };

            public class StartStopTime
            {
                private string start;
                private string stop;

                public string Start
                {
                    set
                    {
                        start = value;
                    }

                    get
                    {
                        return start;
                    }
                }

                public string Stop
                {
                    set
                    {
                        stop = value;
                    }

                    get
                    {
                        return stop;
                    }
                }

                public StartStopTime()
                {

                }

                public StartStopTime(string start, string stop)
                {
                    this.start = start;
                    this.stop = stop;
                }
            }

            public class Day
            {
                List<StartStopTime> times = new List<StartStopTime>();

                public List<StartStopTime> Times
                {
                    get
                    {
                        return times;
                    }
                }


                public Day()
                {

                }

                /// <summary>
                /// Adds only while the day holds fewer than MAX_NUMBER_OF_TIMES_IN_DAY times; extra
                /// times are dropped without notice. Code that adds to Times directly bypasses this
                /// limit.
                /// </summary>
                public void AddTimes(StartStopTime time)
                {
                    if (times.Count < Constant.Timeschedule.MAX_NUMBER_OF_TIMES_IN_DAY)
                        times.Add(time);
                }
            }

            /// <summary>
            /// Konstruktor för klassen Data. Startar med att göra en array med alla dagarnas listor.
            /// </summary>
            public Data()
            {
                days = new Day[Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES];
                for (int i = 0; i < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES; i++) { days[i] = new Day(); }
            }

            /// <summary>
            /// Replaces each Day object rather than clearing its list. A clone made earlier shares
            /// this days array, so it loses its times as well.
            /// </summary>
            public void ClearTimes()
            {
                for (int i = 0; i < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES; i++) { days[i] = new Day(); }
            }

            /// <summary>
            /// Ger index för dagtypen med angivet namn, -1 om namnet saknas
            /// </summary>
            protected static int GetDayTypeIndex(string Name)
            {
                // The match is exact and case-sensitive, so monday gives -1.
                for (int i = 0; i < dayTypeName.Length; i++)
                {
                    if (dayTypeName[i] == Name)
                        return i;
                }
                return -1;
            }

            /// <summary>
            /// Skapa ett objekt med värden av en serializerad XMLsträng
            /// </summary>
            /// <param name="XMLStr">Strängen att serialisera</param>
            /// <returns>Ett Data objekt, eller null ifall något är fel</returns>
            public static Data CreateFromXMLString(string XMLStr)
            {
                // Returns null for any structural mismatch. Malformed XML is not caught, so Load
                // throws instead. Unrecognised attributes on the root and on Time elements are
                // ignored.
                Data dataresult = new Data();
                XmlDocument XMLDataFile = new XmlDocument();
                // With no resolver, external resources referenced by the text are not fetched
                // while loading.
                XMLDataFile.XmlResolver = null;

                // Position after the first quotation of Name="
                int Start = XMLStr.IndexOf("Name=\"") + 6;
                int Stop = XMLStr.IndexOf("\" CCU=\"");
                // Start is lower than Stop. Bad name field found. Fixing might be in order.
                if (Start > 0)
                {
                    // The raw text between Name=" and " CCU=" is escaped before parsing, because
                    // GetXMLString writes & and < unescaped. For example Name="A&B" becomes
                    // Name="A&amp;B", which the parser turns back into A&B. String.Replace swaps
                    // every occurrence of that text in the whole string, not only inside the
                    // attribute.
                    if (Stop > Start)
                    {
                        string BadString = XMLStr.Substring(Start, Stop - Start);
                        string NewString = SecurityElement.Escape(BadString);
                        if (BadString != NewString)
                        {
                            XMLStr = XMLStr.Replace(BadString, NewString);
                        }
                    }
                }
                StringReader stringReader = new StringReader(XMLStr);
                XMLDataFile.Load(stringReader);

                //Hämta rotelementet		(Skickar in XMLData där)
                XmlNode RootNode = XMLDataFile.FirstChild;

                //Kontrollera ifall noden är av typen Element
                if (RootNode.NodeType != XmlNodeType.Element)
                    return null;

                //Kontrollera ifall rotelementet heter TimeSchedule
                if (RootNode.Name != "TimeSchedule")
                    return null;

                //Kontrollera ifall Noden HasAttributes
                if (RootNode.Attributes == null)
                    return null;

                //Hämta noden extrakt variabler
                string attributeName, attributeValue;
                XmlAttributeCollection attrList = RootNode.Attributes;
                for (int a = 0; a < attrList.Count; a++)
                {
                    attributeName = attrList.Item(a).Name;
                    attributeValue = attrList.Item(a).Value;

                    switch (attributeName)
                    {
                        case "CCU":
                            dataresult.CCU = attributeValue;
                            break;
                        case "Number":
                            dataresult.Number = attributeValue;
                            break;
                        case "ObjectID":
                            dataresult.ObjectID = attributeValue;
                            break;
                        case "StartDelay":
                            dataresult.StartDelay = attributeValue;
                            break;
                        case "StopDelay":
                            dataresult.StopDelay = attributeValue;
                            break;
                        case "Name":
                            dataresult.Name = attributeValue;
                            // The parser has already decoded entities once; this second pass
                            // decodes names that arrived escaped twice. For example, raw A&amp;B
                            // is escaped to A&amp;amp;B, parsed to A&amp;B, and ends here as A&B.
                            dataresult.Name = dataresult.Name.Replace("&amp;", "&").Replace("&quot;", "\"").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&apos;", "'");
                            break;
                        case "UserID":
                            dataresult.UserID = attributeValue;
                            break;
                        default:
                            break;
                    }
                }

                //Kontollera ifall noden har underelement
                if (!RootNode.HasChildNodes)
                    return dataresult;

                XmlNodeList nodelist = RootNode.ChildNodes;

                // Every child of the root must be an element named after a day type and must have
                // at least one child. A comment node, an unknown name such as Funday, or an empty
                // day element makes the whole result null.
                foreach (XmlNode TimeNode in nodelist)
                {
                    //Kontollera ifall noden är av typen Element
                    if (TimeNode.NodeType != XmlNodeType.Element)
                        return null;

                    //Få fram dagnumret för noden i "Listan" days
                    //Tar emot nodenamnet skickar tillbaks siffran för listan svarande mot dagen t ex Monday = 2
                    int DayNumber = GetDayTypeIndex(TimeNode.Name);

                    if (DayNumber == -1)
                        return null;

                    //Kontollera ifall noden har underelement
                    if (!TimeNode.HasChildNodes)
                        return null;

                    XmlNodeList TimeNodeList = TimeNode.ChildNodes;

                    //For alla tid elementen
                    foreach (XmlNode TimeNodeData in TimeNodeList)
                    {
                        //Kontrollera ifall ändå noden HasAttributes
                        if (TimeNodeData.Attributes == null)
                            return null;

                        //Hämta noden extrakt variabler
                        XmlAttributeCollection attrListData = TimeNodeData.Attributes;
                        // A Time without a Start or Stop attribute keeps null for it. GetXMLString
                        // reads the Length of both, so such times need a value before it is
                        // called.
                        StartStopTime sst = new StartStopTime();
                        for (int i = 0; i < attrListData.Count; i++)
                        {
                            attributeName = attrListData.Item(i).Name;
                            attributeValue = attrListData.Item(i).Value;

                            switch (attributeName)
                            {
                                case "Start":
                                    sst.Start = attributeValue;
                                    break;
                                case "Stop":
                                    sst.Stop = attributeValue;
                                    break;
                            }
                        }
                        // AddTimes drops times past the per-day cap, and DayNumber must be below
                        // MAX_NUMBER_OF_DAYTYPES for this slot to exist.
                        dataresult.days[DayNumber].AddTimes(sst);
                    }
                }
                return dataresult;
            }

            /// <summary>
            /// Metoden loopar igenom alla dagar i 'days'
            /// och sorterar varje dags start/stopp-tider efter starttid. Dubbletter tas bort.
            /// Tex. Start: 01:00 Stop: 02:00
            ///      Start: 03:00 Stop: 04:00
            ///      Start: 05:00 Stop: 06:00
            ///      Start: 09:00 Stop: 13:00
            /// </summary>
            public void SortTimes()
            {
                // Times are parsed with DateTime.TryParse. Text that does not parse, including an
                // empty string, becomes DateTime.MinValue and sorts first. Clock-only text gets
                // the current date, so times within one day compare by clock time.
                for (int i = 0; i < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES; i++)
                {
                    List<StartStopDateTime> sortedList = new List<StartStopDateTime>();

                    for (int j = 0; j < days[i].Times.Count; j++)
                    {
                        DateTime start;
                        DateTime.TryParse(days[i].Times[j].Start, out start);
                        DateTime stop;
                        DateTime.TryParse(days[i].Times[j].Stop, out stop);

                        StartStopDateTime pair = new StartStopDateTime(start, stop);

                        bool added = false;

                        if (sortedList.Count > 0)
                        {
                            // This is an insertion sort: the pair goes before the first entry with
                            // a later start, or at the end. If an entry with equal start and stop
                            // is met on the way, the pair is discarded; equal starts with
                            // different stops keep their input order. Example 09:00-13:00,
                            // 01:00-02:00, 01:00-02:00: the second goes in front of the first and
                            // the third matches it, giving 01:00-02:00, 09:00-13:00.
                            for (int k = 0; k < sortedList.Count; k++)
                            {
                                TimeSpan diffStart = sortedList[k].Start - pair.Start;
                                TimeSpan diffStop = sortedList[k].Stop - pair.Stop;

                                if (diffStart.TotalMilliseconds == 0 && diffStop.TotalMilliseconds == 0)
                                {
                                    added = true;
                                    break;
                                }
                                else if (diffStart.TotalMilliseconds > 0)
                                {
                                    sortedList.Insert(k, pair);
                                    added = true;
                                    break;
                                }
                            }
                        }

                        if (added == false)
                        {
                            sortedList.Add(pair);
                        }
                    }

                    // Only days with at least one time are rewritten; the others are already
                    // empty.
                    if (sortedList.Count > 0)
                    {
                        days[i].Times.Clear();

                        for (int x = 0; x < sortedList.Count; x++)
                        {
                            // Times are written back with the current culture's short time
                            // pattern, so seconds are dropped, e.g. 13:00:30 becomes 13:00 in a
                            // 24-hour culture. Times that failed to parse come back as empty
                            // strings.
                            string start = sortedList[x].Start.ToShortTimeString();
                            string stop = sortedList[x].Stop.ToShortTimeString();

                            if (sortedList[x].Start == DateTime.MinValue)
                                start = "";

                            if (sortedList[x].Stop == DateTime.MinValue)
                                stop = "";

                            StartStopTime sst = new StartStopTime(start, stop);
                            days[i].Times.Add(sst);
                        }
                    }
                }
            }
            /// <summary>
            /// Metoden skapar en xml formaterad sträng med alla värden i tidkanalen.
            /// </summary>
            /// <returns>Tillbaks kommer en Xml formaterad sträng med data</returns>
            public string GetXMLString()
            {

                // Builds an indented TimeSchedule element with the root attributes, and for each
                // day type with data an element named from dayTypeName holding one Time element
                // per entry.
                StringWriter stW = new StringWriter();
                XmlTextWriter writer = new XmlTextWriter(stW);

                writer.Formatting = Formatting.Indented;


                writer.WriteStartElement("TimeSchedule");

                writer.WriteAttributeString("UserID", UserID);
                // Apostrophes are removed from the name, so O'Neil is written as ONeil.
                string NameEdited = Name.Replace("'", "");
                writer.WriteAttributeString("Name", NameEdited);
                writer.WriteAttributeString("CCU", CCU);
                writer.WriteAttributeString("Number", Number);
                writer.WriteAttributeString("ObjectID", ObjectID);
                writer.WriteAttributeString("StartDelay", StartDelay);
                writer.WriteAttributeString("StopDelay", StopDelay);

                for (int i = 0; i < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES; i++)
                {

                    //Kolla ifall någon del av dagens tider innehåller något värde
                    bool dayContainsData = false;
                    // A day counts as having data if any of its times has a non-empty Start or
                    // Stop. Start and Stop must not be null here, because their Length is read.
                    for (int l = 0; l < this.days[i].Times.Count; l++)
                    {
                        if (this.days[i].Times[l].Start.Length > 0 || this.days[i].Times[l].Stop.Length > 0)
                        {
                            dayContainsData = true;
                            break;
                        }
                    }
                    //Lägg inte till om ingen start eller stopp finns angiven.
                    if (dayContainsData)
                    {
                        //Skriver ut namnet på timbladet, Everyday, Weekday, Monday, Tuesday,....
                        writer.WriteStartElement(dayTypeName[i]);

                        for (int j = 0; j < this.days[i].Times.Count; j++)
                        {

                            if (this.days[i].Times[j] != null)
                            {
                                writer.WriteStartElement("Time");
                                writer.WriteAttributeString("Start", this.days[i].Times[j].Start);
                                writer.WriteAttributeString("Stop", this.days[i].Times[j].Stop);
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                }

                // The root always gets a full closing tag, even when no day has data.
                writer.WriteFullEndElement();

                writer.Close();

                string values = stW.ToString();
                // After writing, the entity texts for &, < and > become plain characters again and
                // &quot; is removed, so the result is not escaped XML. CreateFromXMLString
                // re-escapes only the Name attribute before parsing.
                values = values.Replace("&amp;", "&").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "");
                return values;
            }

            #region ICLONEABLE MEMBERS

            /// <summary>
            /// Makes a shallow copy: the clone shares the days array, each Day and the timePoints
            /// list with the original, so changing times through either affects both. Only
            /// assigning Days or TimePoints on one of them gives it its own storage.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }

            #endregion //ICLONEABLE MEMBERS

            /// <summary>
            /// Two schedules are identical when CCU, Name and Number match exactly, the delays
            /// match, the object IDs match unless either is "0", and every day holds the same times
            /// in the same order. UserID is not compared, and a null argument gives false.
            /// </summary>
            public static bool Identical(Data Data1, Data Data2)
            {
                if (Data1 == null || Data2 == null)
                    return false;
                if (Data1.CCU != Data2.CCU)
                    return false;
                if (Data1.Name != Data2.Name)
                    return false;
                if (Data1.Number != Data2.Number)
                    return false;
                // A null delay differs from any text.
                if (Data1.StartDelay != Data2.StartDelay)
                {
                    // Differing delays are compared again on the text before the first comma, so
                    // 30,5 and 30 count as equal.
                    string a;
                    string b;
                    if (Data1.StartDelay != null && Data1.StartDelay.Contains(","))
                    {
                        string[] split = Data1.StartDelay.Split(',');
                        a = split[0];
                    }
                    else
                    {
                        a = Data1.StartDelay;
                    }

                    if (Data2.StartDelay != null && Data2.StartDelay.Contains(","))
                    {
                        string[] split = Data2.StartDelay.Split(',');
                        b = split[0];
                    }
                    else
                    {
                        b = Data2.StartDelay;
                    }

                    if (a != b)
                        return false;
                }
                // StopDelay uses the same comma rule as StartDelay.
                if (Data1.StopDelay != Data2.StopDelay)
                {
                    string a;
                    string b;
                    if (Data1.StopDelay != null && Data1.StopDelay.Contains(","))
                    {
                        string[] split = Data1.StopDelay.Split(',');
                        a = split[0];
                    }
                    else
                    {
                        a = Data1.StopDelay;
                    }

                    if (Data2.StopDelay != null && Data2.StopDelay.Contains(","))
                    {
                        string[] split = Data2.StopDelay.Split(',');
                        b = split[0];
                    }
                    else
                    {
                        b = Data2.StopDelay;
                    }

                    if (a != b)
                        return false;
                }
                // An ObjectID of "0" on either side skips this check, so "0" against "17" is not
                // counted as a difference.
                if (Data1.ObjectID != "0" && Data2.ObjectID != "0")
                {
                    if (Data1.ObjectID != Data2.ObjectID)
                        return false;//GetID could be 0
                }
                for (int i = 0; i < Constant.Timeschedule.MAX_NUMBER_OF_DAYTYPES; i++)
                {
                    if (Data1.Days.Length != Data2.Days.Length)
                        return false;
                    if (i >= Data1.Days.Length)
                        break;
                    // Times are compared by position, so the same times in a different order count
                    // as different; SortTimes on both makes the order irrelevant. Only positions
                    // below MAX_NUMBER_OF_TIMES_IN_DAY are compared, although the full counts must
                    // match.
                    for (int j = 0; j < Constant.Timeschedule.MAX_NUMBER_OF_TIMES_IN_DAY; j++)
                    {
                        if (Data1.Days[i].Times.Count != Data2.Days[i].Times.Count)
                            return false;
                        if (j < Data1.Days[i].Times.Count)
                        {
                            if (Data1.Days[i].Times[j] != null || Data2.Days[i].Times[j] != null)
                            {
                                if (Data1.Days[i].Times[j] != null && Data2.Days[i].Times[j] != null)
                                {
                                    if (Data1.Days[i].Times[j].Start != Data2.Days[i].Times[j].Start)
                                        return false;
                                    if (Data1.Days[i].Times[j].Stop != Data2.Days[i].Times[j].Stop)
                                        return false;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Holds a parsed start and stop pair so SortTimes can order times by DateTime.
            /// </summary>
            class StartStopDateTime
            {
                DateTime start;
                DateTime stop;

                public DateTime Start
                {
                    set
                    {
                        start = value;
                    }

                    get
                    {
                        return start;
                    }
                }

                public DateTime Stop
                {
                    set
                    {
                        stop = value;
                    }

                    get
                    {
                        return stop;
                    }
                }

                public StartStopDateTime(DateTime start, DateTime stop)
                {
                    this.start = start;
                    this.stop = stop;
                }
            }
        }
        #endregion
    }
}

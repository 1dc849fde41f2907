using System;
using System.Collections.Generic;
using BrataRex.Common.Functions;
using System.IO;
using System.Xml;
using BrataRex.Common;
using System.Drawing;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// One date range with an on/off state and an output value. It is shown in date schedule lists
    /// and stored as XML.
    /// </summary>
    public class DateSchedule : BaseFunction
    {
        private DateTime startDate;
        private DateTime stopDate;
        private bool timeSchedule;
        private double outPutValue;

        #region get / set

        /// <summary>
        /// Get or set the function start date
        /// </summary>
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        /// <summary>
        /// Get the function start date as a string
        /// </summary>
        public string StartDateString
        {
            get
            {
                // Uses the current culture, so the text changes with regional settings. It is for
                // display only and is not parsed back.
                return startDate.ToShortDateString() + " " + startDate.ToShortTimeString();
            }
        }

        /// <summary>
        /// Get or set the function stop date
        /// </summary>
        public DateTime StopDate
        {
            get { return stopDate; }
            set { stopDate = value; }
        }

        /// <summary>
        /// Get the function stop date as a string
        /// </summary>
        public string StopDateString
        {
            get
            {
                return stopDate.ToShortDateString() + " " + stopDate.ToShortTimeString();
            }
        }

        /// <summary>
        /// Set or get the time schedule status
        /// </summary>
        public bool TimeSchedule
        {
            get { return timeSchedule; }
            set { timeSchedule = value; }
        }

        /// <summary>
        /// Get the timeschedule status as a string
        /// </summary>
        public string TimeScheduleText
        {
            get
            {
                if (timeSchedule)
                {
                    return LM.Text("TILL");
                }
                return LM.Text("FRÅN");
            }
        }

        /// <summary>
        /// Get or set the current dates output value
        /// </summary>
        public double OutPutValue
        {
            get { return outPutValue; }
            set { outPutValue = value; }
        }

        #endregion

        #region construktors
        public DateSchedule()
        {
        }

        /// <summary>
        /// Convert.ToDateTime parses with the current culture. A null string gives
        /// DateTime.MinValue, and an unparsable string throws FormatException.
        /// </summary>
        public DateSchedule(string startDate, string stopDate, bool timeSchedule, double outPutValue)
        {
            this.startDate = Convert.ToDateTime(startDate);
            this.stopDate = Convert.ToDateTime(stopDate);
            this.timeSchedule = timeSchedule;
            this.outPutValue = outPutValue;
        }

        public DateSchedule(DateTime startDate, DateTime stopDate, bool timeSchedule, double outPutValue)
        {
            this.startDate = startDate;
            this.stopDate = stopDate;
            this.timeSchedule = timeSchedule;
            this.outPutValue = outPutValue;
        }
        #endregion

        /// <summary>
        /// Override the default ToString to get the DateSchedule properties on one line
        /// </summary>
        /// <returns>the datescedule properties</returns>
        public override string ToString()
        {
            // The dates use the current culture's default format, unlike the XML export.
            return startDate + "\t" + stopDate + "\t" + timeSchedule.ToString() + "\t" + outPutValue.ToString();
        }

        /// <summary>
        /// Check if two datetime is equal to this date
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="stopDate"></param>
        /// <returns></returns>
        public bool CompareDate(DateTime startDate, DateTime stopDate)
        {
            // The match needs exact equality, down to the tick.
            if (this.startDate == startDate && this.stopDate == stopDate)
            {
                return true;
            }
            return false;
        }

        #region XML Import Export

        /// <summary>
        /// Create a list of dateschedule from a string
        /// </summary>
        /// <param name="XMLStr">the xmlstring to parse</param>
        /// <returns>a list of dateschedule</returns>
        public static List<DateSchedule> CreateFromXMLString(string XMLStr)
        {
            List<DateSchedule> dateSchedules = new List<DateSchedule>();
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmldoc.XmlResolver = null;
            StringReader tr = new StringReader(XMLStr);
            // Malformed XML throws XmlException to the caller. That case is not caught here.
            xmldoc.Load(tr);
            // The root must be the first node. A leading XML declaration or comment makes this
            // check fail, and the result is an empty list.
            XmlNode list = xmldoc.FirstChild;
            if (list.NodeType != XmlNodeType.Element)
            {                
                return dateSchedules;
            }
            // A wrong root or a root with no children gives an empty list. A bad child gives null,
            // so callers must handle both.
            if (list.Name != "DateSchedule")
            {                
                return dateSchedules;
            }
            if (!list.HasChildNodes)
            {                
                return dateSchedules;
            }
            XmlNodeList dates = list.ChildNodes;
            foreach (XmlNode node in dates)
            {
                if (node.Name != "Date")
                {                   
                    // A whitespace or comment child also fails here, because its Name is not
                    // "Date".
                    return null;
                }
                if (node.Attributes == null)
                {                   
                    return null;
                }

                XmlAttributeCollection atrs = node.Attributes;
                DateSchedule ds = new DateSchedule();
                // Unknown attributes are skipped. An attribute that is missing leaves its default,
                // for example DateTime.MinValue or 0.
                for (int i = 0; i < atrs.Count; i++)
                {
                    try
                    {
                        string name = atrs.Item(i).Name;
                        string value = atrs.Item(i).Value;
                        // Start and Stop are read with the current culture. GetXMLString writes
                        // them in Swedish culture, so the two only round-trip when the formats
                        // agree.
                        if (name == "Start")
                            ds.StartDate = Convert.ToDateTime(value);
                        else if (name == "Stop")
                            ds.StopDate = Convert.ToDateTime(value);
                        else if (name == "Value")
                            ds.OutPutValue = Functions.StringToDouble(value);
                        else if (name == "On")
                            ds.TimeSchedule = Convert.ToBoolean(value);
                    }
                    catch (Exception)
                    {                        
                        // One unparsable attribute drops the whole list, not just this entry.
                        return null;
                    }
                }
                dateSchedules.Add(ds);
            }
            return dateSchedules;
        }

        /// <summary>
        /// Create a string from a list of dateschedule
        /// </summary>
        /// <param name="ds">the list of dateschedule</param>
        /// <param name="UserID">the userid, to link the string to a function</param>
        /// <returns>a xml string containing the dateschedule</returns>
        public static string GetXMLString(List<DateSchedule> ds, string UserID)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xml = new XmlTextWriter(sw);
            xml.Formatting = Formatting.Indented;

            xml.WriteStartElement("DateSchedule");
            // The UserID attribute is written here but CreateFromXMLString never reads it.
            xml.WriteAttributeString("UserID", UserID);

            for (int i = 0; i < ds.Count; i++)
            {
                xml.WriteStartElement("Date");
                // Dates are written in Swedish culture so the stored text has one fixed format.
                xml.WriteAttributeString("Start", ds[i].StartDate.ToString(Language.SwedishCulture));
                xml.WriteAttributeString("Stop", ds[i].StopDate.ToString(Language.SwedishCulture));
                // Written with the current culture. A decimal comma or point depends on the
                // machine, and reading it back depends on Functions.StringToDouble.
                xml.WriteAttributeString("Value", ds[i].OutPutValue.ToString());
                xml.WriteAttributeString("On", ds[i].TimeSchedule.ToString());
                xml.WriteEndElement();
            }
            // Writes an explicit closing tag even for an empty list, so the output is
            // <DateSchedule UserID="..."></DateSchedule>.
            xml.WriteFullEndElement();
            xml.Close();

            return sw.ToString();
        }


        #endregion


        #region overrides
        /// <summary>
        /// Compares field by field. Equals and GetHashCode stay reference-based, so == and Equals
        /// can give different answers. A null operand equals only null.
        /// </summary>
        public static bool operator ==(DateSchedule Data1, DateSchedule Data2)
        {
            if (ReferenceEquals(Data1, null) || ReferenceEquals(Data2, null))
                return ReferenceEquals(Data1, Data2);
            return Data1.StartDate == Data2.StartDate && Data1.StopDate == Data2.StopDate && Data1.OutPutValue == Data2.OutPutValue && Data1.TimeSchedule == Data2.TimeSchedule;
        }

        public static bool operator !=(DateSchedule Data1, DateSchedule Data2)
        {
            return !(Data1 == Data2);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        /// <summary>
        /// Check if two list of dateschedules are identical
        /// </summary>
        /// <param name="Data1"></param>
        /// <param name="Data2"></param>
        /// <returns></returns>
        public static bool IdenticalList(List<DateSchedule> Data1, List<DateSchedule> Data2)
        {
            if (Data1 == null || Data2 == null)
            {
                return false;
            }
            if (Data1.Count != Data2.Count)
            {
                return false;
            }
            bool identical;
            bool[] matched = new bool[Data2.Count];
            for (int i = 0; i < Data1.Count; i++)
            {
                identical = false;
                for (int j = 0; j < Data1.Count; j++)
                {
                    if (!matched[j] && Data1[i] == Data2[j])
                    {
                        matched[j] = true;
                        identical = true;
                        break;
                    }
                }
                if (!identical)
                {
                    return false;
                }
            }
            return true;
        }



        #endregion




        protected override string StatusText()
        {
            return "";
        }

        /// <summary>
        /// Green when the range switches on, white otherwise. The position argument is not used.
        /// </summary>
        protected override Color CurrentColor(object position)
        {
            if (timeSchedule)
                return Color.DarkGreen;
            return Color.White;
        }

        public override string EventTime
        {
            get { return ""; }
            set { }
        }

        public override string EventID
        {
            get { return ""; }
            set { }
        }
    }
}

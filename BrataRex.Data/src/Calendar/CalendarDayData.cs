/*
 * Represents one calendar day as a date plus a day type and optional text, ordered by date through
 * CompareTo. GetNameFromDayInfoEnum turns a day type into a display label that depends on the
 * current thread culture. CreateFromXMLString cuts a serialized list of these days out of a larger
 * text and deserializes it with XmlSerializer, which relies on the parameterless constructor and
 * the three public properties.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.IO;
using System.Xml.Serialization;

using BrataRex.Common;
using System.Threading;
using BrataRex.Enumerators;

namespace BrataRex.Data.Calendar
{
    /// <summary>
    /// Summary pointdescription for CalendarDayData.
    /// </summary>
    public class CalendarDayData : IComparable
    {
        private DateTime dateTime;
        private EnumDayType dayType;
        /// <summary>
        /// Stays null unless the three-argument constructor or the Text setter supplies a value.
        /// </summary>
        private String text = null;

        public CalendarDayData( EnumDayType dayType, DateTime dateTime ) 
        {
            this.dayType = dayType;
            this.dateTime = dateTime;
            this.text = null;
        }

        public CalendarDayData(EnumDayType dayType, DateTime dateTime, String text)
        {
            this.dayType = dayType;
            this.dateTime = dateTime;
            this.text = text;
        }

        /// <summary>
        /// Labels are translated through the language resource manager only under the culture names
        /// "sv" or "sv-SE", compared upper-cased. longText matters only for the three special day
        /// types, where it chooses the long or the short label.
        /// </summary>
        public static String GetNameFromDayInfoEnum(EnumDayType dayType, Boolean longText)
        {
            if (Thread.CurrentThread.CurrentCulture.Name.ToUpper() == "SV" || Thread.CurrentThread.CurrentCulture.Name.ToUpper() == "SV-SE")
            {
                if (dayType == EnumDayType.StorHelgafton)
                {
                    return Common.LanguageResourceManager.LM.Text("Helgafton");
                }
                else if (dayType == EnumDayType.Helgdag)
                {
                    return Common.LanguageResourceManager.LM.Text("Helgdag");
                }
                else if (dayType == EnumDayType.Special1)
                {
                    if (longText)
                        return Common.LanguageResourceManager.LM.Text("Specialdag 1");
                    else
                        return Common.LanguageResourceManager.LM.Text("SP1");
                }
                else if (dayType == EnumDayType.Special2)
                {
                    if (longText)
                        return Common.LanguageResourceManager.LM.Text("Specialdag 2");
                    else
                        return Common.LanguageResourceManager.LM.Text("SP2");
                }
                else if (dayType == EnumDayType.Special3)
                {
                    if (longText)
                        return Common.LanguageResourceManager.LM.Text("Specialdag 3");
                    else
                        return Common.LanguageResourceManager.LM.Text("SP3");
                }
                else
                {
                    // Any other day type gets an empty label under Swedish culture.
                    return "";
                }
            }
            else
            {

                // Other cultures get the enum member name, and longText is ignored.
                return dayType.ToString(); // return name of enum type
            }
        }

        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }

        public EnumDayType DayType
        {
            get { return dayType; }
            set { dayType = value; }
        }

        public String Text
        {
            get { return text; }
            set { text = value; }
        }


        public CalendarDayData() { }

        /// <summary>
        /// Returns null when either the opening or the closing ArrayOfCalendarDayData tag is
        /// missing. Malformed XML between them makes Deserialize throw to the caller.
        /// </summary>
        public static List<CalendarDayData> CreateFromXMLString(String XMLStr)
        {
            // The opening tag is searched without its closing bracket, so attributes such as
            // namespace declarations stay inside the cut.
            int startIndex = XMLStr.IndexOf("<ArrayOfCalendarDayData");
            String endStr = "</ArrayOfCalendarDayData>";
            int endIndex = XMLStr.IndexOf(endStr);
            if (startIndex == -1 || endIndex == -1)
                return null;

            // The length runs from the opening tag to just past the closing one. Example: with the
            // start at 5 and the 25-character closing tag at 100, the length is 120 and the cut
            // ends at 125.
            XMLStr = XMLStr.Substring(startIndex, endStr.Length + endIndex - startIndex);

            StringReader sr = new StringReader(XMLStr);
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(List<CalendarDayData>));
            
            List<CalendarDayData> result = xs.Deserialize(sr) as List<CalendarDayData>;
            sr.Close();
            

            return result;
        }

        /// <summary>
        /// Compares dates only, so two days with the same date but different types count as equal.
        /// obj must be a CalendarDayData, or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            CalendarDayData cdd = (CalendarDayData)obj;
            return DateTime.CompareTo(cdd.dateTime);
        }
    }
}

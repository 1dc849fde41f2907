using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BrataRex.Common
{
    /// <summary>
    /// Lists of time schedules and other program objects of a controller.
    /// </summary>
    public class TimeSchedule
    {
        /// <summary>
        /// A program object by its number and object id.
        /// </summary>
        public class Listitem
        {
            private string nr;
            private string objectID;

            public string Nr { get { return nr; } set { nr = value; } }
            public string ObjectID { get { return objectID; } set { objectID = value; } }
        }

        [XmlRoot("OList")]
        public class OList
        {
            private List<Listitem> item = new List<Listitem>();

            [XmlElement("Listitem")]
            public List<Listitem> Item { get { return item; } }

            public void AddItem(Listitem listItem)
            {
                item.Add(listItem);
            }

            public string GetXMLString()
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(OList));
                StringWriter sw = new StringWriter();
                xmlSer.Serialize(sw, this);
                return sw.ToString();
            }
        }

        /// <summary>
        /// A time schedule's object id with its controller (DucID) and number.
        /// </summary>
        public class TimeScheduleObjectNrList
        {
            private int objectID;
            private int ducID;
            private int nr;

            public int ObjectID { get { return objectID; } set { objectID = value; } }
            public int DucID { get { return ducID; } set { ducID = value; } }
            public int Nr { get { return nr; } set { nr = value; } }
        }
    }
}

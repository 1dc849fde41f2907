/*
 * Reads the alarm XML written by XMLDataWriterObject back into Alarm objects. Get checks that the
 * first node is an ObjectStatic element, then builds an Alarm from the attributes of each Alarm
 * child. GetAlarm handles the alarm-specific attributes and passes the rest to AddCommon, which
 * sets the fields every Base shares.
 */
using System;
using System.Xml;
using System.Collections;

namespace BrataRex.Data.Object
{
    ///
    ///
    ///Reader classes Static objects
    ///
    ///
    public class XMLDataReaderObject : XMLDataReader
    {
        public XMLDataReaderObject(string StartElement)
        {
            xmlDoc = new XmlDocument();
            al = new ArrayList();
            startElement = StartElement;
        }

        /// <summary>
        /// Clears and returns the same list al on every call, so a list returned earlier is emptied
        /// by the next call. It returns null rather than an empty list when the first node isn't an
        /// ObjectStatic element or has no children. An XML declaration in front of the root is
        /// itself the first node, so it also leads to null.
        /// </summary>
        public override ArrayList Get()
        {
            int count = al.Count;
            if (count > 0)
                al.RemoveRange(0, count);

            XmlNode root = xmlDoc.FirstChild;
            if (root.NodeType != XmlNodeType.Element)
                return null;
            if (root.Name != "ObjectStatic")
                return null;
            if (!root.HasChildNodes)
                return null;

            XmlNodeList nodes = root.ChildNodes;
            Base obj = null;
            foreach (XmlNode node in nodes)
            {
                // A child with no attributes, such as a text or comment node, ends the whole read
                // with null, even if some alarms were already collected.
                if (node.Attributes == null)
                    return null;

                switch (node.Name)
                {
                    case "Alarm":
                        obj = GetAlarm(node.Attributes);
                        break;
                    // An unknown element name is skipped.
                    default:
                        continue;
                }
                al.Add(obj);
            }
            return al;
        }

        /// <summary>
        /// Attribute names not listed here, such as the OTYPE attribute the writer adds, are
        /// ignored. SORT and LED go through Convert.ToInt32, which throws on non-numeric text.
        /// </summary>
        private Base AddCommon(Base aobj, string attrName, string attrValue)
        {
            switch (attrName)
            {
                case "OID":
                    aobj.ObjectID = attrValue;
                    break;
                case "PID":
                    aobj.PlantID = attrValue;
                    break;
                case "NAME":
                    aobj.ObjectName = attrValue;
                    break;
                case "PARENT":
                    aobj.GroupID = attrValue;
                    break;
                case "ADRESS":
                    aobj.AddressInfo = new SysInfo(attrValue);
                    break;
                case "SORT":
                    aobj.SortIndexInGroup = Convert.ToInt32(attrValue);
                    break;
                case "LED":
                    aobj.LedNumber = Convert.ToInt32(attrValue);
                    break;
            }
            return aobj;
        }

        private Alarm GetAlarm(XmlAttributeCollection attributes)
        {
            Alarm alarm = new Alarm();
            for (int i = 0; i < attributes.Count; i++)
            {
                string attrName = attributes.Item(i).Name;
                string attrValue = attributes.Item(i).Value;
                switch (attrName)
                {
                    case "ALTXT":
                        alarm.AlarmText = attrValue;
                        break;
                    case "ALCLASS":
                        alarm.AlarmClass = attrValue;
                        break;
                    case "ALBLOCK":
                        alarm.AlarmBlocking = attrValue;
                        break;
                    case "ACBLOCK":
                        // Only the exact text "True", which is what a .NET bool writes, counts as
                        // true; "true" or "1" give false.
                        alarm.AcknowledgeBlocking = attrValue == "True";
                        break;
                    case "DELAY":
                        alarm.Delay = Convert.ToInt32(attrValue);
                        break;
                    case "NO":
                        alarm.NONC = attrValue;
                        break;
                    default:
                        alarm = (Alarm)AddCommon(alarm, attrName, attrValue);
                        break;
                }
            }
            return alarm;
        }
    }
}

/*
 * Converts lists of event records to and from an XML string. ToXMLString writes an
 * EventTableDataList root carrying a LastEvent flag, with one EventTableData element per record
 * and each property as an attribute. CreateFromXMLString reads that same shape back into new
 * objects. The two methods share only the element and attribute names, so those names must stay
 * identical in both for a round trip to work.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// Plain record whose integer properties default to 0 and string properties to null when their
    /// attribute is absent; EventTime is kept as text, exactly as it was read or written.
    /// </summary>
    public class EventTableData
    {
        int iD;
        int objektID;
        int plantID;
        int parentID;
        string eventTime;
        string code;
        string codeEx;
        string alarmClass;

        public int ID { get { return iD; } set { iD = value; } }
        public int ObjektID { get { return objektID; } set { objektID = value; } }
        public int PlantID { get { return plantID; } set { plantID = value; } }
        public int ParentID { get { return parentID; } set { parentID = value; } }
        public string EventTime { get { return eventTime; } set { eventTime = value; } }
        public string Code { get { return code; } set { code = value; } }
        public string CodeEx { get { return codeEx; } set { codeEx = value; } }
        public string AlarmClass { get { return alarmClass; } set { alarmClass = value; } }

        public static List<EventTableData> CreateFromXMLString(
               string XMLStr,
               out bool LastEvent)
        {

            XmlDocument objXml = new XmlDocument();
            // With no resolver, the document does not fetch external resources such as DTDs while
            // loading.
            objXml.XmlResolver = null;
            List<EventTableData> etdlist = null;

            StringReader strR = new StringReader(XMLStr);
            objXml.Load(strR); ;
            LastEvent = false;

            // The root must be the very first node, so input that begins with an XML declaration
            // or a comment returns null; ToXMLString writes neither, so its own output passes.
            XmlNode root = objXml.FirstChild;

            if (root.NodeType != XmlNodeType.Element) return null;
            if (root.Name != "EventTableDataList") return null;

            XmlAttributeCollection attrC = root.Attributes;

            if (attrC != null)
            {
                // LastEvent is read only when it is the root's sole attribute; any other attribute
                // count leaves it false.
                if (attrC.Count == 1)
                {
                    if (attrC.Item(0).Name == "LastEvent")
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any case, matching
                        // bool.ToString in ToXMLString; other text throws FormatException.
                        LastEvent = Convert.ToBoolean(attrC.Item(0).Value);
                    }
                }
            }

            // A root with no children yields null, not an empty list, so callers must check for
            // null before using the result.
            if (!root.HasChildNodes)
            {
                return null;
            }

            XmlNodeList EvTableDataNodes = root.ChildNodes;
            etdlist = new List<EventTableData>();

            foreach (XmlNode ni in EvTableDataNodes)
            {
                EventTableData temp = new EventTableData();
                // The first unexpected child ends parsing: records collected before it are
                // returned and any later siblings are ignored.
                if (ni.NodeType != XmlNodeType.Element) return etdlist;
                if (ni.Name != "EventTableData") return etdlist;

                if (ni.Attributes == null) return etdlist;
                XmlAttributeCollection xac = ni.Attributes;
                string Name;
                string Value;

                for (int i = 0; i < xac.Count; i++)
                {
                    Name = xac.Item(i).Name;
                    Value = xac.Item(i).Value;

                    // Names match exactly and case-sensitively; unknown attributes are skipped,
                    // and a non-numeric or out-of-range ID value throws instead of being skipped.
                    switch (Name)
                    {
                        case "ID": { temp.ID = Convert.ToInt32(Value); break; }
                        case "ObjektID": { temp.ObjektID = Convert.ToInt32(Value); break; }
                        case "PlantID": { temp.PlantID = Convert.ToInt32(Value); break; }
                        case "ParentID": { temp.ParentID = Convert.ToInt32(Value); break; }
                        case "EventTime": { temp.EventTime = Value; break; }
                        case "Code": { temp.Code = Value; break; }
                        case "CodeEx": { temp.CodeEx = Value; break; }
                        case "AlarmClass": { temp.AlarmClass = Value; break; }
                    }
                }

                etdlist.Add(temp);
            }

            return etdlist;
        }

        public static string ToXMLString(List<EventTableData> tilist, bool LastEvent)
        {
            StringWriter strW = new StringWriter();
            XmlTextWriter XMLwriter = new XmlTextWriter(strW);
            XMLwriter.Formatting = Formatting.Indented;
            XMLwriter.WriteStartElement("EventTableDataList");
            // bool.ToString writes "True" or "False", which the reader converts back.
            XMLwriter.WriteAttributeString("LastEvent", LastEvent.ToString());

            foreach (var item in tilist)
            {
                XMLwriter.WriteStartElement("EventTableData");
                XMLwriter.WriteAttributeString("ID", item.ID.ToString());
                XMLwriter.WriteAttributeString("ObjektID", item.ObjektID.ToString());
                XMLwriter.WriteAttributeString("PlantID", item.PlantID.ToString());
                XMLwriter.WriteAttributeString("ParentID", item.ParentID.ToString());
                XMLwriter.WriteAttributeString("EventTime", item.EventTime);
                XMLwriter.WriteAttributeString("Code", item.Code);
                XMLwriter.WriteAttributeString("CodeEx", item.CodeEx);
                XMLwriter.WriteAttributeString("AlarmClass", item.AlarmClass);
                XMLwriter.WriteEndElement();
            }

            // Forces an explicit closing tag, so an empty list produces an empty root element with
            // no children, which the reader turns into null.
            XMLwriter.WriteFullEndElement();
            return strW.ToString();
        }
    }
}

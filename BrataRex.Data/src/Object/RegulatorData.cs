/*
 * Keeps a display flag and one regulator parameter set. The nested Parameters class carries user,
 * CCU, number and object identifiers plus four SysInfo values. It round-trips them through a
 * single RegulatorParameter XML element whose attributes hold each value: GetXMLString writes the
 * element and CreateFromXMLString reads it back. Identical compares two sets on selected fields.
 */
using System;
using System.IO;
using System.Xml;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// Summary pointdescription for RegulatorData.
    /// </summary>
    public class RegulatorData
    {
        private bool displayParameters = false;

        /// <summary>
        /// Replaces the held set rather than adding to it; a null argument is stored as is.
        /// </summary>
        public void AddParameters(Parameters parameters)
        {
            this.parameters = parameters;
        }

        public Parameters GetParameters()
        {
            return parameters;
        }

        public bool DisplayParameters
        {
            get { return displayParameters; }
            set { displayParameters = value; }
        }

        /// <summary>
        /// Starts with an empty set, so GetParameters returns an object before AddParameters is
        /// called.
        /// </summary>
        private Parameters parameters = new Parameters();

        public RegulatorData()
        {
        }

        public class Parameters
        {
            private string userID = "";
            private string number = "";
            private string ccu = "";
            /// <summary>
            /// Has no public property, so only the XML methods of this class read and write it.
            /// </summary>
            private string ObjectID = "";

            public string UserID { get { return userID; } set { userID = value; } }
            public string Number { get { return number; } set { number = value; } }
            public string CCU { get { return ccu; } set { ccu = value; } }
            public SysInfo DZone { get { return dZone; } set { dZone = value; } }
            public SysInfo LoopTime { get { return loopTime; } set { loopTime = value; } }
            public SysInfo PValue { get { return pValue; } set { pValue = value; } }
            public SysInfo DValue { get { return dValue; } set { dValue = value; } }

            private SysInfo dZone = new SysInfo();
            private SysInfo loopTime = new SysInfo();
            private SysInfo pValue = new SysInfo();
            private SysInfo dValue = new SysInfo();


            public Parameters()
            { }

            /// <summary>
            /// The four arguments replace the fresh SysInfo defaults. A null argument makes
            /// GetXMLString throw when it calls ToString.
            /// </summary>
            public Parameters(SysInfo dZone, SysInfo loopTime, SysInfo pValue, SysInfo dValue)
                : this()
            {
                this.dZone = dZone;
                this.loopTime = loopTime;
                this.pValue = pValue;
                this.dValue = dValue;
            }

            /// <summary>
            /// Attributes are written in a fixed order from the four strings and the SysInfo texts.
            /// No XML declaration is written, so the output starts directly with the element, which
            /// CreateFromXMLString requires.
            /// </summary>
            public string GetXMLString()
            {
                StringWriter sw = new StringWriter();
                XmlTextWriter xmlTW = new XmlTextWriter(sw);

                xmlTW.Formatting = Formatting.Indented;

                xmlTW.WriteStartElement("RegulatorParameter");

                xmlTW.WriteAttributeString("UserID", this.UserID);
                xmlTW.WriteAttributeString("CCU", this.CCU);
                xmlTW.WriteAttributeString("Number", this.Number);
                xmlTW.WriteAttributeString("ObjectID", this.ObjectID);

                xmlTW.WriteAttributeString("DZone", this.dZone.ToString());
                xmlTW.WriteAttributeString("LoopTime", this.loopTime.ToString());
                xmlTW.WriteAttributeString("PValue", this.pValue.ToString());
                xmlTW.WriteAttributeString("DValue", this.dValue.ToString());

                // Forces a separate closing tag even though the element has no content.
                xmlTW.WriteFullEndElement();
                // Closing flushes everything into the StringWriter before its text is read.
                xmlTW.Close();

                return sw.ToString();
            }

            /// <summary>
            /// Only the document's first node is inspected, so text that begins with an XML
            /// declaration or a comment returns null. Malformed XML throws from Load to the caller.
            /// </summary>
            public static Parameters CreateFromXMLString(String XMLStr)
            {
                Parameters p = new Parameters();

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                StringReader sr = new StringReader(XMLStr);

                doc.Load(sr);

                XmlNode n = doc.FirstChild;
                if (n.NodeType != XmlNodeType.Element)
                    return null;
                if (n.Name != "RegulatorParameter")
                    return null;

                if (n.Attributes == null)
                    return null;

                XmlAttributeCollection attr = n.Attributes;
                // Unknown attributes are ignored, and missing ones keep their defaults: empty
                // strings and fresh SysInfo objects. SysInfo texts are passed to the
                // SysInfo(string) constructor.
                for (int i = 0; i < attr.Count; ++i)
                {
                    String name = attr.Item(i).Name;
                    String value = attr.Item(i).Value;

                    if (name == "CCU")
                        p.CCU = value;
                    else if (name == "Number")
                        p.Number = value;
                    else if (name == "UserID")
                        p.UserID = value;
                    else if (name == "ObjectID")
                        p.ObjectID = value;
                    else if (name == "DZone")
                        p.DZone = new SysInfo(value);
                    else if (name == "LoopTime")
                        p.LoopTime = new SysInfo(value);
                    else if (name == "PValue")
                        p.PValue = new SysInfo(value);
                    else if (name == "DValue")
                        p.DValue = new SysInfo(value);
                }
                return p;
            }

            /// <summary>
            /// Returns false when either side is null, including when both are. Only CCU, Number
            /// and the Name and ObjectID of each SysInfo are compared; the UserID and ObjectID of
            /// the sets are not.
            /// </summary>
            public static Boolean Identical(Parameters Data1, Parameters Data2)
            {
                if (Data1 == null || Data2 == null) return false;

                if (Data1.CCU != Data2.CCU) return false;
                if (Data1.Number != Data2.Number) return false;
                if (Data1.DZone.Name != Data2.DZone.Name || Data1.DZone.ObjectID != Data2.DZone.ObjectID) return false;
                if (Data1.LoopTime.Name != Data2.LoopTime.Name || Data1.LoopTime.ObjectID != Data2.LoopTime.ObjectID) return false;
                if (Data1.PValue.Name != Data2.PValue.Name || Data1.PValue.ObjectID != Data2.PValue.ObjectID) return false;
                if (Data1.DValue.Name != Data2.DValue.Name || Data1.DValue.ObjectID != Data2.DValue.ObjectID) return false;

                return true;

            }
        }
    }
}

/*
 * Holds the live state of plant objects as Dynamic records, filled either from a nine-column
 * DataTable or from a DYNAMICLIST element whose DYNAMIC children carry the same values as
 * attributes. ToXMLString writes those same names, so Init(string) can read its output back.
 * ObjectList.InitDynamic pairs each record with an object by ObjectID. Failures are stored in
 * lastError, which nothing here clears, so HasError stays true after a later successful Init.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using System.IO;
using BrataRex.Data.Enumerators;

namespace BrataRex.Data.Object
{
    public class DynamicList : ArrayList
    {
        private ProgramLog lastError;

        public DynamicList()
        {
        }


        public bool HasError()
        {
            if (this.LastError == null)
                return false;
            return true;
        }

        public ProgramLog LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// One object's live state, stored as delivered with no validation. Fields missing from the
        /// XML keep null, false or 0.
        /// </summary>
        public class Dynamic
        {
            public string ObjectID;
            public string PlantID;
            public string CurrenValue;
            public string ValueTimeStamp;
            public bool Manuel;
            public bool Alarm;
            public bool Ack;
            public int ErrCode;
            public string Status;          

            public Dynamic()
            {
            }
        }

        /// <summary>
        /// Appends one Dynamic per row, reading columns 0 to 8 by position. lastObjectIdAdded is
        /// set right after the ID is read, so when a later column of the same row fails, the log
        /// names that row. Rows added before the failure stay in the list.
        /// </summary>
        public bool Init(DataTable dtable)
        {
            string lastObjectIdAdded = "";
            try
            {
                foreach (DataRow row in dtable.Rows)
                {
                    object[] item = row.ItemArray;
                    Dynamic currentDynamic = new Dynamic();
                    currentDynamic.ObjectID = item[0].ToString();
                    lastObjectIdAdded = currentDynamic.ObjectID;

                    currentDynamic.PlantID = item[1].ToString();
                    // Decimal points become commas ("12.5" becomes "12,5"), and the value stays a
                    // string.
                    currentDynamic.CurrenValue = item[2].ToString().Replace('.', ',');
                    currentDynamic.ValueTimeStamp = item[3].ToString();                    
                    // Convert.ToBoolean and Convert.ToInt32 throw on DBNull or unparsable values,
                    // which ends in the catch below.
                    currentDynamic.Manuel = Convert.ToBoolean(item[4]);
                    currentDynamic.Alarm = Convert.ToBoolean(item[5]);
                    currentDynamic.Ack = Convert.ToBoolean(item[6]);
                    currentDynamic.ErrCode = Convert.ToInt32(item[7]);
                    currentDynamic.Status = item[8].ToString();                    

                    this.Add(currentDynamic);
                }
            }
            catch (Exception)
            {
                lastError = new ProgramLog("DynamicList");
                lastError.SetErrorLog(EnumErrorMessage.ERR_DATACONVERT,"Intialize",
                    "Object ID" + String.Format("={0}",lastObjectIdAdded));
                return false;
            }            
            return true;
        }



        /// <summary>
        /// Malformed text throws from Load, uncaught. The DYNAMICLIST element must be the first
        /// node: an XML declaration would come first and make Init(XmlNode) fail. With XmlResolver
        /// null, Load does not fetch external resources.
        /// </summary>
        public bool Init(string XMLString)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            StringReader stringReader = new StringReader(XMLString);
            doc.Load(stringReader);
            XmlNode node = doc.FirstChild;
            if (Init(node) == false)
            {
                lastError = new ProgramLog("DynamicList");
                lastError.SetErrorLog(EnumErrorMessage.ERR_DATACONVERT, "Init");
                return false;
            }           
            return true;            
        }

        /// <summary>
        /// Each child becomes one Dynamic built from its attributes. Child names are not checked
        /// and unknown attributes are ignored. A child without an attribute collection, such as a
        /// comment, returns false after earlier children were added. Bad boolean or number text
        /// throws to the caller.
        /// </summary>
        public bool Init(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
                return false;

            if (Node.Name != "DYNAMICLIST")
                return false;

            if (Node.Attributes == null)
                return false;

            if (Node.ChildNodes == null)
                return true;

            foreach (XmlNode ChildNode in Node)
            {
                if (ChildNode.Attributes == null)
                    return false;

                string key = null;
                string value = null;
                XmlAttributeCollection attributeCollection = ChildNode.Attributes;
                Dynamic currentDynamic = new Dynamic();
                int i;
                for (i = 0; i < attributeCollection.Count; i++)
                {
                    key = attributeCollection.Item(i).Name;
                    value = attributeCollection.Item(i).Value;
                    switch (key)
                    {
                        case "OID":
                            currentDynamic.ObjectID = value;
                            break;
                        case "PID":
                            currentDynamic.PlantID = value;
                            break;
                        case "CV":
                            currentDynamic.CurrenValue = value;
                            break;
                        case "CVTIME":
                            currentDynamic.ValueTimeStamp = value;
                            break;
                        case "MAN":
                            currentDynamic.Manuel = Convert.ToBoolean(value);
                            break;
                        case "ALARM":
                            currentDynamic.Alarm = Convert.ToBoolean(value);
                            break;
                        case "ACK":
                            currentDynamic.Ack = Convert.ToBoolean(value);
                            break;
                        case "ERRCODE":
                            currentDynamic.ErrCode = Convert.ToInt32(value);
                            break;
                        case "STATUS":
                            currentDynamic.Status = value;
                            break;
                        default:
                            break;
                    }
                }
                this.Add(currentDynamic);                
            }           
            return true;
        }

        public void ToXMLString(XmlTextWriter writer)
        {
            writer.WriteStartElement("DYNAMICLIST");            
            foreach (Dynamic d in this)
            {
                writer.WriteStartElement("DYNAMIC");
                writer.WriteAttributeString("OID", d.ObjectID);
                writer.WriteAttributeString("PID", d.PlantID);
                writer.WriteAttributeString("CV", d.CurrenValue);
                writer.WriteAttributeString("CVTIME", d.ValueTimeStamp);
                // Booleans are written as "True" or "False", which Convert.ToBoolean reads back.
                writer.WriteAttributeString("MAN", d.Manuel.ToString());
                writer.WriteAttributeString("ALARM", d.Alarm.ToString());
                writer.WriteAttributeString("ACK", d.Ack.ToString());
                writer.WriteAttributeString("ERRCODE", d.ErrCode.ToString());
                writer.WriteAttributeString("STATUS", d.Status);
                writer.WriteEndElement();    
            }

            writer.WriteEndElement();
            return;
        }

        /// <summary>
        /// Output is indented four spaces and has no XML declaration, which matches Init(string)
        /// expecting the element as the first node.
        /// </summary>
        public string ToXMLString()
        {
            StringWriter outString = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(outString);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 4;
            this.ToXMLString(writer);
            return outString.ToString();
        }
    }
}

/*
 * Holds one program log entry as plain strings (type, event time, response time, code, machine
 * name, class, function and message) and moves it in and out of XML in two incompatible shapes.
 * Set and Get use an upper-case PROGRAMLOG element that also carries the event id.
 * CreateFromXMLString, CreateListFromXMLString and both GetXMLString overloads use a mixed-case
 * ProgramLog element and a ProgramLogList wrapper, and they carry no event id. SetInfoLog and
 * SetErrorLog fill in an entry, storing the enum member name as the code. GetMessage then turns
 * logType plus code back into display text, and CurrentColor picks a colour from logType.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;
using BrataRex.Enumerators;
using BrataRex.Common;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// The root name and the XmlElement attributes on the properties only matter to XmlSerializer;
    /// none of the hand-written XML methods below read them, so renaming an attribute here does not
    /// change their output.
    /// </summary>
    [XmlRootAttribute("ProgramLog")]
    public class ProgramLog : BaseFunction
    {
        #region private verable

        /// <summary>
        /// Starts as an empty string because Get calls ToString on EventID. The other string fields
        /// stay null until a constructor, a setter, Set, Reset or one of the Set…Log methods
        /// assigns them.
        /// </summary>
        private string eventID = "";
        private EnumErrorMessage enumErrorMessage;
        private EnumInfoMessage enumInfoMessage;
        private string message;
        private string functionName;
        private string className;
        private string computerName;
        private string code;
        private string logType;
        /// <summary>
        /// Holds either the text SetTime builds (culture date text plus a three-digit millisecond
        /// suffix) or whatever text was read from XML; it is never parsed here except in
        /// DateEventTime.
        /// </summary>
        private string eventTime;
        /// <summary>
        /// No shown method computes this value; it is only copied to and from XML and through the
        /// property.
        /// </summary>
        private string responsTime;

        #endregion

        #region read XMLNode

        /// <summary>
        /// Returns false and leaves the object untouched unless the node is an element named
        /// exactly PROGRAMLOG (case-sensitive) with an attribute collection. Known attributes
        /// overwrite fields, unknown ones are ignored, and absent ones leave earlier values in
        /// place, so reusing an instance keeps stale data unless Reset is called first.
        /// </summary>
        public bool Set(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
                return false;
            
            if (Node.Name != "PROGRAMLOG")
                return false;
            
            if (Node.Attributes == null)
                return false;

            string name;
            string val;
            XmlAttributeCollection attributes = Node.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                #region loop through all attributes
                name = attributes.Item(i).Name;
                val = attributes.Item(i).Value;

                switch (name)
                {
                    // EVENTIDID matches the name Get writes, so a Get/Set round trip keeps the
                    // event id; the string-based formats below drop it.
                    case "EVENTIDID":
                        this.EventID = val;
                        break;
                    case "LOGTYPE":
                        this.LogType = val;
                        break;
                    case "EVENTTIME":
                        this.EventTime = val;
                        break;
                    case "RESPONSTIME":
                        this.ResponsTime = val;
                        break;
                    case "CODE":
                        this.Code = val;
                        break;
                    case "COMPUTERNAME":
                        this.ComputerName = val;
                        break;
                    case "CLASSNAME":
                        this.ClassName = val;
                        break;
                    case "FUNCTIONNAME":
                        this.FunctionName = val;
                        break;
                    case "MESSAGE":
                        this.Message = val;
                        break;
                    default:
                        break;
                }

                #endregion
            }
            return true;
        }

        #endregion

        #region write XMLData

        /// <summary>
        /// Writes one PROGRAMLOG element at the writer's current position. The caller owns the
        /// writer and must open and close any enclosing document or elements. Always returns true;
        /// attributes appear in the fixed order below.
        /// </summary>
        public bool Get(XmlTextWriter writer)
        {
            writer.WriteStartElement("PROGRAMLOG");
            writer.WriteAttributeString("EVENTIDID", this.EventID.ToString());
            writer.WriteAttributeString("LOGTYPE", this.LogType);
            writer.WriteAttributeString("EVENTTIME", this.EventTime);
            writer.WriteAttributeString("RESPONSTIME", this.ResponsTime);
            writer.WriteAttributeString("CODE", this.Code);
            writer.WriteAttributeString("COMPUTERNAME", this.ComputerName);
            writer.WriteAttributeString("CLASSNAME", this.ClassName);
            writer.WriteAttributeString("FUNCTIONNAME", this.FunctionName);
            writer.WriteAttributeString("MESSAGE", this.Message);
            writer.WriteEndElement();

            return true;
        }

        #endregion

        #region constructor

        /// <summary>
        /// Leaves every field except eventID null; SetInfoLog or SetErrorLog is what normally fills
        /// the entry afterwards.
        /// </summary>
        public ProgramLog()
            : base()
        {
        }

        /// <summary>
        /// programlog med värden
        /// </summary>
        /// <param name="ClassName"></param>
        public ProgramLog(string ClassName)
            : this()
        {
            // Sets message, class, computer name and code, but functionName, logType, eventTime
            // and responsTime stay null, so GetMessage returns an empty string until a Set…Log
            // call sets logType.
            Message = "";
            this.className = ClassName;
            ComputerName = "";
            Code = "";
        }

        #endregion

        #region property

        public override string EventID
        {
            get { return eventID; }
            set { eventID = value; }
        }

        #endregion

        #region public functions

        /// <summary>
        /// Clears the fields that SetInfoLog and SetErrorLog overwrite. The className line assigns
        /// the field to itself through its own property, so the class name survives. Event time,
        /// computer name, response time and event id are kept. Afterwards logType is "", so
        /// GetMessage returns an empty string and CurrentColor returns yellow.
        /// </summary>
        public void Reset()
        {
            message = "";
            className = this.ClassName;
            functionName = "";
            logType = "";
            code = "";
        }

        /// <summary>
        /// create an object from formated string
        /// </summary>
        /// <param name="XMLStr"></param>
        /// <returns></returns>
        public static ProgramLog CreateFromXMLString(string XMLStr)
        {
            // A fresh instance is filled even though any of the null returns below discard it.
            ProgramLog programLog = new ProgramLog();

            XmlDocument doc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            string name;
            string val;

            StringReader stream = new StringReader(XMLStr);

            // Malformed XML makes Load throw; nothing here catches it, so callers get the
            // exception rather than null.
            doc.Load(stream);

            // Only the very first child is examined. If the string starts with an XML declaration,
            // that declaration is the first child and the element check returns null. GetXMLString
            // never writes a declaration, so its own output passes.
            XmlNode theNode = doc.FirstChild;

            if (theNode.NodeType != XmlNodeType.Element)
                return null;
            
            // The name check is case-sensitive, so the upper-case PROGRAMLOG element produced by
            // Get is rejected with null.
            if (theNode.Name != "ProgramLog")
                return null;

            XmlAttributeCollection attributes = theNode.Attributes;
            if (attributes == null)
                return null;

            // Matches attribute names exactly as GetXMLString writes them; unknown names are
            // skipped, and EventID is never read because that format does not contain it.
            for (int i = 0; i < attributes.Count; i++)
            {
                name = attributes.Item(i).Name;
                val = attributes.Item(i).Value;
                if (name == "LogType")
                    programLog.LogType = val;
                else if (name == "EventTime")
                    programLog.EventTime = val;
                else if (name == "ResponsTime")
                    programLog.ResponsTime = val;
                else if (name == "Code")
                    programLog.Code = val;
                else if (name == "ComputerName")
                    programLog.ComputerName = val;
                else if (name == "ClassName")
                    programLog.ClassName = val;
                else if (name == "FunctionName")
                    programLog.FunctionName = val;
                else if (name == "Message")
                    programLog.Message = val;
            }
            return programLog;
        }

        /// <summary>
        /// get a formated string from an programlog
        /// </summary>
        public string GetXMLString()
        {
            // No WriteStartDocument call, so no XML declaration is emitted, which is what lets
            // CreateFromXMLString find the element as the first child.
            StringWriter strWriter = new StringWriter();

            XmlTextWriter writer = new XmlTextWriter(strWriter);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("ProgramLog");
            writer.WriteAttributeString("LogType", this.LogType);
            writer.WriteAttributeString("EventTime", this.EventTime);
            writer.WriteAttributeString("ResponsTime", this.ResponsTime);
            writer.WriteAttributeString("Code", this.Code);
            writer.WriteAttributeString("ComputerName", this.ComputerName);
            writer.WriteAttributeString("ClassName", this.ClassName);
            writer.WriteAttributeString("FunctionName", this.FunctionName);
            writer.WriteAttributeString("Message", this.Message);
            // WriteFullEndElement forces a separate closing tag, giving <ProgramLog
            // …></ProgramLog> rather than a self-closing element.
            writer.WriteFullEndElement();
            // Closing flushes the writer into the StringWriter; reading strWriter before this
            // could return incomplete text.
            writer.Close();

            return strWriter.ToString();
        }

        /// <summary>
        /// create an object from formated string
        /// </summary>
        /// <param name="XMLStr"></param>
        /// <returns></returns>
        public static List<ProgramLog> CreateListFromXMLString(string XMLStr)
        {
            // Returns null rather than an empty list whenever the root is not an element named
            // ProgramLogList or has no children, so callers must check for null.
            List<ProgramLog> logList = new List<ProgramLog>();
            ProgramLog programLog;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string name;
            string val;

            StringReader stream = new StringReader(XMLStr);

            doc.Load(stream);

            // As in CreateFromXMLString, a leading XML declaration makes this node the
            // declaration, and the call returns null.
            XmlNode theNode = doc.FirstChild;

            if (theNode.NodeType != XmlNodeType.Element)
                return null;
            
            if (theNode.Name != "ProgramLogList")
                return null;
            
            // An empty wrapper such as <ProgramLogList></ProgramLogList>, which the static
            // GetXMLString writes for an empty list, has no child nodes and therefore comes back
            // as null, not as an empty list.
            if (!theNode.HasChildNodes)
                return null;
            
            XmlNodeList logNodeList = theNode.ChildNodes;

            // Child element names are not checked; any child element becomes a ProgramLog. The
            // indented whitespace written by GetXMLString does not become child nodes because
            // XmlDocument drops whitespace-only text by default.
            foreach (XmlNode n in logNodeList)
            {
                XmlAttributeCollection attributes = n.Attributes;
                // Non-element children such as comments have a null attribute collection. One such
                // child makes the whole call return null and discards entries already parsed. A
                // child element with no attributes instead yields an entry whose fields are all
                // null.
                if (attributes == null)
                    return null;

                programLog = new ProgramLog();

                for (int i = 0; i < attributes.Count; i++)
                {
                    name = attributes.Item(i).Name;
                    val = attributes.Item(i).Value;
                    if (name == "LogType")
                        programLog.LogType = val;
                    else if (name == "EventTime")
                        programLog.EventTime = val;
                    else if (name == "ResponsTime")
                        programLog.ResponsTime = val;
                    else if (name == "Code")
                        programLog.Code = val;
                    else if (name == "ComputerName")
                        programLog.ComputerName = val;
                    else if (name == "ClassName")
                        programLog.ClassName = val;
                    else if (name == "FunctionName")
                        programLog.FunctionName = val;
                    else if (name == "Message")
                        programLog.Message = val;
                }

                // Entries keep document order, which matches the list order the static
                // GetXMLString wrote.
                logList.Add(programLog);
            }

            return logList;
        }

        /// <summary>
        /// get a formated string from an programlog
        /// </summary>
        public static string GetXMLString(List<ProgramLog> programloglist)
        {
            // Writes a ProgramLogList wrapper with one ProgramLog element per item, in list order,
            // using the same attribute names CreateListFromXMLString reads. A null list throws in
            // the foreach.
            StringWriter strWriter = new StringWriter();

            XmlTextWriter writer = new XmlTextWriter(strWriter);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("ProgramLogList");

            foreach (ProgramLog p in programloglist)
            {
                writer.WriteStartElement("ProgramLog");
                writer.WriteAttributeString("LogType", p.LogType);
                writer.WriteAttributeString("EventTime", p.EventTime);
                writer.WriteAttributeString("ResponsTime", p.ResponsTime);
                writer.WriteAttributeString("Code", p.Code);
                writer.WriteAttributeString("ComputerName", p.ComputerName);
                writer.WriteAttributeString("ClassName", p.ClassName);
                writer.WriteAttributeString("FunctionName", p.FunctionName);
                writer.WriteAttributeString("Message", p.Message);
                // Inner elements may close as self-closing tags; only the wrapper below is forced
                // to a full end tag.
                writer.WriteEndElement();
            }
            // With an empty list this still yields an open and close tag pair, which
            // CreateListFromXMLString then rejects as having no children.
            writer.WriteFullEndElement();
            writer.Close();

            return strWriter.ToString();
        }

        /// <summary>
        /// message
        /// </summary>
        [XmlElement("Message")]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// ClassName
        /// </summary>
        [XmlElement("ClassName")]
        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        /// <summary>
        /// FunctionName
        /// </summary>
        [XmlElement("FunctionName")]
        public string FunctionName
        {
            get { return functionName; }
            set { functionName = value; }
        }

        /// <summary>
        /// ComputerName
        /// </summary>
        [XmlElement("ComputerName")]
        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }

        /// <summary>
        /// DateEventTime
        /// </summary>
        [XmlElement("DateEventTime")]
        public string DateEventTime
        {
            // Convert.ToDateTime parses with the current culture and DateTime.ToString reformats
            // it without milliseconds. A null eventTime gives DateTime.MinValue's text. Text that
            // fails to parse, for example because the culture does not accept the appended
            // millisecond suffix, falls through to the raw stored string.
            get
            {
                try
                {
                    return Convert.ToDateTime(eventTime).ToString();
                }
                catch (Exception) { }
                return eventTime;
            }
        }

        /// <summary>
        /// code
        /// </summary>
        [XmlElement("Code")]
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// eventTime
        /// </summary>
        [XmlElement("EventTime")]
        public override string EventTime
        {
            // Overrides the base member but keeps its value in the local eventTime field; SetTime
            // writes it through this setter.
            get { return eventTime; }
            set { eventTime = value; }
        }

        /// <summary>
        /// logType
        /// </summary>
        [XmlElement("LogType")]
        public string LogType
        {
            get { return logType; }
            set { logType = value; }
        }

        /// <summary>
        /// responsTime
        /// </summary>
        [XmlElement("ResponsTime")]
        public string ResponsTime
        {
            get { return responsTime; }
            set { responsTime = value; }
        }

        /// <summary>
        /// Read-only wrapper around GetMessage, so it is recomputed on every read from the current
        /// logType, code and message.
        /// </summary>
        public string FullMessage
        {
            get { return GetMessage(); }
        }

        /// <summary>
        /// Joins function, class, display text and code. For example, FunctionName "Load",
        /// ClassName "Main", an ERROR entry with code ERR_DEFAULT and message "x" give "Load: Main:
        /// " + LM.Text("Fel") + ": x (ERR_DEFAULT)". Null parts become empty text in the
        /// concatenation.
        /// </summary>
        public string GetErrorMessage()
        {
            return functionName + ": " + className + ": " + GetMessage() + " (" + Code + ")";
        }

        /// <summary>
        /// get message from resource to display
        /// </summary>
        /// <returns></returns>
        public string GetMessage()
        {
            // Chooses a branch by logType, then compares code with enum member names. Because
            // ToString on an enum gives the member name, this matches what SetInfoLog and
            // SetErrorLog store, and renaming an enum member stops older stored codes from
            // matching. Comparisons are case-sensitive and the first match wins.
            if (logType == "INFO")
            {
                // Separators differ between codes: some use "text: message", others "text
                // message". Existing output depends on these exact formats.
                if (code == EnumInfoMessage.INFO_CONNECT_WEBSERVICE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Ansluter till webservice"), message);
                if (code == EnumInfoMessage.INFO_DISCONNECT_WEBSERVICE.ToString())
                    return string.Format("{0} {1}", LM.Text("kopplar från webservice"), message);
                if (code == EnumInfoMessage.INFO_LOGON.ToString())
                    return string.Format("{0} {1}", LM.Text("Loggar in"), message);
                if (code == EnumInfoMessage.INFO_UPDATE_DYNAMICDATA.ToString())
                    return string.Format("{0} {1}", LM.Text("Uppdaterar dynamisk data"), message);
                if (code == EnumInfoMessage.INFO_GETOBJECTLIST.ToString())
                    return string.Format("{0} {1}", LM.Text("Hämtar"), message);
                if (code == EnumInfoMessage.INFO_UPDATE_DYNAMIC.ToString())
                    return LM.Text("Uppdaterar dynamisk information") + string.Format(" {0}", message);
                if (code == EnumInfoMessage.INFO_UPDATE_GROUPLIST.ToString())
                    return string.Format("{0} {1}", LM.Text("Uppdaterar grupplista"), message);
                if (code == EnumInfoMessage.INFO_GETEVENTLIST.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar händelselista"), message);
                if (code == EnumInfoMessage.INFO_GETTIMESCHEDULE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar tidkanal"), message);
                if (code == EnumInfoMessage.INFO_SAVETIMESCHEDULE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Sparar tidkanal"), message);
                if (code == EnumInfoMessage.INFO_GETCURVE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar kurva"), message);
                if (code == EnumInfoMessage.INFO_SAVECURVE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Sparar kurva"), message);
                if (code == EnumInfoMessage.INFO_GETTRENDGROUPLIST.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar trendgrupp"), message);
                if (code == EnumInfoMessage.INFO_SAVETRENDGROUPLIST.ToString())
                    return string.Format("{0}: {1}", LM.Text("Sparar trendgrupp"), message);
                if (code == EnumInfoMessage.INFO_GETUSERLIST.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar lista med användare"), message);
                if (code == EnumInfoMessage.INFO_GETUSERGROUPLIST.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar lista med användargrupper"), message);
                if (code == EnumInfoMessage.INFO_GETUSERINFORMATION.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar information användare"), message);
                if (code == EnumInfoMessage.INFO_SAVEUSERINFORMATION.ToString())
                    return string.Format("{0}: {1}", LM.Text("Sparar information användare"), message);
                if (code == EnumInfoMessage.INFO_GETUSERGROUPINFORMATION.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar information användargrupp"), message);
                if (code == EnumInfoMessage.INFO_SAVEUSERGROUPINFORMATION.ToString())
                    return string.Format("{0}: {1}", LM.Text("Sparar information användargrupp"), message);
                // Codes in this style ignore message entirely and return only the LM.Text result.
                if (code == EnumInfoMessage.INFO_GETSERVERTIME.ToString())
                    return LM.Text("Hämtar servertid");
                if (code == EnumInfoMessage.INFO_PLANTINFORMATION.ToString())
                    return LM.Text("Hämtar anläggningsinformation");
                if (code == EnumInfoMessage.INFO_GETPROGRAMLOG.ToString())
                    return LM.Text("Hämtar programlog");
                if (code == EnumInfoMessage.INFO_GETTREND.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar trendkurva"), message);
                if (code == EnumInfoMessage.INFO_UPDATE_PICTUTETABLE.ToString())
                    return LM.Text("Uppdaterar bildtabell");
                if (code == EnumInfoMessage.INFO_REMOVEUSERINFORMATION.ToString())
                    return string.Format("{0}: {1}", LM.Text("Raderar användare"), message);
                if (code == EnumInfoMessage.INFO_REMOVEUSERGROUPINFORMATION.ToString())
                    return string.Format("{0}: {1}", LM.Text("Raderar användargrupp"), message);
                if (code == EnumInfoMessage.INFO_CLIENTINFORMATION.ToString())
                    return LM.Text("Hämtar klientinformation");
                if (code == EnumInfoMessage.INFO_WRITEFILE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Skriver till fil"), message);
                if (code == EnumInfoMessage.INFO_UPDATEFILES.ToString())
                    return string.Format("{0}: {1}", LM.Text("Uppdaterar filer"), message);
                if (code == EnumInfoMessage.INFO_GETFILELIST.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar fillista"), message);
                if (code == EnumInfoMessage.INFO_GETSERVERINFORMATION.ToString())
                    return LM.Text("Hämtar serverstatus");
                if (code == EnumInfoMessage.INFO_GETFILE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Hämtar fil"), message);
                if (code == EnumInfoMessage.INFO_SAVEPROGRAMLOG.ToString())
                    return LM.Text("Sparar programlog");
                if (code == EnumInfoMessage.INFO_GETKEY.ToString())
                    return LM.Text("Hämtar klientnyckel");
                if (code == EnumInfoMessage.INFO_RELOADWEBSERVICE.ToString())
                    return LM.Text("Laddar om webbtjänst");
                if (code == EnumInfoMessage.INFO_GETDATESCHEDULE.ToString())
                    return LM.Text("Hämtar datumstyrning");
                if (code == EnumInfoMessage.INFO_SAVEDATESCHEDULE.ToString())
                    return LM.Text("Sparar datumstyrning");
                if (code == EnumInfoMessage.INFO_GETCCULIST.ToString())
                    return LM.Text("Hämtar lista med DUC:ar");
                if (code == EnumInfoMessage.INFO_GETTRENDFILE.ToString())
                    return LM.Text("Hämtar trendfil");
                if (code == EnumInfoMessage.INFO_TRENDINFO.ToString())
                    return LM.Text("Hämtar trendinformation");
                if (code == EnumInfoMessage.INFO_GETWEBSERVICEVERSION.ToString())
                    return LM.Text("Hämtar versionsinformation för webservice");
                if (code == EnumInfoMessage.INFO_CULTUREINFORMATION.ToString())
                    return LM.Text("Hämtar kulturinformation för webservice");
                if (code == EnumInfoMessage.INFO_CHECKPLANTINFO.ToString())
                    return string.Format("{0}: {1}", LM.Text("Kontrollerar plantinfo"), message);
                if (code == EnumInfoMessage.INFO_GETFILEUPDATE.ToString())
                    return string.Format("{0}: {1}", LM.Text("Fil uppdaterad"), message);
                // Returns fixed text without going through LM.Text, unlike the other cases.
                if (code == EnumInfoMessage.INFO_SETCARBONCOMMAND.ToString())
                    return string.Format("Set Carbon Command");
                // An INFO entry whose code matches no member above, including a null code or a
                // numeric code from an undefined enum value, ends here.
                return LM.Text("Meddelande saknas");
            }
            if (logType == "ERROR")
            {
                // No space or colon is inserted between the LM.Text result and message here, so
                // the two run together.
                if (code == EnumErrorMessage.ERR_OPENDB.ToString())
                    return LM.Text("Kan ej öppna") + message;
                if (code == EnumErrorMessage.ERR_OPENTABLE.ToString())
                    return LM.Text("Kan ej öppna tabell") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_INSERTCOMMAND.ToString())
                    return LM.Text("Kan ej infoga data") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_USER_USER_NOTEXIST.ToString())
                    return LM.Text("Användare saknas") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_DATACONVERT.ToString())
                    return LM.Text("Fel vid konvertering av data") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_USER_PASSWORD.ToString())
                    return LM.Text("Fel lösenord!") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_USER_NO_USERGROUP.ToString())
                    return LM.Text("Användare tillhör ej någon användargrupp") + string.Format(" {0}", message);
                // Codes written this way put a colon before the space and message, giving "text:
                // message", while the neighbouring cases give "text message".
                if (code == EnumErrorMessage.ERR_USER_USERGROUP_NOTEXIST.ToString())
                    return LM.Text("Användargrupp saknas") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_USER_USERGROUP_DUBLICATEID.ToString())
                    return LM.Text("Flera användargrupper har samma id") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_USER_GETUSERGROUPLIST.ToString())
                    return LM.Text("lista med användargrupper saknas") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_INIT_CLIENT_OBJECT_STATIC.ToString())
                    return LM.Text("Fel vid initiering av objekt") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_INIT_CLIENT_OBJECTTYPE.ToString())
                    return LM.Text("Fel ogiltig objekttyp") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_INIT_CLIENT_OBJECT_MISSING.ToString())
                    return LM.Text("Objekt saknas för initiering") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_INIT_OBJECTLIST.ToString())
                    return LM.Text("Fel vid initiering av objektlista") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_XML_PARSE.ToString())
                    return LM.Text("Fel vid konvertering av XMLdata") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_XML_TO_CLASS.ToString())
                    return LM.Text("Fel vid konvertering av XMLdata till classobjekt") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CLASS_TO_XML.ToString())
                    return LM.Text("Fel vid konvertering av classobjekt till XMLdata") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_SQLDATA_INIT_EVENT.ToString())
                    return LM.Text("Kan ej initiera händelser") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_INIT_DATA.ToString())
                    return LM.Text("Fel vid konvertering av data") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_OBJECT_MISSING.ToString())
                    return LM.Text("Objekt saknas") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_WRITE_FILE.ToString())
                    return LM.Text("Kan ej skriva till filen") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_READ_FILE.ToString())
                    return LM.Text("Kan ej läsa från filen") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CREATE_FILELIST.ToString())
                    return LM.Text("Kan ej skapa fillista") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CONNECT_WEBSERVICE.ToString())
                    return LM.Text("Kan ej ansluta mot webservice") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CALL_WEBSERVICE_FUNCTION.ToString())
                    return LM.Text("Fel vid anrop av webservice funktion") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_INIT_CLIENT_PROGRAMLOG.ToString())
                    return LM.Text("Fel vid initiering av programlog") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_TREND_TEMPTREND.ToString())
                    return LM.Text("Fel vid hantering av temporär trendtabell") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_TREND_GETTREND.ToString())
                    return LM.Text("Fel vid hämtning av trendkurva") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_FILELIST_MISSING.ToString())
                    return LM.Text("Fillista saknas") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CREATE_TABLE.ToString())
                    return LM.Text("Kan ej skapa tabell") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_DELETE_TABLE.ToString())
                    return LM.Text("Kan ej radera tabell") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_UPDATEFILES.ToString())
                    return LM.Text("Fel vid uppdatering av filer") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_TIMESCHEDULE_NOTSAVED.ToString())
                    return LM.Text("Tidkanal ej sparad") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CURVE_NOTSAVED.ToString())
                    return LM.Text("Styrkurva ej sparad") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_SESSION_LOGON.ToString())
                    return LM.Text("Fel vid inloggning av session") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_SESSION.ToString())
                    return LM.Text("Sessions objekt saknas") + ":" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CLIENTKEY.ToString())
                    return LM.Text("Felaktig klientnyckel") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_CHANGE_AVALON_CCU_NUMBER.ToString())
                    return LM.Text("Fel vid nytt PLC-ID") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_RELOAD_AVALON.ToString())
                    return LM.Text("Fel vid omladdning av Avalon") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_SETMODULINFO_DELETEFILE.ToString())
                    return LM.Text("Kan ej radera modulfil") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_SETMODULINFO_WRITECOMMAND.ToString())
                    return LM.Text("Kan ej skriva till kommando fil") + string.Format(" {0}", message);
                // The literal "Timeout" is returned without going through LM.Text; the
                // GETMODULINFO timeout below does the same.
                if (code == EnumErrorMessage.ERR_SETMODULINFO_TIMEOUT.ToString())
                    return "Timeout" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_GETMODULINFO_DELETEFILE.ToString())
                    return LM.Text("Kan ej radera modulfil") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_GETMODULINFO_WRITECOMMAND.ToString())
                    return LM.Text("Kan ej skriva till kommando fil") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_GETMODULINFO_TIMEOUT.ToString())
                    return "Timeout" + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_DATESCHEDULE_NOTSAVED.ToString())
                    return LM.Text("Datumstyrning ej sparad") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_DECOMPRESSBYTES.ToString())
                    return LM.Text("Fel vid dekomprimering av fil") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_LICENSE.ToString())
                    return LM.Text("Ogiltig licens") + string.Format(" {0}", message);
                if (code == EnumErrorMessage.ERR_DEFAULT.ToString())
                    return LM.Text("Fel") + ":" + string.Format(" {0}", message);
                // An ERROR entry with an unrecognised code ends here, just as in the INFO branch.
                return LM.Text("Meddelande saknas");
            }
            // Any other logType, including null or the "" set by Reset, produces an empty string
            // rather than the missing-message text.
            return string.Empty;
        }

        /// <summary>
        /// Convenience overload that records an info entry with an empty message.
        /// </summary>
        public void SetInfoLog(EnumInfoMessage c, string Function)
        {
            SetInfoLog(c, Function, "");
        }

        /// <summary>
        /// Fills every field GetMessage needs, in one step: message, the enum member name as code,
        /// function, current time, "INFO" as type and the local machine name. Class name, response
        /// time and event id are left as they were, so the class name comes from the constructor.
        /// </summary>
        public void SetInfoLog(EnumInfoMessage c, string FunctionName, string exStr)
        {
            Message = exStr;
            this.code = c.ToString();
            functionName = FunctionName;
            SetTime();
            this.logType = "INFO";
            computerName = System.Environment.MachineName;
        }

        /// <summary>
        /// Convenience overload that records an error entry with an empty message.
        /// </summary>
        public void SetErrorLog(EnumErrorMessage c, string Function)
        {
            SetErrorLog(c, Function, "");
        }

        /// <summary>
        /// Mirrors SetInfoLog but stores "ERROR", which makes GetMessage use the error branch and
        /// CurrentColor return red.
        /// </summary>
        public void SetErrorLog(EnumErrorMessage c, string FunctionName, string exStr)
        {
            Message = exStr;
            code = c.ToString();
            functionName = FunctionName;
            SetTime();
            logType = "ERROR";
            computerName = System.Environment.MachineName;
        }

        /// <summary>
        /// Builds the event time as local DateTime.Now text in the current culture, followed by
        /// milliseconds padded to three digits. For example, 7 ms gives ".007", 45 ms gives ".045"
        /// and 123 ms gives ".123". The culture dependence means the stored text may not parse the
        /// same way on another machine.
        /// </summary>
        private void SetTime()
        {
            DateTime dt = DateTime.Now;
            EventTime = dt.ToString();
            if (dt.Millisecond < 10)
            {
                EventTime = EventTime + ".00" + dt.Millisecond;
            }
            else if (dt.Millisecond < 100)
            {
                EventTime = EventTime + ".0" + dt.Millisecond;
            }
            else
            {
                EventTime = EventTime + "." + dt.Millisecond;
            }
        }

        /// <summary>
        /// Always returns an empty string for this type.
        /// </summary>
        protected override string StatusText()
        {
            return "";
        }

        /// <summary>
        /// Maps "ERROR" to red and "INFO" to white; any other value, including null or the empty
        /// string left by Reset, falls through to yellow. The position argument is not used.
        /// </summary>
        protected override Color CurrentColor(object position)
        {
            if (logType == "ERROR")
                return Color.Red;
            if (logType == "INFO")
                return Color.White;
            return Color.Yellow;
        }
        #endregion
    }
}

/*
 * Holds a server message and a few related values, and moves them between objects and XML in two
 * separate ways. CreateFromXMLString and ToXMLString round-trip the whole object through
 * XmlSerializer: the class maps to a ServerInformation root element, and the four tagged
 * properties map to named child elements. InitServerInformation instead parses the raw text in
 * ServerMessage, expected to be a SERVERMSG document, into DialUpGroup entries and an error
 * message. ServerMessage must therefore be set, for example by deserializing, before
 * InitServerInformation is called. DialUpGroup is a plain pair of group id and time that only that
 * parser fills.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BrataRex.Common.Structures
{
    #region Class DialUpGroup
    public class DialUpGroup
    {
        private string groupID;
        private long time;

        public string GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }

        public long Time
        {
            get { return time; }
            set { time = value; }
        }
    }
    #endregion

    [XmlRootAttribute("ServerInformation")]
    public class ServerInformation
    {
        #region Create ServerInformation
        /// <summary>
        /// Serilize is the process of converting an object into a format suitable for transportation or storage. That format
        /// is typically a binary or text form.
        /// Deserilization is the process of taking a serilized object and returning it to its original form.
        /// This method transfers a string into a ServerInformation object
        /// </summary>
        public static ServerInformation CreateFromXMLString(string XMLStr)
        {
            ServerInformation object_serverinformation;

            XmlSerializer xml_serializer = new XmlSerializer(typeof(ServerInformation));
           
            // A null XMLStr makes the StringReader constructor throw ArgumentNullException, which
            // reaches the caller.
            StringReader string_reader = new StringReader(XMLStr);

            // Malformed XML, or a root element other than ServerInformation, makes Deserialize
            // throw InvalidOperationException, which is not caught here.
            object_serverinformation = (ServerInformation)xml_serializer.Deserialize(string_reader);

            string_reader.Close();

            return object_serverinformation;
        }

        
        /// <summary>
        /// Serilize is the process of converting an object into a format suitable for transportation or storage. That format
        /// is typically a binary or text form.
        /// Deserilization is the process of taking a serilized object and returning it to its original form.
        /// This method transfers an ServerInformation object into a string
        /// </summary>
        public string ToXMLString()
        {
            XmlSerializer xml_serializer = new XmlSerializer(typeof(ServerInformation));
            
            // StringWriter reports UTF-16, so the XML declaration written says utf-16; the
            // resulting string can be passed straight back to CreateFromXMLString.
            StringWriter string_writter = new StringWriter();
            
            xml_serializer.Serialize(string_writter, this);

            return string_writter.ToString();
        }
        #endregion

        #region Initilize Server Information
        public bool InitServerInformation()
        {
            try
            {
                // A null serverMessage throws NullReferenceException here, which the catch below
                // turns into false; text shorter than 10 characters is rejected before any
                // parsing.
                if (serverMessage.Length < 10)
                    return false;

                string strsaved;
                string name;

                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities referenced by
                // the message.
                xmldoc.XmlResolver = null;
                
                StringReader stringreader = new StringReader(serverMessage);

                xmldoc.Load(stringreader);

                // Only the very first child is checked, so a message that starts with an XML
                // declaration or a comment before SERVERMSG fails the element test below and
                // returns false.
                XmlNode xmlnode = xmldoc.FirstChild;

                if (xmlnode.NodeType != XmlNodeType.Element) return false;
                
                if (xmlnode.Name != "SERVERMSG") return false;
                
                if (!xmlnode.HasChildNodes) return false;
                
                XmlNodeList xmlnodelist = xmlnode.ChildNodes;

                //Read Dial Up
                dialUpGroupList = new List<DialUpGroup>();

                // The list is replaced on every call before this loop, so entries from earlier
                // calls are dropped; if a later node makes the method return false, entries added
                // so far stay in the list.
                foreach (XmlNode mainnode in xmlnodelist)
                {
                    if (mainnode.Name == "DIALUP")
                    {
                        if (mainnode.Attributes == null) return false;
                        
                        XmlAttributeCollection att = mainnode.Attributes;
                        
                        // Attributes other than the two below are ignored, and a missing
                        // MainGroupID leaves GroupID null while a missing Time leaves it 0.
                        DialUpGroup dial = new DialUpGroup();

                        for (int i = 0; i < att.Count; i++)
                        {
                            name = att.Item(i).Name;
                            strsaved = att.Item(i).Value;

                            // Time is parsed with Convert.ToInt32 even though the property is
                            // long: "1500" gives 1500, but "abc" or 3000000000 throws, and the
                            // method then returns false.
                            if (name == "MainGroupID") dial.GroupID = strsaved;
                            else if (name == "Time") dial.Time = System.Convert.ToInt32(strsaved);


                        }

                        dialUpGroupList.Add(dial);
                        
                    }

                    // With several OBJECT_ERROR elements the last Message wins; with none,
                    // object_Error_Message keeps whatever an earlier call stored, because it is
                    // never cleared.
                    if (mainnode.Name == "OBJECT_ERROR")
                    {
                        if (mainnode.Attributes == null) return false;

                        XmlAttributeCollection att = mainnode.Attributes;

                        for (int i = 0; i < att.Count; i++)
                        {
                            name = att.Item(i).Name;
                            strsaved = att.Item(i).Value;

                            if (name == "Message") object_Error_Message = strsaved;

                        }

                    }

                }


                return true;
            }
            catch (Exception)
            {
                // Any exception from loading, node access or number conversion is reported only as
                // false, with no detail kept.
                return false;
            }
        }
        #endregion
        

        #region Class data + Properties (server information)

        /// <summary>
        /// Raw SERVERMSG text that InitServerInformation parses; it also travels through the XML
        /// round trip.
        /// </summary>
        private string serverMessage;
        [XmlElement("ServerMessage")]
        public string ServerMessage
        {
            get { return serverMessage; }
            set { serverMessage = value; }
        }

        private string serverCounter;
        [XmlElement("ServerCounter")]
        public string ServerCounter
        {
            get { return serverCounter; }
            set { serverCounter = value; }
        }

        private bool fileChanged;
        [XmlElement("FileChanged")]
        public bool FileChanged
        {
            get { return fileChanged; }
            set { fileChanged = value; }
        }

        private string lastFileTime;
        [XmlElement("LastFileTime")]
        public string LastFileTime
        {
            get { return lastFileTime; }
            set { lastFileTime = value; }
        }

        /// <summary>
        /// Written only by InitServerInformation and exposed read-only.
        /// </summary>
        private string object_Error_Message;
        public string Object_Error_Message
        {
            get { return object_Error_Message; }
        }

        /// <summary>
        /// Null until InitServerInformation gets past the length check and reaches the list
        /// creation.
        /// </summary>
        private List<DialUpGroup> dialUpGroupList;
        public List<DialUpGroup> DialUpGroupList
        {
            get { return dialUpGroupList; }
        }

        #endregion
    }
}

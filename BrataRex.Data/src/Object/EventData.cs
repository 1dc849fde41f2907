using System;
using System.Xml;

using BrataRex.Data.Object;
using BrataRex.Common.Functions;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Common.Structures;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// This class represents the eventlist data
    /// </summary>
    public class EventData
    {
        private bool viewAsEvent = false;

        /// <summary>
        /// This function converts the userStr to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.userStr;
        }

        /// <summary>
        /// This property contains/sets the user information as a string.
        /// </summary>
        public string UserStr
        {
            get { return this.userStr; }
            set { this.userStr = value; }
        }

        /// <summary>
        /// This property contains the event time.
        /// </summary>
        [System.ComponentModel.Description("")]
        [System.ComponentModel.DisplayName("Händelsetid")]
        public string EventTime
        {
            get { return this.eventTime; }
            set { this.eventTime = value; }
        }

        /// <summary>
        /// This property returns the week day of the event time.
        /// </summary>
        [System.ComponentModel.DisplayName("Veckodag")]
        [System.ComponentModel.Description("")]
        public string WeekDay
        {
            // Returns the localized day name in the current culture with its first letter
            // capitalized. The result is an empty string when the time does not parse.
            get 
            { 
                DateTime dt;
                bool ok = DateTime.TryParse(this.eventTime, out dt);
                if (ok == true)
                {
                    return Functions.MakeFirstLetterUpper(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)dt.DayOfWeek]);
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// This property contains/sets the event code.
        /// </summary>
        [System.ComponentModel.Description("")]
        [System.ComponentModel.DisplayName("Händelsekod")]
        public string EventCode
        {
            get { return this.eventCode; }
            set { this.eventCode = value; }
        }

        /// <summary>
        /// This property contains/sets the event id.
        /// </summary>
        [System.ComponentModel.Description("")]
        [System.ComponentModel.DisplayName("Händelseid")]
        public string EventID
        {
            get { return this.eventID; }
            set { this.eventID = value; }
        }

        /// <summary>
        /// This property contains/sets the eventID extender.
        /// </summary>
        [System.ComponentModel.DisplayName("Händelsekodex")]
        [System.ComponentModel.Description("")]
        public string EventCodeEx
        {
            get { return this.eventCodeEx; }
            set { this.eventCodeEx = value; }
        }

        /// <summary>
        /// This function initiat the event properties.
        /// </summary>
        /// <param name="userList">A reference to the user list.</param>
        public void InitEvent(UserList userList)
        {
            userStr = "";
            string UserID;
            string AckSign;
            string strValue;
            if (this.GetEventCodeExInfo(out UserID, out AckSign, out strValue))
            {
                if (UserID != "")
                {
                    string strUserID;
                    string strUserGroupID;
                    if (userList.FindUser(UserID, out strUserID, out strUserGroupID))
                        userStr = strUserID;
                    else
                        userStr = "";
                    if (strValue != "")
                        userStr += " " + strValue;
                    if (AckSign != "")
                        userStr += " " + AckSign;
                }
            }
        }
        /// <summary>
        /// This function parses the eventCodeEx.
        /// </summary>
        /// <param name="UserID">Refernce to the userID</param>
        /// <param name="AckSign">Refernce to the ackSign</param>
        /// <param name="Value">Reference to the value</param>
        /// <returns>True or false</returns>
        private bool GetEventCodeExInfo(out string UserID, out string AckSign, out string Value)
        {
            UserID = "";
            AckSign = "";
            Value = "";
            if (this.EventCodeEx == "")
                return false;

            string strAttribute;
            string strValue;

            // parse xml
            XmlDocument doc = new XmlDocument();
            // With the resolver set to null, external entities and DTDs in the event text are not
            // fetched.
            doc.XmlResolver = null;
            System.IO.StringReader sr = new System.IO.StringReader(EventCodeEx);
            try 
            {
                doc.Load(sr);
            }
            catch (System.Xml.XmlException)
            {
                return false; // If we cant parse this file just exit
            }
            // FirstChild must be the root element itself. An XML declaration or a leading comment
            // makes the event count as a simple event and returns false.
            XmlNode node = doc.FirstChild;
            if (node.NodeType != XmlNodeType.Element) // simpleEvent
                return false;
            if (node.Name != "EVENTEX")
            {
                return false;
            }
            if (node.Attributes == null)
                return false;
            XmlAttributeCollection attr = node.Attributes;
            // add all attributes
            for (int u = 0; u < attr.Count; u++)
            {
                strAttribute = attr.Item(u).Name;
                strValue = attr.Item(u).Value;
                switch (strAttribute)
                {
                    case "USERID":
                        UserID = strValue;
                        break;
                    case "ACKSIGN":
                        AckSign = strValue;
                        break;
                    case "VALUE":
                        Value = strValue;
                        break;
                }
            }
            return true;
            // end parse XML
        }

        /// <summary>
        /// This property contains/sets the view as event value.
        /// </summary>
        [System.ComponentModel.Description("")]
        [System.ComponentModel.DisplayName("Händelselista visning")]
        public bool ViewAsEvent
        {
            get { return viewAsEvent; }
            set { viewAsEvent = value; }
        }

        #region Private
        private string eventTime = "";
        private string eventCode = "";
        private string eventID = "";
        private string eventCodeEx = "";
        private string userStr = "";
        #endregion
    }
}

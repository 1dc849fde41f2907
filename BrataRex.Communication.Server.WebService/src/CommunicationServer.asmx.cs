/*
 * Serves the plant's data, files, users and time schedules as SOAP web methods by forwarding each
 * call to shared parts created by factories. The first service object builds all parts from
 * WSSettings.xml while holding a lock, and later objects reuse them. Each method first runs
 * CheckLogOn, then calls one part. Answers are produced in three ways: methods returning XML
 * strings send a part's failure as ordinary error XML; methods returning types go through Answer
 * and fault on null or false; some pass the part's result through unchecked.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.Services.Protocols;
using BrataRex.Common.Structures;
using BrataRex.Data.Calendar;
using BrataRex.Data.Object;
using BrataRex.Communication.Server.WebService.DAL;
using BrataRex.Communication.Server.WebService.FILE;
using BrataRex.Communication.Server.WebService.USER;
using BrataRex.Communication.Server.WebService.TREND;
using BrataRex.TrendAndEventHistory;

namespace BrataRex.Communication.Server.WebService
{
    /// <summary>
    /// The communication server's web service. Every web method takes the user name and password
    /// in the AuthenticationHeader and answers the user part's error when the log-on is refused.
    /// Answers are the classes' own XML where they have it, else the type itself; a failure of a
    /// part answers with its LastError XML, as a SOAP fault where the answer is a type.
    /// </summary>
    [WebService(Namespace = "http://bratarex/CommunicationServer/")]
    public class CommunicationServer : System.Web.Services.WebService
    {
        /// <summary>
        /// Resolved through Server.MapPath against the current request when the parts are started.
        /// </summary>
        public const string SettingsFile = "WSSettings.xml";

        /// <summary>
        /// Filled by the SOAP layer from the header of each request to a method marked
        /// SoapHeader("Authentication"). It stays null when the request has no header, and
        /// CheckLogOn then refuses the call.
        /// </summary>
        public AuthenticationHeader Authentication;

        // The host makes a service object per request; the parts are made once, from the settings
        // of the first.
        private static readonly object startLock = new object();
        /// <summary>
        /// dal also marks the start as done: the constructor tests it, and Start assigns it last.
        /// If the start fails, dal stays null, and the next request runs Start again from the
        /// beginning.
        /// </summary>
        private static IDAL dal;
        private static LCFile file;
        private static IUSER user;
        private static IEDIT edit;
        private static ITREND trend;
        /// <summary>
        /// The plant's file root, taken from the settings or, when they leave it empty, from
        /// WSSettings.GetMelneniaRoot. GetFileCompressed puts it in place of %MelneniaRoot%.
        /// </summary>
        private static string melneniaRoot;

        public CommunicationServer()
        {
            // Concurrent first requests wait here, so only one of them runs Start. Once dal is
            // set, later constructors only take the lock and test dal.
            lock (startLock)
            {
                if (dal == null)
                    Start();
            }
        }

        private void Start()
        {
            // A null result from WSSettings.Create becomes an exception, so the constructor fails
            // and the request gets an error instead of a service without parts.
            WSSettings settings = WSSettings.Create(Server.MapPath(SettingsFile));
            if (settings == null)
                throw new InvalidOperationException(SettingsFile + " is missing or invalid");
            melneniaRoot = settings.MelneniaRoot;
            // Both null and "" fall back to the root found by WSSettings.GetMelneniaRoot.
            if (String.IsNullOrEmpty(melneniaRoot))
                melneniaRoot = WSSettings.GetMelneniaRoot();
            // The file part and the DAL both get this resolved root, so they work on the same
            // folder.
            file = FILEFactory.GetInstance(melneniaRoot);
            user = USERFactory.GetInstance(settings.UserDBPath);
            edit = EDITFactory.GetInstance(settings.UserDBPath);
            trend = TRENDFactory.GetInstance(settings.TrendDBName, settings.TrendServerHost, settings.TrendPort, settings.TrendYearTable);
            // Last, as it marks the start done.
            dal = DALFactory.GetInstance(Server.MapPath(""), settings.DataDBName, settings.DataServerHost, settings.DataPort, settings.TrendDBName, melneniaRoot, settings.ObjectBufferLength);
        }

        /// <summary>
        /// The user of the header, or a SOAP fault with the user part's error.
        /// </summary>
        private UserInformation CheckLogOn()
        {
            // When the header is missing, LogOn is not called and ui is null; Answer then throws
            // with whatever user.LastError() returns at that moment.
            UserInformation ui = Authentication == null ? null : user.LogOn(Authentication.UserName, Authentication.Password);
            // Throws rather than returning null. A web method can ignore the result when it only
            // needs the check and use it when it needs the user, as GetEventList and
            // GetDateSchedule do.
            return Answer(ui, user.LastError());
        }

        /// <summary>
        /// The fault message carries the error's XML, and the fault code marks the server as the
        /// side that failed.
        /// </summary>
        private static SoapException Failure(ProgramLog error)
        {
            return new SoapException(error.GetXMLString(), SoapException.ServerFaultCode);
        }

        /// <summary>
        /// Used for answers of reference type: null becomes a fault carrying the given error, and
        /// any other value is returned unchanged. C# evaluates arguments left to right, so a
        /// caller's LastError() runs after the part's call has finished.
        /// </summary>
        private static T Answer<T>(T value, ProgramLog error) where T : class
        {
            if (value == null)
                throw Failure(error);
            return value;
        }

        /// <summary>
        /// Used for bool answers: false becomes a fault, so a method that uses it returns only true
        /// to the client.
        /// </summary>
        private static bool Answer(bool value, ProgramLog error)
        {
            if (!value)
                throw Failure(error);
            return true;
        }

        /// <summary>
        /// EnableSession makes Session available to each method; WriteActiveClient reads its id.
        /// </summary>
        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public UserInformation LogOn()
        {
            return CheckLogOn();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string CheckStatus()
        {
            CheckLogOn();
            // Each part's status text is placed inside its own element exactly as the part returns
            // it.
            return "<Status><DAL>" + dal.CheckStatus() + "</DAL><FILE>" + file.CheckStatus() + "</FILE><USER>" + user.CheckStatus() + "</USER><EDIT>" + edit.CheckStatus() + "</EDIT></Status>";
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetServerInfo()
        {
            CheckLogOn();
            return INFO.ServerEnvironment.GetServerInfo();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetStaticInfo(string Where)
        {
            CheckLogOn();
            ObjectList list = dal.GetStaticInfo(Where);
            // A null list is answered with the DAL's error XML as an ordinary string, not a fault,
            // so the client has to tell error XML from list XML by content. The other methods that
            // return XML strings follow the same pattern.
            return list == null ? dal.LastError().GetXMLString() : list.ToXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetDynamicInfo(string Where)
        {
            CheckLogOn();
            DynamicList list = dal.GetDynamicInfo(Where);
            return list == null ? dal.LastError().GetXMLString() : list.ToXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetObjectList(string Where)
        {
            CheckLogOn();
            ObjectDynamicList list = dal.GetObjectList(Where);
            return list == null ? dal.LastError().GetXMLString() : list.ToXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public List<Statistics> GetStatistics(string Where)
        {
            CheckLogOn();
            // A typed answer, so a null list reaches the client as a SOAP fault instead of error
            // XML.
            return Answer(dal.GetStatistics(Where), dal.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetGroupList()
        {
            CheckLogOn();
            BrataRex.Data.Group.GroupList list = dal.GetGroupList();
            return list == null ? dal.LastError().GetXMLString() : list.ToXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public AreaList GetAreas()
        {
            CheckLogOn();
            return Answer(dal.GetAreas(), dal.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetServerInformation()
        {
            CheckLogOn();
            ServerInformation info = dal.GetServerInformation();
            return info == null ? dal.LastError().GetXMLString() : info.ToXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public PlantInformation GetPlantInformation()
        {
            CheckLogOn();
            return Answer(dal.GetPlantInformation(), dal.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetCCUListStatic()
        {
            CheckLogOn();
            CCUList list = dal.GetCCUListStatic();
            return list == null ? dal.LastError().GetXMLString() : list.ToXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetProgramList(int ObjectType, int CCU)
        {
            CheckLogOn();
            // The DAL's string is returned as it is, with no null check and no error XML.
            return dal.GetProgramList(ObjectType, CCU);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetEventList(string Where, string Year, string From, string MaxReturn, bool Forward)
        {
            UserInformation ui = CheckLogOn();
            // The logged-on user is passed to the DAL together with the filter, year, starting
            // point, limit and direction.
            ObjectList list = dal.GetEventList(ui, Where, Year, From, MaxReturn, Forward);
            return list == null ? dal.LastError().GetXMLString() : list.ToXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetTimeschedule(string ObjectID)
        {
            CheckLogOn();
            BrataRex.Data.Object.TimeSchedule.Data data = dal.GetTimeschedule(ObjectID);
            return data == null ? dal.LastError().GetXMLString() : data.GetXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetDateSchedule(string ObjectID)
        {
            UserInformation ui = CheckLogOn();
            List<DateSchedule> data = dal.GetDateSchedule(ObjectID);
            // The logged-on user's id goes into the XML built from the schedules.
            return data == null ? dal.LastError().GetXMLString() : DateSchedule.GetXMLString(data, ui.UserID);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetCurve(string ObjectID)
        {
            CheckLogOn();
            BrataRex.Data.Object.Curve.Data data = dal.GetCurve(ObjectID);
            return data == null ? dal.LastError().GetXMLString() : data.GetXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetRegulatorParam(string ObjectID)
        {
            CheckLogOn();
            RegulatorData.Parameters data = dal.GetRegulatorParam(ObjectID);
            return data == null ? dal.LastError().GetXMLString() : data.GetXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public List<CalendarDayData> GetCalendarYear(string Year)
        {
            CheckLogOn();
            return Answer(dal.GetCalendarYear(Year), dal.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool SetCommand(string ObjectID, string Command)
        {
            CheckLogOn();
            return Answer(dal.SetCommand(ObjectID, Command), dal.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool UpdateUserGroup()
        {
            CheckLogOn();
            // The user list is fetched first. If that fails, the fault carries the user part's
            // error and the DAL is not called.
            UserList users = Answer(user.GetUserList(), user.LastError());
            return Answer(dal.UpdateUserGroup(users), dal.LastError());
        }

        // "" updates the pictures of all groups.
        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool UpdatePictureTable(string GroupID)
        {
            CheckLogOn();
            // An empty GroupID picks the overload that updates every group. A null GroupID throws
            // on Length before any update.
            return Answer(GroupID.Length == 0 ? dal.UpdatePictureTable() : dal.UpdatePictureTable(GroupID), dal.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public List<LCFileInfo> GetFileList(string Command, string FileListXML, string GroupID)
        {
            CheckLogOn();
            // A null list from the file part becomes a fault carrying the file part's error.
            return Answer(file.GetFileList(Command, FileListXML, GroupID), file.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool UpdateFileList(bool FileChanged)
        {
            CheckLogOn();
            return Answer(file.UpdateFileList(FileChanged), file.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string LastFileTime()
        {
            CheckLogOn();
            // The file part's string is returned as it is, without an error check.
            return file.LastFileTime();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public byte[] GetFile(string FilePath, out string LastWriteTime, out string FileName)
        {
            CheckLogOn();
            // A null byte array becomes a fault; otherwise the out values come straight from the
            // file part.
            return Answer(file.GetFile(FilePath, out LastWriteTime, out FileName), file.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public byte[] GetFileCompressed(string FilePath)
        {
            CheckLogOn();
            // Calls the static method on LCFile, not the shared file part. Every %MelneniaRoot% in
            // the path is replaced with the resolved root, and no error check follows.
            return LCFile.GetFileCompressed(FilePath.Replace("%MelneniaRoot%", melneniaRoot));
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool WriteFile(string FilePath, byte[] Data, bool ExtractFile, string ExtractPath)
        {
            CheckLogOn();
            // ExtractFile and ExtractPath are passed through; a false result is sent as a fault
            // carrying the file part's error.
            return Answer(file.WriteFile(FilePath, Data, ExtractFile, ExtractPath), file.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetTrendGroupList(string GroupID)
        {
            CheckLogOn();
            // This method and the file methods after it, up to ServerEnvironment, return the file
            // part's string or bool unchanged, without going through Answer.
            return file.GetTrendGroupList(GroupID);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string SaveTrendGroupList(string GroupID, string TrendGroupListXML)
        {
            CheckLogOn();
            return file.SaveTrendGroupList(GroupID, TrendGroupListXML);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetModuleConfiguration(string Command)
        {
            CheckLogOn();
            return file.GetModuleConfiguration(Command);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string SetModuleConfiguration(string ModuleType, string ModuleID, int CurrentModbusID, int SetModbusID)
        {
            CheckLogOn();
            return file.SetModuleConfiguration(ModuleType, ModuleID, CurrentModbusID, SetModbusID);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string SetCarbonCommand(string Command)
        {
            CheckLogOn();
            return file.SetCarbonCommand(Command);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool IsWriteActiveClients()
        {
            CheckLogOn();
            return file.IsWriteActiveClients();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool WriteActiveClient(string ClientIdentifier, string StartTime)
        {
            CheckLogOn();
            // The ASP.NET session id is passed to the file part along with the client's own
            // identifier and start time.
            return file.WriteActiveClient(ClientIdentifier, StartTime, Session.SessionID);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool OptimizerExist()
        {
            CheckLogOn();
            return file.OptimizerExist();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string ServerEnvironment()
        {
            CheckLogOn();
            return file.ServerEnvironment();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public UserInformation GetUserInformation(string UID, bool UserGroup)
        {
            CheckLogOn();
            // UserGroup is passed through to the user part; a null result becomes a fault.
            return Answer(user.GetUserInformation(UID, UserGroup), user.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string SaveUserInformation(UserInformation UInfo)
        {
            CheckLogOn();
            // The user part's string result is returned unchanged, with no Answer check.
            return user.SaveUserInformation(UInfo);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool RemoveUserInformation(string UID)
        {
            CheckLogOn();
            return Answer(user.RemoveUserInformation(UID), user.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public UserList GetUserList(string UGID)
        {
            CheckLogOn();
            return Answer(user.GetUserList(UGID), user.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string ConvertRegEditUser()
        {
            CheckLogOn();
            return user.ConvertRegEditUser();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string GetUserGroupInformation(string UGID)
        {
            CheckLogOn();
            UserGroupInformation info = user.GetUserGroupInformation(UGID);
            // As in GetStaticInfo, a failure comes back as the user part's error XML inside a
            // normal string.
            return info == null ? user.LastError().GetXMLString() : info.GetXMLString();
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string SaveUserGroupInformation(UserGroupInformation UGInfo)
        {
            CheckLogOn();
            // The user part's string result is returned unchanged.
            return user.SaveUserGroupInformation(UGInfo);
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public bool RemoveUserGroupInformation(string UGID)
        {
            CheckLogOn();
            return Answer(user.RemoveUserGroupInformation(UGID), user.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public UserGroupList GetUserGroupList(string UID)
        {
            CheckLogOn();
            return Answer(user.GetUserGroupList(UID), user.LastError());
        }

        [WebMethod(EnableSession = true), SoapHeader("Authentication")]
        public string CreateNewTimeSchedule(string Name, long CCU, long Number)
        {
            CheckLogOn();
            // The edit part was built from the user database path. Its string result comes back
            // unchanged, with no error check.
            return edit.CreateNewTimeSchedule(Name, CCU, Number);
        }
    }
}

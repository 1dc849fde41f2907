/*
 * Stores user accounts, user groups, group memberships and group areas in an Access database over
 * ODBC, and handles log-on, lookup, save and delete calls against it. Database work goes through
 * OpenUserDB, which reuses or reopens one shared connection built from the path given to
 * SetDBPath. Most failures come back as a null, false or "0" return, usually with an entry in the
 * shared lastError log. Saves treat an ID of "0" as a new record; otherwise they update the
 * existing row and then rewrite its membership or area rows. A ten-second cache keeps the last
 * user list and the last log-on of the two logout accounts, and most public methods are
 * Synchronized, so calls on one instance run one at a time.
 */
namespace BrataRex.Communication.Server.WebService.USER
{
    using System;
    using System.Data;
    using System.Data.Odbc;
    using System.Runtime.CompilerServices;
    using BrataRex.Common.Functions;
    using BrataRex.Common.Structures;
    using BrataRex.Data.Object;
    using Microsoft.Win32;

    /// <summary>
    /// Each instance owns its own connection, error log and caches, so two instances pointed at the
    /// same file do not see each other's cached lists.
    /// </summary>
    public  class User : IUSER
    {
        //Mdb database path i.e:"c:\Larmiadata\UserDB.mdb"
        string dBPath;

        string dBPwd = "";

        OdbcConnection connection;
        /// <summary>
        /// Shared by every method; each failure overwrites the previous entry, so CheckStatus and
        /// LastError only show the most recent problem.
        /// </summary>
        ProgramLog lastError = new ProgramLog("USER");

        /// <summary>
        /// Cached result of the last successful GetUserList, valid for the group id in userlUGID
        /// and for ten seconds after usetlistTime.
        /// </summary>
        private UserList userl;
        private string userlUGID = "";
        /// <summary>
        /// The start value lies far in the past, so the first GetUserList call always misses the
        /// cache; writes to users reset it to this value to force a re-read.
        /// </summary>
        private DateTime usetlistTime = new DateTime(2000, 01, 01, 01, 01, 01);
        /// <summary>
        /// Last successful log-on of one of the two logout account names, reused for ten seconds
        /// after logoutuserTime.
        /// </summary>
        private UserInformation logoutuser;
        private DateTime logoutuserTime = new DateTime(2000, 01, 01, 01, 01, 01);
        /// <summary>
        /// Ten seconds, the lifetime of both caches above.
        /// </summary>
        private TimeSpan tensek_timespan = new TimeSpan(0,0,10);

        #region DB ACCESS STUFF

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SetDBPath(string UserDBPath)
        {
            // The path is stored before closing so the old connection object can be discarded; the
            // new path only takes effect on the next OpenUserDB call.
            this.dBPath = UserDBPath;
            CloseUserDB();
            // The next OpenUserDB makes the connection with the new path.
            this.connection = null;
        }

        public ProgramLog LastError()
        {
            // Returns the shared log object itself, so the caller sees later errors written into
            // it as well.
            return this.lastError;
        }

        /// <summary>
        /// Not synchronized itself; it relies on being called from synchronized public methods,
        /// because it reads and replaces the shared connection.
        /// </summary>
        bool OpenUserDB()
        {
            // An existing but closed connection (for example after CloseUserDB) is reopened with
            // its old connection string instead of being rebuilt, so only SetDBPath's nulling
            // picks up a new path.
            if (this.connection != null)
            {
                if (connection.State == ConnectionState.Open)
                    return true;
            }
            else
            {
                // The ODBC Access driver opens the file named by dBPath; an empty or wrong path
                // only shows up as an exception from Open below.
                string conStr = "Driver={Microsoft Access Driver (*.mdb)}; DBQ=" + dBPath + ";driverid=25;fil=MS Access;maxbuffersize=2048;pagetimeout=5;PWD=DB_PASSWORD_PLACEHOLDER";
                this.connection = new OdbcConnection(conStr);
            }

            try
            {
                this.connection.Open();
            }
            catch (Exception e)
            {
                // The log text combines the path with the exception text, so the failing file can
                // be seen in the error.
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcOpenError, "OpenUserDB", dBPath + e.ToString());
                return false;
            }
            // Open can return without throwing but without reaching the Open state; that case is
            // reported as false, with no new log entry.
            return (connection.State == ConnectionState.Open);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CloseUserDB()
        {
            // A null connection (never opened, or reset by SetDBPath) counts as already closed.
            if (this.connection == null)
                return true;
            if (this.connection.State == ConnectionState.Open)
                this.connection.Close();
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string CheckStatus()
        {
            // Opening the database doubles as the health check; the returned text is either "OK"
            // or the last logged message with its code in brackets.
            if (!OpenUserDB())
            {
                return this.lastError.Message + " (" + this.lastError.Code + ")";
            }
            return "OK";
        }

        static void AddParameter(OdbcCommand command, OdbcType type, string value)
        {
            // A null value is sent as DBNull, so the query compares against NULL rather than
            // throwing on a null string.
            object paramValue = DBNull.Value;
            if (value != null)
                paramValue = value;
            command.Parameters.Add("@p" + command.Parameters.Count.ToString(), type).Value = paramValue;
        }

        #endregion

        #region USERGROUP LIST

        /// <summary>
        /// Deletes every membership row of one user; it neither opens the connection nor logs
        /// errors, so callers must have opened the database and only get false on failure.
        /// </summary>
        bool RemoveUserGroupList(string UID)
        {
            string query = "DELETE * FROM UserGroupList WHERE UserGroupList.UID=?";
            OdbcCommand command = new OdbcCommand(query, connection);
            AddParameter(command, OdbcType.Int, UID);
            try
            {
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region USER

        [MethodImpl(MethodImplOptions.Synchronized)]
        public UserInformation LogOn(string username, string PassWord)
        {
            // For the two logout account names only, a repeat log-on within ten seconds with the
            // same name and password returns the cached object without touching the database.
            if ((username == "Utloggning - Avalon") || (username == "Utloggning - DHC"))
            {
                if ((DateTime.Now - logoutuserTime) < tensek_timespan)
                {
                    if (logoutuser != null && logoutuser.UserName == username && logoutuser.PassWord == PassWord) 
                        return logoutuser;
                }
            }
            string query;
            DataSet userDS = new DataSet();
            Boolean foundUser = false;
            int id = 0;
            string passwd = "";
            // A failed open leaves its cause in lastError, written by OpenUserDB.
            if (!OpenUserDB()) return null; 
            // The lookup is by name only; several rows may share a name, and the password is then
            // compared row by row below.
            query =	"SELECT  Users.UID, Users.Name, Users.SirName, Users.PassWord, Users.AckSign " + 
                "FROM Users " +
                "WHERE (((Users.Name)=?))";
            OdbcDataAdapter userDA = new OdbcDataAdapter(query, connection);
            AddParameter(userDA.SelectCommand, OdbcType.VarChar, username);
            try
            {
                userDA.Fill(userDS);
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "LogOn", query);
                return null;
            }
            object[] queryRow;
            string name = "", surname = "", acksign = "";
            // An unknown name is logged as NoItemFoundInDatabase, separately from a wrong
            // password, which is logged as UserAccessDenied further down.
            if (userDS.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.NoItemFoundInDatabase, "LogOn", username);
                return null;
            }
			
            // The first row whose stored password (after RemoveInvalidXMLChars) equals the given
            // one wins; a conversion error on any row earlier in the loop aborts the whole log-on.
            for (int i = 0; i <userDS.Tables[0].Rows.Count; i++)
            {
                queryRow = userDS.Tables[0].Rows[i].ItemArray;
                try
                {
                    id = Convert.ToInt32(queryRow[0]);
                    name = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[1]));
                    surname = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[2]));
                    passwd = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[3]));
                    acksign = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[4]));
                }
                catch(Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "LogOn", "UserInformation");
                    return null;
                }
                if (PassWord == passwd)
                {
                    foundUser = true;
                    break;
                }
            }

            UserInformation resultUser;
            if (foundUser)
            {
                // The full record with groups is loaded by the matched UID, so the result comes
                // from the row whose password matched even when several rows share the name; it
                // can be null if that load fails.
                resultUser = GetUserInformation(id.ToString(), true);
                if ((username == "Utloggning - Avalon") || (username == "Utloggning - DHC"))
                {
                    // Only a successful log-on of a logout account refreshes the cache; a null
                    // result from GetUserInformation is stored as well and then fails the null
                    // check on the next call.
                    logoutuserTime = DateTime.Now;
                    logoutuser = resultUser;
                }
                return resultUser; 
            }
            else
            {
                this.lastError.SetErrorLog(EnumErrorMessage.UserAccessDenied, "LogOn");
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool RemoveUserInformation(string UID)
        {
            // usethen behöver läsas om..
            usetlistTime = new DateTime(2000, 01, 01, 01, 01, 01);
            // The cache was reset above before the database is opened, so even a failed remove
            // forces the next GetUserList to re-read.
            if (!OpenUserDB()) return false; 
            string query = "DELETE * FROM Users WHERE Users.UID=?";
            OdbcCommand command = new OdbcCommand(query, connection);
            AddParameter(command, OdbcType.Int, UID);
            int i;
            try
            {
                i = command.ExecuteNonQuery();
                // Zero affected rows means no user had that UID; the membership rows are then left
                // untouched and false is returned.
                if (i == 0)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
		
            // The result is that of the membership delete, so a user row can be gone while the
            // call still reports false.
            return RemoveUserGroupList(UID);	
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public UserInformation GetUserInformation(string UID, bool usergroup)
        {
            string query, name = "", surname = "", descr = "", mobilenr = "", fonenr = "", email = "", password = "", numcode = "", aksign = "", kkey = "", ktype = "";

            UserInformation returnValue = new UserInformation();
            DataSet userDS = new DataSet();
            // With usergroup false only the Users row is read; with true each membership is
            // resolved into a full UserGroupInformation.
            if (!OpenUserDB()) return null; 
            query =	"SELECT  Users.UID, Users.Name, Users.SirName, Users.Descr, Users.MobileNumber, Users.PhoneNumber, Users.EMail, Users.PassWord, Users.NumCode, Users.KKey, Users.KType, Users.AckSign " + 
                "FROM Users " +
                "WHERE (((Users.UID)=?))";
            OdbcDataAdapter userDA = new OdbcDataAdapter(query, connection);
            // UID is passed as a string but bound as an integer parameter; a non-numeric UID shows
            // up as a read error in the catch below.
            AddParameter(userDA.SelectCommand, OdbcType.Int, UID.ToString());
            try
            {
                userDA.Fill(userDS);
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetUserInformation", query);
                return null;
            }
            if (userDS.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.NoItemFoundInDatabase, "GetUserInformation", UID.ToString());
                return null;
            }
            // Only the first row is used; UID is the key, so at most one row is expected.
            object[] queryRow = userDS.Tables[0].Rows[0].ItemArray;
            try
            {
                name = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[1]));
                surname = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[2]));
                descr = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[3]));
                mobilenr = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[4]));
                fonenr = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[5]));
                email = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[6]));
                password = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[7]));
                // NumCode is selected in the query, but the returned object always gets an empty
                // numcode; column 8 is not read.
                numcode = "";
                kkey = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[9]));
                ktype = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[10]));
                aksign = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[11]));
            }
            catch(Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "GetUserInformation");
                // On a conversion error the caller gets the new, uninitialised object rather than
                // null, so a non-null result does not prove the read succeeded.
                return returnValue;
            }
            returnValue.Init(UID.ToString(), name, surname, descr, mobilenr, fonenr, email, password, numcode, kkey, ktype, aksign);

            // The connection stays open here, which the group lookups below rely on.
            if (!usergroup) return returnValue;
            DataSet userGroupDS = new DataSet();
            string usergroupID = "0";
            query = "SELECT UserGroupList.UGID, UserGroupList.UID";
            // The WHERE on UserGroupList.UID keeps only groups that have a membership row for this
            // user, so the result behaves like an inner join.
            query+= " FROM UserGroups LEFT JOIN UserGroupList ON UserGroups.UGID = UserGroupList.UGID";
            query+= " WHERE (((UserGroupList.UID)=?));"; 
            OdbcDataAdapter userGroupDA = new OdbcDataAdapter(query, connection);
            AddParameter(userGroupDA.SelectCommand, OdbcType.Int, UID);
            try
            {
                userGroupDA.Fill(userGroupDS);
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetUserInformation", query);
                return null;
            }
            for (int i = 0; i < userGroupDS.Tables[0].Rows.Count; i++)
            {
                queryRow = userGroupDS.Tables[0].Rows[i].ItemArray;
                try
                {
                    usergroupID = Convert.ToString(queryRow[0]);
                }
                catch(Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "GetUserInformation", "(ID)");
                    return null;
                }
                // Each group is loaded in full, areas included; GetUserGroupInformation is also
                // Synchronized, which is allowed because the lock is re-entrant for the same
                // thread.
                UserGroupInformation usergroupInformation = this.GetUserGroupInformation(usergroupID);
                // One unreadable group makes the whole user lookup return null, not a user with
                // fewer groups.
                if (usergroupInformation == null) return null;
                returnValue.AddUserGroup(usergroupInformation);
            }
            return returnValue;
        }

        /// <summary>
        /// Computes the next UID as the highest existing UID plus one, e.g. highest 41 gives "42";
        /// an empty table gives "1" and a read failure gives "".
        /// </summary>
        string GetNewUserID()
        {
            string query;
            DataSet userDS = new DataSet("U");
            int newID = 1;
            if (!OpenUserDB()) return ""; 
            query =	"SELECT Users.UID FROM Users ORDER BY Users.UID DESC";
            OdbcDataAdapter userDA = new OdbcDataAdapter(query, connection);
            try
            {
                userDA.Fill(userDS, "Users");
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetNewUserID", query);
                return "";
            }
            if (userDS.Tables[0].Rows.Count == 0) return "1";
            // The descending sort puts the highest UID in the first row; this conversion is
            // outside the try, so a non-numeric UID value throws to the caller.
            newID = Convert.ToInt32(userDS.Tables["Users"].Rows[0]["UID"]);
            newID++;
            return newID.ToString();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string ConvertRegEditUser()
        {
            string returnval = "Adding : ";
            // Reads numbered registry subkeys 01 to 29; i reaches 29, not 30.
            for (int i = 1; i < 30; i++)
            {
                string name, key;
                long access;
                string pass, ackSign;
                string istr;

                // The subkey name is zero-padded to two digits, e.g. i = 5 gives "05", i = 12
                // gives "12".
                if (i<10) 
                    istr = "0" + i.ToString();
                else 
                    istr = i.ToString();
				
                key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\MELNENIA\\LCSERVER\\Pass\\" + istr;
                // Registry.GetValue returns null when the key is missing, so ToString throws and
                // the entry is skipped; a missing "Niva" value gives "", which Convert.ToInt32
                // rejects, so that entry is skipped too.
                try
                {
                    ackSign = "";
                    name = Registry.GetValue(key, "Namn", "").ToString();
                    access = Convert.ToInt32(Registry.GetValue(key, @"Niva", ""));
                    pass = Registry.GetValue(key, "Word", "").ToString();
                }
                catch (Exception)
                {
                    continue;
                }
                try
                {
                    // The sign value name uses the unpadded number, e.g. "Sign5" under key "05"; a
                    // missing key or value leaves the sign empty instead of skipping the user.
                    ackSign = Registry.GetValue(key, "Sign" + i.ToString(), "").ToString();
                }
                catch (Exception)
                {
                   ackSign = "";
                }
				
                // Entries with an empty name are ignored even when the key exists.
                if (name.Length > 0)
                {
                    UserInformation reguser = new UserInformation();
                    UserGroupInformation reguserGroup = new UserGroupInformation();
                    // UserID "0" makes SaveUserInformation insert a new user with the next free
                    // UID.
                    reguser.UserID = "0";
                    reguser.UserName = name;
                    reguser.PassWord = pass;
                    reguser.AckSign = ackSign;
                    // Access levels map to fixed group ids: 1 to "364", 2 to "365", 3 and 4 both
                    // to "367", 5 to "366"; any other level leaves the group's default id.
                    if (access == 1) reguserGroup.UserGroupID = "364";
                    if (access == 2) reguserGroup.UserGroupID = "365";
                    if (access == 3) reguserGroup.UserGroupID = "367";
                    if (access == 4) reguserGroup.UserGroupID = "367";
                    if (access == 5) reguserGroup.UserGroupID = "366";
                    reguser.AddUserGroup(reguserGroup);
                    string returnresult = this.SaveUserInformation(reguser);
                    // Only names that were saved are appended, giving a result such as "Adding :
                    // x, y, "; failed saves are left out, and a run with nothing saved returns
                    // just "Adding : ".
                    if (returnresult != "0") returnval = returnval + name + ", ";
                }
            }
            return returnval;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string SaveUserInformation(UserInformation UInfo)
        {
            // usethen behöver läsas om..
            usetlistTime = new DateTime(2000, 01, 01, 01, 01, 01);

            string query;
            DataSet userDS = new DataSet("U");
            if (!OpenUserDB()) return "0"; 
            // The same select serves the insert path and the update path; OdbcCommandBuilder
            // derives the INSERT and UPDATE commands from it, which needs the key column in the
            // result.
            query =	"SELECT * FROM Users WHERE Users.UID=?";
            OdbcDataAdapter userDA = new OdbcDataAdapter(query, connection);
            AddParameter(userDA.SelectCommand, OdbcType.Int, UInfo.UserID.ToString());
            OdbcCommandBuilder bldr = new OdbcCommandBuilder(userDA);
            // An id of "0" means a new user; the fill then loads the table schema (normally no
            // rows) so NewRow has the right columns.
            if (UInfo.UserID == "0")
            {
                try
                {	
                    userDA.Fill(userDS, "Users");
                    // The new UID comes from the current highest UID, is written back into UInfo,
                    // and is what the method returns on success.
                    string newUID = this.GetNewUserID();
                    DataRow Row= userDS.Tables["Users"].NewRow();
                    UInfo.UserID = newUID;
                    Row["UID"] = UInfo.UserID;
                    Row["Name"] = UInfo.UserName;
                    Row["SirName"] = UInfo.SurName;
                    Row["Descr"] = UInfo.Descr;
                    Row["MobileNumber"] = UInfo.MobileNumber;
                    Row["PhoneNumber"] = UInfo.PhoneNumber;
                    Row["EMail"] = UInfo.EMail;
                    Row["PassWord"] = UInfo.PassWord;
                    Row["NumCode"] = UInfo.NumCode;
                    Row["KKey"] = UInfo.KKey;
                    // An empty KType becomes "0" before conversion; any other non-numeric KType
                    // throws and the insert is reported as a conversion error.
                    if  (UInfo.KType == "")
                        UInfo.KType = "0";
                    Row["KType"] = Convert.ToInt32(UInfo.KType);
                    Row["AckSign"] = UInfo.AckSign;
                    userDS.Tables["Users"].Rows.Add(Row);	
                    userDA.Update(userDS,"Users");
                }
                catch (Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "SaveUserInformation", "New user");
                    return "0";
                }
            }
            else
            {
                try
                {
                    userDA.Fill(userDS, "Users");
                }
                catch (Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "SaveUserInformation", query);
                    return "0";
                }
                // Updating a UID that does not exist is refused instead of creating it.
                if (userDS.Tables[0].Rows.Count == 0)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.NoItemFoundInDatabase, "SaveUserInformation", UInfo.UserName);
                    return "0";
                }
                try
                {
                    userDS.Tables["Users"].Rows[0]["Name"] = UInfo.UserName;
                    userDS.Tables["Users"].Rows[0]["SirName"] = UInfo.SurName;
                    userDS.Tables["Users"].Rows[0]["Descr"] = UInfo.Descr;
                    userDS.Tables["Users"].Rows[0]["MobileNumber"] = UInfo.MobileNumber;
                    userDS.Tables["Users"].Rows[0]["PhoneNumber"] = UInfo.PhoneNumber;
                    userDS.Tables["Users"].Rows[0]["EMail"] = UInfo.EMail;
                    userDS.Tables["Users"].Rows[0]["PassWord"] = UInfo.PassWord;
                    userDS.Tables["Users"].Rows[0]["NumCode"] = UInfo.NumCode;
                    userDS.Tables["Users"].Rows[0]["KKey"] = UInfo.KKey;
                    // In the update path KType is assigned as a string and left to the column to
                    // convert; an empty KType is not replaced with "0" here.
                    userDS.Tables["Users"].Rows[0]["KType"] = UInfo.KType;
                    userDS.Tables["Users"].Rows[0]["AckSign"] = UInfo.AckSign;
                    userDA.Update(userDS,"Users");
                }
                catch (Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "SaveUserInformation", "existing user");
                    return "0";
                }
            }
            // Memberships are rebuilt from scratch: all old rows for this user are deleted, then
            // one row per group in UInfo is inserted, so the saved list always matches
            // UInfo.UserGroup exactly.
            this.RemoveUserGroupList(UInfo.UserID);
            DataSet userGroupDS = new DataSet("UG");
            query =	"SELECT * FROM UserGroupList WHERE UserGroupList.UID=?";
            OdbcDataAdapter userGroupDA = new OdbcDataAdapter(query, connection);
            AddParameter(userGroupDA.SelectCommand, OdbcType.Int, UInfo.UserID.ToString());
            OdbcCommandBuilder userGroupbldr = new OdbcCommandBuilder(userGroupDA);
            try
            {	
                // After the delete the fill normally returns no rows; it is needed for the table
                // schema that NewRow and the command builder use.
                userGroupDA.Fill(userGroupDS, "UserGroupList");
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "SaveUserInformation", query);
                return "0";
            }
            try
            {
                // Update is called after each added row, so if a later row fails the earlier
                // memberships are already written; the user row was saved earlier either way, even
                // though the method then returns "0".
                for (int i = 0; i < UInfo.UserGroup.Length; i++)
                {
                    DataRow Row= userGroupDS.Tables["UserGroupList"].NewRow();
                    Row["UID"] = UInfo.UserID;
                    Row["UGID"] = UInfo.UserGroup[i].UserGroupID;
                    userGroupDS.Tables["UserGroupList"].Rows.Add(Row);	
                    userGroupDA.Update(userGroupDS,"UserGroupList");
                }
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLWriteError, "SaveUserInformation", query);
                return "0";
            }
            // Returns the saved UID, which for a new user is the one assigned above; "0" from any
            // branch means failure.
            return UInfo.UserID.ToString();
        }

        public UserList GetUserList()
        {
            // Passes an empty group id, which lists all users.
            return GetUserList("");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public UserList GetUserList(string UGID)
        {
            // A call with the same group id within ten seconds of the last successful read returns
            // the cached list object itself, so callers share that instance.
            if ((DateTime.Now - usetlistTime) < tensek_timespan)
            {
                if ((userl != null) && (userlUGID == UGID))
                    return userl;
            }
            string query;
            DataSet userDS = new DataSet();
            UserList returnvalue = new UserList();
            if (!OpenUserDB()) return null; 
            // An empty UGID lists every user; otherwise only members of that group, both sorted by
            // name.
            if (UGID.Length == 0)
                query =	"SELECT  Users.UID, Users.Name, Users.SirName " + 
                    "FROM Users " +
                    "ORDER BY Users.Name;";
            else 
                query =	"SELECT  Users.UID, Users.Name, Users.SirName " + 
                    "FROM Users " + 
                    "INNER JOIN UserGroupList ON Users.UID = UserGroupList.UID " +
                    "WHERE (((UserGroupList.UGID)=?)) " +
                    "ORDER BY Users.Name;";	
            OdbcDataAdapter userDA = new OdbcDataAdapter(query, connection);
            if (UGID.Length != 0)
                AddParameter(userDA.SelectCommand, OdbcType.Int, UGID);
            try
            {
                userDA.Fill(userDS);
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetUserList", query);
                return null;
            }
            // An empty result returns an empty list and does not refresh the cache, so the next
            // call queries again.
            if (userDS.Tables[0].Rows.Count == 0) return returnvalue;
            object[] queryRow = userDS.Tables[0].Rows[0].ItemArray;
            string UID, FirstName, SurName;
            for (int i = 0; i < userDS.Tables[0].Rows.Count; i++)
            {
                queryRow = userDS.Tables[0].Rows[i].ItemArray;
                try
                {
                    UID = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[0]));		
                    FirstName = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[1]));
                    SurName = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[2]));
                }
                catch(Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "GetUserList");
                    // A conversion error on any row returns null and discards the rows already
                    // read.
                    return null;
                }
                returnvalue.Add(UID, FirstName, SurName);
            }
            // The cache is written only after every row converted, together with the group id it
            // belongs to.
            usetlistTime = DateTime.Now;
            userl = returnvalue;
            userlUGID = UGID;
            return returnvalue;
        }

        #endregion

        #region USERGROUP

        [MethodImpl(MethodImplOptions.Synchronized)]
        public UserGroupInformation GetUserGroupInformation(string UGID)
        {
            string query;
            UserGroupInformation returnValue = new UserGroupInformation();
            if (!OpenUserDB()) return null; 
            DataSet userGroupDS = new DataSet();
            query =	"SELECT * " + 
                "FROM UserGroups " +
                "WHERE (((UserGroups.UGID)=?));";	
            OdbcDataAdapter userGroupDA = new OdbcDataAdapter(query, connection);
            AddParameter(userGroupDA.SelectCommand, OdbcType.Int, UGID);
            try
            {
                userGroupDA.Fill(userGroupDS);
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetUserGroupInformation", query);
                return null;
            }
            // Zero rows and more than one row are both logged and return null; only an exact
            // single match is used.
            if (userGroupDS.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.NoMatchFoundInDatabase, "GetUserGroupInformation");
                return null;
            }
            if (userGroupDS.Tables[0].Rows.Count > 1)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.MultipleMatchesFoundInDatabase, "GetUserGroupInformation");
                return null;
            }
            object[] queryRow = userGroupDS.Tables[0].Rows[0].ItemArray;
            try
            {
                // UGID is replaced by the value read back from the row and is then used for the
                // area query below.
                UGID = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[0]));		
                returnValue.UserGroupID = UGID;
                returnValue.Name = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[1]));
                returnValue.Description = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[2]));
                returnValue.MainGroup = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[3]));
                // A name or description that starts with '&' is returned as empty.
                if ((returnValue.Name.Length > 0) && (returnValue.Name[0] == '&'))
                    returnValue.Name = "";
                if ((returnValue.Description.Length > 0) && (returnValue.Description[0] == '&'))
                    returnValue.Description = "";
                // Access flags are read by position: the flag for enum value n is column 4 + n,
                // e.g. value 0 is column 4, which SaveUserGroupInformation writes as "Flag1"; the
                // table's column order must keep the flag columns in that order right after the
                // first four.
                foreach (UserAccessTypes UAT in  Enum.GetValues(typeof(UserAccessTypes)))
                {
                    bool accessTryThis = Convert.ToBoolean(queryRow[4 + Convert.ToInt32(UAT)]);
                    returnValue.SetAccessFlag(UAT, accessTryThis);
                }
            }
            catch(Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "GetUserGroupInformation", UGID.ToString());
                return null;
            }
            DataSet areaDS = new DataSet();
            query =	"SELECT UserGroupAreas.AreaID " + 
                "FROM UserGroupAreas " +
                "WHERE (((UserGroupAreas.UGID)=?));";	
            OdbcDataAdapter userAreaDA = new OdbcDataAdapter(query, connection);
            AddParameter(userAreaDA.SelectCommand, OdbcType.Int, UGID);
            try
            {
                userAreaDA.Fill(areaDS);
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetUserGroupInformation", query);
                return null;
            }
            // Areas are stored as numbers and returned as letters: AreaID 1 gives "A", AreaID 3
            // gives 'A' + 3 - 1 = "C".
            if (areaDS.Tables[0].Rows.Count > 0)
            {
                int area = 0;
                for (int i = 0; i < areaDS.Tables[0].Rows.Count; i++)
                {
                    queryRow = areaDS.Tables[0].Rows[i].ItemArray;
                    try
                    {
                        area  = Convert.ToInt32(queryRow[0]);		
                    }
                    catch(Exception)
                    {
                        this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "GetUserGroupInformation", "Area");
                        // On a bad area value the group is returned with only the areas read so
                        // far, not null.
                        return returnValue;
                    }
                    char a = 'A';
                    char d = (char)(a + area - 1);
                    returnValue.AddArea(d.ToString());
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Same scheme as GetNewUserID: highest UGID plus one, "1" for an empty table, "" on read
        /// failure; a non-numeric UGID throws to the caller.
        /// </summary>
        string  GetNewUserGroupID()
        {
            string query;
            DataSet userGrpDS = new DataSet("U");
            int newID = 1;
            if (!OpenUserDB()) return ""; 
            query =	"SELECT UserGroups.UGID FROM UserGroups ORDER BY UserGroups.UGID DESC";
            OdbcDataAdapter userGrpDA = new OdbcDataAdapter(query, connection);
            try
            {
                userGrpDA.Fill(userGrpDS, "UserGroups");
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetNewUserGroupID", query);
                return "";
            }
            if (userGrpDS.Tables[0].Rows.Count == 0) return "1";
            newID = Convert.ToInt32(userGrpDS.Tables["UserGroups"].Rows[0]["UGID"]);
            newID++;
            return newID.ToString();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool RemoveUserGroupInformation(string UID)
        {
            if (!OpenUserDB()) return false; 
            string query = "DELETE * FROM UserGroups WHERE UserGroups.UGID=?";
            OdbcCommand command = new OdbcCommand(query, connection);
            AddParameter(command, OdbcType.Int, UID);
            try
            {
                // The number of deleted rows is not checked, so a missing group still returns
                // true.
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string SaveUserGroupInformation(UserGroupInformation UGInfo)
        {	
            if (!OpenUserDB()) return "0"; 
            // An empty main group is stored as "0"; the value is written back into UGInfo, which
            // the caller also sees.
            if (UGInfo.MainGroup == "") UGInfo.MainGroup = "0";
            string query;
            DataSet userGrpDS = new DataSet("UG");
            query =	"SELECT * FROM UserGroups WHERE UserGroups.UGID=?";
            OdbcDataAdapter userGrpDA = new OdbcDataAdapter(query, connection);
            AddParameter(userGrpDA.SelectCommand, OdbcType.Int, UGInfo.UserGroupID.ToString());
            OdbcCommandBuilder userGrpbldr = new OdbcCommandBuilder(userGrpDA);
            // A group id of "0" means a new group; its new id is written back into UGInfo and
            // returned.
            if (UGInfo.UserGroupID == "0")
            {
                try
                {	
                    userGrpDA.Fill(userGrpDS, "UserGroups");
                    string newUID = this.GetNewUserGroupID();
                    DataRow Row= userGrpDS.Tables["UserGroups"].NewRow();
                    UGInfo.UserGroupID = newUID;
                    Row["UGID"] = UGInfo.UserGroupID;
                    Row["Name"] = UGInfo.Name;
                    Row["Descr"] = UGInfo.Description;
                    Row["MainGroup"] = UGInfo.MainGroup;
                    foreach (UserAccessTypes UAT in  Enum.GetValues(typeof(UserAccessTypes)))
                    {
                        // The column for enum value n is "Flag" + (n + 1), e.g. value 0 goes to
                        // "Flag1", matching the position-based read in GetUserGroupInformation.
                        string flagName = "Flag" + (Convert.ToInt16(UAT) + 1).ToString();
                        Row[flagName] = UGInfo.GetAccessFlag(UAT);
                    }
                    userGrpDS.Tables["UserGroups"].Rows.Add(Row);	
                    userGrpDA.Update(userGrpDS,"UserGroups");
                }
                catch (Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLWriteError, "SaveUserGroupInformation", "New Usergroup");
                    return "0";
                }
            }
            else
            {
                try
                {
                    userGrpDA.Fill(userGrpDS, "UserGroups");
                }
                catch (Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "SaveUserGroupInformation", query);
                    return "0";
                }
                // Only more than one match is refused; with no match, Rows[0] below throws and the
                // save is reported as a write error for an existing group.
                if (userGrpDS.Tables[0].Rows.Count > 1)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.MultipleMatchesFoundInDatabase, "SaveUserGroupInformation");
                    return "0";
                }
                try
                {
                    userGrpDS.Tables["UserGroups"].Rows[0]["Name"] = UGInfo.Name;
                    userGrpDS.Tables["UserGroups"].Rows[0]["Descr"] = UGInfo.Description;
                    userGrpDS.Tables["UserGroups"].Rows[0]["MainGroup"] = UGInfo.MainGroup;
                    foreach (UserAccessTypes UAT in  Enum.GetValues(typeof(UserAccessTypes)))
                    {
                        string flagName = "Flag" + (Convert.ToInt16(UAT) + 1).ToString();
                        userGrpDS.Tables["UserGroups"].Rows[0][flagName] = UGInfo.GetAccessFlag(UAT);
                    }
                    userGrpDA.Update(userGrpDS,"UserGroups");
                }
                catch (Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLWriteError, "SaveUserGroupInformation", "existing Usergroup");
                    return "0";
                }
            }
            DataSet UserGroupAreasDS = new DataSet("A");
            query =	"SELECT * FROM UserGroupAreas WHERE UserGroupAreas.UGID=?";
            OdbcDataAdapter userGrpAreaDA = new OdbcDataAdapter(query, connection);
            AddParameter(userGrpAreaDA.SelectCommand, OdbcType.Int, UGInfo.UserGroupID.ToString());
            OdbcCommandBuilder userGrpAreabldr = new OdbcCommandBuilder(userGrpAreaDA);
            try
            {	
                userGrpAreaDA.Fill(UserGroupAreasDS, "UserGroupAreas");
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "SaveUserGroupInformation", query);
                return "0";
            }
            // Areas are rebuilt from scratch: old rows are dropped from the local table and
            // deleted in the database by one DELETE, then one row per area in UGInfo is added.
            int RowsFound = UserGroupAreasDS.Tables[0].Rows.Count;
            try
            {
                for (int i = 0; i < RowsFound; i++)
                {
                    // RemoveAt takes the rows out of the local table without marking them deleted,
                    // so the later Update does not try to delete them; the explicit DELETE below
                    // does that.
                    UserGroupAreasDS.Tables[0].Rows.RemoveAt(0);
                }
                if (RowsFound > 0)
                {
                    string QRemove = "DELETE FROM UserGroupAreas WHERE UserGroupAreas.UGID=?";
                    OdbcCommand Remove = new OdbcCommand(QRemove, connection);
                    AddParameter(Remove, OdbcType.Int, UGInfo.UserGroupID.ToString());
                    Remove.ExecuteNonQuery();
                }
                for (int i = 0; i < UGInfo.Area.Length; i++)
                {
                    DataRow Row= UserGroupAreasDS.Tables["UserGroupAreas"].NewRow();
                    Row["UGID"] = UGInfo.UserGroupID;
                    char a = 'A';
                    // Only the first character of each area string is used and turned into a
                    // number, e.g. "C" gives 'C' - 'A' + 1 = 3; an empty string throws and the
                    // save fails.
                    char aa = UGInfo.Area[i][0];
                    int c = aa - a + 1;
                    Row["AreaID"] = c;
                    UserGroupAreasDS.Tables["UserGroupAreas"].Rows.Add(Row);	
                }
                // Update runs once for all new rows; with no areas the group simply ends up
                // without area rows.
                if (UGInfo.Area.Length > 0)
                {
                    userGrpAreaDA.Update(UserGroupAreasDS, "UserGroupAreas");
                }
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLWriteError, "SaveUserGroupInformation", "UserGroupAreas");
                return "0";
            }
            return UGInfo.UserGroupID.ToString();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public UserGroupList GetUserGroupList(string UID)
        {
            string query;
            DataSet userDS = new DataSet();
            UserGroupList returnvalue = new UserGroupList();
            if (!OpenUserDB()) return null; 
            // An empty UID lists every group; otherwise only the groups the user belongs to, both
            // sorted by name.
            if (UID.Length == 0) 
                query =	"SELECT UserGroups.UGID, UserGroups.Name FROM UserGroups ORDER BY UserGroups.Name;";	
            else 
                query =	"SELECT UserGroups.UGID, UserGroups.Name FROM UserGroups UserGroups " +
                    "INNER JOIN UserGroupList ON UserGroups.UGID = UserGroupList.UGID " +
                    "WHERE (((UserGroupList.UID)=?))" +
                    "ORDER BY UserGroups.Name;";	
            OdbcDataAdapter userGroupDA = new OdbcDataAdapter(query, connection);
            if (UID.Length != 0)
                AddParameter(userGroupDA.SelectCommand, OdbcType.Int, UID);
            try
            {
                userGroupDA.Fill(userDS);
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.OdbcSQLReadError, "GetUserGroupList", query);
                return null;
            }
            // Unlike GetUserList, an empty result is logged as EmptyListInDatabase and returns
            // null rather than an empty list.
            if (userDS.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.EmptyListInDatabase, "GetUserGroupList");
                return null;
            }
            object[] queryRow = userDS.Tables[0].Rows[0].ItemArray;
            string Name, UGID;
            for (int i = 0; i < userDS.Tables[0].Rows.Count; i++)
            {
                queryRow = userDS.Tables[0].Rows[i].ItemArray;
                try
                {
                    UGID = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[0]));		
                    Name = Functions.RemoveInvalidXMLChars(Convert.ToString(queryRow[1]));
                }
                catch(Exception)
                {
                    // A conversion error on any row returns null and discards the rows already
                    // read.
                    this.lastError.SetErrorLog(EnumErrorMessage.OdbcConvertError, "GetUserGroupList");
                    return null;
                }
                returnvalue.Add(UGID, Name);
            }
            return returnvalue;
        }

        #endregion
    }
}

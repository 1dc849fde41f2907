/*
 * Drives the user, user-group and time-schedule methods through Soap as the administrator, and
 * also calls Edit and User directly on a copied or a missing database. E, UserInfo and GroupInfo
 * build the namespaced argument elements, and GetUser, UserNames and Group wrap the read calls.
 * Open and Scalar query the Access file over ODBC to see what the service really stored. The
 * registry test writes Pass subkeys under HKLM for ConvertRegEditUser and deletes the whole Pass
 * tree afterwards.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BrataRex.Communication.Server.WebService.USER;
using Microsoft.Win32;
using Xunit;

namespace BrataRex.Tests.Service
{
    /// <summary>
    /// W19 to W21 through the service on the user database stand-in (sql/userdb.sql, fresh at each
    /// start). Every test removes what it adds, so the sample's next ids stay 5 (user) and 368 (group).
    /// In the "Service" collection, one test after another, as they count on those ids.
    /// </summary>
    [Collection("Service")]
    public class UserJobTests
    {
        /// <summary>
        /// Argument elements must be in Soap.Ns, or the service would not bind them.
        /// </summary>
        static XElement E(string name, params object[] content) { return new XElement(Soap.Ns + name, content); }

        /// <summary>
        /// Collects the text of every descendant with that name, in document order.
        /// </summary>
        static string[] Texts(XElement e, string name) { return e.Descendants(Soap.Ns + name).Select(x => (string)x).ToArray(); }

        /// <summary>
        /// Other fields are derived from the name: "newbie" gives SurName "Surnewbie" and PassWord
        /// "pwnewbie", which the save tests read back. Uid "0" creates a user, and a known uid
        /// updates that user and replaces its groups.
        /// </summary>
        internal static XElement[] UserInfo(string uid, string name, string ackSign, params string[] groups)
        {
            return new[] { E("UserID", uid), E("UserName", name), E("SurName", "Sur" + name), E("PassWord", "pw" + name), E("KType", "1"), E("AckSign", ackSign),
                E("UserGroup", groups.Select(g => E("UserGroupInformation", E("UserGroupID", g)))) };
        }

        /// <summary>
        /// MainGroup is sent empty and reads back as "0". AccessFlag is a long so that values above
        /// 32 bits can be sent.
        /// </summary>
        static XElement[] GroupInfo(string ugid, string name, long flags, params string[] areas)
        {
            return new[] { E("UserGroupID", ugid), E("UserGroupName", name), E("UserGroupDesc", name + " desc"), E("MainGroup", ""), E("AccessFlag", flags.ToString()) }
                .Concat(areas.Select(a => E("Area", a))).ToArray();
        }

        /// <summary>
        /// Soap turns the bool into "true"/"false". With false, the reply still has a UserGroup
        /// element, but it is empty.
        /// </summary>
        static XElement GetUser(string uid, bool groups) { return Soap.Admin("GetUserInformation", "UID", uid, "UserGroup", groups).Elements().First(); }

        /// <summary>
        /// An empty UGID lists every user. The tests expect the names sorted alphabetically.
        /// </summary>
        static string[] UserNames(string ugid) { return Texts(Soap.Admin("GetUserList", "UGID", ugid), "UserName"); }

        /// <summary>
        /// The group comes back as an XML string whose children are unqualified. An unknown id
        /// answers with a Code attribute here instead of a SOAP fault.
        /// </summary>
        static XElement Group(string ugid) { return XElement.Parse(Soap.Result(Soap.Admin("GetUserGroupInformation", "UGID", ugid))); }

        /// <summary>
        /// The user database sits in a userdb folder beside the PLANT folder, under PlantRoot's
        /// parent.
        /// </summary>
        static string UserDB { get { return Path.Combine(Path.GetDirectoryName(Soap.PlantRoot), "userdb", "UserDB.mdb"); } }

        static OdbcConnection Open(string path)
        {
            // Needs the Microsoft Access ODBC driver on the host.
            OdbcConnection c = new OdbcConnection("Driver={Microsoft Access Driver (*.mdb)}; DBQ=" + path);
            c.Open();
            return c;
        }

        /// <summary>
        /// ExecuteScalar returns an object, so it is converted to compare with long counts.
        /// </summary>
        static long Scalar(OdbcConnection c, string sql) { return Convert.ToInt64(new OdbcCommand(sql, c).ExecuteScalar()); }

        [Fact]
        public void UsersAreReadSavedListedAndRemoved()
        {
            XElement op = GetUser("2", true);
            Assert.Equal(new[] { "operator", "Operator", "070-0000001", "operator@example.com", "OP" },
                new[] { "UserName", "SurName", "MobileNumber", "EMail", "AckSign" }.Select(n => (string)op.Element(Soap.Ns + n)));
            Assert.Equal(new[] { "364", "365" }, Texts(op, "UserGroupID").OrderBy(g => g));
            // With groups off, the UserGroup element is present but has no children.
            Assert.Empty(GetUser("2", false).Element(Soap.Ns + "UserGroup").Elements());

            Assert.Equal(new[] { "admin", "operator", "tech", "viewer" }, UserNames(""));
            Assert.Equal("5", Soap.Result(Soap.Admin("SaveUserInformation", "UInfo", UserInfo("0", "newbie", "NB", "364", "367"))));
            Assert.Equal(new[] { "admin", "newbie", "operator", "tech", "viewer" }, UserNames(""));
            Assert.Equal(new[] { "newbie", "operator", "viewer" }, UserNames("364"));
            XElement saved = GetUser("5", true);
            Assert.Equal(new[] { "Surnewbie", "pwnewbie", "1", "NB" }, new[] { "SurName", "PassWord", "KType", "AckSign" }.Select(n => (string)saved.Element(Soap.Ns + n)));
            Assert.Equal(new[] { "364", "367" }, Texts(saved, "UserGroupID").OrderBy(g => g));

            // Saving with id 5 updates in place: the name becomes zed and the group set changes
            // from 364 and 367 to only 365, as the next lists show.
            Assert.Equal("5", Soap.Result(Soap.Admin("SaveUserInformation", "UInfo", UserInfo("5", "zed", "ZD", "365"))));
            Assert.Equal(new[] { "operator", "viewer" }, UserNames("364"));
            Assert.Equal(new[] { "operator", "zed" }, UserNames("365"));
            XElement changed = GetUser("5", true);
            Assert.Equal(new[] { "zed", "ZD" }, new[] { "UserName", "AckSign" }.Select(n => (string)changed.Element(Soap.Ns + n)));
            Assert.Equal(new[] { "365" }, Texts(changed, "UserGroupID"));

            // Removal answers "true", and the user list returns to the four sample users.
            Assert.Equal("true", Soap.Result(Soap.Admin("RemoveUserInformation", "UID", "5")));
            Assert.Equal(new[] { "admin", "operator", "tech", "viewer" }, UserNames(""));
            Assert.Equal(new[] { "operator" }, UserNames("365"));
            Assert.Contains("Code=\"NoItemFoundInDatabase\"", Assert.Throws<SoapFault>(() => GetUser("5", false)).Message);
        }

        [Fact]
        public void UnknownUsersAreRefused()
        {
            Assert.Contains("Code=\"NoItemFoundInDatabase\"", Assert.Throws<SoapFault>(() => GetUser("77", true)).Message);
            // A non-zero id that does not exist is not created; the answer is "0".
            Assert.Equal("0", Soap.Result(Soap.Admin("SaveUserInformation", "UInfo", UserInfo("77", "ghost", "GH"))));
            Assert.Throws<SoapFault>(() => Soap.Admin("RemoveUserInformation", "UID", "77"));
            // An unknown group gives an empty list, not a fault, unlike GetUserGroupList in the
            // group test.
            Assert.Empty(UserNames("999"));
        }

        /// <summary>
        /// Writes name/value pairs into one numbered Pass subkey. The existing key is reused and
        /// extra values are added.
        /// </summary>
        static void RegistryUser(string nr, params object[] nameValues)
        {
            // Flushed at once: Mono writes a changed key only seconds later otherwise.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\MELNENIA\LCSERVER\Pass\" + nr))
            {
                for (int i = 0; i < nameValues.Length; i += 2) key.SetValue((string)nameValues[i], nameValues[i + 1]);
                key.Flush();
            }
        }

        [Fact]
        public void RegistryUsersAreImported()
        {
            try
            {
                RegistryUser("01", "Namn", "regone", "Niva", 2, "Word", "pw1", "Sign1", "R1");
                // Entry 02 has an empty Namn and is left out of the import, as the expected answer
                // shows.
                RegistryUser("02", "Namn", "");
                RegistryUser("03", "Namn", "regthree", "Niva", 5, "Word", "pw3");
                // Added names are listed in key order, each followed by ", ", so they take ids 5
                // and 6.
                Assert.Equal("Adding : regone, regthree, ", Soap.Result(Soap.Admin("ConvertRegEditUser")));
                Assert.Equal(new[] { "admin", "operator", "regone", "regthree", "tech", "viewer" }, UserNames(""));
                XElement one = GetUser("5", true), three = GetUser("6", true);
                // The test expects Niva 2 to map to group 365 and Niva 5 to group 366. The missing
                // Sign value on entry 03 gives an empty AckSign.
                Assert.Equal(new[] { "regone", "pw1", "R1", "365" }, new[] { "UserName", "PassWord", "AckSign", "UserGroupID" }.Select(n => (string)one.Descendants(Soap.Ns + n).First()));
                Assert.Equal(new[] { "regthree", "pw3", "", "366" }, new[] { "UserName", "PassWord", "AckSign", "UserGroupID" }.Select(n => (string)three.Descendants(Soap.Ns + n).First()));
                Assert.Equal("true", Soap.Result(Soap.Admin("RemoveUserInformation", "UID", "5")));
                Assert.Equal("true", Soap.Result(Soap.Admin("RemoveUserInformation", "UID", "6")));
            }
            finally
            {
                // With false, no exception is thrown if the tree is already gone. All three keys
                // go even when an assertion failed.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\MELNENIA\LCSERVER\Pass", false);
            }
        }

        [Fact]
        public void UserGroupsAreReadSavedListedAndRemoved()
        {
            XElement op = Group("365");
            // SelectMany keeps the order of the names, so the name, the flag and then both areas
            // are compared in sequence.
            Assert.Equal(new[] { "Operators", "29367807", "A", "B" }, new[] { "UserGroupName", "AccessFlag", "Area" }.SelectMany(n => op.Elements(n).Select(x => (string)x)));
            Assert.Equal("8589934591", (string)Group("366").Element("AccessFlag"));
            Assert.Equal(new[] { "B", "C" }, Group("367").Elements("Area").Select(x => (string)x));

            // UGID "0" creates a group and answers the next id, 368.
            Assert.Equal("368", Soap.Result(Soap.Admin("SaveUserGroupInformation", "UGInfo", GroupInfo("0", "Guests", 5, "B", "D"))));
            XElement saved = Group("368");
            Assert.Equal(new[] { "Guests", "Guests desc", "0", "5", "B", "D" },
                new[] { "UserGroupName", "UserGroupDesc", "MainGroup", "AccessFlag", "Area" }.SelectMany(n => saved.Elements(n).Select(x => (string)x)));
            Assert.Equal(new[] { "Administrators", "Guests", "Operators", "Technicians", "Viewers" }, Texts(Soap.Admin("GetUserGroupList", "UID", ""), "Name"));

            // The flag is (1L << 32) | 2 = 4294967298, so the round trip shows bits above 32 are
            // kept.
            Assert.Equal("368", Soap.Result(Soap.Admin("SaveUserGroupInformation", "UGInfo", GroupInfo("368", "Aliens", (1L << 32) | 2, "C"))));
            XElement changed = Group("368");
            Assert.Equal(new[] { "Aliens", "4294967298", "C" }, new[] { "UserGroupName", "AccessFlag", "Area" }.SelectMany(n => changed.Elements(n).Select(x => (string)x)));
            // With a user id, only that user's groups are listed: the operator's 364 and 365
            // appear under their names.
            Assert.Equal(new[] { "Operators", "Viewers" }, Texts(Soap.Admin("GetUserGroupList", "UID", "2"), "Name"));

            Assert.Equal("true", Soap.Result(Soap.Admin("RemoveUserGroupInformation", "UGID", "368")));
            Assert.Equal("NoMatchFoundInDatabase", (string)Group("368").Attribute("Code"));
            // The ids come in group-name order (Administrators, Operators, Technicians, Viewers),
            // not id order, and 368 is gone.
            Assert.Equal(new[] { "366", "365", "367", "364" }, Texts(Soap.Admin("GetUserGroupList", "UID", ""), "UGID"));
        }

        [Fact]
        public void UnknownUserGroupsAreRefused()
        {
            Assert.Equal("NoMatchFoundInDatabase", (string)Group("999").Attribute("Code"));
            // As with users, a non-zero unknown id is not created and the answer is "0".
            Assert.Equal("0", Soap.Result(Soap.Admin("SaveUserGroupInformation", "UGInfo", GroupInfo("999", "Nobody", 1))));
            // Unlike GetUserList, a user with no groups gets a fault with EmptyListInDatabase.
            Assert.Contains("Code=\"EmptyListInDatabase\"", Assert.Throws<SoapFault>(() => Soap.Admin("GetUserGroupList", "UID", "77")).Message);
        }

        [Fact]
        public void CreateNewTimeScheduleAnswersEmptyAndLeavesTheDBAlone()
        {
            // Every CCU and Number pair answers an empty string. The row counts below show that
            // none of them inserted anything.
            foreach (long[] ccuAndNumber in new[] { new[] { 0L, 1L }, new[] { 1L, 2L }, new[] { 2L, 1L }, new[] { 2L, 9L }, new[] { 0L, 9L } })
                Assert.Equal("", Soap.Result(Soap.Admin("CreateNewTimeSchedule", "Name", "New", "CCU", ccuAndNumber[0].ToString(), "Number", ccuAndNumber[1].ToString())));
            using (OdbcConnection c = Open(UserDB))
            {
                // These are the sample's row counts, 3 objects and 4 time channels.
                Assert.Equal(3, Scalar(c, "SELECT COUNT(*) FROM Objekt"));
                Assert.Equal(4, Scalar(c, "SELECT COUNT(*) FROM Tidkanal"));
            }
        }

        [Fact]
        public void CreateNewTimeScheduleLooksUpTheScheduleThenTheNextObjectID()
        {
            // Works on a temporary copy, because the test drops a table.
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
            File.Copy(UserDB, copy);
            try
            {
                Edit edit = new Edit(copy);
                // The method does not open the database itself: before CheckStatus both look-ups fail.
                Assert.Equal("", edit.CreateNewTimeSchedule("New", 0, 1));
                // After a failed look-up, LastError holds the code and, in FunctionName, the SQL
                // text that failed.
                Assert.Equal("DBNotSelect", edit.LastError().Code);
                Assert.StartsWith("SELECT Objekt.ObjektID", edit.LastError().FunctionName);
                // A fresh Edit drops the earlier error before CheckStatus runs.
                edit = new Edit(copy);
                Assert.Equal("OK", edit.CheckStatus());
                // Without Objekt the next-id look-up fails, which shows which paths reach it.
                using (OdbcConnection c = Open(copy)) new OdbcCommand("DROP TABLE Objekt", c).ExecuteNonQuery();
                // These pairs leave no error even without Objekt, so they never reach the next-id
                // query.
                foreach (long[] found in new[] { new[] { 0L, 1L }, new[] { 1L, 1L }, new[] { 1L, 2L }, new[] { 2L, 1L } })
                {
                    Assert.Equal("", edit.CreateNewTimeSchedule("New", found[0], found[1]));
                    Assert.True(String.IsNullOrEmpty(edit.LastError().Code));
                }
                // Only this pair reached the dropped table, and its failing SQL shows up in
                // FunctionName.
                Assert.Equal("", edit.CreateNewTimeSchedule("New", 2, 2));
                Assert.StartsWith("SELECT Objekt.ObjektID", edit.LastError().FunctionName);
            }
            finally
            {
                File.Delete(copy);
            }
        }

        [Fact]
        public void AUserDBThatCannotBeOpenedIsReported()
        {
            // A file inside a new random folder, so the path surely does not exist.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "UserDB.mdb");
            User good = new User(), user = new User();
            good.SetDBPath(UserDB);
            Assert.Equal("OK", good.CheckStatus());
            // CheckStatus re-opens on the current path, so an earlier success does not hide the
            // failure.
            good.SetDBPath(missing);
            Assert.EndsWith("(OdbcOpenError)", good.CheckStatus());
            user.SetDBPath(missing);
            Assert.EndsWith("(OdbcOpenError)", user.CheckStatus());
            // With the database unopenable, the reads answer null and the save answers "0" instead
            // of faulting.
            Assert.Null(user.GetUserInformation("1", true));
            Assert.Equal("0", user.SaveUserInformation(new BrataRex.Common.Structures.UserInformation()));
            Assert.Null(user.GetUserList("364"));
            Assert.Null(user.GetUserGroupList(""));
            Assert.Equal("OdbcOpenError", user.LastError().Code);
            // Edit reports DBNotPath for the same missing file, where User reports OdbcOpenError.
            Assert.EndsWith("(DBNotPath)", new Edit(missing).CheckStatus());
        }
    }
}

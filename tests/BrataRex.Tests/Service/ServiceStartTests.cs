/*
 * Exercises the running service end to end through the Soap helper. It checks that a log-on writes
 * application and session lines to today's session file, that LogOn returns the user with groups
 * and areas, that bad credentials are refused, and that CheckStatus and GetServerInfo answer for
 * every part. The class shares the "Service" collection with UserJobTests, so xUnit runs these
 * tests one after another. The log-out user saved here takes the next user id 5 and is removed in
 * a finally block so that id is free again.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BrataRex.Communication.Server.WebService.MySQL;
using MySql.Data.MySqlClient;
using Xunit;

namespace BrataRex.Tests.Service
{
    [Collection("Service")]
    public class ServiceStartTests
    {
        [Fact]
        public void StartAndSessionsAreLogged()
        {
            // Logging on first gives today's session file at least this session's start line
            // before it is read. The file name ends in the local date written as an eight-digit
            // year-month-day stamp.
            Soap.Admin("LogOn");
            string log = Path.Combine(Soap.PlantRoot, "MELNENIA.DOK", "ActiveClients", "Sessions", "Sessions" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            string text = File.ReadAllText(log);
            Assert.Contains("Application Start", text);
            Assert.Contains("Session Start. User:", text);
        }

        [Fact]
        public void LogOnAnswersTheUserWithGroupsAndAreas()
        {
            // The test expects the sample operator to be user 2 in groups 364 and 365, with area
            // "B" somewhere among the Area descendants of the result.
            XElement user = Soap.Call("operator", "operator", "LogOn").Element(Soap.Ns + "LogOnResult");
            Assert.Equal("2", (string)user.Element(Soap.Ns + "UserID"));
            var groups = user.Element(Soap.Ns + "UserGroup").Elements().Select(g => (string)g.Element(Soap.Ns + "UserGroupID")).ToList();
            // The ids are sorted before comparing, so the assertion does not depend on the order
            // the service lists the groups in.
            Assert.Equal(new[] { "364", "365" }, groups.OrderBy(g => g));
            Assert.Contains("B", user.Descendants(Soap.Ns + "Area").Select(a => (string)a));
        }

        [Fact]
        public void LogOnRefusesAWrongPasswordAndAnUnknownUser()
        {
            SoapFault wrong = Assert.Throws<SoapFault>(() => Soap.Call("admin", "wrong", "LogOn"));
            Assert.Contains("Code=\"UserAccessDenied\"", wrong.Message);
            // An unknown user is refused with NoItemFoundInDatabase even for CheckStatus, so the
            // header's user is looked up before any method runs.
            SoapFault unknown = Assert.Throws<SoapFault>(() => Soap.Call("nobody", "x", "CheckStatus"));
            Assert.Contains("Code=\"NoItemFoundInDatabase\"", unknown.Message);

            // The log-out account is kept ten seconds after its log-on, for its own password only.
            const string logout = "Utloggning - Avalon";
            // User id "0" asks for a new user, and the answer is its id. The answer is 5 only
            // while every other test in the collection removes what it adds.
            Assert.Equal("5", Soap.Result(Soap.Admin("SaveUserInformation", "UInfo", UserJobTests.UserInfo("0", logout, "UA"))));
            try
            {
                // The right password must succeed and a wrong one must then fault. The name,
                // surname and password come from UserInfo, so the password is "pw" plus the name.
                Soap.Call(logout, "pw" + logout, "LogOn");
                Assert.Contains("Code=\"UserAccessDenied\"", Assert.Throws<SoapFault>(() => Soap.Call(logout, "wrong", "LogOn")).Message);
            }
            finally
            {
                // Runs even when an assertion fails, so user 5 never stays behind for
                // UserJobTests.
                Soap.Admin("RemoveUserInformation", "UID", "5");
            }
        }

        [Fact]
        public void StatusOfEveryPartAndServerFacts()
        {
            // CheckStatus answers an XML string with one element per part. DAL reports the
            // connection pool, and FILE, USER and EDIT each report "OK".
            XElement status = XElement.Parse(Soap.Result(Soap.Admin("CheckStatus")));
            Assert.StartsWith("Database connectionpool = ", (string)status.Element("DAL"));
            Assert.Equal("OK", (string)status.Element("FILE"));
            Assert.Equal("OK", (string)status.Element("USER"));
            Assert.Equal("OK", (string)status.Element("EDIT"));

            // A pool slot whose connection does not open is free again.
            MySQLConnectionPool pool = new MySQLConnectionPool(1);
            pool.Init("bratarex_data", "127.0.0.1", 1);
            Assert.ThrowsAny<MySqlException>(() => pool.GetConnection());
            // BRATAREX_DB_PORT overrides the database port, and 33061 is used when it is unset.
            pool.Init("bratarex_data", "127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("BRATAREX_DB_PORT") ?? "33061"));
            MySqlConnection connection = pool.GetConnection();
            Assert.NotNull(connection);
            connection.Close();
            // GetServerInfo names its elements after .NET properties. The MachineName check holds
            // only when the service runs on the test's own host.
            XElement info = XElement.Parse(Soap.Result(Soap.Admin("GetServerInfo")));
            Assert.Equal(Environment.MachineName, (string)info.Element("System.Environment.MachineName"));
        }
    }
}

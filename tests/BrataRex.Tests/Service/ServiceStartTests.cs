using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BrataRex.Tests.Service
{
    [Collection("Service")]
    public class ServiceStartTests
    {
        [Fact]
        public void StartAndSessionsAreLogged()
        {
            Soap.Admin("LogOn");
            string log = Path.Combine(Soap.PlantRoot, "MELNENIA.DOK", "ActiveClients", "Sessions", "Sessions" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            string text = File.ReadAllText(log);
            Assert.Contains("Application Start", text);
            Assert.Contains("Session Start. User:", text);
        }

        [Fact]
        public void LogOnAnswersTheUserWithGroupsAndAreas()
        {
            XElement user = Soap.Call("operator", "operator", "LogOn").Element(Soap.Ns + "LogOnResult");
            Assert.Equal("2", (string)user.Element(Soap.Ns + "UserID"));
            var groups = user.Element(Soap.Ns + "UserGroup").Elements().Select(g => (string)g.Element(Soap.Ns + "UserGroupID")).ToList();
            Assert.Equal(new[] { "364", "365" }, groups.OrderBy(g => g));
            Assert.Contains("B", user.Descendants(Soap.Ns + "Area").Select(a => (string)a));
        }

        [Fact]
        public void LogOnRefusesAWrongPasswordAndAnUnknownUser()
        {
            SoapFault wrong = Assert.Throws<SoapFault>(() => Soap.Call("admin", "wrong", "LogOn"));
            Assert.Contains("Code=\"UserAccessDenied\"", wrong.Message);
            SoapFault unknown = Assert.Throws<SoapFault>(() => Soap.Call("nobody", "x", "CheckStatus"));
            Assert.Contains("Code=\"NoItemFoundInDatabase\"", unknown.Message);
        }

        [Fact]
        public void StatusOfEveryPartAndServerFacts()
        {
            XElement status = XElement.Parse(Soap.Result(Soap.Admin("CheckStatus")));
            Assert.StartsWith("Database connectionpool = ", (string)status.Element("DAL"));
            Assert.Equal("OK", (string)status.Element("FILE"));
            Assert.Equal("OK", (string)status.Element("USER"));
            Assert.Equal("OK", (string)status.Element("EDIT"));
            XElement info = XElement.Parse(Soap.Result(Soap.Admin("GetServerInfo")));
            Assert.Equal(Environment.MachineName, (string)info.Element("System.Environment.MachineName"));
        }
    }
}

/*
 * Calls the data jobs of the running web service as SOAP requests against the sample plant and
 * checks the XML or typed answers. Some tests also read or change the data database directly
 * through Db. Helpers turn an answer into elements or into a space-joined attribute string, so one
 * expected string covers both the IDs and their order. Tests in the shared "Service" collection
 * run one after another, which matters because some of them write commands, users or the picture
 * table into the same database. PictureTableForOneGroupAndForAll drops a table and must restore it
 * in its finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BrataRex.Communication.Server.WebService.DAL;
using MySql.Data.MySqlClient;
using Xunit;

namespace BrataRex.Tests.Service
{
    /// <summary>The data jobs (W4 to W14) through the running service on the sample plant.</summary>
    [Collection("Service")]
    public class DataJobTests
    {
        static int DbPort
        {
            // The port comes from BRATAREX_DB_PORT when that is set and is 33061 otherwise; a
            // value that is not a number makes int.Parse throw.
            get { return int.Parse(Environment.GetEnvironmentVariable("BRATAREX_DB_PORT") ?? "33061"); }
        }

        /// <summary>
        /// Statements straight on the data database; the first value. Notes are off: MySql.Data
        /// 6.9 cannot read MariaDB's SHOW WARNINGS (utf8mb3), which a note makes it call.
        /// </summary>
        static object Db(string sql)
        {
            // Each call opens a new connection, closed by the using block, so no state is carried
            // from one statement to the next.
            using (MySqlConnection c = new MySqlConnection("Server=127.0.0.1; Port=" + DbPort + "; Database=bratarex_data; Uid=\"\"; Pwd=\"\";"))
            {
                c.Open();
                // The statements run as one batch. ExecuteScalar returns the first column of the
                // first row of the first result, which is the SELECT's result since SET returns
                // none.
                return new MySqlCommand("SET sql_notes = 0; " + sql, c).ExecuteScalar();
            }
        }

        /// <summary>A method that answers XML text, as admin: the parsed answer.</summary>
        static XElement Answer(string method, params object[] args)
        {
            // Soap.Admin calls the method as admin; the result text is itself XML and is parsed
            // here.
            return XElement.Parse(Soap.Result(Soap.Admin(method, args)));
        }

        /// <summary>The elements of a typed answer.</summary>
        static XElement[] Typed(string method, string element, params object[] args)
        {
            // Typed answers arrive as elements in Soap.Ns under "<method>Result", not as XML text.
            return Soap.Admin(method, args).Element(Soap.Ns + method + "Result").Elements(Soap.Ns + element).ToArray();
        }

        static string Attributes(XElement list, string name)
        {
            // An element without the attribute adds an empty entry, since String.Join writes null
            // as empty.
            return String.Join(" ", list.Elements().Select(e => (string)e.Attribute(name)));
        }

        static XElement Events(string user, string where, string from, string max, bool forward)
        {
            return XElement.Parse(Soap.Result(Soap.Call(user, user, "GetEventList", "Where", where, "Year", "2026", "From", from, "MaxReturn", max, "Forward", forward)));
        }

        static XElement IsError(XElement answer, string code)
        {
            // Failures come back as a ProgramLog element inside a normal answer, not as a SOAP
            // fault. The answer is returned so callers can check its Message.
            Assert.Equal("ProgramLog", answer.Name.LocalName);
            Assert.Equal(code, (string)answer.Attribute("Code"));
            return answer;
        }

        [Fact]
        public void ObjectsStaticDynamicAndMergedForEveryPlaceholder()
        {
            // Each case pairs a where clause with the object IDs expected, in that order. The
            // {statdata}, {dyntable} and {picturetable} placeholders prefix columns of those
            // tables in a clause.
            string[][] cases =
            {
                new[] { "ObjectID BETWEEN 101 AND 104", "101 102 103 104" },
                new[] { "{statdata}.ParentID=2", "201 202 203 204" },
                new[] { "{dyntable}.Alarm=1", "101 103" },
                new[] { "{picturetable}.Picture='VS01 PAGE1'", "201 202 203 204" },
            };
            foreach (string[] c in cases)
            {
                // The static, dynamic and merged answers must list the same objects in the same
                // order for every clause.
                Assert.Equal(c[1], Attributes(Answer("GetStaticInfo", "Where", c[0]), "OID"));
                Assert.Equal(c[1], Attributes(Answer("GetDynamicInfo", "Where", c[0]), "OID"));
                XElement merged = Answer("GetObjectList", "Where", c[0]);
                Assert.Equal(c[1], Attributes(merged.Element("OBJECTLIST"), "OID"));
                Assert.Equal(c[1], Attributes(merged.Element("DYNAMICLIST"), "OID"));
            }
            XElement live = Answer("GetObjectList", "Where", "{dyntable}.Alarm=1").Element("DYNAMICLIST");
            // The CV values of the two alarmed objects are compared as text.
            Assert.Equal("29,1 1", Attributes(live, "CV"));
            Assert.Equal("LB01-GT11 Tilluftstemperatur", (string)Answer("GetStaticInfo", "Where", "ObjectID=101").Elements().Single().Attribute("NAME"));
        }

        [Fact]
        public void ObjectBufferKeepsAnswersForTwoSeconds()
        {
            // The DAL is built directly, outside the service, so its own buffer can be observed.
            IDAL dal = new MySQL(Path.GetTempPath(), "bratarex_data", "127.0.0.1", DbPort, "bratarex_trend", "", 10);
            const string where = "{statdata}.ParentID=2";
            var merged = dal.GetObjectList(where);
            Assert.Equal(4, merged.objectList.Count);
            // Assert.Same shows that a repeated where clause gets the buffered object rather than
            // a fresh query, while a different clause gets its own answer.
            Assert.Same(merged, dal.GetObjectList(where));
            Assert.NotSame(merged, dal.GetObjectList("{statdata}.ParentID=1"));
            var live = dal.GetDynamicInfo(where);
            Assert.Equal(4, live.Count);
            Assert.Same(live, dal.GetDynamicInfo(where));
            Assert.Same(dal.GetGroupList(), dal.GetGroupList());
            Assert.Same(dal.GetAreas(), dal.GetAreas());
            // 2.1 seconds is just past the two-second buffer, so both queries must be read anew.
            Thread.Sleep(2100);
            Assert.NotSame(merged, dal.GetObjectList(where));
            Assert.NotSame(live, dal.GetDynamicInfo(where));
        }

        [Fact]
        public void StatisticsAloneAndJoined()
        {
            Func<string, string> ids = w => String.Join(" ", Typed("GetStatistics", "Statistics", "Where", w).Select(s => (string)s.Element(Soap.Ns + "ObjectID")));
            // An empty where clause returns every object that has statistics; a placeholder clause
            // joins statdata or dyntable to filter them.
            Assert.Equal("102 103 202 203", ids(""));
            Assert.Equal("103", ids("ObjectID=103"));
            Assert.Equal("202 203", ids("{statdata}.ParentID=2"));
            Assert.Equal("102 103 202", ids("{dyntable}.CurrentValue='1'"));
            XElement alarm = Typed("GetStatistics", "Statistics", "Where", "{statdata}.ObjectID=103").Single();
            Assert.Equal("3", (string)alarm.Element(Soap.Ns + "AlarmCounter"));
            Assert.Equal("2026-03-02T07:15:00", (string)alarm.Element(Soap.Ns + "TimeAlarm"));
        }

        [Fact]
        public void GroupsByNameAndAreas()
        {
            string[] sample = { "1", "2", "3" };
            // Filtered to the sample groups, the list puts 3 before 2, so it is not in ID order.
            Assert.Equal(new[] { "1", "3", "2" }, Answer("GetGroupList").Elements().Select(g => (string)g.Attribute("GROUPID")).Where(g => sample.Contains(g)));
            XElement[] areas = Typed("GetAreas", "Area").Single().Elements().ToArray();
            // Each area is read as its GroupID followed by its Area text.
            Assert.Equal(new[] { "1A", "2B", "3C" }, areas.Select(a => (string)a.Element(Soap.Ns + "GroupID") + (string)a.Element(Soap.Ns + "Area")));
        }

        [Fact]
        public void ServerPlantAndControllerFacts()
        {
            XElement server = Answer("GetServerInformation");
            Assert.Equal("1234", (string)server.Element("ServerCounter"));
            Assert.Equal("false", (string)server.Element("FileChanged"));
            // ServerMessage is checked only for a fragment, not in full.
            Assert.Contains("DIALUP MainGroupID=\"2\"", (string)server.Element("ServerMessage"));
            XElement plant = Soap.Admin("GetPlantInformation").Elements().Single();
            Assert.Equal("Exempelverket", (string)plant.Element(Soap.Ns + "Name"));
            Assert.Equal("2", (string)plant.Element(Soap.Ns + "CCUNumber"));
            XElement ccus = Answer("GetCCUListStatic");
            Assert.Equal("1 2", Attributes(ccus, "CCUID"));
            Assert.Equal("192.168.10.11 192.168.10.12", Attributes(ccus, "IPADRESS"));
        }

        [Fact]
        public void ProgramListOfOneControllerAndType()
        {
            XElement schedules = Answer("GetProgramList", "ObjectType", 11, "CCU", 1);
            // Each list item is read as Nr:ObjectID. Type 11 on controller 1 gives two items, type
            // 10 gives one and type 2 gives none.
            Assert.Equal(new[] { "1:301", "2:303" }, schedules.Elements("Listitem").Select(i => (string)i.Element("Nr") + ":" + (string)i.Element("ObjectID")));
            Assert.Equal("104", (string)Answer("GetProgramList", "ObjectType", 10, "CCU", 1).Element("Listitem").Element("ObjectID"));
            // A type with no programs answers with empty result text, not with an empty list
            // element.
            Assert.Equal("", Soap.Result(Soap.Admin("GetProgramList", "ObjectType", 2, "CCU", 1)));
        }

        [Fact]
        public void EventsForwardAndBackFromAnIdOrATimeInTheUsersAreas()
        {
            // Going backward without From starts at the newest event, so all seven come newest
            // first within the limit of 100.
            Assert.Equal("7 6 5 4 3 2 1", Attributes(Events("admin", "", "", "100", false), "EVENTID"));
            // Going forward from ID 2 includes event 2 itself and stops after MaxReturn, here 3.
            Assert.Equal("2 3 4", Attributes(Events("admin", "", "2", "3", true), "EVENTID"));
            // From a time, backward gives the events before it and forward gives those after it,
            // each cut off at MaxReturn.
            Assert.Equal("3 2 1", Attributes(Events("admin", "", "2026-03-04 00:00:00", "10", false), "EVENTID"));
            Assert.Equal("4 5", Attributes(Events("admin", "", "2026-03-04 00:00:00", "2", true), "EVENTID"));
            Assert.Equal("7 4 3", Attributes(Events("admin", "{statdata}.ParentID=2", "", "10", false), "EVENTID"));
            // Users other than admin see only the events in their own areas: viewer gets events 6,
            // 2 and 1, and tech gets 7, 5, 4 and 3.
            XElement viewer = Events("viewer", "", "", "100", false);
            Assert.Equal("6 2 1", Attributes(viewer, "EVENTID"));
            Assert.Equal("102 103 103", Attributes(viewer, "OID"));
            Assert.Equal("7 5 4 3", Attributes(Events("tech", "", "", "100", false), "EVENTID"));
        }

        [Fact]
        public void TimeScheduleDateScheduleCurveAndRegulatorParameters()
        {
            XElement schedule = Answer("GetTimeschedule", "ObjectID", "301");
            // Periods are read as Start-Stop over all descendants, in document order.
            Assert.Equal("06:00-18:00 08:00-13:00", String.Join(" ", schedule.Descendants("Time").Select(t => (string)t.Attribute("Start") + "-" + (string)t.Attribute("Stop"))));
            Assert.Equal(new[] { "Weekday", "Saturday" }, schedule.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("2026-06-19 00:00:00 2026-12-24 00:00:00", Attributes(Answer("GetDateSchedule", "ObjectID", "301"), "Start"));
            Assert.Equal("65 45 25", Attributes(Answer("GetCurve", "ObjectID", "204"), "Y"));
            XElement regulator = Answer("GetRegulatorParam", "ObjectID", "104");
            // The three regulator values are joined with single spaces and compared as text.
            Assert.Equal("R1P, R1D, R1DZ,", (string)regulator.Attribute("PValue") + " " + (string)regulator.Attribute("DValue") + " " + (string)regulator.Attribute("DZone"));
        }

        [Fact]
        public void CalendarOfAYearOrAll()
        {
            XElement[] days = Typed("GetCalendarYear", "CalendarDayData", "Year", "2026");
            // The same 16 days come back when Year is empty.
            Assert.Equal(16, days.Length);
            Func<XElement, string> day = d => (string)d.Element(Soap.Ns + "DateTime") + " " + (string)d.Element(Soap.Ns + "DayType") + " " + (string)d.Element(Soap.Ns + "Text");
            Assert.Equal("2026-01-01T00:00:00 Helgdag Nyårsdagen", day(days[0]));
            Assert.Equal("2026-06-19T00:00:00 StorHelgafton Midsommarafton", day(days[9]));
            Assert.Equal(16, Typed("GetCalendarYear", "CalendarDayData", "Year", "").Length);
        }

        [Fact]
        public void CommandsAreWrittenToTheCommandTable()
        {
            // A fresh tag ends each command, so the query below finds only this run's rows and
            // REPLACE strips the tag again. ORDER BY ID gives the order in which the rows were
            // written.
            string tag = Guid.NewGuid().ToString("N");
            Assert.Equal("true", Soap.Result(Soap.Admin("SetCommand", "ObjectID", "102", "Command", "MAN ON " + tag)));
            Assert.Equal("true", Soap.Result(Soap.Admin("SetCommand", "ObjectID", "104", "Command", "SETP '21.5' " + tag)));
            Assert.Equal("102=MAN ON;104=SETP '21.5'", Db("SELECT GROUP_CONCAT(ObjectID, '=', REPLACE(szCommand, ' " + tag + "', '') ORDER BY ID SEPARATOR ';') FROM command WHERE szCommand LIKE '%" + tag + "'"));
        }

        [Fact]
        public void UsersAreWrittenAsObjects()
        {
            Assert.Equal("true", Soap.Result(Soap.Admin("UpdateUserGroup")));
            // Users are written under ParentID 300000. Superset checks that every user object
            // found has one of the four expected IDs.
            XElement users = Answer("GetStaticInfo", "Where", "ParentID=300000");
            Assert.All(users.Elements(), u => Assert.Equal("USER", u.Name.LocalName));
            Assert.Superset(new[] { "100001", "100002", "100003", "100004" }.ToHashSet(), users.Elements().Select(u => (string)u.Attribute("OID")).ToHashSet());
            Assert.Equal("admin Administrator", (string)users.Elements().First(u => (string)u.Attribute("OID") == "100001").Attribute("NAME"));
            XElement group = Answer("GetGroupList").Elements().Single(g => (string)g.Attribute("GROUPID") == "300000");
            Assert.Equal("ANVÄNDARE", (string)group.Attribute("NAME"));
        }

        // MariaDB refuses the code's CREATE TABLE pictureobject ... TYPE = MYISAM. One group: the
        // CREATE IF NOT EXISTS before the page's DELETE fails (ignored), the rows are inserted into
        // the table schema.sql made. All groups: the table is dropped, the CREATE fails, the
        // service answers the error and the table is gone; the test puts it back.
        [Fact]
        public void PictureTableForOneGroupAndForAll()
        {
            Assert.Equal("true", Soap.Result(Soap.Admin("UpdatePictureTable", "GroupID", "1")));
            XElement page = Answer("GetStaticInfo", "Where", "{picturetable}.Picture='PICTURE 1 PAGE 1'");
            // Distinct is used because an object may appear on the page more than once.
            Assert.Equal("101 102 202 203 301", String.Join(" ", page.Elements().Select(o => (string)o.Attribute("OID")).Distinct()));

            // The table is copied so the finally block can restore it after the all-groups call
            // drops it.
            Db("DROP TABLE IF EXISTS pictureobject_keep; CREATE TABLE pictureobject_keep LIKE pictureobject; INSERT INTO pictureobject_keep SELECT * FROM pictureobject");
            try
            {
                SoapFault all = Assert.Throws<SoapFault>(() => Soap.Admin("UpdatePictureTable", "GroupID", ""));
                Assert.Contains("FunctionName=\"UpdatePictureTable - DeleteAllObjectsInPictureObjectTable\"", all.Message);
                // COUNT(*) comes back as a long, hence 0L.
                Assert.Equal(0L, Db("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'bratarex_data' AND table_name = 'pictureobject'"));
                IsError(Answer("GetStaticInfo", "Where", "{picturetable}.Picture='PICTURE 1 PAGE 1'"), "ObjectQuery");
            }
            finally
            {
                // Drops whatever table is left and renames the copy back, undoing the all-groups
                // call.
                Db("DROP TABLE IF EXISTS pictureobject; RENAME TABLE pictureobject_keep TO pictureobject");
            }
        }

        [Fact]
        public void FailuresAnswerTheDataPartsError()
        {
            // An unknown column makes the query fail, and each object method answers with the
            // ObjectQuery error.
            foreach (string method in new[] { "GetStaticInfo", "GetDynamicInfo", "GetObjectList" })
                IsError(Answer(method, "Where", "NoSuchColumn=1"), "ObjectQuery");
            IsError(Events("admin", "NoSuchColumn=1", "", "10", false), "ObjectQuery");
            // A MaxReturn that is not a number, or is negative, fails the same way, with the given
            // value as the Message.
            foreach (string max in new[] { "x", "-1" })
                Assert.Equal(max, (string)IsError(Events("admin", "", "", max, false), "ObjectQuery").Attribute("Message"));
            // A missing object gives TimeScheduleNoData, with the requested ID as the Message.
            foreach (string method in new[] { "GetTimeschedule", "GetDateSchedule", "GetCurve", "GetRegulatorParam" })
                Assert.Equal("999", (string)IsError(Answer(method, "ObjectID", "999"), "TimeScheduleNoData").Attribute("Message"));
            // Unlike the failures above, these two come back as SOAP faults, so their code is
            // found in the fault message.
            Assert.Contains("Code=\"TimeScheduleNoData\"", Assert.Throws<SoapFault>(() => Soap.Admin("GetCalendarYear", "Year", "2025")).Message);
            Assert.Contains("GetFileList NULL", Assert.Throws<SoapFault>(() => Soap.Admin("UpdatePictureTable", "GroupID", "9")).Message);
        }
    }
}

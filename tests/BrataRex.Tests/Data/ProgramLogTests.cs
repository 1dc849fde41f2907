/*
 * Tests ProgramLog entries. Each entry is filled through SetErrorLog or SetInfoLog and builds its
 * text from a localized message for the code plus a detail string. Its colour follows the log
 * type: red for an error, white for info, yellow for a warning. Entries round-trip through
 * GetXMLString and CreateFromXMLString, singly or as a list, and through Get and Set with an
 * XmlTextWriter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Data.Object;
using Xunit;

namespace BrataRex.Tests.Data
{
    [Collection("Data")]
    public class ProgramLogTests
    {
        [Fact]
        public void ErrorAndInfoEntriesGiveTheirMessagesAndGoThroughXml()
        {
            ProgramLog error = new ProgramLog("MySQL");
            error.SetErrorLog(EnumErrorMessage.ERR_INIT_OBJECTLIST, "Init", "LastObjectID=5");
            // The message is the localized text for the code, a space, then the detail.
            Assert.Equal(LM.Text("Fel vid initiering av objektlista") + " LastObjectID=5", error.GetMessage());
            // The full error line reads: function, class, message, then the code in parentheses.
            Assert.Equal("Init: MySQL: " + error.GetMessage() + " (ERR_INIT_OBJECTLIST)", error.GetErrorMessage());
            Assert.Equal(Color.Red, error.GetCurrentColor(false));

            ProgramLog info = new ProgramLog("DAL");
            info.SetInfoLog(EnumInfoMessage.INFO_GETCURVE, "GetCurve", "55");
            // Info entries join the localized text and the detail with ": ".
            Assert.Equal(LM.Text("Hämtar kurva") + ": 55", info.FullMessage);
            Assert.Equal(Color.White, info.GetCurrentColor(false));

            ProgramLog back = ProgramLog.CreateFromXMLString(error.GetXMLString());
            Assert.Equal(new[] { "ERROR", "ERR_INIT_OBJECTLIST", "MySQL", "Init", error.EventTime, error.GetMessage() },
                new[] { back.LogType, back.Code, back.ClassName, back.FunctionName, back.EventTime, back.GetMessage() });

            List<ProgramLog> list = ProgramLog.CreateListFromXMLString(ProgramLog.GetXMLString(new List<ProgramLog> { error, info }));
            Assert.Equal(new[] { error.GetMessage(), info.GetMessage() }, list.Select(p => p.GetMessage()));

            // EventID is set after the XML round trip, to show that Get writes it and Set reads it
            // back.
            error.EventID = "17";
            StringWriter sw = new StringWriter();
            error.Get(new XmlTextWriter(sw));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sw.ToString());
            ProgramLog fromNode = new ProgramLog();
            Assert.True(fromNode.Set(doc.FirstChild));
            Assert.Equal(new[] { "17", "ERR_INIT_OBJECTLIST", "LastObjectID=5" }, new[] { fromNode.EventID, fromNode.Code, fromNode.Message });
        }

        [Fact]
        public void UnknownCodesAndForeignXmlAreRefused()
        {
            ProgramLog log = new ProgramLog("X") { LogType = "ERROR", Code = "ERR_UNKNOWN" };
            // An unknown code on an ERROR entry yields the missing-message text. Once the type is
            // WARNING, the message is "".
            Assert.Equal(LM.Text("Meddelande saknas"), log.GetMessage());
            log.LogType = "WARNING";
            Assert.Equal("", log.GetMessage());
            Assert.Equal(Color.Yellow, log.GetCurrentColor(false));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(log.GetXMLString());
            // Set, which accepted a node written by Get above, returns false for the first node of
            // this entry's GetXMLString output.
            Assert.False(new ProgramLog().Set(doc.FirstChild));
            Assert.Null(ProgramLog.CreateFromXMLString("<PROGRAMLOG CODE=\"x\"/>"));
            // An empty list gives null, not an empty list.
            Assert.Null(ProgramLog.CreateListFromXMLString("<ProgramLogList></ProgramLogList>"));
        }
    }
}

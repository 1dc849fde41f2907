/*
 * Exercises the file jobs of the running service: listing, reading and writing files under the
 * plant root, trend group lists, module set-up through a command file and an answer file, and the
 * active-client and environment checks. Paths given to the service are relative to the root or
 * start with %MelneniaRoot%, while the test reaches the same files directly through Root. The
 * module tests stand in for the module program with AnswerWhenAsked, which waits for the command
 * file and then writes the answer the service reads. Tests share the "Service" collection, so they
 * run one after another with the data tests on the same plant folders.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace BrataRex.Tests.Service
{
    [Collection("Service")]
    public class FileJobTests
    {
        static string Root(params string[] names)
        {
            // Builds a local path from Soap.PlantRoot and the given folder and file names.
            return Path.Combine(new[] { Soap.PlantRoot }.Concat(names).ToArray());
        }

        static string[] FileNames(XElement response)
        {
            // The names are sorted, so the comparisons do not depend on the order in which the
            // service lists files.
            return response.Descendants(Soap.Ns + "FileName").Select(n => (string)n).OrderBy(n => n).ToArray();
        }

        static byte[] Zip(params string[] namesAndTexts)
        {
            MemoryStream stream = new MemoryStream();
            // Each pair of arguments is an entry name and its text, so "SUB/B.TXT" makes an entry
            // in a subfolder.
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(namesAndTexts[i]).Open())) w.Write(namesAndTexts[i + 1]);
            // The using block has already finished the archive, and MemoryStream.ToArray still
            // works after the stream is closed.
            return stream.ToArray();
        }

        // W15
        [Fact]
        public void FileListOfTheGfdFolderAllOneGroupAndZips()
        {
            // Zips go into both picture folders so the lists can show zips next to the page XML.
            File.WriteAllBytes(Root("MELNENIA.GFD", "ATLANTIS", "PICTURE 1", "PAGES.zip"), Zip("A", "a"));
            File.WriteAllBytes(Root("MELNENIA.GFD", "ATLANTIS", "PICTURE 2", "PAGES.zip"), Zip("B", "b"));
            string p1 = @"\MELNENIA.GFD\ATLANTIS\PICTURE 1\", p2 = @"\MELNENIA.GFD\ATLANTIS\PICTURE 2\";

            XElement all = Soap.Admin("GetFileList", "Command", "ALL", "FileListXML", "", "GroupID", "");
            // File names come back with backslashes and a leading backslash, relative to the plant
            // root.
            Assert.Equal(new[] { p1 + "PAGE 1.XML", p1 + "PAGES.zip", p2 + "PAGE 1.XML", p2 + "PAGES.zip" }, FileNames(all));
            Assert.All(all.Descendants(Soap.Ns + "FileTime"), t => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", (string)t));
            // CREATEALL gives the same names as ALL.
            Assert.Equal(FileNames(all), FileNames(Soap.Admin("GetFileList", "Command", "CREATEALL", "FileListXML", "", "GroupID", "")));
            Assert.Equal(new[] { p1 + "PAGE 1.XML", p1 + "PAGES.zip" }, FileNames(Soap.Admin("GetFileList", "Command", "ALL", "FileListXML", "", "GroupID", "1")));
            // ZIPFILES lists only the .zip files, from every group when GroupID is empty.
            Assert.Equal(new[] { p1 + "PAGES.zip", p2 + "PAGES.zip" }, FileNames(Soap.Admin("GetFileList", "Command", "ZIPFILES", "FileListXML", "", "GroupID", "")));

            // A group with no folder fails as a SOAP fault.
            SoapFault missing = Assert.Throws<SoapFault>(() => Soap.Admin("GetFileList", "Command", "ALL", "FileListXML", "", "GroupID", "99"));
            Assert.Contains("Code=\"ErrorUpdateFileList\"", missing.Message);
        }

        // W15: the list and its latest time are made again only after a change was reported.
        [Fact]
        public void UpdateFileListWritesTheListAndItsLatestTime()
        {
            Func<DateTime> last = () => DateTime.Parse(Soap.Result(Soap.Admin("LastFileTime")), CultureInfo.InvariantCulture);
            // The true call followed by the false call, as below, is the pair after which the list
            // file and its latest time match the folder.
            Assert.Equal("true", Soap.Result(Soap.Admin("UpdateFileList", "FileChanged", true)));
            Assert.Equal("true", Soap.Result(Soap.Admin("UpdateFileList", "FileChanged", false)));
            XElement list = XElement.Load(Root("MELNENIA.DOK", "FileList.XML"));
            Assert.Contains(@"\MELNENIA.GFD\ATLANTIS\PICTURE 1\PAGE 1.XML", list.Descendants("FileName").Select(n => (string)n));
            Assert.Contains(@"\MELNENIA.GFD\ATLANTIS\PICTURE 2\PAGE 1.XML", list.Descendants("FileName").Select(n => (string)n));
            // The latest FileTime in the list, parsed in the format the list uses, is what
            // LastFileTime must return.
            DateTime latest = list.Descendants("FileTime").Select(t => DateTime.ParseExact((string)t, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Max();
            Assert.Equal(latest, last());

            string newer = Root("MELNENIA.GFD", "ATLANTIS", "PICTURE 2", "PAGE 2.XML");
            File.WriteAllText(newer, "<PAGE/>");
            // A time in the year after the latest makes the new file the newest one.
            DateTime later = new DateTime(latest.Year + 1, 1, 2, 3, 4, 5);
            File.SetLastWriteTime(newer, later);
            // The false call alone keeps the old time, since no change was reported.
            Soap.Admin("UpdateFileList", "FileChanged", false);
            Assert.Equal(latest, last());
            Soap.Admin("UpdateFileList", "FileChanged", true);
            Soap.Admin("UpdateFileList", "FileChanged", false);
            Assert.Equal(later, last());
            File.Delete(newer);
        }

        // W15
        [Fact]
        public void FilesAreReadByNameUnderTheRootPlainAndCompressed()
        {
            // The service names files with backslashes, relative to the plant root; path points to
            // the same file for direct reading.
            const string name = @"MELNENIA.GFD\ATLANTIS\PICTURE 1\PAGE 1.XML";
            string path = Root("MELNENIA.GFD", "ATLANTIS", "PICTURE 1", "PAGE 1.XML");
            byte[] bytes = File.ReadAllBytes(path);
            // Checks that the sample file has content before the bytes are compared.
            Assert.Contains("<TD", Encoding.UTF8.GetString(bytes));

            XElement got = Soap.Admin("GetFile", "FilePath", name);
            Assert.Equal(bytes, Convert.FromBase64String((string)got.Element(Soap.Ns + "GetFileResult")));
            // Times are compared to the second, in sortable format.
            Assert.Equal(File.GetLastWriteTime(path).ToString("s"), DateTime.Parse((string)got.Element(Soap.Ns + "LastWriteTime"), CultureInfo.InvariantCulture).ToString("s"));
            Assert.Equal(name, (string)got.Element(Soap.Ns + "FileName"));

            // With the %MelneniaRoot% prefix the same bytes come back, and FileName starts with
            // PLANT\ instead of echoing the request.
            got = Soap.Admin("GetFile", "FilePath", @"%MelneniaRoot%\" + name);
            Assert.Equal(bytes, Convert.FromBase64String((string)got.Element(Soap.Ns + "GetFileResult")));
            Assert.Equal(@"PLANT\" + name, (string)got.Element(Soap.Ns + "FileName"));

            // GetFileCompressed answers with the file GZip-compressed in base64, and unpacking it
            // must give the original bytes.
            byte[] packed = Convert.FromBase64String(Soap.Result(Soap.Admin("GetFileCompressed", "FilePath", @"%MelneniaRoot%\" + name)));
            MemoryStream unpacked = new MemoryStream();
            using (GZipStream gzip = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress)) gzip.CopyTo(unpacked);
            Assert.Equal(bytes, unpacked.ToArray());

            SoapFault missing = Assert.Throws<SoapFault>(() => Soap.Admin("GetFile", "FilePath", @"MELNENIA.GFD\NONE.XML"));
            Assert.Contains("Code=\"ErrorFileRead\"", missing.Message);
            // The compressed read of a missing file also fails as a SOAP fault.
            Assert.Throws<SoapFault>(() => Soap.Admin("GetFileCompressed", "FilePath", @"%MelneniaRoot%\MELNENIA.GFD\NONE.XML"));
        }

        // W15
        [Fact]
        public void WriteFileMakesItsFoldersAndUnpacksAZip()
        {
            byte[] zip = Zip("A.TXT", "one", "SUB/B.TXT", "two");
            // The missing folders UPLOAD\NEW are created. With an empty ExtractPath the zip is
            // unpacked beside itself, keeping its subfolders.
            Assert.Equal("true", Soap.Result(Soap.Admin("WriteFile", "FilePath", @"%MelneniaRoot%\UPLOAD\NEW\SET.zip", "Data", zip, "ExtractFile", true, "ExtractPath", "")));
            Assert.Equal(zip, File.ReadAllBytes(Root("UPLOAD", "NEW", "SET.zip")));
            Assert.Equal("one", File.ReadAllText(Root("UPLOAD", "NEW", "A.TXT")));
            Assert.Equal("two", File.ReadAllText(Root("UPLOAD", "NEW", "SUB", "B.TXT")));

            // With an ExtractPath, the entries go only there and not next to the zip.
            Assert.Equal("true", Soap.Result(Soap.Admin("WriteFile", "FilePath", @"%MelneniaRoot%\UPLOAD\SET.zip", "Data", zip, "ExtractFile", true, "ExtractPath", @"%MelneniaRoot%\UPLOAD\OUT")));
            Assert.Equal("one", File.ReadAllText(Root("UPLOAD", "OUT", "A.TXT")));
            Assert.Equal("two", File.ReadAllText(Root("UPLOAD", "OUT", "SUB", "B.TXT")));
            Assert.False(File.Exists(Root("UPLOAD", "A.TXT")));

            // A FilePath naming an existing folder cannot be written.
            SoapFault folder = Assert.Throws<SoapFault>(() => Soap.Admin("WriteFile", "FilePath", @"%MelneniaRoot%\UPLOAD\NEW", "Data", zip, "ExtractFile", false, "ExtractPath", ""));
            Assert.Contains("Code=\"ErrorFileWrite\"", folder.Message);
            // Three bytes are not a zip, so unpacking fails.
            SoapFault notZip = Assert.Throws<SoapFault>(() => Soap.Admin("WriteFile", "FilePath", @"%MelneniaRoot%\UPLOAD\BAD.zip", "Data", new byte[] { 1, 2, 3 }, "ExtractFile", true, "ExtractPath", ""));
            Assert.Contains("FunctionName=\"UnzipFile\"", notZip.Message);
        }

        // W16
        [Fact]
        public void TrendGroupListsAreReadAndSaved()
        {
            // The answer text is XML; the sample list for group 1 starts with object 1001.
            XElement sample = XElement.Parse(Soap.Result(Soap.Admin("GetTrendGroupList", "GroupID", "1")));
            Assert.Equal("1001", (string)sample.Element("TrendGroup").Element("TrendObject").Attribute("ObjectID"));

            string xml = "<TrendGroupList><TrendGroup Name=\"Heat\"><TrendObject ObjectID=\"1\"/></TrendGroup><TrendGroup Name=\"Cold\"/></TrendGroupList>";
            // Saving answers "OK" and writes TrendGroupList.XML under
            // MELNENIA.LOG\TrendGroup\Group 2, which the next read returns in the saved order.
            Assert.Equal("OK", Soap.Result(Soap.Admin("SaveTrendGroupList", "GroupID", "2", "TrendGroupListXML", xml)));
            Assert.True(File.Exists(Root("MELNENIA.LOG", "TrendGroup", "Group 2", "TrendGroupList.XML")));
            XElement saved = XElement.Parse(Soap.Result(Soap.Admin("GetTrendGroupList", "GroupID", "2")));
            Assert.Equal(new[] { "Heat", "Cold" }, saved.Elements("TrendGroup").Select(g => (string)g.Attribute("Name")));

            // A group with no saved list gets an empty list element carrying its GroupID.
            Assert.Equal("<TrendGroupList GroupID=\"9\"/>", Soap.Result(Soap.Admin("GetTrendGroupList", "GroupID", "9")));
        }

        /// <summary>
        /// Static fields are initialised in text order, so Def is set before Command is built from
        /// it.
        /// </summary>
        static readonly string Def = Root("MELNENIA.DEF", "CARBONCOMMAND");
        static readonly string Command = Path.Combine(Def, "CarbonCommand.txt");
        static readonly string Answer = Root("MELNENIA.DOK", "ModuleInformation.XML");

        /// <summary>Plays the module program: answers once the command has been written.</summary>
        static Task AnswerWhenAsked(string command, string answer)
        {
            return Task.Run(() =>
            {
                // Polls every 100 ms, up to 600 times or about a minute, for the command file
                // holding exactly this text. The answer is written even if that text never
                // appears.
                for (int i = 0; i < 600 && !(File.Exists(Command) && File.ReadAllText(Command) == command); i++) Thread.Sleep(100);
                File.WriteAllText(Answer, answer);
            });
        }

        // W17
        [Fact]
        public void ModuleSetUpThroughTheCommandAndAnswerFiles()
        {
            Directory.CreateDirectory(Def);
            // A command file left over from an earlier test could match at once; deleting it makes
            // the helper wait for this call.
            File.Delete(Command);
            string modules = "<ModuleInformation><Module ID=\"1\"/><Module ID=\"2\"/></ModuleInformation>";
            // The helper is started before the call, because the call's result is the answer
            // written after its command.
            Task module = AnswerWhenAsked("GETMODULES", modules);
            Assert.Equal(modules, Soap.Result(Soap.Admin("GetModuleConfiguration", "Command", "GETMODULES")));
            // Wait lets the helper finish, and surfaces its exceptions, before the next step
            // reuses the files.
            module.Wait();
            // An empty command reads back the answer file left by the last step.
            Assert.Equal(modules, Soap.Result(Soap.Admin("GetModuleConfiguration", "Command", "")));

            // This must equal the command text the service writes, spacing included, or the helper
            // never answers.
            string set = "<SetModuleConfiguration ModuleType=\"IO\"  ModuleID=\"7\" CurrentModbusID=\"3\" SetModbusID=\"4\">";
            module = AnswerWhenAsked(set, "<Done/>");
            Assert.Equal("OK", Soap.Result(Soap.Admin("SetModuleConfiguration", "ModuleType", "IO", "ModuleID", "7", "CurrentModbusID", "3", "SetModbusID", "4")));
            module.Wait();

            // SetCarbonCommand writes its command text to CarbonCommand.txt as it is.
            Assert.Equal("OK", Soap.Result(Soap.Admin("SetCarbonCommand", "Command", "RESTART")));
            Assert.Equal("RESTART", File.ReadAllText(Command));
        }

        // W17: no command folder, no answer file.
        [Fact]
        public void ModuleSetUpErrors()
        {
            // Without the command folder and the answer file, each call fails, and these errors
            // come inside the result text rather than as SOAP faults.
            if (Directory.Exists(Def)) Directory.Delete(Def, true);
            File.Delete(Answer);
            Assert.Contains("Code=\"ErrorWriteCarbonCommand\"", Soap.Result(Soap.Admin("SetCarbonCommand", "Command", "RESTART")));
            Assert.Contains("Code=\"ErrorWriteCarbonCommand\"", Soap.Result(Soap.Admin("GetModuleConfiguration", "Command", "GETMODULES")));
            Assert.Contains("Code=\"ErrorWriteFile\"", Soap.Result(Soap.Admin("SetModuleConfiguration", "ModuleType", "IO", "ModuleID", "7", "CurrentModbusID", "3", "SetModbusID", "4")));
            Assert.Contains("Code=\"ErrorModuleInfoToObtain\"", Soap.Result(Soap.Admin("GetModuleConfiguration", "Command", "")));

            // With the folder present but still no answer file, the set call gets a different
            // code, ErrorFilToObtain.
            Directory.CreateDirectory(Def);
            Assert.Contains("Code=\"ErrorFilToObtain\"", Soap.Result(Soap.Admin("SetModuleConfiguration", "ModuleType", "IO", "ModuleID", "7", "CurrentModbusID", "3", "SetModbusID", "4")));
        }

        // W18
        [Fact]
        public void ActiveClientsAndEnvironment()
        {
            Assert.Equal("true", Soap.Result(Soap.Admin("IsWriteActiveClients")));
            // Writes a text file named after the client under MELNENIA.DOK\ActiveClients, holding
            // the start time as given, then the active time and a non-empty session ID.
            Assert.Equal("true", Soap.Result(Soap.Admin("WriteActiveClient", "ClientIdentifier", "PC7", "StartTime", "2024-05-06 07:08:09")));
            string[] lines = File.ReadAllLines(Root("MELNENIA.DOK", "ActiveClients", "PC7.txt"));
            Assert.Equal("StartTime=2024-05-06 07:08:09", lines[0]);
            Assert.StartsWith("ActiveTime=", lines[1]);
            Assert.True(lines[2].Length > "SessionID=".Length);
            // An identifier containing a backslash answers false.
            Assert.Equal("false", Soap.Result(Soap.Admin("WriteActiveClient", "ClientIdentifier", @"NONE\PC7", "StartTime", "x")));

            string optimizer = Root("MELNENIA.STK"), avalon = Root("MELNENIA.PRG", "LCAvServer.exe");
            // Without MELNENIA.STK there is no optimizer, and without MELNENIA.PRG\LCAvServer.exe
            // the environment is ATLANTIS.
            Assert.Equal("false", Soap.Result(Soap.Admin("OptimizerExist")));
            Assert.Equal("ATLANTIS", Soap.Result(Soap.Admin("ServerEnvironment")));
            // Creating the folder and an empty exe file flips both answers; the finally block
            // removes them for later tests.
            Directory.CreateDirectory(optimizer);
            File.WriteAllText(avalon, "");
            try
            {
                Assert.Equal("true", Soap.Result(Soap.Admin("OptimizerExist")));
                Assert.Equal("AVALON", Soap.Result(Soap.Admin("ServerEnvironment")));
            }
            finally
            {
                Directory.Delete(optimizer);
                File.Delete(avalon);
            }
        }
    }
}

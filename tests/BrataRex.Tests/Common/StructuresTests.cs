/*
 * Tests the shared data structures: their XML round trips and how their readers react to empty or
 * unknown input. It also covers the 64-bit access flags and area lists of user groups, and the
 * WSSettings file. Further tests read the root folder from the registry or Avalon.ini, and check
 * the GFD file lists. Tests that touch disk use a unique temporary folder, and the registry test
 * restores what it changed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BrataRex.Common.Structures;
using Microsoft.Win32;
using Xunit;

namespace BrataRex.Tests.Common
{
    public class StructuresTests
    {
        /// <summary>
        /// Full registry path of the key whose MelneniaRoot value the registry test saves and
        /// restores.
        /// </summary>
        const string LCServerKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\MELNENIA\LCSERVER";

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "brx" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void StructuresGoToXmlAndBack()
        {
            CCUList ccus = new CCUList();
            ccus.Add(7, "Pannrum", "10.0.0.7");
            CCUList.CCUItem ccu = CCUList.CreateFromXMLString(ccus.ToXMLString()).GetList()[0];
            // The CCU ID comes back as a long, so it is compared with 7L.
            Assert.Equal(new object[] { 7L, "Pannrum", "10.0.0.7" }, new object[] { ccu.CCUID, ccu.Description, ccu.IPAdress });

            ServerInformation info = new ServerInformation();
            // ServerMessage is kept as text; only InitServerInformation parses it into
            // DialUpGroupList and Object_Error_Message.
            info.ServerMessage = "<SERVERMSG><DIALUP MainGroupID=\"012\" Time=\"30\"/><OBJECT_ERROR Message=\"E1\"/></SERVERMSG>";
            info.ServerCounter = "5";
            info.FileChanged = true;
            ServerInformation back = ServerInformation.CreateFromXMLString(info.ToXMLString());
            Assert.Equal("5", back.ServerCounter);
            Assert.True(back.FileChanged);
            // Returns true once the message is parsed. The MainGroupID stays the string "012" with
            // its leading zero, and Time becomes the number 30.
            Assert.True(back.InitServerInformation());
            Assert.Equal("012", back.DialUpGroupList[0].GroupID);
            Assert.Equal(30, back.DialUpGroupList[0].Time);
            Assert.Equal("E1", back.Object_Error_Message);

            EventTableData ev = new EventTableData();
            ev.ID = 3; ev.ObjektID = 44; ev.EventTime = "2024-01-02 03:04:05"; ev.Code = "A"; ev.CodeEx = "x"; ev.AlarmClass = "2";
            bool last;
            // The flag passed to ToXMLString is expected back through the out parameter last.
            List<EventTableData> evs = EventTableData.CreateFromXMLString(EventTableData.ToXMLString(new List<EventTableData> { ev }, true), out last);
            Assert.True(last);
            Assert.Equal(44, evs[0].ObjektID);
            Assert.Equal("2024-01-02 03:04:05", evs[0].EventTime);

            UserGroupInformation group = new UserGroupInformation();
            group.UserGroupID = "G1";
            group.SetAccessFlag(UserAccessTypes.UA_CHANGE_SETP, true);
            group.AddArea("A");
            group.AddArea("B");
            UserGroupInformation groupBack = UserGroupInformation.CreateFromXMLString(group.GetXMLString());
            Assert.Equal("G1", groupBack.UserGroupID);
            Assert.True(groupBack.GetAccessFlag(UserAccessTypes.UA_CHANGE_SETP));
            // Areas are joined with no separator, in the order they were added.
            Assert.Equal("AB", groupBack.GetAllAreas());

            TrendGroup trend = new TrendGroup();
            trend.Name = "T";
            trend.AddTrendObject("101", "Red");
            XmlSerializer ser = new XmlSerializer(typeof(TrendGroup));
            StringWriter sw = new StringWriter();
            ser.Serialize(sw, trend);
            TrendGroup trendBack = (TrendGroup)ser.Deserialize(new StringReader(sw.ToString()));
            Assert.Equal("101", trendBack.TrendObject[0].ObjectID);
            Assert.Equal("Red", trendBack.TrendObject[0].Color);
        }

        [Fact]
        public void XmlReadersRefuseWhatTheyDoNotKnow()
        {
            bool last;
            // An empty list makes the reader return null rather than an empty list.
            Assert.Null(CCUList.CreateFromXMLString(new CCUList().ToXMLString()));
            // Exactly one of the two CCU entries around the unknown X element is expected back.
            Assert.Single(CCUList.CreateFromXMLString("<CCUList><CCU CCUID=\"1\"/><X/><CCU CCUID=\"2\"/></CCUList>").GetList());
            // Both a hand-written empty list and one written by ToXMLString give null.
            Assert.Null(EventTableData.CreateFromXMLString("<?xml version=\"1.0\"?><EventTableDataList/>", out last));
            Assert.Null(EventTableData.CreateFromXMLString(EventTableData.ToXMLString(new List<EventTableData>(), true), out last));

            ServerInformation info = new ServerInformation();
            // No message at all, a non-numeric Time, and a message starting with an XML
            // declaration are each expected to fail.
            Assert.False(info.InitServerInformation());
            info.ServerMessage = "<SERVERMSG><DIALUP Time=\"x\"/></SERVERMSG>";
            Assert.False(info.InitServerInformation());
            info.ServerMessage = "<?xml version=\"1.0\"?><SERVERMSG><DIALUP Time=\"1\"/></SERVERMSG>";
            Assert.False(info.InitServerInformation());
        }

        [Fact]
        public void AccessFlagsAndAreas()
        {
            UserGroupInformation group = new UserGroupInformation();
            group.SetAccessFlag(UserAccessTypes.UA_KVITT_ALARM3, true);
            // UA_KVITT_ALARM3 sets the bit of value 8. UA_RESET_STATISTICS sets bit 32, which
            // needs the 64-bit AccessFlag: 8 + 2^32.
            Assert.Equal(8, group.AccessFlag);
            group.SetAccessFlag(UserAccessTypes.UA_RESET_STATISTICS, true);
            Assert.Equal(8 + (1L << 32), group.AccessFlag);
            Assert.True(group.GetAccessFlag(UserAccessTypes.UA_RESET_STATISTICS));
            group.SetAccessFlag(UserAccessTypes.UA_KVITT_ALARM3, false);
            // Clearing one flag leaves the other bits as they were.
            Assert.Equal(1L << 32, group.AccessFlag);
            // The undefined value 64 neither sets a bit nor reads as set.
            group.SetAccessFlag((UserAccessTypes)64, true);
            Assert.False(group.GetAccessFlag((UserAccessTypes)64));
            Assert.Equal(1L << 32, group.AccessFlag);

            Assert.False(group.HasAreas());
            group.Area = new[] { "A", "B" };
            // Assigning null is expected to leave the areas A and B in place.
            group.Area = null;
            Assert.Equal("AB", group.GetAllAreas());
            group.RemoveAllAreas();
            Assert.False(group.HasAreas());

            UserInformation user = new UserInformation();
            user.AddUserGroup(group);
            // The group's areas were removed, so the user has none yet.
            Assert.False(user.HasAreas());
            UserGroupInformation other = new UserGroupInformation();
            other.Area = new[] { "B", "C" };
            // Set after the group was added, yet A shows up in the user's areas, so the user reads
            // the added group object itself. B, held by both groups, appears once in ABC.
            group.Area = new[] { "A", "B" };
            user.AddUserGroup(other);
            Assert.True(user.HasAreas());
            Assert.Equal("ABC", user.GetAllAreas());
        }

        [Fact]
        public void SettingsFileSaveAndCreate()
        {
            string dir = NewFolder();
            WSSettings settings = new WSSettings();
            settings.MelneniaRoot = "/PLANT";
            settings.DataDBName = "data";
            settings.TrendPort = 3307;
            settings.ObjectBufferLength = 20;
            settings.EventMonthTable = true;
            string file = Path.Combine(dir, "WSSettings.xml");
            // Save returns true on success, and Create reads back each value written.
            Assert.True(settings.Save(file));
            WSSettings back = WSSettings.Create(file);
            Assert.Equal("/PLANT", back.MelneniaRoot);
            Assert.Equal("data", back.DataDBName);
            Assert.Equal(3307, back.TrendPort);
            Assert.Equal(20, back.ObjectBufferLength);
            Assert.True(back.EventMonthTable);

            File.WriteAllText(file, "<WSSettings><TrendDBName>t</TrendDBName></WSSettings>");
            // An element missing from the file keeps its default, 3306 for DataPort.
            Assert.Equal(3306, WSSettings.Create(file).DataPort);
            // A missing file and malformed XML both give null instead of throwing.
            Assert.Null(WSSettings.Create(Path.Combine(dir, "none.xml")));
            File.WriteAllText(file, "<WSSettings>");
            Assert.Null(WSSettings.Create(file));
            Directory.Delete(dir, true);
        }

        // Mono keeps HKEY_LOCAL_MACHINE in /etc/mono/registry; the value there is put back after.
        // With no root there, Avalon.ini in the system folder (Mono's Environment.SystemDirectory
        // is "", so the file system's root) names it.
        [Fact]
        public void MelneniaRootFromRegistry()
        {
            // The old registry value and the Avalon.ini text are saved so the finally block can
            // put them back.
            object before = Registry.GetValue(LCServerKey, "MelneniaRoot", null);
            string ini = Environment.SystemDirectory + "/Avalon.ini";
            string iniBefore = File.Exists(ini) ? File.ReadAllText(ini) : null;
            try
            {
                WSSettings.WriteMelneniaRootToRegistry("/REGROOT");
                Assert.Equal("/REGROOT", WSSettings.GetMelneniaRootFromRegistry());
                Assert.Equal("/REGROOT", WSSettings.GetMelneniaRoot());
                WSSettings.WriteMelneniaRootToRegistry("");
                File.Delete(ini);
                // An empty registry value with no Avalon.ini gives an empty root.
                Assert.Equal("", WSSettings.GetMelneniaRoot());
                File.WriteAllText(ini, "[Avalon]\r\nLARMIAROOT=/INIROOT\r\n");
                // With the registry value empty, the LARMIAROOT entry of the Avalon section
                // supplies the root.
                Assert.Equal("/INIROOT", WSSettings.GetMelneniaRoot());
            }
            finally
            {
                if (iniBefore != null)
                    File.WriteAllText(ini, iniBefore);
                else
                    File.Delete(ini);
                // DeleteValue with false does not throw if the value is already gone.
                if (before != null)
                    Registry.SetValue(LCServerKey, "MelneniaRoot", before);
                else
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MELNENIA\LCSERVER", true))
                        key.DeleteValue("MelneniaRoot", false);
            }
        }

        [Fact]
        public void GFDFileLists()
        {
            string root = NewFolder();
            string picture = Path.Combine(root, "MELNENIA.GFD", "ATLANTIS", "PICTURE 1");
            Directory.CreateDirectory(picture);
            File.WriteAllText(Path.Combine(picture, "PAGE 1.XML"), "<PAGE/>");
            File.WriteAllText(Path.Combine(root, "MELNENIA.GFD", "PICTURE 1.zip"), "z");
            Directory.CreateDirectory(Path.Combine(root, "MELNENIA.GFD", "ATLANTIS", "PICTURE 2"));
            File.SetLastWriteTime(Path.Combine(picture, "PAGE 1.XML"), new DateTime(2024, 5, 6, 7, 8, 9));

            List<string> all = new List<string>();
            foreach (LCFileInfo f in LCFileInfo.GetGFDFileList(root))
                all.Add(f.FileName);
            all.Sort();
            // Names are relative to the root and start with a backslash. The empty PICTURE 2
            // folder adds nothing, and the zip beside the picture folders is listed too.
            Assert.Equal(new[] { @"\MELNENIA.GFD\ATLANTIS\PICTURE 1\PAGE 1.XML", @"\MELNENIA.GFD\PICTURE 1.zip" }, all);

            // Filtering by picture number 1 keeps only that picture's page.
            List<LCFileInfo> one = LCFileInfo.GetGFDFileList(root, "1");
            Assert.Equal(@"\MELNENIA.GFD\ATLANTIS\PICTURE 1\PAGE 1.XML", one[0].FileName);
            // File times come back as text in year-month-day hour:minute:second form.
            Assert.Equal("2024-05-06 07:08:09", one[0].FileTime);
            // An existing but empty picture folder gives an empty list; a missing one gives null.
            Assert.Empty(LCFileInfo.GetGFDFileList(root, "2"));
            Assert.Null(LCFileInfo.GetGFDFileList(root, "3"));
            // The zip list holds only the .zip file, not the page XML.
            Assert.Equal(@"\MELNENIA.GFD\PICTURE 1.zip", Assert.Single(LCFileInfo.GetGFDZIPFileList(root)).FileName);

            string list = Path.Combine(root, "FileList.xml");
            Assert.True(LCFileInfo.Save(list, one));
            List<LCFileInfo> read = (List<LCFileInfo>)new XmlSerializer(typeof(List<LCFileInfo>)).Deserialize(new StringReader(File.ReadAllText(list)));
            Assert.Equal("2024-05-06 07:08:09", read[0].FileTime);
            // Saving into a folder that does not exist returns false instead of throwing.
            Assert.False(LCFileInfo.Save(Path.Combine(root, "no", "FileList.xml"), one));

            Directory.Delete(root, true);
            // Once the root is gone, both list methods give null.
            Assert.Null(LCFileInfo.GetGFDFileList(root));
            Assert.Null(LCFileInfo.GetGFDZIPFileList(root));
        }
    }
}

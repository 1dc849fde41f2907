/*
 * Tests the Function helpers that classify group ids, extract the controller (DUC) number and
 * build child-folder ids, and tests ModuleSlot parsing of module-system XML. Ids come in numeric
 * forms, such as 21xxxx for a controller, 22xxxx for its time-schedule folder and 20000x for the
 * PC, and in named forms such as "CCU12 TIMESCHEDULE". ConvertArrayListToGroupList turns a flat,
 * mixed ArrayList into an ordered tree that includes a generated disposition group, with localized
 * names.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Data;
using BrataRex.Data.Group;
using BrataRex.Data.Module;
using BrataRex.Settings;
using Xunit;

namespace BrataRex.Tests.Data
{
    [Collection("Data")]
    public class GroupIdTests
    {
        /// <summary>
        /// The controller number is filled only for child folders and disposition ids, padded to
        /// three digits ("CCU12 …" gives "012"). Plain controller, PC, USER and group ids give "".
        /// </summary>
        [Theory]
        [InlineData("210007 CCUPLAN", Function.GroupType.CCUDISPOSITION, "007")]
        [InlineData("210000", Function.GroupType.MAINCCU, "")]
        [InlineData("210007", Function.GroupType.CCU, "")]
        [InlineData("CCU12", Function.GroupType.CCU, "")]
        [InlineData("220003", Function.GroupType.CCUCHILDFOLDER, "003")]
        [InlineData("CCU12 TIMESCHEDULE", Function.GroupType.CCUCHILDFOLDER, "012")]
        [InlineData("200000", Function.GroupType.PC, "")]
        [InlineData("200002", Function.GroupType.PCCHILDFOLDER, "000")]
        [InlineData("USER", Function.GroupType.USER, "")]
        [InlineData("5", Function.GroupType.GROUP, "")]
        public void GroupIdsGiveTheirTypeAndController(string id, Function.GroupType type, string duc)
        {
            Assert.Equal(type, Function.GetGroupType(id));
            Assert.Equal(duc, Function.GetDUCIDFromGroupID(id));
        }

        [Fact]
        public void ChildGroupIdsAndGroupNamesAreBuiltFromTheController()
        {
            // The second argument picks the form: 4 gives the numeric id and 3 the named one, each
            // in single quotes. Controller "0" maps to the PC folder 200002 or to "PC
            // TIMESCHEDULE".
            Assert.Equal(new[] { "'220007'", "'CCU7 TIMESCHEDULE'", "'200002'", "'PC TIMESCHEDULE'", "'240007'", "'CCU7 REGULATOR'" },
                new[] { Function.BuildTimeScheduleGroupFromDucID("7", 4), Function.BuildTimeScheduleGroupFromDucID("7", 3), Function.BuildTimeScheduleGroupFromDucID("0", 4),
                    Function.BuildTimeScheduleGroupFromDucID("0", 3), Function.BuildRegulatorGroupFromDucID("7", 4), Function.BuildRegulatorGroupFromDucID("7", 3) });
            // Child ids derived from a group id keep its form. For the PC, the condition folder is
            // 200003 and the regulator id is "".
            Assert.Equal(new[] { "220007", "CCU7 TIMESCHEDULE", "200002", "230007", "200003", "240007", "" },
                new[] { Function.BuildTimeScheduleGroupFromGroupID("210007"), Function.BuildTimeScheduleGroupFromGroupID("CCU7"), Function.BuildTimeScheduleGroupFromGroupID("200000"),
                    Function.BuildConditionGroupFromGroupID("210007"), Function.BuildConditionGroupFromGroupID("200000"), Function.BuildRegulatorGroupFromGroupID("210007"), Function.BuildRegulatorGroupFromGroupID("200000") });

            // A non-Group entry is mixed in, and the conversion skips it.
            ArrayList groups = new ArrayList {
                new Group { Id = "220007", Name = "DUC 7 TIDKANALER", ParentID = "210007" },
                new Group { Id = "1", Name = "Hall", ParentID = "0" },
                new Group { Id = "200000", Name = "PC", ParentID = "0" },
                new Group { Id = "210007", Name = "DUC 7", ParentID = "210000" },
                new Group { Id = "210000", Name = "DUC", ParentID = "0" }, "not a group" };
            var tree = Function.ConvertArrayListToGroupList(groups);
            // Roots come first in the order 210000, 200000, 1. Then comes controller 7, then a
            // generated "210007 CCUPLAN" disposition group, then its time-schedule folder.
            Assert.Equal(new[] { "210000", "200000", "1", "210007", "210007 CCUPLAN", "220007" }, tree.Select(g => g.Id));
            string plc = LM.Text("PLC");
            // Controller groups get the localized PLC label, with ": 7" and the folder word
            // appended. An ordinary group keeps its own name.
            Assert.Equal(new[] { plc, LM.Text("PC"), "Hall", plc + ": 7", plc + ": 7 " + LM.Text("DISPOSITION"), plc + ": 7 " + LM.Text("TIDKANALER") }, tree.Select(g => g.Name));
            // The input Group keeps its name, so the renaming does not write back to the list
            // passed in.
            Assert.Equal("DUC 7", ((Group)groups[3]).Name);
        }

        [Fact]
        public void ModuleSlotsAreReadAndSorted()
        {
            string system = "<MODULESYSTEM><SLOT MODULESLOT=\"2\"><M ModuleID=\"B2\" ModuleType=\"CPA 1\" ModbusID=\"12\"/>" +
                "<M ModuleID=\"A1\" ModuleType=\"CDI 81\" ModbusID=\"11\" OI8=\"5\"/></SLOT></MODULESYSTEM>";
            // A leading XML declaration is accepted.
            Assert.Single(ModuleSlot.GetModuleSlotList("<?xml version=\"1.0\"?>" + system));
            var slots = ModuleSlot.GetModuleSlotList(system);
            ModuleSlot slot = Assert.Single(slots);
            Assert.Equal(2, slot.ModulSlotID);
            // Modules are sorted by ModuleID, so A1 comes before B2 even though B2 appears first
            // in the XML.
            Assert.Equal(new[] { "A1", "B2" }, slot.ModuleList.Select(m => m.ModuleID));
            // The OI8 attribute lands in OIValue[7], since the index is zero-based.
            Assert.Equal(new long[] { 11, 5 }, new[] { slot.ModuleList[0].ModbusID, slot.ModuleList[0].OIValue[7] });
            Assert.Equal(ColorScheme.Object.Alarm.AlarmColor, slot.ModuleList[0].GetCurrentColor(false));
            Assert.Equal(Color.LightGreen, slot.ModuleList[1].GetCurrentColor(false));

            // A wrong root element, or a non-numeric ModbusID, yields null rather than a partial
            // list.
            Assert.Null(ModuleSlot.GetModuleSlotList("<X/>"));
            Assert.Null(ModuleSlot.GetModuleSlotList("<MODULESYSTEM><SLOT MODULESLOT=\"2\"><M ModuleID=\"A1\" ModbusID=\"x\"/></SLOT></MODULESYSTEM>"));
        }
    }
}

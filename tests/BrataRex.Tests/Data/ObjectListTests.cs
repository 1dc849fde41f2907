/*
 * Tests the load path. Static rows go into ObjectList (or ObjectDynamicList), live rows go into
 * DynamicList, InitDynamic merges them by position, and InitEvent applies event rows. The tests
 * also cover XML round trips of each list and the XMLDataWriterObject/XMLDataReaderObject pair.
 * Loaders report failure by returning false and setting LastError or HasError. The one exception
 * is XML that is not well formed, which throws XmlException.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml;
using BrataRex.Data.Enumerators;
using BrataRex.Data.Group;
using BrataRex.Data.Object;
using Xunit;

namespace BrataRex.Tests.Data
{
    [Collection("Data")]
    public class ObjectListTests
    {
        [Fact]
        public void RowsOfEveryTypeTakeLiveValuesAndEventsAndGoThroughXml()
        {
            ObjectDynamicList odl = new ObjectDynamicList();
            // InitObject must come before InitDynamic so the live rows have objects to land on.
            Assert.True(odl.InitObject(Rows.AllTypes()) && odl.InitDynamic(Rows.AllLive()));
            ObjectList list = odl.objectList;
            Assert.Equal("Alarm AnalogIn Manoeuvre Indication Pulse AnalogOut Curve Condition Regulator TimeSchedule User",
                string.Join(" ", list.Cast<Base>().Select(o => o.ObjectType)));
            // Merging the same live list a second time still succeeds without error.
            Assert.True(list.InitDynamic(odl.dynamicList));
            Assert.False(odl.HasError());
            // Live row 1 has the alarm on and the acknowledgement off.
            Assert.True(((Alarm)list[0]).IsAlarm() && ((Alarm)list[0]).IsNotAcknowledge());
            // The pipe-separated last text of the regulator row defines its first output, whose
            // MinLimit is V4.
            Assert.Equal("V4", ((Regulator)list[8]).GetOutPuts()[0].MinLimit.Name);
            Assert.Equal("anna", ((User)list[10]).CurrentValue);

            string xml = odl.ToXMLString();
            ObjectDynamicList back = new ObjectDynamicList();
            Assert.True(back.Init(xml));
            // Serializing, reloading and serializing again must give identical text.
            Assert.Equal(xml, back.ToXMLString());
            ObjectList withStrings = new ObjectList();
            // Extra empty STRING elements before and after the objects are skipped on load, so the
            // output is unchanged.
            Assert.True(withStrings.Init(list.ToXMLString().Replace("<OBJECTLIST>", "<OBJECTLIST><STRING />").Replace("</OBJECTLIST>", "<STRING /></OBJECTLIST>")));
            Assert.Equal(list.ToXMLString(), withStrings.ToXMLString());

            DataTable events = Rows.Events();
            foreach (Base o in list)
                events.Rows.Add("10" + o.ObjectID, o.ObjectID, "P1", "2024", "2024-03-07 10:00:00", "ALARM_ON", "<EVENTEX ALARMLIMIT=\"1\"/>");
            Assert.True(list.InitEvent(events));
            Assert.True(((Base)list[0]).ViewAsEvent);
            Assert.Equal("Högt tryck", ((Base)list[0]).GetStatusText);
            // In event view the AI shows only its limit text, without the value.
            Assert.Equal("Hög temp", ((Base)list[1]).GetStatusText);
        }

        [Fact]
        public void GroupRowsAndStaticAlarmRowsGoThroughXml()
        {
            DataTable t = new DataTable();
            foreach (string c in new[] { "GroupID", "PlantID", "Name", "ParentID" }) t.Columns.Add(c);
            t.Rows.Add("210001", "P1", "DUC 1", "210000");
            t.Rows.Add("1", "P1", "Hall", "0");
            GroupList groups = new GroupList();
            groups.Init(t);
            GroupList back = new GroupList();
            // A group list survives a round trip through its own XML. The next check shows that a
            // leading declaration is accepted too.
            Assert.True(back.Init(groups.ToXMLString()));
            Assert.Equal(groups.ToXMLString(), back.ToXMLString());
            Assert.Equal("Hall", ((Group)back[1]).Name);
            GroupList declared = new GroupList();
            Assert.True(declared.Init("<?xml version=\"1.0\"?>" + groups.ToXMLString()));
            Assert.Equal(2, declared.Count);

            XMLDataWriterObject writer = new XMLDataWriterObject("ObjectStatic");
            // The writer appends tables one by one into a single document.
            Assert.True(writer.Add(Rows.AllTypes()) && writer.Add(Rows.Static(Rows.Obj(12, ObjectType.Alarm, "Lågt tryck", "1", "", "", "0", "NO"))));
            XMLDataReaderObject reader = new XMLDataReaderObject("ObjectStatic");
            reader.Init(writer.GetXMLText());
            // Reading back yields only the two Alarm rows out of the 12 written.
            Assert.Equal(new[] { "1", "12" }, reader.Get().Cast<Alarm>().Select(x => x.ObjectID));
            Alarm a = (Alarm)reader.Get()[0];
            // Delay is parsed to a long, and the trailing comma of the Adress column is dropped.
            // SortIndexInGroup is 9, from SortNo 10 - 1.
            Assert.Equal(new object[] { "1", "Högt tryck", "2", 5L, "NO", "LS920 001-10-1", 9 },
                new object[] { a.ObjectID, a.AlarmText, a.AlarmClass, a.Delay, a.NONC, a.Address, a.SortIndexInGroup });
        }

        [Fact]
        public void BadRowsStopLoadingWithAnError()
        {
            ObjectList list = new ObjectList();
            // Type 5 stops loading at the second row. The first row stays, and the message names
            // the last object that loaded.
            Assert.False(list.Init(Rows.Static(Rows.Obj(1, ObjectType.User), Rows.Obj(2, (ObjectType)5), Rows.Obj(3, ObjectType.User))));
            Assert.Single(list);
            Assert.Equal(EnumErrorMessage.ERR_INIT_OBJECTLIST.ToString(), list.LastError.Code);
            Assert.Equal("LastObjectID=1", list.LastError.Message);

            list = new ObjectList();
            // A non-numeric value where AllTypes puts "5" fails the only row, so nothing is added.
            Assert.False(list.Init(Rows.Static(Rows.Obj(1, ObjectType.Alarm, "Larm", "1", "", "", "fem", ""))));
            Assert.Empty(list);
            Assert.True(list.HasError());

            DataTable live = Rows.Dyn(Rows.Live(1, "1"), Rows.Live(2, "1"));
            // A DBNull in the bool Manuel column fails the second row. The first row is kept, and
            // the message names object 2.
            live.Rows[1]["Manuel"] = DBNull.Value;
            DynamicList dyn = new DynamicList();
            Assert.False(dyn.Init(live));
            Assert.Single(dyn);
            Assert.Equal("Object ID=2", dyn.LastError.Message);
        }

        [Fact]
        public void LiveValuesAndEventsMustMatchTheObjects()
        {
            ObjectList list = new ObjectList();
            list.Init(Rows.Static(Rows.Obj(1, ObjectType.Indication, "På", "Av", "", "", "0", ""), Rows.Obj(2, ObjectType.Indication, "På", "Av", "", "", "0", "")));
            // An empty live list is accepted without error.
            Assert.True(list.InitDynamic(new DynamicList()));
            Assert.False(list.HasError());

            DynamicList one = new DynamicList();
            one.Init(Rows.Dyn(Rows.Live(2, "1")));
            // A partial live list still returns true but flags an error, and the value it carries
            // for object 2 is applied.
            Assert.True(list.InitDynamic(one));
            Assert.True(list.HasError());
            Assert.True(((Indication)list[1]).CurrentValue);

            // An unreadable AI status leaves the value and clears the calibration offset.
            AnalogIn ai = (AnalogIn)Rows.Loaded()[1];
            ai.CalibrationOffset = 2;
            DynamicList bad = new DynamicList();
            bad.Init(Rows.Dyn(Rows.Live(2, "70", status: "<STATUS>")));
            Assert.True(ai.InitDynamic((DynamicList.Dynamic)bad[0]));
            // The AI's value becomes 70 and its CalibrationOffset drops from 2 to 0.
            Assert.Equal(new[] { 70.0, 0 }, new[] { ai.CurrentValue, ai.CalibrationOffset });

            DynamicList swapped = new DynamicList();
            swapped.Init(Rows.Dyn(Rows.Live(2, "1"), Rows.Live(1, "1")));
            // Live rows in the wrong order make the merge fail, and object 1 keeps its previous
            // value (false).
            Assert.False(list.InitDynamic(swapped));
            Assert.False(((Indication)list[0]).CurrentValue);

            // Events must match the objects one for one and in order. Too few events, or swapped
            // ones, return false.
            Assert.False(list.InitEvent(Rows.Events(new object[] { "7", "1", "P1", "2024", "", "INDICATION_ON", "" })));
            Assert.False(list.InitEvent(Rows.Events(new object[] { "7", "2", "P1", "2024", "", "", "" }, new object[] { "8", "1", "P1", "2024", "", "", "" })));
        }

        [Fact]
        public void BadXmlIsRefused()
        {
            ObjectList list = new ObjectList();
            // An unknown element name fails with ERR_XML_TO_CLASS.
            Assert.False(list.Init("<OBJECTLIST><LAMP OID=\"1\"/></OBJECTLIST>"));
            Assert.Equal(EnumErrorMessage.ERR_XML_TO_CLASS.ToString(), list.LastError.Code);
            // Empty or incomplete roots are refused.
            Assert.False(new DynamicList().Init("<?xml version=\"1.0\"?><DYNAMICLIST/>"));
            Assert.False(new ObjectDynamicList().Init("<OBJECTDYNAMICLIST><OBJECTLIST/></OBJECTDYNAMICLIST>"));
            Assert.False(new GroupList().Init("<GroupList/>"));
            XMLDataReaderObject reader = new XMLDataReaderObject("ObjectStatic");
            reader.Init("<Other/>");
            Assert.Null(reader.Get());
            // Unclosed XML throws instead of returning false.
            Assert.Throws<XmlException>(() => new ObjectList().Init("<OBJECTLIST>"));
        }
    }
}

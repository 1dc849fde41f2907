/*
 * Tests how loaded objects turn their static and live values into status texts, colours and fonts,
 * and how property lists, SysInfo values and AddressFinder locate objects. Most tests start from
 * Rows.Loaded, where index i holds ObjectID i + 1 in the order Alarm, AnalogIn, Manoeuvre,
 * Indication, Pulse, AnalogOut, Curve, Condition, Regulator, TimeSchedule, User. Status and Colour
 * are shorthands that cast an entry to Base. The global Variables.ConnectedToAvalonServer is
 * changed and then restored in a finally block. The shared "Data" collection makes xUnit run these
 * classes one after another instead of in parallel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BrataRex.Common;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Common.Structures;
using BrataRex.Data.Enumerators;
using BrataRex.Data.Object;
using BrataRex.Settings;
using Xunit;

namespace BrataRex.Tests.Data
{
    [Collection("Data")]
    public class DisplayTests
    {
        static string Status(ObjectList list, int i) { return ((Base)list[i]).GetStatusText; }
        /// <summary>
        /// Every colour check in the first test passes true here. The other tests call
        /// GetCurrentColor directly when they need false.
        /// </summary>
        static Color Colour(ObjectList list, int i) { return ((Base)list[i]).GetCurrentColor(true); }

        [Fact]
        public void EveryTypeShowsItsStatusInTheSchemesColoursAndFonts()
        {
            ObjectList list = Rows.Loaded();
            var c = ColorScheme.Object.Alarm;
            // The alarm's live row has the alarm on and not acknowledged, so its status is the
            // alarm text from its row.
            Assert.Equal("Högt tryck", Status(list, 0));
            Assert.Equal(c.AlarmColor, Colour(list, 0));
            Assert.Same(FontScheme.Object.Alarm, ((Base)list[0]).Font);
            // The value 85.5 is followed by the unit and then by the limit text in parentheses,
            // with no space before the parenthesis. Limit 1 is marked active in the AI's live
            // status XML.
            Assert.Equal("85.5 °C(Hög temp)", Status(list, 1));
            Assert.Equal(c.AlarmColor, Colour(list, 1));
            // Live value 1 selects the manoeuvre's first text and the scheme's OnColor.
            Assert.Equal("Till", Status(list, 2));
            Assert.Equal(ColorScheme.Object.Manoeuvre.OnColor, Colour(list, 2));
            // Live value 0 selects the indication's second text, "Stängd", and OffColor.
            Assert.Equal("Stängd", Status(list, 3));
            Assert.Equal(ColorScheme.Object.Indication.OffColor, Colour(list, 3));
            // 12.5 is shown with two decimals, which matches the "2" in the pulse row.
            Assert.Equal("12.50 kWh", Status(list, 4));
            Assert.Equal("40 %", Status(list, 5));
            Assert.Equal(ColorScheme.Object.AnalogOut.NormalColor, Colour(list, 5));
            Assert.Equal("55.5 °C", Status(list, 6));
            // A User shows its live string value as status.
            Assert.Equal("anna", Status(list, 10));
            Assert.Equal(ColorScheme.Object.User.OnColor, Colour(list, 10));

            bool connected = Variables.ConnectedToAvalonServer;
            try
            {
                // While disconnected, the Condition and Regulator show the N/A text and the
                // TimeSchedule shows an empty status. StatusText(true) still returns "T4".
                Variables.ConnectedToAvalonServer = false;
                Assert.Equal(LM.Text("N/A"), Status(list, 7));
                Assert.Equal(LM.Text("N/A"), Status(list, 8));
                Assert.Equal("", Status(list, 9));
                Assert.Equal("T4", ((Base)list[9]).StatusText(true));
                // Once connected, the Regulator's 42.4 is shown without decimals as "42", and the
                // TimeSchedule's value 1 shows the TILL text.
                Variables.ConnectedToAvalonServer = true;
                Assert.Equal("1", Status(list, 7));
                Assert.Equal("42", Status(list, 8));
                Assert.Equal(LM.Text("TILL"), Status(list, 9));
            }
            finally { Variables.ConnectedToAvalonServer = connected; }
        }

        [Fact]
        public void ErrorCodesEventsAndStatisticsChangeTheTexts()
        {
            ObjectList list = Rows.Loaded();
            Base ind = (Base)list[3];
            // ErrorCode works as bit flags. 1 gives the communication error only, and the status
            // gets a leading "*" and the error text in parentheses. The short form uses the
            // abbreviated text.
            ind.ErrorCode = 1;
            Assert.Equal("*Stängd (" + LM.Text("Kommunikationsfel") + ")", ind.GetStatusText);
            Assert.Equal("*Stängd (" + LM.Text("Kom.fel") + ")", ind.GetStatusTextShort);
            // 3 = 1 | 2, so both error texts are listed, comma-separated, in bit order.
            ind.ErrorCode = 3;
            Assert.Equal("*Stängd (" + LM.Text("Kommunikationsfel") + "," + LM.Text("Givarfel") + ")", ind.GetStatusText);

            Alarm alarm = (Alarm)list[0];
            // In event view an ACKNOWLEDGE event shows the acknowledge text followed by the event
            // user, coloured with AcknowledgeColor.
            alarm.ViewAsEvent = true;
            alarm.EventCode = "ACKNOWLEDGE";
            alarm.EventUserStr = "anna";
            Assert.Equal(LM.Text("Kvitt") + " anna", alarm.GetStatusText);
            Assert.Equal(ColorScheme.Object.Alarm.AcknowledgeColor, alarm.GetCurrentColor(true));
            // Back in live view, an alarm that is off and acknowledged reads as the Normal text.
            alarm.ViewAsEvent = false;
            alarm.AlarmActivate = false;
            alarm.AcknowledgeActivate = true;
            Assert.Equal(LM.Text("Normal"), alarm.GetStatusText);
            Assert.Equal(ColorScheme.Object.Alarm.NormalColor, alarm.GetCurrentColor(false));

            // The run time is in seconds. 90125 = 25·3600 + 2·60 + 5, shown as 25 h 2 min 5 s.
            alarm.Statistics = new Statistics { RunTime = 90125, Counter = 3 };
            Assert.Equal("25" + LM.Text("h") + " 2" + LM.Text("min") + " 5" + LM.Text("sek"), alarm.RunTime);
            Assert.Equal("3", alarm.Counter);
            // No alarm time was set, so TimeAlarm is empty.
            Assert.Equal("", alarm.TimeAlarm);
        }

        [Fact]
        public void PropertyListsPickTheColumnsOfAList()
        {
            ObjectList list = Rows.Loaded();
            List<Property> alarmColumns = new ObjectPropertiesList(ObjectListType.Alarm).ShowingProperties;
            // The columns for the Alarm list give, for alarm 1, its sort number 9 (10 - 1) and its
            // alarm class "2" shown as the letter B.
            Assert.Equal(new[] { "9", LM.Text("Klass") + ":B", "", "Obj1", "Högt tryck", "" }, ((Base)list[0]).GetListText2(alarmColumns));

            // The group id picks the column set. The child folder 220007 gives three columns, the
            // PC folder 200002 adds the status, and a plain group such as "5" gets a different
            // set.
            Assert.Equal("ChannelNumber GroupName ObjectName", Names(new ObjectPropertiesList("220007")));
            Assert.Equal("ChannelNumber GroupName ObjectName GetStatusText", Names(new ObjectPropertiesList("200002")));
            Assert.Equal("ObjectName GetStatusText PositionTextAndAutoFunction AlarmClassAsLongLetter", Names(new ObjectPropertiesList("5")));
            // The first column of the 220007 set gives the TimeSchedule row's number, "4".
            Assert.Equal("4", ((Base)list[9]).GetListText2(new ObjectPropertiesList("220007").ShowingProperties)[0]);
        }

        static string Names(ObjectPropertiesList l) { return string.Join(" ", l.ShowingProperties.Select(p => p.PropertyName)); }

        [Fact]
        public void SysInfoValuesAndAddressesFindTheirObjects()
        {
            // The third part "HW4" sets the hardware type but is left out of ToString. Equality
            // compares against a SysInfo without that part, and the overloaded operators accept
            // null on either side.
            SysInfo si = new SysInfo("V1,55,HW4");
            Assert.Equal(EnumHardwareType.MODULE_DI8, si.HardwareType);
            Assert.Equal("V1,55", si.ToString());
            Assert.True(si == new SysInfo("V1,55") && si != null && (SysInfo)null == null);

            ObjectList list = Rows.Loaded();
            SysInfoValue2 alarmValue = new SysInfoValue2("V1B", (Base)list[0], 1);
            // The V1B reference read on the alarm yields these five fields.
            Assert.Equal(new object[] { 'A', "Obj1", "Högt tryck", "1", Color.Black }, new object[] { alarmValue.Number, alarmValue.ListName, alarmValue.Status, alarmValue.Value, alarmValue.Color });
            Assert.Equal(LM.Text("N/A"), new SysInfoValue2("R1A", (Base)list[8], 2).Value);
            SysInfoValue2 constant = new SysInfoValue2("KTILL", null, "Start", true);
            Assert.Equal(new object[] { LM.Text("Konstant"), "1", "" }, new object[] { constant.ListName, constant.Value, constant.Status });
            // With an empty reference and no object, the colour is Transparent.
            Assert.Equal(Color.Transparent, new SysInfoValue2("", null, 3).Color);
            // KLOCKA returns the current time as HHmmss. The time is read before and after the
            // call, so the check still passes if the second changes during it.
            string before = System.DateTime.Now.ToString("HHmmss");
            Assert.Contains(SysInfoValue2.GetValue("KLOCKA"), new[] { before, System.DateTime.Now.ToString("HHmmss") });

            // The AI has one alarm limit: the second and third read as not active.
            AnalogIn ai = (AnalogIn)list[1];
            // The four prefixes read as "1", "0", "1", "0".
            Assert.Equal(new[] { "1", "0", "1", "0" }, new[] { ai.GetValueFromPrefix("A"), ai.GetValueFromPrefix("B"), ai.GetValueFromPrefix("iF"), ai.GetValueFromPrefix("K") });

            // Takes the three-digit controller number that follows the type in an address.
            Assert.Equal("001", AddressFinder.GetCCUNumber("LS920 001-10-3"));
            List<Base> objects = AddressFinder.ConvertArrayListToListBase(list);
            // Every row in AllTypes has an address on LS920 001, so exactly one controller entry
            // is found.
            Address ccu = Assert.Single(AddressFinder.SearchCCUType("001", objects));
            Assert.Equal(AddressFinder.CCUType.LS920, ccu.CCUType);
            // All 11 rows sit on channel 10 (address 001-10-id).
            Assert.Equal(11, ccu.GetObjects("10", objects).Count);
            // These arguments resolve to the very entry at index 10, the User row, whose address
            // ends in -11.
            Assert.Same(list[10], ccu.GetObject("10", "1", 1, objects));
        }
    }
}

/*
 * Tests the XML round trips of time schedules, curves, date schedules, regulator parameters,
 * calendar days and trend curves, using each type's Identical or IdenticalList to compare the copy
 * read back. It also tests the trend export file, the mapping from day types to schedule element
 * names, culture-dependent day names, and that malformed XML yields null or an empty list. The
 * culture change is undone in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Data.Calendar;
using BrataRex.Data.Object;
using BrataRex.Data.TrendCurve;
using BrataRex.Enumerators;
using Xunit;

namespace BrataRex.Tests.Data
{
    [Collection("Data")]
    public class ScheduleTests
    {
        static TimePoint Point(EnumDayType day, string start, string stop)
        {
            return new TimePoint { DayType = day, StartTime = start, StopTime = stop };
        }

        [Fact]
        public void SchedulesCurvesParametersAndCalendarGoThroughXml()
        {
            // The "&" in the name checks that escaping survives the round trip.
            var ts = new TimeSchedule.Data { Name = "Pump & Co", CCU = "1", Number = "4", ObjectID = "55", UserID = "7", StartDelay = "0", StopDelay = "5" };
            ts.TimePoints = new List<TimePoint> { Point(EnumDayType.Monday, "08:00", "17:00"), Point(EnumDayType.Helgdag, "10:00", "12:00") };
            var tsBack = TimeSchedule.Data.CreateFromXMLString(ts.GetXMLString());
            Assert.True(TimeSchedule.Data.Identical(ts, tsBack));
            var noDelay = TimeSchedule.Data.CreateFromXMLString(ts.GetXMLString().Replace(" StartDelay=\"0\"", ""));
            // Without the StartDelay attribute the copy differs from the original in both
            // comparison directions, so a missing attribute is not read as "0".
            Assert.False(TimeSchedule.Data.Identical(noDelay, ts) || TimeSchedule.Data.Identical(ts, noDelay));
            Assert.Equal("Pump & Co", tsBack.Name);
            Assert.Equal(new[] { "Monday 08:00", "Helgdag 10:00" }, tsBack.TimePoints.Select(t => t.DayType + " " + t.StartTime));

            var curve = Curve.Data.CreateFromXMLString("<Curve Displacement=\"2\" NumberOfBreakpoints=\"2\" UserID=\"7\"><BP X=\"-20\" Y=\"60,5\"/><BP X=\"20\" Y=\"25\"/></Curve>");
            // A comma decimal in the breakpoint XML is read back as "60.5".
            Assert.Equal("60.5", curve.BPList[0].Y);
            Assert.True(Curve.Data.Identical(curve, Curve.Data.CreateFromXMLString(curve.GetXMLString())));

            // The first date schedule is built with true, and its TimeScheduleText below is the
            // TILL text.
            var dates = new List<DateSchedule> { new DateSchedule(new DateTime(2024, 12, 24), new DateTime(2024, 12, 26, 23, 0, 0), true, 1), new DateSchedule(new DateTime(2024, 7, 1), new DateTime(2024, 7, 31), false, 0.5) };
            var datesBack = DateSchedule.CreateFromXMLString(DateSchedule.GetXMLString(dates, "7"));
            Assert.True(DateSchedule.IdenticalList(dates, datesBack));
            // The overloaded operators handle null on either side.
            Assert.True(datesBack[0] != null && (DateSchedule)null == null);
            Assert.Equal(LM.Text("TILL"), datesBack[0].TimeScheduleText);

            var p = new RegulatorData.Parameters(new SysInfo("V1,10"), new SysInfo("V2,11"), new SysInfo("V3,12"), new SysInfo("")) { CCU = "1", Number = "2", UserID = "7" };
            var pBack = RegulatorData.Parameters.CreateFromXMLString(p.GetXMLString());
            Assert.True(RegulatorData.Parameters.Identical(p, pBack));
            // LoopTime takes the ObjectID "11" from the second SysInfo, "V2,11".
            Assert.Equal("11", pBack.LoopTime.ObjectID);

            var days = new List<CalendarDayData> { new CalendarDayData(EnumDayType.Helgdag, new DateTime(2024, 12, 25), "Juldagen"), new CalendarDayData(EnumDayType.Special1, new DateTime(2024, 6, 21)) };
            StringWriter sw = new StringWriter();
            new XmlSerializer(typeof(List<CalendarDayData>)).Serialize(sw, days);
            // The XmlSerializer output is wrapped in a soap:Body element, and CreateFromXMLString
            // finds the list inside it. The second day has no text and reads back with an empty
            // Text.
            var daysBack = CalendarDayData.CreateFromXMLString("<soap:Body>" + sw + "</soap:Body>");
            Assert.Equal(new[] { "Helgdag 2024-12-25 Juldagen", "Special1 2024-06-21 " }, daysBack.Select(d => d.DayType + " " + d.DateTime.ToString("yyyy-MM-dd") + " " + d.Text));
            daysBack.Sort();
            // After Sort, the entry that was second comes first.
            Assert.Equal(EnumDayType.Special1, daysBack[0].DayType);

            TrendCurve trend = new TrendCurve { TableName = "t55" };
            trend.AddPoint(new TrendPoint { X = "2024-03-07 10:00:00", Y = "21.5" });
            trend.AddPoint(new TrendPoint { X = "2024-03-07 10:05:00", Y = "22" });
            var trendBack = TrendCurve.CreateFromXMLString(trend.GetXMLString());
            Assert.Equal(new[] { "21.5", "22" }, trendBack.Trend.Select(t => t.Y));
            Assert.Equal(2, trendBack.NoPoints);
            string export = Path.GetTempFileName();
            // Writes the trend to a temp file with ";" as separator. ReadExportFile restores the
            // table name and points, and the file is deleted afterwards.
            Assert.True(trend.WriteExportFile(export, ";"));
            TrendCurve exported = TrendCurve.ReadExportFile(export);
            File.Delete(export);
            Assert.Equal("t55", exported.TableName);
            Assert.Equal(new[] { "21.5", "22" }, exported.Trend.Select(t => t.Y));
            // With a cut-off of 10:01, the 10:00 point goes and the 10:05 point stays.
            trendBack.RemovePointsOlderThen(new DateTime(2024, 3, 7, 10, 1, 0));
            Assert.Equal("22", trendBack.Trend.Single().Y);
        }

        [Fact]
        public void DayTypesKeepTheirScheduleElement()
        {
            // Parallel arrays: each day type is stored under its own element name. For example,
            // StorHelgafton becomes "Eve", Helgdag becomes "Holiday" and Special1 becomes
            // "Specday1". Reading the element back must restore the same day type.
            string[] elements = { "Everyday", "Weekday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday", "Eve", "Holiday", "Specday1", "Specday2", "Specday3" };
            EnumDayType[] days = { EnumDayType.Everyday, EnumDayType.Weekday, EnumDayType.Monday, EnumDayType.Tuesday, EnumDayType.Wednesday, EnumDayType.Thursday, EnumDayType.Friday,
                EnumDayType.Saturday, EnumDayType.Sunday, EnumDayType.StorHelgafton, EnumDayType.Helgdag, EnumDayType.Special1, EnumDayType.Special2, EnumDayType.Special3 };
            for (int i = 0; i < days.Length; i++)
            {
                var ts = new TimeSchedule.Data { Name = "T", CCU = "1", Number = "1", ObjectID = "1", UserID = "", StartDelay = "", StopDelay = "" };
                ts.TimePoints = new List<TimePoint> { Point(days[i], "06:00", "07:00") };
                string xml = ts.GetXMLString();
                Assert.Contains("<" + elements[i] + ">", xml);
                Assert.Equal(days[i], TimeSchedule.Data.CreateFromXMLString(xml).TimePoints.Single().DayType);
            }
        }

        [Fact]
        public void CalendarDayNamesFollowTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under the invariant culture the name is the enum name. Under sv-SE it is the
                // localized long name, and passing false gives the short form.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal("Special1", CalendarDayData.GetNameFromDayInfoEnum(EnumDayType.Special1, true));
                Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
                Assert.Equal(LM.Text("Specialdag 1"), CalendarDayData.GetNameFromDayInfoEnum(EnumDayType.Special1, true));
                Assert.Equal(LM.Text("SP3"), CalendarDayData.GetNameFromDayInfoEnum(EnumDayType.Special3, false));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void BadScheduleXmlGivesNoData()
        {
            // An unknown day element, or a day element with no time entries, makes the whole
            // schedule null.
            Assert.Null(TimeSchedule.Data.CreateFromXMLString("<TimeSchedule Name=\"T\" CCU=\"1\"><Someday><Time Start=\"1\"/></Someday></TimeSchedule>"));
            Assert.Null(TimeSchedule.Data.CreateFromXMLString("<TimeSchedule Name=\"T\" CCU=\"1\"><Monday/></TimeSchedule>"));
            Assert.Null(TimeSchedule.Data.CreateFromXMLString("<Curve/>"));
            // A curve without breakpoints gives null.
            Assert.Null(Curve.Data.CreateFromXMLString("<Curve Displacement=\"2\"/>"));
            Assert.Null(DateSchedule.CreateFromXMLString("<DateSchedule><Date Start=\"not a date\"/></DateSchedule>"));
            // An unparsable date gives null, but a foreign root gives an empty list.
            Assert.Empty(DateSchedule.CreateFromXMLString("<TimeSchedule/>"));
            Assert.Null(RegulatorData.Parameters.CreateFromXMLString("<?xml version=\"1.0\"?><RegulatorParameter/>"));
            // Unclosed XML gives null here instead of throwing.
            Assert.Null(CalendarDayData.CreateFromXMLString("<ArrayOfCalendarDayData>"));
        }
    }
}

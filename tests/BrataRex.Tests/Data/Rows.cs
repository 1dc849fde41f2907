/*
 * Builds DataTables shaped like the static, live and event tables the loaders read, with typed
 * columns from a short spec, and supplies fixed test data. AllTypes holds one static row per
 * object type with ObjectID 1 to 11. AllLive holds the matching live rows in the same order, and
 * Loaded merges the two into an ObjectList. Other tests rely on this order: index i is ObjectID i
 * + 1, and static, live and event rows are matched by position.
 */
using System.Data;
using BrataRex.Data.Enumerators;
using BrataRex.Data.Object;
using Xunit;

namespace BrataRex.Tests.Data
{
    /// <summary>Tables in the column order of statdata, dyntable and the event table (SELECT *).</summary>
    static class Rows
    {
        /// <summary>statdata: ObjectID, PlantID, Name, ObjecttypeID, ParentID, Adress, SortNo, LedNo, Text1..Text23.</summary>
        public static DataTable Static(params object[][] rows)
        {
            // Eight head columns plus Text1 to Text23 make 31 columns, the length of each row from
            // Obj.
            DataTable t = Table("ObjectID PlantID Name ObjecttypeID:i ParentID Adress SortNo:i LedNo:i");
            for (int i = 1; i <= 23; i++) t.Columns.Add("Text" + i);
            foreach (object[] r in rows) t.Rows.Add(r);
            return t;
        }

        /// <summary>One statdata row; its address is LS920 001-10-id and its sort number 10 - id.</summary>
        public static object[] Obj(int id, ObjectType type, params string[] text)
        {
            // For example, Obj(3, …) gives "3", "P1", "Obj3", the type's int, parent "210001",
            // address "LS920 001-10-3,", SortNo 7 and LedNo 3. The loader drops the trailing
            // comma.
            object[] head = { id.ToString(), "P1", "Obj" + id, (int)type, "210001", "LS920 001-10-" + id + ",", 10 - id, id };
            object[] o = new object[31];
            for (int i = 0; i < o.Length; i++)
                o[i] = i < 8 ? head[i] : i - 8 < text.Length ? text[i - 8] : "";
            return o;
        }

        /// <summary>One row of every object type, ObjectID 1 to 11.</summary>
        public static DataTable AllTypes()
        {
            // The order of these rows fixes the list indices used throughout the tests.
            return Static(
                Obj(1, ObjectType.Alarm, "Högt tryck", "2", "", "", "5", "NO"),
                Obj(2, ObjectType.AnalogIn, "0", "100", "°C", "1", "", "", "true", "", "1", "80", "", "Hög temp", "1"),
                Obj(3, ObjectType.Manoeuvre, "Till", "Från", "true", "", "0", "", "V1,55", "", "", "false", "true", "1", "Går", "Stopp", "LS920 001-20-11"),
                Obj(4, ObjectType.Indication, "Öppen", "Stängd", "", "", "0", "NC"),
                Obj(5, ObjectType.Pulse, "kWh", "2", "0.5"),
                Obj(6, ObjectType.AnalogOut, "0", "100", "%", "0", "false", "", "1", "", "120", "0"),
                Obj(7, ObjectType.Curve, "-20", "20", "20", "70", "°C", "1", "true", "false", "6"),
                Obj(8, ObjectType.Condition, "1", "3", "A", "T1,40", "V2,41"),
                Obj(9, ObjectType.Regulator, "", "1", "2", "V1,12", "V2,13", "V3,3", "", "", "", "", "", "", "", "", "Y1|V4,14|V5,15||"),
                Obj(10, ObjectType.TimeSchedule, "1", "4"),
                Obj(11, ObjectType.User));
        }

        /// <summary>dyntable: ObjectID, PlantID, CurrentValue, ValueTime, Manuel, Alarm, Ack, ErrCode, Status.</summary>
        public static DataTable Dyn(params object[][] rows)
        {
            DataTable t = Table("ObjectID PlantID CurrentValue ValueTime Manuel:b Alarm:b Ack:b ErrCode:i Status");
            foreach (object[] r in rows) t.Rows.Add(r);
            return t;
        }

        public static object[] Live(int id, string value, bool alarm = false, bool ack = true, int err = 0, string status = "")
        {
            // Manuel is always false, and every value has the same timestamp. By default there is
            // no alarm, the value is acknowledged, the error code is 0 and the status is empty.
            return new object[] { id.ToString(), "P1", value, "2024-03-07 10:00:00", false, alarm, ack, err, status };
        }

        /// <summary>Live values for AllTypes: alarm on, AI over limit 1, manoeuvre and its indication on.</summary>
        public static DataTable AllLive()
        {
            return Dyn(Live(1, "1", true, false), Live(2, "85.5", status: "<STATUS><ALARMLIMIT><LIMIT1 ALARM=\"1\" ACK=\"1\"/></ALARMLIMIT></STATUS>"),
                Live(3, "1", status: "<STATUS><INDICATION STATUS=\"1\"/></STATUS>"), Live(4, "0"), Live(5, "12.5"), Live(6, "40"),
                Live(7, "55.5"), Live(8, "1"), Live(9, "42.4"), Live(10, "1"), Live(11, "anna"));
        }

        /// <summary>AllTypes with AllLive merged in.</summary>
        public static ObjectList Loaded()
        {
            ObjectList list = new ObjectList();
            DynamicList dyn = new DynamicList();
            // Asserting here fails the calling test at the load step if any stage returns false.
            Assert.True(list.Init(AllTypes()) && dyn.Init(AllLive()) && list.InitDynamic(dyn));
            return list;
        }

        /// <summary>Event table: ID, ObjectID, PlantID, Year, EventTime, EventCode, EventCodeEx.</summary>
        public static DataTable Events(params object[][] rows)
        {
            // Every event column is a string.
            DataTable t = Table("ID ObjectID PlantID Year EventTime EventCode EventCodeEx");
            foreach (object[] r in rows) t.Rows.Add(r);
            return t;
        }

        static DataTable Table(string columns)
        {
            DataTable t = new DataTable();
            foreach (string c in columns.Split(' '))
                t.Columns.Add(c.Split(':')[0], c.EndsWith(":i") ? typeof(int) : c.EndsWith(":b") ? typeof(bool) : typeof(string));
            return t;
        }
    }
}

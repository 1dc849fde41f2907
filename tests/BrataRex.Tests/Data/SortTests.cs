/*
 * Checks the two IComparer sorters on ArrayLists. SortObjectList orders alarm and indication
 * objects by group, by position in the group, by event ID or by alarm priority, and SortGroupList
 * orders groups by ID or by name. Each case sorts a fixed list and reads the result back as a
 * string of labels, so one expected string pins the whole order.
 */
using System.Collections;
using System.Linq;
using BrataRex.Data.Group;
using BrataRex.Data.Object;
using BrataRex.Data.Object.Sort;
using Xunit;

namespace BrataRex.Tests.Data
{
    /// <summary>
    /// Tests in the "Data" collection run one after another, never in parallel with each other.
    /// </summary>
    [Collection("Data")]
    public class SortTests
    {
        static Base Obj(Base o, string name, string id, string group, int sort, string eventId)
        {
            o.ObjectName = name; o.ObjectID = id; o.GroupID = group; o.SortIndexInGroup = sort; o.EventID = eventId;
            return o;
        }

        static Alarm Alarm(string alarmClass, bool active, bool ack)
        {
            return new Alarm { AlarmClass = alarmClass, AlarmActivate = active, AcknowledgeActivate = ack };
        }

        [Theory]
        [InlineData(SortObjectListType.GroupIDAscending, "bacd"), InlineData(SortObjectListType.GroupIDDescending, "dcab")]
        [InlineData(SortObjectListType.GroupSortAscending, "cabd"), InlineData(SortObjectListType.GroupSortDescending, "dbac")]
        [InlineData(SortObjectListType.EventIDAscending, "dbac"), InlineData(SortObjectListType.EventIDDescending, "cabd")]
        [InlineData(SortObjectListType.AlarmPrioAscending, "badc"), InlineData(SortObjectListType.AlarmPrioDescending, "cdab")]
        public void ObjectsSortByEveryTypeBothWays(SortObjectListType type, string order)
        {
            // Event IDs "2", "9", "10" and "11" sort ascending as d b a c, so they are compared as
            // numbers; as text, "10" would come before "2". By priority, b (class "1") precedes a
            // (class "2"), then the inactive alarm d with an empty class, then the indication c.
            // Each descending string is its ascending one reversed.
            ArrayList list = new ArrayList {
                Obj(Alarm("2", true, false), "a", "3", "B", 2, "10"),
                Obj(Alarm("1", true, false), "b", "1", "A", 3, "9"),
                Obj(new Indication(), "c", "2", "C", 1, "11"),
                Obj(Alarm("", false, false), "d", "4", "D", 4, "2") };
            list.Sort(new SortObjectList(type));
            Assert.Equal(order, string.Concat(list.Cast<Base>().Select(o => o.ObjectName)));
        }

        [Fact]
        public void AnAlarmOfTheSamePriorityAndIdComparesEqual()
        {
            IComparer prio = new SortObjectList(SortObjectListType.AlarmPrioAscending);
            Alarm a = Alarm("1", true, false);
            a.ObjectID = "5";
            // An alarm compared with itself must give 0 under the priority sorter.
            Assert.Equal(0, prio.Compare(a, a));
        }

        [Theory]
        [InlineData(SortGroupListType.GroupIDAscending, "bca"), InlineData(SortGroupListType.GroupIDDescending, "acb")]
        [InlineData(SortGroupListType.GroupNameAscending, "acb"), InlineData(SortGroupListType.GroupNameDescending, "bca")]
        public void GroupsSortByIdOrNameBothWays(SortGroupListType type, string order)
        {
            // ParentID serves only as a label to read the order back. By ID, "10" sorts before "9"
            // and "9" before "CCU", which is text order, not numeric order.
            ArrayList list = new ArrayList {
                new Group { Id = "CCU", Name = "Zeta", ParentID = "a" },
                new Group { Id = "10", Name = "Beta", ParentID = "b" },
                new Group { Id = "9", Name = "Alfa", ParentID = "c" } };
            list.Sort(new SortGroupList(type));
            Assert.Equal(order, string.Concat(list.Cast<Group>().Select(g => g.ParentID)));
        }
    }
}

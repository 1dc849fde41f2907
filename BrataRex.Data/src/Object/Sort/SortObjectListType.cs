/*
 * Object list sort orders by group ID, group sort, event ID or alarm priority, in ascending or
 * descending order; implicit values run 0 to 7, with each ascending value even.
 */
namespace BrataRex.Data.Object.Sort
{
    using System;

    public enum SortObjectListType
    {
        GroupIDAscending,
        GroupIDDescending,
        GroupSortAscending,
        GroupSortDescending,
        EventIDAscending,
        EventIDDescending,
        AlarmPrioAscending,
        AlarmPrioDescending
    }
}

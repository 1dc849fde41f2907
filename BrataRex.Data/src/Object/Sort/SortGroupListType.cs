/*
 * Group list sort orders by ID or name, ascending or descending, with values 0 to 3.
 */
namespace BrataRex.Data.Object.Sort
{
    using System;

    public enum SortGroupListType
    {
        GroupIDAscending = 0,
        GroupIDDescending = 1,
        GroupNameAscending = 2,
        GroupNameDescending = 3
    }
}

/*
 * Collects rows of the area table as AreaItem entries, each tying an id and a group id to an area.
 * Add builds one item from its three strings and does not check for duplicates. The Area property
 * returns a fresh array and replaces the whole list on set, so changing the returned array leaves
 * the list unchanged.
 */
using System.Collections.Generic;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// The rows of the area table: which area each group belongs to.
    /// </summary>
    public class AreaList
    {
        private List<AreaItem> area = new List<AreaItem>();

        public AreaItem[] Area
        {
            get { return area.ToArray(); }
            // The array is copied into a new list, so a null value throws ArgumentNullException.
            set { area = new List<AreaItem>(value); }
        }

        public void Add(string id, string groupID, string area)
        {
            AreaItem item = new AreaItem();
            item.ID = id;
            item.GroupID = groupID;
            item.Area = area;
            this.area.Add(item);
        }
    }

    public class AreaItem
    {
        private string id;
        private string groupID;
        private string area;

        public string ID { get { return id; } set { id = value; } }
        public string GroupID { get { return groupID; } set { groupID = value; } }
        public string Area { get { return area; } set { area = value; } }
    }
}

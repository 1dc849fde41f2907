/*
 * Collects user groups as UserGroupListItem entries made of an id and a name. Add builds one item
 * per call and does not check for duplicate ids. The UserGroup property returns a copy as an array
 * and replaces the whole list when set.
 */
using System.Collections.Generic;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// User groups by id and name.
    /// </summary>
    public class UserGroupList
    {
        private List<UserGroupListItem> userGroup = new List<UserGroupListItem>();

        public UserGroupListItem[] UserGroup
        {
            get { return userGroup.ToArray(); }
            // The given array is copied into a new list, so later changes to that array do not
            // reach this object; null throws.
            set { userGroup = new List<UserGroupListItem>(value); }
        }

        public void Add(string ugid, string name)
        {
            UserGroupListItem item = new UserGroupListItem();
            item.UGID = ugid;
            item.Name = name;
            userGroup.Add(item);
        }
    }

    public class UserGroupListItem
    {
        private string ugid;
        private string name;

        public string UGID { get { return ugid; } set { ugid = value; } }
        public string Name { get { return name; } set { name = value; } }
    }
}

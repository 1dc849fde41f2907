/*
 * Collects users as UserListItem entries made of an id, a first name and a surname, and looks up a
 * user's name by id with a linear search. The User property copies to and from arrays in the same
 * way as the other list types.
 */
using System.Collections.Generic;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// Users by id, name and surname.
    /// </summary>
    public class UserList
    {
        private List<UserListItem> user = new List<UserListItem>();

        public UserListItem[] User
        {
            get { return user.ToArray(); }
            set { user = new List<UserListItem>(value); }
        }

        /// <summary>
        /// The first name is stored as UserName and the surname as SirName.
        /// </summary>
        public void Add(string uid, string firstName, string surName)
        {
            UserListItem item = new UserListItem();
            item.UID = uid;
            item.UserName = firstName;
            item.SirName = surName;
            user.Add(item);
        }

        /// <summary>
        /// The name of the user with that id. The list holds no groups, so userGroupID is "".
        /// </summary>
        public bool FindUser(string userID, out string userName, out string userGroupID)
        {
            // userGroupID is set before the search so that it is assigned on both the found and
            // the not-found path, as an out parameter requires; it is always the empty string.
            userGroupID = "";
            foreach (UserListItem item in user)
            {
                // The match is exact and case-sensitive, and when ids repeat the first item wins.
                // A miss sets userName to "" and returns false.
                if (item.UID == userID)
                {
                    userName = item.UserName;
                    return true;
                }
            }
            userName = "";
            return false;
        }
    }

    public class UserListItem
    {
        private string uid;
        private string userName;
        private string sirName;

        public string UID { get { return uid; } set { uid = value; } }
        public string UserName { get { return userName; } set { userName = value; } }
        public string SirName { get { return sirName; } set { sirName = value; } }
    }
}

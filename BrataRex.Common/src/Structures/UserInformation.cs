/*
 * Holds one user's personal, contact and log-on fields together with the UserGroupInformation
 * objects of the groups the user is in. Init sets all twelve string fields at once. Groups are
 * added one by one through AddUserGroup or replaced as a whole through the UserGroup property.
 * HasAreas and GetAllAreas ask each group in turn, so their answers follow the groups present at
 * the time of the call.
 */
using System.Collections.Generic;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// A user of the user database with the user groups it belongs to.
    /// </summary>
    public class UserInformation
    {
        /// <summary>
        /// Every string field starts empty rather than null, so a user that was never passed to
        /// Init reads as blank values.
        /// </summary>
        private string userID = "";
        private string userName = "";
        private string surName = "";
        private string descr = "";
        private string mobileNumber = "";
        private string phoneNumber = "";
        private string eMail = "";
        private string passWord = "";
        private string numCode = "";
        private string kKey = "";
        private string kType = "";
        private string ackSign = "";
        private List<UserGroupInformation> userGroup = new List<UserGroupInformation>();

        /// <summary>
        /// Init leaves the group list untouched, so an object reused for another user keeps its
        /// earlier groups.
        /// </summary>
        public void Init(string uid, string name, string surname, string descr, string mobileNumber, string phoneNumber, string email, string password, string numCode, string kKey, string kType, string ackSign)
        {
            this.userID = uid;
            this.userName = name;
            this.surName = surname;
            this.descr = descr;
            this.mobileNumber = mobileNumber;
            this.phoneNumber = phoneNumber;
            this.eMail = email;
            this.passWord = password;
            this.numCode = numCode;
            this.kKey = kKey;
            this.kType = kType;
            this.ackSign = ackSign;
        }

        public string UserID { get { return userID; } set { userID = value; } }
        public string UserName { get { return userName; } set { userName = value; } }
        public string SurName { get { return surName; } set { surName = value; } }
        public string Descr { get { return descr; } set { descr = value; } }
        public string MobileNumber { get { return mobileNumber; } set { mobileNumber = value; } }
        public string PhoneNumber { get { return phoneNumber; } set { phoneNumber = value; } }
        public string EMail { get { return eMail; } set { eMail = value; } }
        public string PassWord { get { return passWord; } set { passWord = value; } }
        public string NumCode { get { return numCode; } set { numCode = value; } }
        public string KKey { get { return kKey; } set { kKey = value; } }
        public string KType { get { return kType; } set { kType = value; } }
        public string AckSign { get { return ackSign; } set { ackSign = value; } }

        public UserGroupInformation[] UserGroup
        {
            // The getter returns a new array on each call; the setter copies the given array into
            // a new list, and a null array throws.
            get { return userGroup.ToArray(); }
            set { userGroup = new List<UserGroupInformation>(value); }
        }

        /// <summary>
        /// The group is added by reference and without a duplicate check, so adding the same group
        /// twice lists it twice.
        /// </summary>
        public void AddUserGroup(UserGroupInformation group)
        {
            userGroup.Add(group);
        }

        /// <summary>
        /// true when any of the user's groups has areas.
        /// </summary>
        public bool HasAreas()
        {
            // The loop stops at the first group that has areas; a user with no groups gets false.
            foreach (UserGroupInformation group in userGroup)
            {
                if (group.HasAreas())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The areas of all the user's groups joined, each area once.
        /// </summary>
        public string GetAllAreas()
        {
            // Areas are joined as plain strings with no separator, and an area is skipped when its
            // text already occurs anywhere in the result. With areas "A" then "AB", the result is
            // "A" and then "AAB"; with "AB" then "A", the "A" is found inside "AB" and skipped,
            // leaving "AB". An empty area always counts as already present.
            string areas = "";
            foreach (UserGroupInformation group in userGroup)
            {
                foreach (string area in group.Area)
                {
                    if (!areas.Contains(area))
                        areas += area;
                }
            }
            return areas;
        }
    }
}

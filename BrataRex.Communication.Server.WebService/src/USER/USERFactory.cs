/*
 * Returns one shared User: the first call creates it and sets its database path, and later calls
 * return it unchanged, whatever path they pass.
 */
using System;
using System.Web;
using System.Data.Odbc;

namespace BrataRex.Communication.Server.WebService.USER
{
    public class USERFactory
    {
        private static User userSingleton = null;

        private USERFactory()
        {
        }

        public static IUSER GetInstance(String UserDBPath)
        {
            if (userSingleton == null)
            {
                userSingleton = new User();
                userSingleton.SetDBPath(UserDBPath);
            }
            return userSingleton;
        }
    }
}

/*
 * Declares the user store operations. They set and close the user database, log a user on by name
 * and password, and read, save and remove users and user groups by their id strings.
 */
namespace BrataRex.Communication.Server.WebService.USER {
    using System;

    using BrataRex.Common;
    using BrataRex.Common.Structures;
    using BrataRex.Data.Object;
    
    public interface IUSER {
        ProgramLog LastError();
        string CheckStatus();
        void SetDBPath(string UserDBPath);
        bool CloseUserDB();
        string ConvertRegEditUser();
        UserInformation LogOn(String username, String PassWord);
        UserInformation GetUserInformation(String UID, bool usergroup);
        bool RemoveUserInformation(String UID);
        bool RemoveUserGroupInformation(String UID);
        String SaveUserInformation(UserInformation UInfo);
        UserList GetUserList();
        UserList GetUserList(String UGID);
        UserGroupInformation GetUserGroupInformation(String UGID);
        String SaveUserGroupInformation(UserGroupInformation UGInfo);
        UserGroupList GetUserGroupList(String UID);

    }
}

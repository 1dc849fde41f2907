using System;
using BrataRex.Data;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// This enumverator contains all error messages of the applications.
    /// </summary>
    public enum EnumErrorMessage
    {
        /// <summary>
        /// Zero means no error.
        /// </summary>
        ERR_NOERROR = 0,
        ERR_OPENDB = 1,
        ERR_OPENTABLE = 3,
        ERR_INSERTCOMMAND = 4,
        ERR_USER_USER_NOTEXIST = 5,
        ERR_DATACONVERT = 6,
        ERR_USER_PASSWORD = 7,
        ERR_USER_NO_USERGROUP = 8,
        ERR_USER_USERGROUP_NOTEXIST = 9,
        ERR_USER_USERGROUP_DUBLICATEID = 10,
        ERR_USER_GETUSERGROUPLIST = 11,
        ERR_INIT_CLIENT_OBJECT_STATIC = 12,
        ERR_INIT_CLIENT_OBJECT_DYNAMIC = 13,
        ERR_INIT_CLIENT_OBJECTTYPE = 14,
        ERR_INIT_CLIENT_OBJECT_MISSING = 15,
        ERR_INIT_OBJECTLIST = 16,
        ERR_OBJECT_MISSING = 17,
        ERR_XML_PARSE = 18,
        ERR_SQLDATA_INIT_EVENT = 19,
        ERR_INIT_DATA = 20,
        ERR_XML_TO_CLASS = 21,
        ERR_CLASS_TO_XML = 22,
        ERR_WRITE_FILE = 23,
        ERR_READ_FILE = 24,
        ERR_CREATE_FILELIST = 25,
        ERR_CONNECT_WEBSERVICE = 26,
        ERR_CALL_WEBSERVICE_FUNCTION = 27,
        ERR_INIT_CLIENT_PROGRAMLOG = 28,
        ERR_TREND_TEMPTREND = 29,
        ERR_TREND_GETTREND = 31,
        ERR_FILELIST_MISSING = 32,
        ERR_CREATE_TABLE = 33,
        ERR_DELETE_TABLE = 34,
        ERR_UPDATEFILES = 35,
        ERR_TIMESCHEDULE_NOTSAVED = 36,
        ERR_CURVE_NOTSAVED = 37,
        ERR_SESSION_LOGON = 38,
        ERR_SESSION = 39,
        ERR_CLIENTKEY = 40,
        ERR_CHANGE_AVALON_CCU_NUMBER = 41,
        ERR_RELOAD_AVALON = 42,
        ERR_SETMODULINFO_DELETEFILE = 43,
        ERR_SETMODULINFO_WRITECOMMAND = 44,
        ERR_SETMODULINFO_TIMEOUT = 45,
        ERR_GETMODULINFO_DELETEFILE = 46,
        ERR_GETMODULINFO_WRITECOMMAND = 47,
        ERR_GETMODULINFO_TIMEOUT = 48,
        ERR_DATESCHEDULE_NOTSAVED = 49,
        ERR_DECOMPRESSBYTES = 50,
        ERR_GETCALENDAR = 51,
        ERR_DEFAULT = 52,
        ERR_LICENSE = 53
    }
}

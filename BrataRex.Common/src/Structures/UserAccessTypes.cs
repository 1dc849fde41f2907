/*
 * Defines user access kinds as int-backed enum members numbered 0 to 32 in declaration order.
 */
namespace BrataRex.Common.Structures
{
    /// <summary>
    /// Only the first member has an explicit value, and each later member is one more than the one
    /// before, so inserting or reordering members shifts every following number.
    /// </summary>
    public enum UserAccessTypes : int
    {
        UA_KVITT_ALARM0 = 0,
        UA_KVITT_ALARM1,
        UA_KVITT_ALARM2,
        UA_KVITT_ALARM3,
        UA_KVITT_ALARM4,
        UA_KVITT_ALARM5,
        UA_KVITT_ALARM6,
        /// <summary>
        /// Takes value 7, right after the seven alarm members numbered 0 to 6.
        /// </summary>
        UA_CHANGE_SETP,
        UA_CHANGE_MAN,
        UA_CHANGE_MANSYS,
        UA_CHANGE_AUT,
        UA_EDIT_TIMECH,
        UA_EDIT_KALENDAR,
        UA_EDIT_KURVEBP,
        UA_EDIT_KURVEPR,
        UA_EDIT_PIC,
        UA_EDIT_LOAD_DUC,
        UA_EDIT_USER_ACCOUNT,
        UA_EDIT_OBJEKT,
        UA_EDIT_PROPGRAM,
        UA_EDIT_REG,
        UA_EDIT_REGPARAM,
        UA_VISUAL_TEXT,
        UA_VISUAL_BILD1,
        UA_EDIT_NOTES,
        UA_EDIT_EDIT,
        UA_EDIT_CONF,
        UA_ALARMCONFIG,
        UA_AVALONSETTINGS,
        UA_ATLASSETTINGS,
        UA_ATLASOTHER,
        UA_FORCEOBJECT,
        /// <summary>
        /// Last member, with value 32.
        /// </summary>
        UA_RESET_STATISTICS
    }
}

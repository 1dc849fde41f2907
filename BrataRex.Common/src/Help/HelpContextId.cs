/*
 * Lists help context numbers with explicit values, so reordering members keeps each number. The
 * values fall in blocks of one hundred, with offsets inside a block such as IDH_LOG_IN 1500 and
 * IDH_LOG_OUT 1510, and IDH_OBJECTALARM 2801 to IDH_OBJECTREGULATOR 2809.
 */
namespace BrataRex.Common.Help
{

    public enum HelpContextId
    {
        IDH_START = 1000,
        IDH_ALARM_LIST = 1100,
        IDH_EVENT_LIST = 1200,
        IDH_OBJECTGROUP_MODE = 1300,
        IDH_USER = 1400,
        IDH_LOG_IN = 1500,
        IDH_LOG_OUT = 1510,
        IDH_CREATE_CONNECTION = 1600,
        IDH_TIMESCHEDULE = 1700,
        IDH_AUTHORIZATION = 1800,
        IDH_CONDITION = 1900,
        IDH_REGULATOR = 2000,
        IDH_SEARCH_LIST = 2100,
        IDH_SETPOINTCURVE = 2200,
        IDH_TRENDS = 2300,
        IDH_TRENDGROUP = 2310,
        IDH_OBJECTWINDOW = 2400,
        IDH_RELATIONS = 2500,
        IDH_CCU = 2600,
        IDH_OBJECTALARM = 2801,
        IDH_OBJECTANALOGIN = 2802,
        IDH_OBJECTANALOGOUT = 2803,
        IDH_OBJECINDICATION = 2806,
        IDH_OBJECTMANOEUVRE = 2807,
        IDH_OBJECTPULSE = 2808,
        IDH_OBJECTREGULATOR = 2809,
        IDH_CCUOVERVIEW = 2850
    }
}

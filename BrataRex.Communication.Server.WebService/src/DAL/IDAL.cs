namespace BrataRex.Communication.Server.WebService.DAL {
    using System;
    using System.Collections.Generic;

    using BrataRex.Common;
    using BrataRex.Common.Structures;
    using BrataRex.Data.Group;
    using BrataRex.Data.Object;
    using BrataRex.Data.Calendar;
    using static BrataRex.Data.Object.RegulatorData;


    /// <summary>
    /// Data access contract of the web service, covering plant objects, events, curves, schedules,
    /// user groups and calendar years.
    /// </summary>
    public interface IDAL {
        ProgramLog LastError();
        /// <summary>
        /// MapPath and MelneniaRoot are file roots. The data and trend databases are named
        /// separately, and host and port are given for the data server only.
        /// </summary>
        bool Open(String MapPath, String dataDBName, String dataServerHost, Int32 dataPort, String trendDBName, string MelneniaRoot);
        GroupList GetGroupList();
        AreaList GetAreas();
        string CheckStatus();     // in: nothing,       out: True or False  this is an ok command.
        ObjectList GetStaticInfo(string szWhere);          /* in: WebServiceInput Non deletable read, out: Static object list */
        ObjectDynamicList GetObjectList(string szWhere);   /* in: WebServiceInput,                    out: Static and Dynamic object list  webservice */
        CCUList GetCCUListStatic();                        /* in: nothing,                            out: CCU lists    from group 0 not CCU alarm but CCU list */
        ServerInformation GetServerInformation();          /* in: nothing,                            out: Info about server like instalation, versions ,calendar year and such  webservice */
        PlantInformation GetPlantInformation();            /* in: nothing,                            out: Info about plant like longitud langitud and such */
        string GetProgramList(int ObjectType, int CCU);
        DynamicList GetDynamicInfo(string szWhere);        /* in: WebServiceInput Non deletable read. out: Dynamic object list. */
        List<Statistics> GetStatistics(string szWhere);
        BrataRex.Data.Object.Curve.Data GetCurve(string ObjectID);                     /* in: no user info,                       out: Curve data TC1. */
        BrataRex.Data.Object.TimeSchedule.Data GetTimeschedule(string ObjectID);           /* in: no user info,                       out: Time schedule data TT1 via ObjectID. */
        List<DateSchedule> GetDateSchedule(string ObjectID);    /* in: no user info,                       out: Date schedule data TG1 via ObjectID. */
        Parameters GetRegulatorParam(string ObjectID);     /* in: no user info,                       out: Regulator schedule data TR1 via ObjectID. */
        /// <summary>
        /// Year, From and MaxReturn are passed as strings, not numbers. The caller's
        /// UserInformation comes first.
        /// </summary>
        ObjectList GetEventList(UserInformation ui, String strWhereSQL, string Year, string From, string MaxReturn, bool Forward);
        bool SetCommand(String ObjectID, String strCommand);      // in: Object identity and command,   out: True or False if command send to other web service.
        bool UpdateUserGroup(UserList UI) ;                            // in: UserList to update.            out: True or False depending if update dos not fail.
        bool UpdatePictureTable();                                     // in and out: Nothing, update the linear search cache mapping for Pictures.
        bool UpdatePictureTable(string GroupID);                       // in: Group id and update the linear search cache mapping for Pictures, out: Nothing.
        List<CalendarDayData> GetCalendarYear(string Year);                   // in: year     out: out GetCalendarYear
    }
}

/*
 * Implements IDAL over MySQL for a web service. Reads build SQL text from templates and table
 * names loaded from a mapping file, borrow a connection from a pool, fill a DataSet through a
 * MySqlDataAdapter, return the connection, and convert rows into the project's list and structure
 * types. The constructor calls Open, which stores the database names, loads the table-name
 * mapping, initialises the pool and only then builds the SQL templates, so the templates depend on
 * that order. Object and dynamic-value queries can be served from buffers keyed by SQL text, while
 * area, group and server lists are cached for ten seconds under their own locks. Write methods
 * send INSERT, REPLACE or DDL through one helper, and most failures are recorded in a shared
 * ProgramLog and reported as null or false instead of being thrown.
 */
using System;
using System.Data;
using System.Collections.Generic;
using BrataRex.Common.Structures;
using MySql.Data.MySqlClient;
using BrataRex.Data.Object;
using System.Collections.Concurrent;
using BrataRex.Data.Calendar;
using System.Threading;
using BrataRex.Data.Group;

using BrataRex.Data.Object.Sort;
using BrataRex.Common.Functions;
using BrataRex.Communication.Server.WebService.FILE;
using BrataRex.Communication.Server.WebService.MySQL;

namespace BrataRex.Communication.Server.WebService.DAL
{
    /// <summary>
    /// Holds the database names, connection pool, SQL templates and cache fields that every method
    /// uses. The cached group, area and server lists are read and refreshed under their own lock
    /// objects, so a caller never sees a list without its matching timestamp.
    /// </summary>
    public class MySQL : IDAL
    {
        #region Variables
        //**************************************************+
        // DATA0 DATA
        //**************************************************+
        // Table/DB name
        string DBMAPPINGSFILE = "db_mappings.xml";

        /// <summary>
        /// SQL templates filled in by InitSQLStr. Brace tokens inside them, such as {where},
        /// {limit} or {dir}, are swapped out with String.Replace by the query methods.
        /// </summary>
        string psGetGroups;
        string psGetObjectsInGroup;
        string psSetObjectStatus;
        string psGetCurrentAlarms;
        string psGetStaticObjectData;
        string psGetDynamicObjectData;
        string psGetStaticGroupData;
        string psGetMergedObjectData;
        string psGetCurrentValue;
        string psStaticInformation;
        string psStaticInformationJoin;
        string psStaticInformationPictureJoin;
        string psDynamicInformation;
        string psDynamicInformationJoin;
        string psDynamicInformationPictureJoin;
        string psGetProgramlog;
        string psGetEventWhereID;
        string psGetEventWhereTIME;
        string psGetEventDataWhere;
        string psGetEventDataAll;
        string psGetEventStaticDataWhere;
        string psGetEventStaticDataAll;
        //**************************************************+
        string psGetEventData;
        string psGetTrendDataDiv;
        string psGetStaticGroupDataArea;
        string psGetFileListData;
        string psStaticTable;
        string psEventTable;
        string psAreaTable;
        string psJoinArea;
        string psGetTimeSchedule;
        string psGetSemiData;
        string psReplaceSemiData;

        /// <summary>
        /// Connection details kept from Open. DATA_DB_NAME and TREND_DB_NAME also qualify table
        /// names in the event templates, which join tables across the two databases.
        /// </summary>
        string DATA_DB_SERVER;
        string DATA_DB_NAME;
        int DATA_DB_PORT;
        string TREND_DB_NAME;

        /// <summary>
        /// Root folder handed to LCFile and BuildObjectList by UpdatePictureTable and prefixed to
        /// each listed file name.
        /// </summary>
        string MelneniaRoot;

        // Connectionpool
        MySQLConnectionPool connectionPool;
        /// <summary>
        /// Table names read from the mapping file. All templates and ad-hoc queries take their
        /// table names from here, so it must be loaded before InitSQLStr runs.
        /// </summary>
        SQLTableName tableName;

        // Buffer
        ObjectDynamicBuffer objectDynamicBuffer;
        /// <summary>
        /// Both buffers are created only when the constructor gets a positive ObjectBufferLength
        /// and stay null otherwise; every access to them is guarded by useBuffer.
        /// </summary>
        DynamicListBuffer dynamicListBuffer;
        /// <summary>
        /// Also gates the ten-second caches of areas, groups and server information. When false,
        /// those methods query the database on each call.
        /// </summary>
        bool useBuffer = false;

        // GroupListBuffer
        GroupList bufferGroupList = null;
        /// <summary>
        /// Time of the last group-list refresh; together with bufferGroupList it answers
        /// GetGroupList for ten seconds.
        /// </summary>
        DateTime lastbufferGroupListTime;
        /// <summary>
        /// Serialises GetGroupList, so only one caller refreshes the cached list at a time.
        /// </summary>
        object GroupListlock = new object();

        // Server Information Buffer
        ServerInformation bufferServerInformation = null;
        /// <summary>
        /// Time of the last server-information refresh, compared against tenSecTimeSpan in
        /// GetServerInformation.
        /// </summary>
        DateTime lastbufferServerInformationTime;
        /// <summary>
        /// Serialises GetServerInformation and its cache update.
        /// </summary>
        object ServerInformationlock = new object();

        // GroupListBuffer
        AreaList bufferAreaList = null;
        /// <summary>
        /// Time of the last area-list refresh, used by GetAreas the same way.
        /// </summary>
        DateTime lastbufferAreaListTime;
        /// <summary>
        /// Serialises GetAreas and its cache update.
        /// </summary>
        object AreaListlock = new object();

        // EventList
        // Fulhack start --------
        object EventListlock = new object();
        string EventArea = "";
        DateTime EventTime = DateTime.Now;
        // Fulhack slut --------
        #endregion
        #region Begin / End

        TimeSpan tenSecTimeSpan;
        /// <summary>
        /// Shared error record. Methods call SetErrorLog on it before returning null or false, and
        /// IDAL.LastError hands it out.
        /// </summary>
        ProgramLog lastError;

        /// <summary>
        /// Buffering and the ten-second cache window are set up only for a positive
        /// ObjectBufferLength, and Open is called after that. Open's bool result is not kept here,
        /// so a failed connection shows only through LastError.
        /// </summary>
        public MySQL(string MapPath, string dataDBName, string dataServerHost, int dataPort, string trendDBName, string melneniaRoot, int ObjectBufferLength)
        {
            lastError = new ProgramLog("Webservice DAL");
            connectionPool = new MySQLConnectionPool(20);
            // Set buffer
            if (ObjectBufferLength > 0)
            {
                useBuffer = true;
                objectDynamicBuffer = new ObjectDynamicBuffer(ObjectBufferLength);
                dynamicListBuffer = new DynamicListBuffer(ObjectBufferLength);
                // A start time in the distant past makes the first cached-list call of each kind
                // go to the database.
                lastbufferGroupListTime = new DateTime(1990, 1, 1, 1, 1, 1);
                lastbufferServerInformationTime = new DateTime(1990, 1, 1, 1, 1, 1);
                lastbufferAreaListTime = new DateTime(1990, 1, 1, 1, 1, 1);
                // Cache lifetime for the area, group and server-information lists. It stays zero
                // when buffering is off, but useBuffer is checked first in those conditions.
                tenSecTimeSpan = new TimeSpan(0, 0, 10);
            }
            Open(MapPath, dataDBName, dataServerHost, dataPort, trendDBName, melneniaRoot);
        }

        /// <summary>
        /// The names must be stored before InitSQLStr, because the templates concatenate
        /// DATA_DB_NAME, TREND_DB_NAME and mapped table names when they are built. Calling Open
        /// again rebuilds the templates for new values.
        /// </summary>
        public bool Open(string MapPath, string dataDBName, string dataServerHost, int dataPort, string trendDBName, string melneniaRoot)
        {
            DATA_DB_NAME = dataDBName;
            DATA_DB_SERVER = dataServerHost;
            DATA_DB_PORT = dataPort;
            TREND_DB_NAME = trendDBName;
            MelneniaRoot = melneniaRoot;

            // This step sits outside the try block; only pool initialisation and template building
            // are mapped to a false result.
            tableName = SQLTableName.Create(MapPath + "\\" + DBMAPPINGSFILE);

            try
            {
                // If Init throws, InitSQLStr is skipped and the templates keep their previous
                // values, which are null on the first call.
                connectionPool.Init(dataDBName, dataServerHost, dataPort);
                // Create SQL strings
                InitSQLStr();
                return true;
            }
            catch (Exception)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.CantConnectToTheDB, "MySQL DAL", DATA_DB_NAME + ", " + DATA_DB_SERVER + ", " + DATA_DB_PORT);
                return false;
            }
        }

        /// <summary>
        /// Reports only the pool's status text, prefixed with a label.
        /// </summary>
        public string CheckStatus()
        {
            return "Database connectionpool = " + connectionPool.Status();
        }
        #endregion
        /// <summary>
        /// Builds each query template once from the current table and database names. Tokens in
        /// braces are left for the query methods to replace. For example, {where} takes a caller's
        /// condition, and {dir} and {gele} take ASC and &gt;= or DESC and &lt;= in GetEventList.
        /// </summary>
        private void InitSQLStr()
        {
            psGetGroups = "";
            psGetObjectsInGroup = "";
            psSetObjectStatus = "";

            psGetCurrentAlarms = "SELECT * FROM " + tableName.DynamicTable + " WHERE Alarm = 1;";

            psGetCurrentValue = "SELECT * FROM " + tableName.DynamicTable + " WHERE ObjectID={0}";
            psGetStaticObjectData = "SELECT * FROM " + tableName.StaticTable + " WHERE ParentID = {0} ORDER BY SortNo;";
            // The dynamic and static templates each come in three forms: plain, joined with the
            // other table, and joined with the picture table. The join forms let a where text test
            // the other table's columns while still returning only one table's columns, ordered by
            // ObjectID.
            psDynamicInformation = "SELECT " + tableName.DynamicTable + ".* FROM " + tableName.DynamicTable + " WHERE {where} ORDER BY " + tableName.DynamicTable + ".ObjectID";
            psDynamicInformationJoin = "SELECT " + tableName.DynamicTable + ".* FROM " + tableName.DynamicTable + " INNER JOIN " + tableName.StaticTable + " ON " + tableName.DynamicTable + ".ObjectID = " + tableName.StaticTable + ".ObjectID WHERE {where} ORDER BY " + tableName.DynamicTable + ".ObjectID";
            psDynamicInformationPictureJoin = "SELECT " + tableName.DynamicTable + ".* FROM " + tableName.DynamicTable + " INNER JOIN " + tableName.PictureObject + " ON " + tableName.DynamicTable + ".ObjectID = " + tableName.PictureObject + ".ObjectID WHERE {where} ORDER BY " + tableName.DynamicTable + ".ObjectID";
            psStaticInformation = "SELECT * FROM " + tableName.StaticTable + " WHERE {where} ORDER BY " + tableName.StaticTable + ".ObjectID";
            psStaticInformationJoin = "SELECT " + tableName.StaticTable + ".* FROM " + tableName.StaticTable + " INNER JOIN " + tableName.DynamicTable + " ON " + tableName.StaticTable + ".ObjectID = " + tableName.DynamicTable + ".ObjectID WHERE {where} ORDER BY " + tableName.StaticTable + ".ObjectID";
            psStaticInformationPictureJoin = "SELECT " + tableName.StaticTable + ".* FROM " + tableName.StaticTable + " INNER JOIN " + tableName.PictureObject + " ON " + tableName.StaticTable + ".ObjectID = " + tableName.PictureObject + ".ObjectID WHERE {where} ORDER BY " + tableName.StaticTable + ".ObjectID";
            // Whole group table sorted by Name, used by GetGroupList.
            psGetStaticGroupData = "SELECT * FROM " + tableName.GroupTable + " ORDER BY Name";
            psGetStaticGroupDataArea = "SELECT " + tableName.GroupTable + ".* FROM " + tableName.GroupTable + " LEFT JOIN " + tableName.AreaTable + " ON " + tableName.GroupTable + ".GroupID =  " + tableName.AreaTable + ".GroupID WHERE {areawhere} ORDER BY " + tableName.GroupTable + ".Name";
            // Condition fragment for paging events by ID. {gele} becomes >= or <= and {id} the
            // escaped start value, giving for example <trend db>.<event table>.ID<='500' once the
            // names are in place.
            psGetEventWhereID = TREND_DB_NAME + "." + tableName.EventTable + ".ID{gele}'{id}'";
            // Time-based variant, chosen by GetEventList when the start value contains a '-'.
            psGetEventWhereTIME = TREND_DB_NAME + "." + tableName.EventTable + ".EventTime{gele}'{id}'";

            // Event templates select from {staticTableORArea}, which becomes either the plain
            // static table or the area join. The ID or time condition and the optional user-area
            // filter follow WHERE directly; the Where variants add the caller's condition in
            // parentheses after AND.
            psGetEventDataAll = "SELECT " + TREND_DB_NAME + "." + tableName.EventTable + ".* FROM {staticTableORArea} INNER JOIN " + TREND_DB_NAME + "." + tableName.EventTable + " ON " + tableName.StaticTable + ".ObjectID=" + TREND_DB_NAME + "." + tableName.EventTable + ".ObjectID WHERE {whereid}{wherearea} ORDER BY " + TREND_DB_NAME + "." + tableName.EventTable + ".ID {dir} LIMIT {limit};";
            // The static variants use the same condition, order and limit as the event variants,
            // so both result sets in GetEventList cover the same events.
            psGetEventStaticDataAll = "SELECT " + DATA_DB_NAME + "." + tableName.StaticTable + ".* FROM {staticTableORArea} INNER JOIN " + TREND_DB_NAME + "." + tableName.EventTable + " ON " + DATA_DB_NAME + "." + tableName.StaticTable + ".ObjectID=" + TREND_DB_NAME + "." + tableName.EventTable + ".ObjectID WHERE {whereid}{wherearea} ORDER BY " + TREND_DB_NAME + "." + tableName.EventTable + ".ID {dir} LIMIT {limit};";
            // Database-qualified names, needed because event queries span the data and trend
            // databases.
            psStaticTable = DATA_DB_NAME + "." + tableName.StaticTable;
            psAreaTable = DATA_DB_NAME + ".area";
            psEventTable = TREND_DB_NAME + "." + tableName.EventTable;
            // Joins the area table to the static table on area GroupID = object ParentID, so only
            // objects whose parent group has an area row match. Used when the user has areas.
            psJoinArea = "(" + psAreaTable + " INNER JOIN " + psStaticTable + " ON " + psAreaTable + ".GroupID=" + psStaticTable + ".ParentID)";

            psGetEventDataWhere = "SELECT " + TREND_DB_NAME + "." + tableName.EventTable + ".* FROM {staticTableORArea} INNER JOIN " + TREND_DB_NAME + "." + tableName.EventTable + " ON " + tableName.StaticTable + ".ObjectID=" + TREND_DB_NAME + "." + tableName.EventTable + ".ObjectID WHERE {whereid}{wherearea} AND ({where}) ORDER BY " + TREND_DB_NAME + "." + tableName.EventTable + ".ID {dir} LIMIT {limit};";
            psGetEventStaticDataWhere = "SELECT " + DATA_DB_NAME + "." + tableName.StaticTable + ".* FROM {staticTableORArea} INNER JOIN " + TREND_DB_NAME + "." + tableName.EventTable + " ON " + DATA_DB_NAME + "." + tableName.StaticTable + ".ObjectID=" + TREND_DB_NAME + "." + tableName.EventTable + ".ObjectID WHERE {whereid}{wherearea} AND ({where}) ORDER BY " + TREND_DB_NAME + "." + tableName.EventTable + ".ID {dir} LIMIT {limit};";
            psGetMergedObjectData = "SELECT * FROM " + tableName.StaticTable + " s, " + tableName.DynamicTable + " d where s.ObjectID = d.ObjectID AND s.ParentID = {0};";

            psGetTimeSchedule = "SELECT " + tableName.EventTable + ".* FROM " + tableName.StaticTable + " INNER JOIN " + tableName.EventTable + " ON " + tableName.StaticTable + ".ObjectID=" + tableName.EventTable + ".ObjectID WHERE " + tableName.EventTable + ".ID>={id} AND {where} ORDER BY " + tableName.EventTable + ".ID LIMIT {limit};";

            // Reads one object's row from the semi-dynamic table; GetSemiDataSet replaces
            // {objectid} with an escaped ID.
            psGetSemiData = "SELECT * FROM " + tableName.SemiDynTabe + " WHERE ObjectID='{objectid}'";
            psReplaceSemiData = "REPLACE INTO " + tableName.SemiDynTabe + "(ObjectID,PlantID,Data1,Data2) VALUES ('{objectid}','{plantID}','{data1}','{data2}')";
        }
        private bool IsDynamicInWhere(string szWhere)
        {
            if (szWhere.Contains("{dyntable}")) return true;
            return false;
        }
        #region Objects and Object Informations
        /// <summary>
        /// Returns the shared ProgramLog that the methods here write their failures into.
        /// </summary>
        ProgramLog IDAL.LastError()
        {
            return lastError;
        }

        /// <summary>
        /// Runs the static-table query built by GetSQLStatic and loads the first result table into
        /// an ObjectList. Returns null after logging when the query fails. Unlike GetObjectList, no
        /// buffer is used.
        /// </summary>
        public ObjectList GetStaticInfo(string szWhere)
        {
            string strSQL;
            ObjectList objList = new ObjectList();

            strSQL = GetSQLStatic(szWhere);
            DataSet objDataSet = new DataSet("SQLStaticData");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(objDataSet);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetStaticInfo", strSQL);
                return null;
            }
            objList.Init(objDataSet.Tables[0]);
            return objList;
        }

        /// <summary>
        /// Returns static and dynamic data for the same condition in one list. With buffering on,
        /// the pair of SQL texts is the cache key, so a repeated where text hits the buffer. Both
        /// queries run on one pooled connection, which is released only after the second query or
        /// on a failure.
        /// </summary>
        ObjectDynamicList IDAL.GetObjectList(string szWhere)
        {
            string strStaticSQL = GetSQLStatic(szWhere);
            string strDynamicSQL = GetSQLDynamic(szWhere);

            ObjectDynamicList objList = null;

            // Use the buffer
            if (useBuffer)
            {
                // A null result means a cache miss and falls through to the database.
                objList = objectDynamicBuffer.GetObjects(strStaticSQL, strDynamicSQL);
                if (objList != null) return objList;
            }

            DataSet staticDataSet = new DataSet("SQLStaticData");
            MySqlConnection connection = null;
            MySqlCommand staticCommand;
            MySqlDataAdapter staticDataAdapter;
            try
            {
                connection = connectionPool.GetConnection();
                staticCommand = new MySqlCommand(strStaticSQL, connection);
                staticDataAdapter = new MySqlDataAdapter(staticCommand);
                // On success the connection is kept past this block for the dynamic query below.
                staticDataAdapter.Fill(staticDataSet);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetStaticInfo", strStaticSQL);
                return null;
            }

            objList = new ObjectDynamicList();
            // Static rows are loaded first and the dynamic rows are then added. A false result
            // from InitDynamic is logged as DynamicObjectInit and yields null.
            objList.InitObject(staticDataSet.Tables[0]);

            // Dynamic
            DataSet objDataSetDynamic = new DataSet("SQLDynamicData");
            MySqlCommand objCommandDynamic;
            MySqlDataAdapter objDataAdapterDynamic;
            try
            {
                objCommandDynamic = new MySqlCommand(strDynamicSQL, connection);
                objDataAdapterDynamic = new MySqlDataAdapter(objCommandDynamic);
                objDataAdapterDynamic.Fill(objDataSetDynamic);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetDynamicInfo", strDynamicSQL);
                return null;
            }
            if (objList.InitDynamic(objDataSetDynamic.Tables[0]) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.DynamicObjectInit, "GetDynamicInfo", strDynamicSQL);
                return null;
            }

            // Add to buffer
            if (useBuffer)
            {
                // Only complete lists are stored; every failure above returns before reaching the
                // buffer.
                objectDynamicBuffer.SetObjects(strStaticSQL, strDynamicSQL, objList);
            }


            return objList;
        }

        /// <summary>
        /// Picks a template by the placeholder found in the where text, checking {picturetable}
        /// before {dyntable}, then replaces all three placeholders with mapped names. Example:
        /// "{dyntable}.Alarm=1" chooses the static-to-dynamic join and becomes "&lt;dynamic
        /// table&gt;.Alarm=1". An empty where text selects the whole table.
        /// </summary>
        private String GetSQLStatic(string szWhere)
        {
            string strSQL;
            if (szWhere == "")
            {
                strSQL = "SELECT * FROM " + tableName.StaticTable;
            }
            else if (szWhere.Contains("{picturetable}"))
            {
                strSQL = psStaticInformationPictureJoin.Replace("{where}", szWhere);
            }
            else if (szWhere.Contains("{dyntable}"))
            {
                strSQL = psStaticInformationJoin.Replace("{where}", szWhere);
            }
            else
            {
                strSQL = psStaticInformation.Replace("{where}", szWhere);
            } // placeholders
            strSQL = strSQL.Replace("{picturetable}", tableName.PictureObject);
            strSQL = strSQL.Replace("{statdata}", tableName.StaticTable);
            strSQL = strSQL.Replace("{dyntable}", tableName.DynamicTable);
            return strSQL;
        }
        /// <summary>
        /// Mirror of GetSQLStatic for the dynamic table. Here {statdata} selects the join with the
        /// static table, and {picturetable} still takes precedence.
        /// </summary>
        private String GetSQLDynamic(string szWhere)
        {
            string strSQL;
            if (szWhere == "")
            {
                strSQL = "SELECT * FROM " + tableName.DynamicTable;
            }
            else if (szWhere.Contains("{picturetable}"))
            { strSQL = psDynamicInformationPictureJoin.Replace("{where}", szWhere); }
            else if (szWhere.Contains("{statdata}"))
            { strSQL = psDynamicInformationJoin.Replace("{where}", szWhere); }
            else
            {
                strSQL = psDynamicInformation.Replace("{where}", szWhere);
            } // placeholders
            strSQL = strSQL.Replace("{picturetable}", tableName.PictureObject);
            strSQL = strSQL.Replace("{statdata}", tableName.StaticTable);
            strSQL = strSQL.Replace("{dyntable}", tableName.DynamicTable);
            return strSQL;
        }

        /// <summary>
        /// With buffering on, results are cached by the final SQL text. A miss queries the
        /// database, loads a DynamicList and stores it in the buffer before returning it.
        /// </summary>
        DynamicList IDAL.GetDynamicInfo(string szWhere)
        {
            string strSQL;
            strSQL = GetSQLDynamic(szWhere);

            // Use the buffer
            DynamicList objList;
            if (useBuffer)
            {
                objList = dynamicListBuffer.GetObjects(strSQL);
                if (objList != null) return objList;
            }
            
            objList = new DynamicList();
            
            DataSet objDataSet = new DataSet("SQLDynamicData");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(objDataSet);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetDynamicInfo", strSQL);
                return null;
            }

            objList.Init(objDataSet.Tables[0]);

            // Add to buffer
            if (useBuffer)
            {
                dynamicListBuffer.SetObjects(strSQL, objList);
            }
            return objList;
        }
        /// <summary>
        /// The where text is used as given unless it names {statdata} or {dyntable}; in that case
        /// the query becomes a join of statistics with that table. When both placeholders appear,
        /// the {dyntable} join replaces the first one, while the where text has both names
        /// substituted. Rows are mapped by column position 0 to 10, so the statistics table's
        /// column order must match.
        /// </summary>
        public List<BrataRex.Common.Structures.Statistics> GetStatistics(string szWhere)
        {
            string strSQL = "SELECT * FROM statistics";
            if (szWhere.Length > 0)
                strSQL += " WHERE " + szWhere;
            if (szWhere.Contains("{statdata}"))
            {
                szWhere = szWhere.Replace("{statdata}", tableName.StaticTable);
                strSQL = psGetMergedObjectData = "SELECT * FROM statistics INNER JOIN " + tableName.StaticTable +
                " ON statistics.ObjectID = " + tableName.StaticTable + ".ObjectID WHERE " + szWhere;
            }
            if (szWhere.Contains("{dyntable}"))
            {
                szWhere = szWhere.Replace("{dyntable}", tableName.DynamicTable);
                strSQL = psGetMergedObjectData = "SELECT * FROM statistics INNER JOIN " + tableName.DynamicTable +
                " ON statistics.ObjectID = " + tableName.DynamicTable + ".ObjectID WHERE " + szWhere;
            }

            DataSet DS = new DataSet("Statistics");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(DS);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                return null;
            }

            try
            {
                List<BrataRex.Common.Structures.Statistics> statList = new List<BrataRex.Common.Structures.Statistics>();
                for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                {
                    BrataRex.Common.Structures.Statistics stat = new BrataRex.Common.Structures.Statistics();

                    object[] objarray = DS.Tables[0].Rows[i].ItemArray;
                    stat.ObjectID = Convert.ToInt32(objarray[0]);

                    // Only a 19-character text, the length of a yyyy-MM-dd HH:mm:ss style value,
                    // is parsed with the Swedish culture. A NULL column gives an empty string and,
                    // like any other length, leaves the field at its default.
                    string timeCheck = objarray[1].ToString();
                    if (timeCheck.Length == 19) stat.TimeAlarm = Convert.ToDateTime(timeCheck, BrataRex.Common.Language.SwedishCulture);

                    timeCheck = objarray[2].ToString();
                    if (timeCheck.Length == 19) stat.TimeNormal = Convert.ToDateTime(timeCheck, BrataRex.Common.Language.SwedishCulture);

                    timeCheck = objarray[3].ToString();
                    if (timeCheck.Length == 19) stat.TimeOn = Convert.ToDateTime(timeCheck, BrataRex.Common.Language.SwedishCulture);
                    
                    timeCheck = objarray[4].ToString();
                    if (timeCheck.Length == 19) stat.TimeOff = Convert.ToDateTime(timeCheck, BrataRex.Common.Language.SwedishCulture);

                    timeCheck = objarray[5].ToString();
                    if (timeCheck.Length == 19) stat.TimeReset = Convert.ToDateTime(timeCheck, BrataRex.Common.Language.SwedishCulture);
                    
                    stat.AlarmRunTime = Convert.ToInt32(objarray[6]);
                    stat.AlarmCounter = Convert.ToInt32(objarray[7]);
                    stat.RunTime = Convert.ToInt32(objarray[8]);
                    stat.Counter = Convert.ToInt32(objarray[9]);
                    
                    // StatValue is taken from the column's text form through
                    // Functions.StringToDouble rather than Convert.
                    stat.StatValue = Functions.StringToDouble(objarray[10].ToString());
                    statList.Add(stat);
                }
                return statList;
            }
            catch (Exception)
            {
                // A conversion failure in any row discards the whole list, and the error is logged
                // under TimeScheduleNoData's neighbour code TimeScheduleSQL.
                this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleSQL, "Statistics");
                return null;
            }
        }
        #endregion
        #region Trend and Event
        /// <summary>
        /// Serves the cached list for ten seconds when buffering is on. The lock keeps callers from
        /// refreshing together and publishes the list and its timestamp as a pair. Rows are read by
        /// column position as ID, GroupID and Area text.
        /// </summary>
        public AreaList GetAreas()
        {
            lock (AreaListlock)
            {
                if (useBuffer && (DateTime.Now - lastbufferAreaListTime < tenSecTimeSpan) && bufferAreaList != null) return bufferAreaList;
                string strSQL = "SELECT * FROM " + psAreaTable + " ORDER BY GroupID";
                DataSet objDataSet = new DataSet("Area");
                MySqlConnection connection = null;

                try
                {
                    connection = connectionPool.GetConnection();
                    MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                    MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                    objDataAdapter.Fill(objDataSet);
                    connectionPool.Release(connection);
                }
                catch (Exception)
                {
                    connectionPool.Release(connection);
                    this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetAreas", strSQL);
                    return null;
                }

                AreaList areaList = new AreaList();
                try
                {
                    for (int i = 0; i < objDataSet.Tables[0].Rows.Count; i++)
                    {
                        object[] objarray = objDataSet.Tables[0].Rows[i].ItemArray;
                        string szID = objarray[0].ToString();
                        string szGroupID = objarray[1].ToString();
                        string szArea = objarray[2].ToString();
                        areaList.Add(szID, szGroupID, szArea);
                    }
                }
                catch (Exception)
                {
                    this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleSQL, "AREA");
                    return null;
                }
                if (useBuffer)
                {
                    // The timestamp is set only after a complete list is built. A failed query
                    // leaves the old cache and time in place, so the next call after expiry tries
                    // again.
                    lastbufferAreaListTime = DateTime.Now;
                    bufferAreaList = areaList;
                }
                return areaList;
            }
        }

        /// <summary>
        /// Same ten-second cached pattern as GetAreas, for the group table sorted by Name;
        /// GroupList.Init converts the rows.
        /// </summary>
        public GroupList GetGroupList()
        {
            string strSQL = "";
            lock (GroupListlock)
            {
                if (useBuffer && (DateTime.Now - lastbufferGroupListTime < tenSecTimeSpan) && bufferGroupList != null) return bufferGroupList;
                strSQL = psGetStaticGroupData;
                DataSet objDataSet = new DataSet("StaticGroupData");
                MySqlConnection connection = null;

                try
                {
                    connection = connectionPool.GetConnection();
                    MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                    MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                    objDataAdapter.Fill(objDataSet);
                    connectionPool.Release(connection);
                }
                catch (Exception)
                {
                    connectionPool.Release(connection);
                    this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetGroupList", strSQL);
                    return null;
                }

                GroupList gList = new GroupList();
                gList.Init(objDataSet.Tables[0]);
                if (useBuffer)
                {
                    bufferGroupList = gList;
                    lastbufferGroupListTime = DateTime.Now;
                }
                return gList;
            }
        }

        /// <summary>
        /// Only the first row of the plant table is used. An empty table gives a PlantInformation
        /// with unset fields, not null.
        /// </summary>
        public PlantInformation GetPlantInformation()
        {
            string strSQL = "";
            strSQL = "SELECT * FROM " + tableName.PlantTable;
            DataSet objDataSet = new DataSet("PlantInfo");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(objDataSet);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetPlantInformation", strSQL);
                return null;
            }

            PlantInformation pInfo = new PlantInformation();
            if (objDataSet.Tables[0].Rows.Count > 0)
            {
                object[] objarray = objDataSet.Tables[0].Rows[0].ItemArray;
                pInfo.ID = objarray[0].ToString();
                pInfo.Name = objarray[1].ToString();
                pInfo.Description = objarray[2].ToString();
                pInfo.MasterPwd = objarray[3].ToString();
                // The fifth column is read only when present, so a table with four columns still
                // works.
                if (objarray.Length > 4)
                {
                    pInfo.CCUNumber = objarray[4].ToString();
                }
            }
            return pInfo;
        }

        /// <summary>
        /// Cached for ten seconds like GetAreas. Column 0 is skipped; the counter and message come
        /// from columns 1 and 2.
        /// </summary>
        public ServerInformation GetServerInformation() // bufffer this method for faster execution. Not need to get the same all the time
        {
            string strSQL;
            lock (ServerInformationlock)
            {
                if (useBuffer && (DateTime.Now - lastbufferServerInformationTime < tenSecTimeSpan) && bufferServerInformation != null) return bufferServerInformation;
                strSQL = "";
                strSQL = "SELECT * FROM " + tableName.ServerInformationTable;
                DataSet objDataSet = new DataSet("ServerInformation");
                MySqlConnection connection = null;

                try
                {
                    connection = connectionPool.GetConnection();
                    MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                    MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                    objDataAdapter.Fill(objDataSet);
                    connectionPool.Release(connection);
                }
                catch (Exception)
                {
                    connectionPool.Release(connection);
                    this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetServerInformation", strSQL);
                    return null;
                }

                ServerInformation serverInfo = new ServerInformation();
                if (objDataSet.Tables[0].Rows.Count > 0)
                {
                    object[] objarray = objDataSet.Tables[0].Rows[0].ItemArray;
                    serverInfo.ServerCounter = objarray[1].ToString();
                    serverInfo.ServerMessage = objarray[2].ToString();
                    // FileChanged is true only when column 3's text is exactly "1"; any other
                    // value, including NULL, gives false.
                    serverInfo.FileChanged = objarray[3].ToString() == (1).ToString();
                }
                else
                {
                    // An empty table is reported as a server that has not started, not as an
                    // error.
                    serverInfo.ServerCounter = "0";
                    serverInfo.ServerMessage = "Server not started";
                    serverInfo.FileChanged = false;
                }
                if (useBuffer)
                {
                    bufferServerInformation = serverInfo;
                    lastbufferServerInformationTime = DateTime.Now;
                }
                return serverInfo;
            }

        }

        /// <summary>
        /// Each row becomes one ccuList entry with number, description and address.
        /// </summary>
        public CCUList GetCCUListStatic()
        {
            string strSQL = "SELECT CCU, Description, IPAdress FROM CCUStatic ORDER BY CCU";
            DataSet objDataSet = new DataSet("CCUStatic");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(objDataSet);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "CCUStatic", strSQL);
                return null;
            }

            CCUList ccuList = new CCUList();
            for (int i = 0; i < objDataSet.Tables[0].Rows.Count; i++)
            {
                object[] objarray = objDataSet.Tables[0].Rows[i].ItemArray;
                // Convert.ToInt32 limits the CCU number to the int range, although it is stored as
                // long.
                long CCU = Convert.ToInt32(objarray[0]);
                string description = objarray[1].ToString();
                string IPAdress = objarray[2].ToString();
                ccuList.Add(CCU, description, IPAdress);
            }
            return ccuList;
        }

        /// <summary>
        /// Returns XML text in one of three forms: an empty string for object types other than
        /// regulator, time schedule or user; the error log's XML when the query fails; or an OList
        /// of ObjectID and Text2 pairs. Static objects are matched on ObjecttypeID and Text1 = CCU,
        /// and both numbers are written into the SQL directly.
        /// </summary>
        public string GetProgramList(int ObjectType, int CCU)
        {
            if (ObjectType != (int)BrataRex.Data.Enumerators.ObjectType.Regulator && ObjectType !=(int)BrataRex.Data.Enumerators.ObjectType.TimeSchedule && ObjectType != (int)BrataRex.Data.Enumerators.ObjectType.User) return "";

            string strSQL = "SELECT ObjectID, Text2 FROM " + tableName.StaticTable + " WHERE (ObjecttypeID = " + ObjectType + " AND Text1 = " + CCU + ") ORDER BY Text2";
            DataSet objDataSet = new DataSet("ListData");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(objDataSet);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetProgramList", strSQL);
                return this.lastError.GetXMLString();
            }

            BrataRex.Common.TimeSchedule.OList list = new BrataRex.Common.TimeSchedule.OList();
            for (int i = 0; i < objDataSet.Tables[0].Rows.Count; i++)
            {
                BrataRex.Common.TimeSchedule.Listitem item = new BrataRex.Common.TimeSchedule.Listitem();
                object[] objarray = objDataSet.Tables[0].Rows[i].ItemArray;
                // Nr takes the Text2 column and ObjectID the first column, the reverse of the
                // SELECT order.
                item.Nr = objarray[1].ToString();
                item.ObjectID = objarray[0].ToString();
                list.AddItem(item);
            }
            return list.GetXMLString();
        }

        /// <summary>
        /// Replaces the four placeholders a caller may use in an event condition with the mapped
        /// static and event table names and the two database names.
        /// </summary>
        private string GetEventWhere(string szWhere)
        {
            string local = szWhere;
            local = local.Replace("{statdata}", tableName.StaticTable);
            local = local.Replace("{eventdata}", tableName.EventTable);
            local = local.Replace("{dbtrend}", TREND_DB_NAME);
            local = local.Replace("{dbdata}", DATA_DB_NAME);
            return local;
        }


        /// <summary>
        /// Builds the area filter that is appended after the ID condition. GetAllAreas returns a
        /// string and the loop takes it one character at a time, so each character is one area
        /// value: "AB" gives " AND (&lt;data db&gt;.area.Area='A' OR &lt;data
        /// db&gt;.area.Area='B')". No areas or a null user give an empty string, which also keeps
        /// the plain static table in GetEventList.
        /// </summary>
        private string GetUserAreas(UserInformation ui)
        {
            if (ui == null) return "";
            if (ui.HasAreas())
            {
                string retVal = " AND (";
                string areas = ui.GetAllAreas();
                for (int i = 0; i < areas.Length; i++)
                {
                    string s = psAreaTable + ".Area='" + Escape(areas[i].ToString()) + "'";
                    retVal += s;
                    if (i < areas.Length - 1) retVal += " OR ";
                }
                retVal += ")";
                return retVal;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Pages through events from a start ID or time in either direction. It returns an
        /// ObjectList holding their static rows plus the event rows, sorted by event ID. Two
        /// queries run on one pooled connection: first the static rows of the matching events, then
        /// the event rows with the same condition, order and limit.
        /// </summary>
        public ObjectList GetEventList(UserInformation ui, string strWhereSQL, string Year, string From, string MaxReturn, bool Forward)
        {
            string userAreas = GetUserAreas(ui);
            string strSQL;
            ObjectList objList = new ObjectList();
            string wSQL;
            // A missing start or "Last" becomes a large ID, so a backward query (<=) starts from
            // the highest IDs up to that value.
            if (From == "Last" || From.Length == 0) From = "3000000";
            string strWhereID = "";
            string strWhereArea = "";
            // A '-' marks the value as a time, compared against EventTime; otherwise it is
            // compared against the event ID. Both are quoted as strings in the SQL.
            if (From.Contains("-"))
            {
                wSQL = psGetEventWhereTIME;
            }
            else{
                wSQL = psGetEventWhereID;
            }
            string fromValue = Escape(From);
            string yearValue = Escape(Year);
            int limitValue;
            // MaxReturn must parse as a non-negative int. It is written back from the parsed
            // number, so only digits reach LIMIT, and a value of 0 gives an empty result.
            if (!int.TryParse(MaxReturn, out limitValue) || limitValue < 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetEventList", MaxReturn);
                return null;
            }
            string limitText = limitValue.ToString();
            // {gele} is left in wSQL and resolved by the direction replacements below, after wSQL
            // has been inserted into the statement.
            wSQL = wSQL.Replace("{id}", fromValue);

            if (strWhereSQL.Length == 0)
                strSQL = psGetEventStaticDataAll;
            else
                strSQL = psGetEventStaticDataWhere.Replace("{where}", GetEventWhere(strWhereSQL));

            strSQL = strSQL.Replace("{whereid}", wSQL);
            // With user areas, the FROM part becomes the area join and the area OR-list follows
            // the ID condition. Without them, the plain static table is used.
            if (userAreas.Length == 0)
            {
                strWhereArea = "";
                strSQL = strSQL.Replace("{staticTableORArea}", psStaticTable);
            }
            else
            {
                strWhereArea = userAreas;
                strSQL = strSQL.Replace("{staticTableORArea}", psJoinArea);
            }
            strSQL = strSQL.Replace("{wherearea}", strWhereArea);
            strSQL = strSQL.Replace("{limit}", limitText);
            // {year} is present only if the caller's where text carries it after GetEventWhere's
            // replacements.
            strSQL = strSQL.Replace("{year}", yearValue);
            if (Forward)
            {
                // Forward pages upward, with ascending order and ID or time >= start. Backward
                // uses descending order with <=. For example, From "500" with limit 20 returns up
                // to 20 events with ID at most 500, highest first.
                strSQL = strSQL.Replace("{dir}", "ASC");
                strSQL = strSQL.Replace("{gele}", ">=");
            }
            else
            {
                strSQL = strSQL.Replace("{dir}", "DESC");
                strSQL = strSQL.Replace("{gele}", "<=");
            }

            DataSet staticDataSet = new DataSet("EventStatic");
            MySqlConnection connection = null;
            MySqlCommand staticCommand;
            MySqlDataAdapter staticDataAdapter;
            try
            {
                connection = connectionPool.GetConnection();
                staticCommand = new MySqlCommand(strSQL, connection);
                staticDataAdapter = new MySqlDataAdapter(staticCommand);
                staticDataAdapter.Fill(staticDataSet);

                // On success the connection stays out of the pool for the event query below.
                staticCommand.Dispose();
                staticDataAdapter.Dispose();
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetEventListStatic", strSQL);
                return null;
            }

            objList.Init(staticDataSet.Tables[0]);

            if (strWhereSQL.Length == 0)
                strSQL = psGetEventDataAll;
            else strSQL = psGetEventDataWhere.Replace("{where}", GetEventWhere(strWhereSQL));

            strSQL = strSQL.Replace("{whereid}", wSQL);
            strSQL = strSQL.Replace("{id}", fromValue);
            strSQL = strSQL.Replace("{limit}", limitText);
            strSQL = strSQL.Replace("{year}", yearValue);

            if (userAreas.Length == 0)
            {
                strWhereArea = "";
                strSQL = strSQL.Replace("{staticTableORArea}", psStaticTable);
            }
            else
            {
                strWhereArea = userAreas;
                strSQL = strSQL.Replace("{staticTableORArea}", psJoinArea);
            }
            strSQL = strSQL.Replace("{wherearea}", strWhereArea);
            if (Forward)
            {
                strSQL = strSQL.Replace("{dir}", "ASC");
                strSQL = strSQL.Replace("{gele}", ">=");
            }
            else
            {
                strSQL = strSQL.Replace("{dir}", "DESC");
                strSQL = strSQL.Replace("{gele}", "<=");
            }

            DataSet eventDataSet = new DataSet("Event");
            MySqlCommand eventCommand;
            MySqlDataAdapter eventDataAdapter;
            try
            {
                eventCommand = new MySqlCommand(strSQL, connection);
                eventDataAdapter = new MySqlDataAdapter(eventCommand);
                eventDataAdapter.Fill(eventDataSet);

                eventCommand.Dispose();
                eventDataAdapter.Dispose();
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetEventList", strSQL);
                return null;
            }
            // The event rows are passed to the same list that already holds the static rows from
            // the first query.
            objList.InitEvent(eventDataSet.Tables[0]);

            // The final sort by event ID follows the query direction.
            if (Forward)
                objList.Sort(new SortObjectList(SortObjectListType.EventIDAscending));
            else
                objList.Sort(new SortObjectList(SortObjectListType.EventIDDescending));

            return objList;
        }
        #endregion

        #region Write to database
        /// <summary>
        /// Inserts an (ObjectID, szCommand) row into the mapped command table, with both values
        /// escaped and quoted. On failure, InsertCommand logs the SQL and this method then logs a
        /// second entry with the ID and command.
        /// </summary>
        public bool SetCommand(string ObjectID, string strCommand)
        {
            string strSQL;

            strSQL = "INSERT INTO " + tableName.CommandTable + " (ObjectID,szCommand) VALUES ('" + Escape(ObjectID) + "','" + Escape(strCommand) + "')";
            if (InsertCommand(strSQL) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.InsertCommand, "SetCommand", ObjectID + " " + strCommand);
                return false;
            }
            return true;
        }        

        /// <summary>
        /// Shared reader for GetTimeschedule, GetCurve, GetDateSchedule and GetRegulatorParam. It
        /// fetches the semi-dynamic rows of one escaped ObjectID and returns the DataSet, or null
        /// after logging on failure; the callers use only the first row.
        /// </summary>
        private DataSet GetSemiDataSet(string ObjectID)
        {
            string strSQL = psGetSemiData.Replace("{objectid}", Escape(ObjectID));
            DataSet ds = new DataSet("TimescheduleDates");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(ds);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "GetSemiDataSet", strSQL);
                return null;
            }
            return ds;
        }

        private DataSet GetCalendarDataSet(string Year)
        {
            // A year value Y selects dates from Y-01-01 through Y-12-31 23:59:59. An empty Year
            // drops the condition and returns the whole calendar table. Year is escaped before
            // substitution.
            string calendarSelectSQLTemplate = "SELECT * FROM " + tableName.CalendarTable + " WHERE Date>='{year}-01-01' AND Date <='{year}-12-31 23:59:59'";
            if(Year == "")
                calendarSelectSQLTemplate = "SELECT * FROM " + tableName.CalendarTable;
            string strSQL = calendarSelectSQLTemplate.Replace("{year}", Escape(Year));

            DataSet objDataSet = new DataSet("CalendarInfo");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(objDataSet);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.ObjectQuery, "CalendarInfo", strSQL);
                return null;
            }
            return objDataSet;
        }

        /// <summary>
        /// A failed query and an empty result both yield null with a TimeScheduleNoData log entry.
        /// Each row maps column 1 to the day type, column 0 to the date and column 2 to the text.
        /// </summary>
        public List<CalendarDayData> GetCalendarYear(string Year)
        {
            DataSet objDataSet = GetCalendarDataSet(Year);
            if (objDataSet == null)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleNoData, "GetCalendarYear", Year.ToString());
                return null;
            }
            int numRows = objDataSet.Tables[0].Rows.Count;
            if (numRows == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleNoData, "GetCalendarYear", Year.ToString());
                return null;
            }

            List<CalendarDayData> data = new List<CalendarDayData>();
            for (int i = 0; i < numRows; i++)
            {
                object[] objarray = objDataSet.Tables[0].Rows[i].ItemArray;
                // Column 1 is unboxed straight to EnumDayType, so the boxed value must be that
                // enum or its underlying integral type.
                BrataRex.Enumerators.EnumDayType type = (BrataRex.Enumerators.EnumDayType)objarray[1];
                data.Add(new CalendarDayData(type, Convert.ToDateTime(objarray[0]), objarray[2].ToString()));
            }
            return data;
        }

        /// <summary>
        /// Parses the XML held in column 2 of the object's first semi-dynamic row into
        /// time-schedule data. No row gives null with a TimeScheduleNoData entry.
        /// </summary>
        public BrataRex.Data.Object.TimeSchedule.Data GetTimeschedule(string ObjectID)
        {
            DataSet objDataSet = GetSemiDataSet(ObjectID);
            if (objDataSet == null)
                return null;
            if (objDataSet.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleNoData, "GetTimeschedule", ObjectID );
                return null;
            }
            object[] objarray = objDataSet.Tables[0].Rows[0].ItemArray;
            return BrataRex.Data.Object.TimeSchedule.Data.CreateFromXMLString(objarray[2].ToString());
        }

        /// <summary>
        /// Same lookup as GetTimeschedule, parsing column 2 as curve data.
        /// </summary>
        public BrataRex.Data.Object.Curve.Data GetCurve(string ObjectID)
        {
            DataSet objDataSet = GetSemiDataSet(ObjectID);
            if (objDataSet == null)
                return null;
            if (objDataSet.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleNoData, "GetCurve", ObjectID);
                return null;
            }
            object[] objarray = objDataSet.Tables[0].Rows[0].ItemArray;
            return BrataRex.Data.Object.Curve.Data.CreateFromXMLString(objarray[2].ToString());
        }

        /// <summary>
        /// Unlike the other semi-data readers, date schedules are read from column 3.
        /// </summary>
        public List<DateSchedule> GetDateSchedule(string ObjectID)
        {
            DataSet objDataSet = GetSemiDataSet(ObjectID);
            if (objDataSet == null)
                return null;
            if (objDataSet.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleNoData, "GetDateSchedule", ObjectID);
                return null;
            }
            object[] objarray = objDataSet.Tables[0].Rows[0].ItemArray;
            return DateSchedule.CreateFromXMLString(objarray[3].ToString());
        }

        /// <summary>
        /// Same lookup again, parsing column 2 as regulator parameters.
        /// </summary>
        public BrataRex.Data.Object.RegulatorData.Parameters GetRegulatorParam(string ObjectID)
        {
            DataSet objDataSet = GetSemiDataSet(ObjectID);
            if (objDataSet == null)
                return null;
            if (objDataSet.Tables[0].Rows.Count == 0)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.TimeScheduleNoData, "GetTimeschedule", ObjectID);
                return null;
            }
            object[] objarray = objDataSet.Tables[0].Rows[0].ItemArray;
            return BrataRex.Data.Object.RegulatorData.Parameters.CreateFromXMLString(objarray[2].ToString());
        }

        /// <summary>
        /// Null becomes an empty string. Other values go through MySqlHelper.EscapeString, which
        /// backslash-escapes quote and backslash characters so the result can sit between single
        /// quotes in SQL. It does not add the quotes itself.
        /// </summary>
        private static string Escape(string value)
        {
            if (value == null) return "";
            return MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// Runs any non-query statement on a pooled connection, including the CREATE, DROP and
        /// DELETE used for the picture table. On an exception it returns false and logs the SQL.
        /// </summary>
        private bool InsertCommand(string sql)
        {
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(sql, connection);
                objCommand.ExecuteNonQuery();
                connectionPool.Release(connection);
                return true;
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                this.lastError.SetErrorLog(EnumErrorMessage.InsertCommand, "InsertCommand", sql);
                return false;
            }
        }

        /// <summary>
        /// REPLACE INTO overwrites an existing row with the same key, so calling this again for the
        /// same group updates it instead of failing. Every value is escaped and quoted.
        /// </summary>
        private String CreateStatGroupSql(string GroupID, string PlantID, string Name, string ParentID)
        {
            return "REPLACE INTO STATGROUP (GroupID,PlantID,Name,ParentID) VALUES " +
                "('" + Escape(GroupID) + "','" + Escape(PlantID) + "','" + Escape(Name) + "','" + Escape(ParentID) + "')";
        }

        /// <summary>
        /// Builds a REPLACE for one static object. The three numeric arguments are written unquoted
        /// as numbers, and the text values are escaped and quoted.
        /// </summary>
        private String CreateStatDataSql(string ObjectID, string PlantID, string Name, long ObjecttypeID,
                                         string ParentID, string Adress, long SortNo, long LedNo)
        {
            return "REPLACE INTO STATDATA " +
                "(ObjectID,PlantID,Name,ObjecttypeID,ParentID,Adress,SortNo,LedNo) VALUES " +
                "('" + Escape(ObjectID) + "','" + Escape(PlantID) + "','" + Escape(Name) + "'," +
                ObjecttypeID + ",'" + Escape(ParentID) + "','" + Escape(Adress) + "'," +
                SortNo + "," + LedNo + ")";
        }

        /// <summary>
        /// Writes a fixed group 300000 under parent 0, then one static object per user in that
        /// group. Object IDs are 100000 plus the user's UID, so UID 7 gives 100007, and SortNo
        /// counts from 1 in list order. The first failed insert stops the loop and returns false;
        /// rows already written stay.
        /// </summary>
        public bool UpdateUserGroup(UserList UL)
        {
            string sql;
            //# USER START VARIABLES OBJECT NR
            string groupName = "ANVÄNDARE";
            string groupNr = "300000";
            sql = CreateStatGroupSql(groupNr, "1", groupName, "0");
            if (InsertCommand(sql) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.InsertCommand, "UpdateUserGroup", sql);
                return false;
            }
            long USER_STATUS = (long)BrataRex.Data.Enumerators.ObjectType.User;
            //# Add Users
            try
            {
                string userObjectID;
                string userPlantID;
                string userName;
                for (int i = 0; i < UL.User.Length; i++)
                {
                    // Convert.ToInt32 throws on a non-numeric UID; the catch below logs this and
                    // returns false.
                    userObjectID = (100000 + Convert.ToInt32(UL.User[i].UID)).ToString();
                    userPlantID = "1";
                    userName = UL.User[i].UserName + " " + UL.User[i].SirName;
                    sql = CreateStatDataSql(userObjectID, userPlantID, userName,
                                            USER_STATUS, groupNr, "",
                                            i + 1, 0);
                    if (InsertCommand(sql) == false)
                    {
                        this.lastError.SetErrorLog(EnumErrorMessage.InsertCommand, "UpdateUserGroup", sql);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                //# PROBLEM ADDING USER SETUP. 
                this.lastError.SetErrorLog(EnumErrorMessage.InsertCommand, "UpdateUserGroup", e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads static objects with ObjecttypeID 11 and returns each ObjectID with the values of
        /// columns 8 and 9 (firstMeasureOffset 7 plus 1 and 2) as DucID and Nr. Returns null only
        /// when the query fails; rows whose columns do not convert are skipped.
        /// </summary>
        private List<BrataRex.Common.TimeSchedule.TimeScheduleObjectNrList> GetTimeScheduleObjectNrList()
        {
            string strSQL;
            List<BrataRex.Common.TimeSchedule.TimeScheduleObjectNrList> list = new List<BrataRex.Common.TimeSchedule.TimeScheduleObjectNrList>();

            strSQL = GetSQLStatic("ObjecttypeID=11");

            DataSet objDataSet = new DataSet("SQLStaticData");
            MySqlConnection connection = null;

            try
            {
                connection = connectionPool.GetConnection();
                MySqlCommand objCommand = new MySqlCommand(strSQL, connection);
                MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(objCommand);
                objDataAdapter.Fill(objDataSet);
                connectionPool.Release(connection);
            }
            catch (Exception)
            {
                connectionPool.Release(connection);
                return null;
            }
            int firstMeasureOffset = 7;
            foreach (DataRow dr in objDataSet.Tables[0].Rows)
            {
                object[] objarray = dr.ItemArray;
                try
                {
                    BrataRex.Common.TimeSchedule.TimeScheduleObjectNrList tslist = new BrataRex.Common.TimeSchedule.TimeScheduleObjectNrList();
                    tslist.ObjectID = Convert.ToInt32(objarray[0]);
                    tslist.DucID = Convert.ToInt32(objarray[firstMeasureOffset + 1]);
                    tslist.Nr = Convert.ToInt32(objarray[firstMeasureOffset + 2]);
                    list.Add(tslist);
                }
                catch (Exception e)
                {
                }
            }
            return list;
        }

        /// <summary>
        /// Creates the picture table if it is missing, then removes only the rows of one picture,
        /// so a per-group refresh can rewrite that picture's objects.
        /// </summary>
        private bool DeleteObjectsInPictureObjectTable(string Picture)
        {
            string strSQL = "CREATE TABLE IF NOT EXISTS `pictureobject` (" +
            "`ObjectID` INTEGER UNSIGNED NOT NULL, " +
            "`PlantID` INTEGER UNSIGNED NOT NULL, " +
            "`Picture` VARCHAR(45) NOT NULL, " +
            " KEY `Index_ObjectID` USING BTREE (`ObjectID`),  KEY `Index_Picture` USING BTREE (`Picture`))" +
            " TYPE = MYISAM;";
            if (InsertCommand(strSQL) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.CreatePictureObjectTable, "CreatePictureObjectTable", strSQL);
                return false;
            }

            strSQL = "DELETE FROM pictureobject WHERE Picture='" + Escape(Picture) + "'";
            if (InsertCommand(strSQL) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.CreatePictureObjectTable, "CreatePictureObjectTable", strSQL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops and recreates the picture table, clearing every picture's rows before a full
        /// rebuild.
        /// </summary>
        private bool DeleteAllObjectsInPictureObjectTable()
        {
            string strSQL = "DROP TABLE IF EXISTS `pictureobject`";
            if (InsertCommand(strSQL) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.DeletePictureObjectTable, "CreatePictureObjectTable", strSQL);
                return false;
            }

            strSQL = "CREATE TABLE `pictureobject` (" +
            "`ObjectID` INTEGER UNSIGNED NOT NULL, " +
            "`PlantID` INTEGER UNSIGNED NOT NULL, " +
            "`Picture` VARCHAR(45) NOT NULL, " +
            "KEY `Index_ObjectID` USING BTREE (`ObjectID`),  KEY `Index_Picture` USING BTREE (`Picture`))" +
            " TYPE = MYISAM;";
            if (InsertCommand(strSQL) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.CreatePictureObjectTable, "CreatePictureObjectTable", strSQL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one object-to-picture row; all three values are escaped and quoted.
        /// </summary>
        private bool InsertPictureObjectTable(string ObjectID, string PlantID, string Picture)
        {
            string strSQL;
            strSQL = "INSERT INTO pictureobject (ObjectID,PlantID,Picture) VALUES ('" + Escape(ObjectID) + "','" + Escape(PlantID) + "','" + Escape(Picture) + "')";

            if (InsertCommand(strSQL) == false)
            {
                this.lastError.SetErrorLog(EnumErrorMessage.InsertCommand, "InsertPictureObjectTable", strSQL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Group=1, FileName=2 or 
        /// Group=2 (sys), FileName=2
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private string GetPictureID(string FileName)
        {
            // räkna slasher
            string[] splits = FileName.Split('\\');
            // The ID is the parent folder and the file name without .XML, joined by a space:
            // "...\G1\PAGE2.XML" gives "G1 PAGE2". The replace is case-sensitive, which works
            // because UpdatePictureTable upper-cases the path first. A path with fewer than two
            // parts yields an empty ID, and the file is skipped.
            int size = splits.Length;
            if (size < 2) return "";
            else
            {
                return splits[size - 2] + " " + (splits[size - 1]).Replace(".XML", "");
            }
        }

        /// <summary>
        /// Get objects from all XML files start from the root path (main drive if ends with '\'
        /// </summary>
        /// <returns></returns>
        public bool UpdatePictureTable()
        {
            // An empty GroupID means a full rebuild over every file.
            return UpdatePictureTable("");
        }

        /// <summary>
        /// Get objects from all XML files start from the root path (main drive if ends with '\'
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public bool UpdatePictureTable(string GroupID)
        {
            // Lists the files below the root and resets the picture table, fully for an empty
            // GroupID and per picture otherwise. It then loads the time-schedule number list and
            // records, for each PAGE XML file, the object IDs that BuildObjectList finds in it.
            // The table must be cleared before the inserts, and TSList is passed to each XML
            // parse.
            LCFile file = new LCFile(MelneniaRoot);

            List<BrataRex.Common.Structures.LCFileInfo> pictureFileList;
            try
            {
                if (GroupID.Length == 0)
                {
                    pictureFileList = file.GetFileList("CREATEALL", "");
                }
                else
                {
                    pictureFileList = file.GetFileList("CREATEALL", "", GroupID);
                }
            }
            catch (Exception e)
            {
                lastError.SetErrorLog(EnumErrorMessage.PICTUREOBJECTTABLE, "UpdatePictureTable - GetFileList CREATEALL", e.Message);
                return false;
            }
            if (pictureFileList == null)
            {
                lastError.SetErrorLog(EnumErrorMessage.PICTUREOBJECTTABLE, "UpdatePictureTable - GetFileList NULL");
                return false;
            }
            // Only a full rebuild drops the table here; a group update deletes per picture inside
            // the loop.
            if (GroupID.Length == 0 && DeleteAllObjectsInPictureObjectTable() == false)
            {
                lastError.SetErrorLog(EnumErrorMessage.PICTUREOBJECTTABLE, "UpdatePictureTable - DeleteAllObjectsInPictureObjectTable");
                return false;
            }

            List<BrataRex.Common.TimeSchedule.TimeScheduleObjectNrList> TSList = null;
            try
            {
                // Retries once after five seconds if the query fails. If both attempts fail, an
                // empty list is used and the update goes on.
                TSList = GetTimeScheduleObjectNrList();
                if (TSList == null)
                {
                    Thread.Sleep(5000);
                    TSList = GetTimeScheduleObjectNrList(); 
                }
            }
            catch (Exception e)
            {
                lastError.SetErrorLog(EnumErrorMessage.PICTUREOBJECTTABLE, "UpdatePictureTable - GetTimeScheduleObjectNrList", e.Message);
            }
            if (TSList == null) TSList = new List<BrataRex.Common.TimeSchedule.TimeScheduleObjectNrList>();

            try
            {
                foreach (BrataRex.Common.Structures.LCFileInfo fileinfo in pictureFileList)
                {
                    string filename = MelneniaRoot + fileinfo.FileName;
                    // Upper-casing makes the PAGE and .XML test and GetPictureID's ".XML" removal
                    // independent of the file name's case.
                    filename = filename.ToUpper();
                    if (filename.Contains("PAGE") && filename.Contains(".XML"))
                    {
                        // 1=Group, 2=FileName Information
                        string PictureID = GetPictureID(filename);
                        if (PictureID.Length > 0)
                        {
                            if (GroupID.Length > 0)
                            {
                                // Clears this picture's old rows before the new ones are inserted;
                                // the helper logs its own failures.
                                DeleteObjectsInPictureObjectTable(PictureID);
                            }

                            List<string> ObjectIDPlusPlant = new List<string>();
                            List<string> GraphObjectIDPlusPlant = new List<string>();
                            try
                            {
                                BuildObjectList.FromXMLFile(ObjectIDPlusPlant, GraphObjectIDPlusPlant, TSList, MelneniaRoot.ToUpper(), fileinfo.FileName.ToUpper());
                            }
                            catch (Exception e)
                            {
                                // A parse failure ends the whole update with false; pictures
                                // processed before it keep their new rows.
                                lastError.SetErrorLog(EnumErrorMessage.PICTUREOBJECTTABLE, "UpdatePictureTable - FromXMLFile", e.Message);
                                return false;
                            }

                            // Save stuff
                            foreach (string ObjectID in ObjectIDPlusPlant)
                            {
                                // PlantID is always "1". Insert failures are logged by
                                // InsertPictureObjectTable, and the loop continues.
                                InsertPictureObjectTable(ObjectID, "1", PictureID);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                lastError.SetErrorLog(EnumErrorMessage.PICTUREOBJECTTABLE, "UpdatePictureTable - foreach LCFileInfo", e.Message);
                return false;
            }

            return true;
        }
        #endregion

        private static string NL = Environment.NewLine;
        private static string TAB = "\t";
        private static string XML_HEADER = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\" ?>" + NL;
    }
}

/*
 * Provides two short-lived result caches and a fixed-size MySQL connection pool. Each cache keeps
 * up to a set number of entries keyed by SQL text and serves an entry only while it is under two
 * seconds old. When a cache is full it evicts the entry with the oldest timestamp, and one lock
 * serializes all access to its list. The pool creates its slots up front and needs Init to supply
 * server, port and database before any connection opens. GetConnection lends the first free slot
 * and Release returns it.
 */
using BrataRex.Data.Object;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;


namespace BrataRex.Communication.Server.WebService.MySQL
{
    /// <summary>
    /// Cache entry pairing a result list with the two SQL strings that key it and the time it was
    /// stored.
    /// </summary>
    public class ObjectDynamicBufferItem
    {
        private ObjectDynamicList objectDynamicList;
        public ObjectDynamicList ObjectDynamicList
        {
            get { return this.objectDynamicList; }
            set { this.objectDynamicList = value; }
        }

        private string sQLstr1;
        public string SQLstr1
        {
            get { return this.sQLstr1; }
            set { this.sQLstr1 = value; }
        }

        private string sQLstr2;
        public string SQLstr2
        {
            get { return this.sQLstr2; }
            set { this.sQLstr2 = value; }
        }

        private DateTime lastTime;
        public DateTime LastTime
        {
            get { return this.lastTime; }
            set { this.lastTime = value; }
        }

        public ObjectDynamicBufferItem()
        {
            // The 1980 default lies far outside the two-second window, so an entry whose time is
            // never set reads as stale and is the first eviction candidate.
            LastTime = new DateTime(1980, 1, 1, 1, 1, 1);
        }
    }
    public class ObjectDynamicBuffer
    {
        object lockobj;
        List<ObjectDynamicBufferItem> buffer;
        TimeSpan twoSecTimeSpan;
        int bufferLength;
        public ObjectDynamicBuffer(int BufferLength)
        {
            lockobj = new object();
            buffer = new List<ObjectDynamicBufferItem>();
            twoSecTimeSpan = new TimeSpan(0, 0, 2);
            bufferLength = BufferLength;
        }
        /// <summary>
        /// Returns the list of the first entry whose two strings both equal the arguments, or null
        /// when there is no match or that entry is two seconds old or more. A stale match ends the
        /// search and stays in the buffer until SetObjects overwrites or evicts it. Example: stored
        /// at 10:00:00.0, a read at 10:00:01.5 gives the list and one at 10:00:02.0 gives null.
        /// </summary>
        public ObjectDynamicList GetObjects(string sql1, string sql2)
        {
            lock (lockobj)
            {
                foreach (ObjectDynamicBufferItem dl in buffer)
                {
                    if (dl.SQLstr1 == sql1 && dl.SQLstr2 == sql2)
                    {
                        if (DateTime.Now - dl.LastTime < this.twoSecTimeSpan)
                        {
                            return dl.ObjectDynamicList;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Refreshes the time and list of a matching entry in place; otherwise adds a new entry,
        /// first evicting one when the buffer already holds bufferLength entries. BufferLength must
        /// be at least 1: with zero, the full test holds on the empty list and RemoveAt(0) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetObjects(string sql1, string sql2, ObjectDynamicList od)
        {
            lock (lockobj)
            {
                // lt starts at now and only falls for strictly older entries, so LowestIndex ends
                // on the oldest non-matching entry (the earliest on ties) and stays 0 if none is
                // older. Example: times 10:00:05, 10:00:01 and 10:00:03 give index 1.
                DateTime lt = DateTime.Now;
                int LowestIndex = 0;
                int index = 0;
                foreach (ObjectDynamicBufferItem ob in buffer)
                {
                    if (ob.SQLstr1 == sql1 && ob.SQLstr2 == sql2)
                    {
                        ob.LastTime = DateTime.Now;
                        ob.ObjectDynamicList = od;
                        return;
                    }
                    else
                    {
                        if (lt > ob.LastTime)
                        {
                            lt = ob.LastTime;
                            LowestIndex = index;
                        }
                    }
                    index++;
                }
                if (buffer.Count >= this.bufferLength)
                {
                    buffer.RemoveAt(LowestIndex);
                }
                // Adds happen only below the limit, so the count never exceeds bufferLength, and
                // after the removal above this test holds whenever BufferLength is at least 1.
                if (buffer.Count < bufferLength)
                {
                    ObjectDynamicBufferItem dli = new ObjectDynamicBufferItem();
                    dli.LastTime = DateTime.Now;
                    dli.ObjectDynamicList = od;
                    dli.SQLstr1 = sql1;
                    dli.SQLstr2 = sql2;
                    buffer.Add(dli);
                }
            }
        }
    }

    /// <summary>
    /// Single-key counterpart of ObjectDynamicBufferItem, keyed by one SQL string, with the same
    /// stale 1980 default.
    /// </summary>
    public class DynamicListBufferItem
    {
        private BrataRex.Data.Object.DynamicList dynamicList;
        public BrataRex.Data.Object.DynamicList DynamicList
        {
            get { return this.dynamicList; }
            set { this.dynamicList = value; }
        }

        private string sQLstr;
        public string SQLstr
        {
            get { return this.sQLstr; }
            set { this.sQLstr = value; }
        }

        private DateTime lastTime;
        public DateTime LastTime
        {
            get { return this.lastTime; }
            set { this.lastTime = value; }
        }

        public DynamicListBufferItem()
        {
            LastTime = new DateTime(1980, 1, 1, 1, 1, 1);
        }
    }


    /// <summary>
    /// Same cache behaviour as ObjectDynamicBuffer with one SQL string as the key; the two-second
    /// window, oldest-entry eviction and the BufferLength of at least 1 all carry over.
    /// </summary>
    public class DynamicListBuffer
    {
        object lockobj;
        List<DynamicListBufferItem> buffer;
        TimeSpan twoSecTimeSpan;
        int bufferLength;
        public DynamicListBuffer(int BufferLength)
        {
            lockobj = new object();
            buffer = new List<DynamicListBufferItem>();
            twoSecTimeSpan = new TimeSpan(0, 0, 2);
            bufferLength = BufferLength;
        }
        /// <summary>
        /// Returns null for a missing key or for a match stored two seconds ago or more.
        /// </summary>
        public BrataRex.Data.Object.DynamicList GetObjects(string sql)
        {
            lock (lockobj)
            {
                foreach (DynamicListBufferItem dl in buffer)
                {
                    if (dl.SQLstr == sql)
                    {
                        if (DateTime.Now - dl.LastTime < this.twoSecTimeSpan)
                        {
                            return dl.DynamicList;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                return null;
            }
        }
        public void SetObjects(string sql, BrataRex.Data.Object.DynamicList od)
        {
            lock (lockobj)
            {
                DateTime lt = DateTime.Now;
                int LowestIndex = 0;
                int index = 0;
                foreach (DynamicListBufferItem ob in buffer)
                {
                    if (ob.SQLstr == sql)
                    {
                        ob.LastTime = DateTime.Now;
                        ob.DynamicList = od;
                        return;
                    }
                    else
                    {
                        if (lt > ob.LastTime)
                        {
                            lt = ob.LastTime;
                            LowestIndex = index;
                        }
                    }
                    index++;
                }
                if (buffer.Count >= this.bufferLength)
                {
                    buffer.RemoveAt(LowestIndex);
                }
                if (buffer.Count < bufferLength)
                {
                    DynamicListBufferItem dli = new DynamicListBufferItem();
                    dli.LastTime = DateTime.Now;
                    dli.DynamicList = od;
                    dli.SQLstr = sql;
                    buffer.Add(dli);
                }
            }
        }

    }

    /// <summary>
    /// One pool slot: Occupied is true from the moment GetConnection lends the connection until
    /// Release returns it, and the pool touches it only under its lock.
    /// </summary>
    public class MySQLDriverConnection
    {
        public MySqlConnection Connection;
        public bool Occupied;
        public MySQLDriverConnection()
        {
            Connection = new MySqlConnection();
        }
    }

    public class MySQLConnectionPool
    {
        List<MySQLDriverConnection> driverList;
        object driverLock;
        string DATA_DB_NAME;
        string DATA_DB_SERVER;
        int DATA_DB_PORT;
        /// <summary>
        /// Highest 1-based slot position GetConnection has handed out, a high-water mark of how
        /// deep into the list lending has reached.
        /// </summary>
        int maxUsedConnections;

        /// <summary>
        /// Creates MaxConnection unopened connections; the slot count never changes afterwards.
        /// </summary>
        public MySQLConnectionPool(int MaxConnection)
        {
            maxUsedConnections = 0;
            driverList = new List<MySQLDriverConnection>();
            driverLock = new object();
            for (int index = 0; index < MaxConnection; index++)
            {
                MySQLDriverConnection dbDriver = new MySQLDriverConnection();
                this.driverList.Add(dbDriver);

            }
        }

        /// <summary>
        /// Must run before GetConnection, which builds its connection string from these values.
        /// Closing open connections makes each slot reopen with the new settings the next time it
        /// is lent.
        /// </summary>
        public void Init(string dataDBName, string dataServerHost, int dataPort)
        {
            this.DATA_DB_NAME = dataDBName;
            this.DATA_DB_SERVER = dataServerHost;
            this.DATA_DB_PORT = dataPort;
            foreach (MySQLDriverConnection sdb in this.driverList)
            {
                if (sdb.Connection.State == System.Data.ConnectionState.Open)
                {
                    sdb.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Lists each slot's connection state after a space, then the slot count and the high-water
        /// mark, e.g. " Open Closed MaxConnection = 2   MaxUsedConnections = 1".
        /// </summary>
        public string Status()
        {
            string status = "";
            foreach (MySQLDriverConnection sdb in this.driverList)
            {
                status = status + " " + sdb.Connection.State.ToString();
            }
            status = status + " MaxConnection = " + driverList.Count.ToString() +  "   MaxUsedConnections = " + this.maxUsedConnections.ToString();
            return status;
        }

        /// <summary>
        /// Lends the first unoccupied slot, opening its connection if it is not open, and returns
        /// null at once when every slot is occupied. The lock is held during the open, so other
        /// callers wait behind a slow connect.
        /// </summary>
        public MySqlConnection GetConnection()
        {
            MySqlConnection executeConnection = null;
            int lenghtcounter = 0;
            lock (driverLock)
            {
                foreach (MySQLDriverConnection driver in driverList)
                {
                    // Counts the slots scanned, so it equals the 1-based position of the slot
                    // lent; for example, with slots 1 and 2 busy and slot 3 free it ends at 3.
                    lenghtcounter++;
                    if (!driver.Occupied)
                    {
                        driver.Occupied = true;
                        if (driver.Connection.State != System.Data.ConnectionState.Open)
                        {
                            driver.Connection.ConnectionString = "Server=" + this.DATA_DB_SERVER + "; Port = " + this.DATA_DB_PORT + "; Database = " + this.DATA_DB_NAME + "; Uid =\"\" ; Pwd =\"\" ;";
                            try
                            {
                                driver.Connection.Open();
                            }
                            catch (Exception)
                            {
                                // The slot is free again when its connection does not open.
                                driver.Occupied = false;
                                // throw; passes the original exception and stack trace to the
                                // caller.
                                throw;
                            }
                        }
                        executeConnection = driver.Connection;
                        if (lenghtcounter > maxUsedConnections)
                        {
                            maxUsedConnections = lenghtcounter;
                        }
                        break;
                    }
                }
            }
            return executeConnection;
        }

        /// <summary>
        /// Frees the slot whose connection is the same object as the argument and leaves the
        /// connection open for reuse; a connection that belongs to no slot is ignored.
        /// </summary>
        public void Release(MySqlConnection driverConnection)
        {
            lock (driverLock)
            {
                foreach (MySQLDriverConnection driver in driverList)
                {
                    if (driverConnection == driver.Connection)
                    {
                        driver.Occupied = false;
                        break;
                    }
                }
            }
        }
    }
}

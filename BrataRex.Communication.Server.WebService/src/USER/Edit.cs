/*
 * Works on a user database held in an Access file through ODBC, keeping one connection that OpenDB
 * opens on demand and reuses. CheckStatus opens the connection and reports the outcome. The query
 * helpers use the connection field as it is and do not open it themselves. GetNextObjectID and
 * GetObjectIDTimeSchedule read object IDs from the Objekt table and from time channel joins, with
 * an empty string standing for a failure or no match. The public methods are synchronized on the
 * instance, so calls on one Edit object run one at a time.
 */
using System;
using System.Web;
using System.Data;
using System.Data.Odbc;
using System.Runtime.CompilerServices;
using BrataRex.Common;
using BrataRex.Data.Object;

namespace BrataRex.Communication.Server.WebService.USER
{
    public class Edit : IEDIT
    {
        private String dBPath;
        /// <summary>
        /// Created on the first OpenDB call and kept for the life of the object.
        /// </summary>
        private OdbcConnection connection;
        private ProgramLog lastError;

        public Edit(String UserDBPath)
        {
            dBPath = UserDBPath;
            lastError = new ProgramLog("EDIT");
        }

        public ProgramLog LastError()
        {
            return lastError;
        }

        /// <summary>
        /// On first use, builds the connection with the Access ODBC driver and the file path. Later
        /// calls return true at once if the connection is still open, and otherwise reopen it. An
        /// open failure logs DBNotPath with the path and returns false.
        /// </summary>
        private Boolean OpenDB()
        {
            if (connection == null)
            {
                String connectionString = "Driver={Microsoft Access Driver (*.mdb)}; DBQ=" + dBPath + ";UID=;PWD=;";
                connection = new OdbcConnection(connectionString);
            }
            else
            {
                if (connection.State == ConnectionState.Open)
                {
                    return true;
                }
            }
            try
            {
                connection.Open();
            }
            catch (Exception)
            {
                lastError.SetErrorLog(EnumErrorMessage.DBNotPath, dBPath);
                return false;
            }
            return (connection.State == ConnectionState.Open);
        }

        /// <summary>
        /// Synchronized locks this instance for the whole call.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public String CheckStatus()
        {
            if (!OpenDB())
            {
                // Reports the last logged error as its message followed by its code in
                // parentheses.
                return lastError.Message + " (" + lastError.Code + ")";
            }
            else
            {
                return "OK";
            }
        }

        /// <summary>
        /// Reads all ObjektID values in descending order and returns the first plus one, e.g. a
        /// highest ID of 41 gives "42". An empty table gives "1", and a failed query gives "" with
        /// DBNotSelect logged.
        /// </summary>
        private String GetNextObjectID()
        {
            String cmdText;
            DataSet dataSet = new DataSet();

            cmdText = "SELECT Objekt.ObjektID FROM Objekt ORDER BY Objekt.ObjektID DESC;";
            OdbcDataAdapter dataAdapter = new OdbcDataAdapter(cmdText, connection);
            try
            {
                dataAdapter.Fill(dataSet);
            }
            catch (Exception)
            {
                lastError.SetErrorLog(EnumErrorMessage.DBNotSelect, cmdText);
                return "";
            }
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Object[] row = dataSet.Tables[0].Rows[0].ItemArray;
                int i = Convert.ToInt32(row[0]);
                i += 1;
                return i.ToString();
            }
            return "1";
        }

        private String SaveObject(Int64 ObjectID, Int64 ObjectType, Int64 GruppID, Int64 AdresstypID, Boolean NoEvent, Boolean OOff, int SortNr)
        {
            return "";
        }

        /// <summary>
        /// CCU 0 looks up time channel Number among PC objects. Any other CCU looks first among
        /// LS920 objects with that DucID, then among AVALON objects. The first matching ObjektID is
        /// returned as a string, or "" when nothing matches or a query fails. Example: CCU 5 and
        /// Number 2, with no LS920 row but a matching AVALON row, return that AVALON object's ID.
        /// </summary>
        private String GetObjectIDTimeSchedule(Int64 CCU, Int64 Number)
        {
            String cmdText;
            DataSet dataSet = new DataSet();

            if (CCU == 0)
            {
                cmdText = "SELECT PC.ObjektID, Tidkanal.Nummer FROM PC INNER JOIN Tidkanal ON PC.ObjektID = Tidkanal.ObjektID WHERE (((Tidkanal.Nummer)=" + Number.ToString() + "))";
                OdbcDataAdapter dataAdapter = new OdbcDataAdapter(cmdText, connection);
                try
                {
                    dataAdapter.Fill(dataSet);
                }
                catch (Exception)
                {
                    lastError.SetErrorLog(EnumErrorMessage.DBNotSelect, cmdText);
                    return "";
                }
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    Object[] row = dataSet.Tables[0].Rows[0].ItemArray;
                    return Convert.ToString(row[0]);
                }
                return "";
            }
            else
            {
                cmdText = "SELECT LS920.ObjektID, LS920.DucID, Tidkanal.Nummer FROM LS920 INNER JOIN Tidkanal ON LS920.ObjektID = Tidkanal.ObjektID WHERE (((LS920.DucID)=" + CCU.ToString() + ") AND ((Tidkanal.Nummer)=" + Number.ToString() + "))";
                OdbcDataAdapter dataAdapter = new OdbcDataAdapter(cmdText, connection);
                try
                {
                    dataAdapter.Fill(dataSet);
                }
                catch (Exception)
                {
                    lastError.SetErrorLog(EnumErrorMessage.DBNotSelect, cmdText);
                    return "";
                }
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    Object[] row = dataSet.Tables[0].Rows[0].ItemArray;
                    return Convert.ToString(row[0]);
                }
                // Empties the table so that Tables[0] after the next Fill holds only AVALON rows.
                dataSet.Clear();
                cmdText = "SELECT AVALON.ObjektID, AVALON.DucID, Tidkanal.Nummer FROM AVALON INNER JOIN Tidkanal ON AVALON.ObjektID = Tidkanal.ObjektID WHERE (((AVALON.DucID)=" + CCU.ToString() + ") AND ((Tidkanal.Nummer)=" + Number.ToString() + "))";
                dataAdapter = new OdbcDataAdapter(cmdText, connection);
                try
                {
                    dataAdapter.Fill(dataSet);
                }
                catch (Exception)
                {
                    lastError.SetErrorLog(EnumErrorMessage.DBNotSelect, cmdText);
                    return "";
                }
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    Object[] row = dataSet.Tables[0].Rows[0].ItemArray;
                    return Convert.ToString(row[0]);
                }

                return "";
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public String CreateNewTimeSchedule(String Name, Int64 CCU, Int64 Number)
        {
            String newID = GetObjectIDTimeSchedule(CCU, Number);
            if (newID.Length > 0)
            {
                return "";
            }

            newID = GetNextObjectID();
            if (newID.Length == 0)
            {
                return "";
            }

            return "";
        }

    }
}

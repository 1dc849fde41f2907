/*
 * Holds the database table names used by the data layer, with built-in defaults, and reads or
 * writes them as an XML file. Each private field backs one public property, and the XmlElement
 * attributes fix the element names in the file. Create deserializes a file into a new instance and
 * falls back to the defaults on any failure. Save serializes the current values, replacing the
 * file.
 */
using System;
using BrataRex.Common;
using BrataRex.Data;
using BrataRex.TrendAndEventHistory;
using MySql.Data.MySqlClient;
using BrataRex.Enumerators;

namespace BrataRex.Communication.Server.WebService.DAL
{
    /// <summary>
    /// The root element name is fixed, so a file read by Create must have SQLTableName as its
    /// outermost element.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("SQLTableName")]
    public class SQLTableName
    {
        private string staticTable;
        private string eventTable;
        private string dynamicTable;
        private string commandTable;
        private string groupTable;
        private string programLogTable;
        private string fileListTable;
        private string semiDynTable;
        private string areaTable;
        private string plantTable;
        private string pictureObject;
        private string serverInformationTable;
        private string calendarTable;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor and runs it before applying
        /// the file's values, so any element missing from the file keeps the default set here.
        /// </summary>
        public SQLTableName()
        {
            this.staticTable = "statdata";
            // The braces are kept as literal text; nothing in this class replaces the year
            // placeholder.
            this.eventTable = "event{year}";
            this.dynamicTable = "dyntable";
            this.commandTable = "command";
            this.groupTable = "statgroup";
            this.programLogTable = "programlog";
            this.fileListTable = "filelist";
            this.semiDynTable = "semidyntable";
            this.areaTable = "area";
            this.plantTable = "PlantInfo";
            this.pictureObject = "pictureobject";
            this.serverInformationTable = "serverstatus";
            this.calendarTable = "calendar";
        }

        [System.Xml.Serialization.XmlElement("StaticTable")]
        public string StaticTable { get { return this.staticTable; } set { this.staticTable = value; } }
        [System.Xml.Serialization.XmlElement("PictureObject")]
        public string PictureObject { get { return this.pictureObject; } set { this.pictureObject = value; } }

        [System.Xml.Serialization.XmlElement("EventTable")]
        public string EventTable { get { return this.eventTable; } set { this.eventTable = value; } }

        [System.Xml.Serialization.XmlElement("DynamicTable")]
        public string DynamicTable { get { return this.dynamicTable; } set { this.dynamicTable = value; } }
        [System.Xml.Serialization.XmlElement("PlantTable")]
        public string PlantTable {get { return this.plantTable; } set { this.plantTable = value; }}
        
          [System.Xml.Serialization.XmlElement("ServerInformationTable")]
          public string ServerInformationTable { get { return this.serverInformationTable; } set { this.serverInformationTable = value; } }

        [System.Xml.Serialization.XmlElement("CommandTable")]
        public string CommandTable { get { return this.commandTable; } set { this.commandTable = value; } }

        [System.Xml.Serialization.XmlElement("GroupTable")]
        public string GroupTable { get { return this.groupTable; } set { this.groupTable = value; } }

        [System.Xml.Serialization.XmlElement("ProgramLogTable")]
        public string ProgramLogTable { get { return this.programLogTable; } set { this.programLogTable = value; } }

        [System.Xml.Serialization.XmlElement("FileListTable")]
        public string FileListTable { get { return this.fileListTable; } set { this.fileListTable = value; } }

        /// <summary>
        /// The property name differs from the element name, so files written by Save contain
        /// SemiDynTable, and Create reads that same element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SemiDynTable")]
        public string SemiDynTabe { get { return this.semiDynTable; } set { this.semiDynTable = value; } }

        [System.Xml.Serialization.XmlElement("AreaTable")]
        public string AreaTable { get { return this.areaTable; } set { this.areaTable = value; } }

        [System.Xml.Serialization.XmlElement("CalendarTable")]
        public string CalendarTable { get { return this.calendarTable; } set { this.calendarTable = value; } }

        /// <summary>
        /// A missing file, a locked file or malformed XML all end in the bare catch and yield a
        /// default instance, so callers cannot tell a failed read from a file that holds the
        /// defaults.
        /// </summary>
        public static SQLTableName Create(string filename)
        {
            try
            {

                System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(SQLTableName));
                // Opening read-only with shared read access lets other readers open the same file
                // at the same time.
                using (System.IO.Stream stream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    SQLTableName serializationObject = (SQLTableName)s.Deserialize(stream);

                    stream.Close();

                    return serializationObject;
                }
            }
            catch
            {
                return new SQLTableName();
            }
        }

        /// <summary>
        /// Returns true only if the whole object was written; any exception, such as a missing
        /// directory or denied access, is swallowed and reported as false.
        /// </summary>
        public bool Save(string filename)
        {
            try
            {
                // FileMode.Create truncates an existing file or creates a new one, so the previous
                // contents are lost even if serialization then fails partway.
                using (System.IO.Stream stream = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                {
                    System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(SQLTableName));

                    s.Serialize(stream, this);
                    stream.Close();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

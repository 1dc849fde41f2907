using System;
using System.IO;
using System.Xml.Serialization;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// Serialized with XmlSerializer: every public read/write property becomes an element,
    /// MelneniaRoot included. The license key has no property and is never written.
    /// </summary>
    [XmlRoot("WSSettings")]
    public class WSSettings
    {
        string melneniaRoot;
        string licensKey;
        string userDBPath;
        string dataDBName;
        string dataServerHost;
        int    dataPort;
        string trendDBName;
        string trendServerHost;
        int    trendPort;
        long   updateObjectIntervall=0;
        long   updateAlarmIntervall=0;
        int    objectBufferLength;
        bool   trendYearTable;
        bool   eventMonthTable;

        /// <summary>
        /// XmlSerializer runs this constructor, so elements missing from the file keep these
        /// defaults, e.g. both ports stay 3306.
        /// </summary>
        public WSSettings()
        {
            trendPort = 3306;
            dataPort  = 3306;
            objectBufferLength = 0;
            trendYearTable = false;
            eventMonthTable = false;
            licensKey = "";
        }
        // *** Metoder som används i bägge applikationerna ***
        // *** och för loading och skrivning av XML fil    ***

        // Hämta Melnenia Root i Avalon.ini
        public static string GetMelneniaRootFromAvalonIni()
        {
            string avalonPath = "";
            try
            {

                // Avalon.ini is read from the system folder.
                avalonPath = System.Environment.SystemDirectory;
                string[] readText = System.IO.File.ReadAllLines(avalonPath + "\\Avalon.ini");
                foreach (string sLine in readText)
                {
                    // Only lines with exactly one '=' are used, and the key is not trimmed, so
                    // "MelneniaRoot = x" is skipped. The match ignores case and the first one
                    // wins.
                    string[] Sections = sLine.Split(new char[] { '=' });
                    if (Sections.Length == 2)
                    {
                        if (Sections[0].ToUpper() == "LARMIAROOT")
                        {
                            string fullPath = Sections[1];
                            fullPath = fullPath.Replace('\n', ' ');
                            fullPath = fullPath.Replace('\r', ' ');
                            // Line breaks become spaces, then surrounding blanks are removed.
                            fullPath = fullPath.Trim();

                            return fullPath;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any file error, such as a missing ini, gives "" just like a missing key.
                return "";
            }

            return "";

        }

        // Hämta sökvägen till melnenia.prg från registret HKEY_LOCAL_MACHINE\System\CurrentControlSet\Services\Melnenia parameter path
        // Klient i Windows XP: Start -> Program -> Melnenia kataloggen
        public static string GetMelneniaPRGPathFromRegistry()
        {
            // GetValue returns the "" default when the value is missing but null when the key
            // itself is missing; a non-string value makes the cast throw.
            return (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\System\\CurrentControlSet\\Services\\Melnenia", "Path", "");
        }
        // •Hämta Root från LC's inställningar i registret HKEY_LOCAL_MACHINE\SOFTWARE\MELNENIA\LCSERVER parametern MelneniaRoot 
        // •Hämta inställningar från Avalon.ini i katalogen Windows/System32 parametern MelneniaRoot=”Katalog”

        public static string GetMelneniaRootFromRegistry()
        {
            return (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\MELNENIA\\LCSERVER", "MelneniaRoot", "");
        }

        // Licensnyckeln

        public string GetLicensKeyFromRegistry()
        {
            // Also caches the key for GetLicensKey, which returns "" until this has run.
            string s = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\MELNENIA\\LCSERVER", "LicensKey", "");
            licensKey = s;
            return s;
        }
        public string GetLicensKey()
        {
              return licensKey;
        }


        /// <summary>
        /// Falls back to the ini file only on exactly ""; a null from a missing registry key is
        /// returned as is.
        /// </summary>
        public static string GetMelneniaRoot() {
            string s = "";

            s = GetMelneniaRootFromRegistry();
            if (s == "")
                s = GetMelneniaRootFromAvalonIni();

            return s;
        }

        /// <summary>
        /// Writing under HKEY_LOCAL_MACHINE needs administrative rights, otherwise this throws; the
        /// key is created if absent.
        /// </summary>
        public static void WriteMelneniaRootToRegistry(string melneniaRoot)
        {
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\MELNENIA\\LCSERVER", "MelneniaRoot", melneniaRoot);
        }


        public string MelneniaRoot//Larmians rot directory
        {
            get { return melneniaRoot; }
            set { melneniaRoot = value; }
        }

        [XmlElement("UserDBPath")]
        public string UserDBPath//Path to melnenia-server userbase
        {
            get { return userDBPath; }
            set { userDBPath = value; }
        }

        [XmlElement("UpdateObjectIntervall")]
        public long UpdateObjectIntervall//Interval in ms how often ObjectServer will read from MelneniaMemory to Object in memory
        {
            get { return updateObjectIntervall; }
            set { updateObjectIntervall = value; }
        }

        [XmlElement("UpdateAlarmIntervall")]
        public long UpdateAlarmIntervall//Intervall in ms how often AlarmServer will search new alarms in "alarms in memory"
        {
            get { return updateAlarmIntervall; }
            set { updateAlarmIntervall = value; }
        }

        [XmlElement("DataDBName")]
        public string DataDBName//Name of DataDatabase
        {
            get { return dataDBName; }
            set { dataDBName = value; }
        }

        [XmlElement("DataServerHost")]
        public string DataServerHost//The DataServer as string (Name)
        {
            get { return dataServerHost; }
            set { dataServerHost = value; }
        }

        [XmlElement("DataPort")]
        public int DataPort//The port the MySql DataServer uses
        {
            get { return dataPort; }
            set { dataPort = value; }
        }

        [XmlElement("TrendDBName")]
        public string TrendDBName//Name of TrendServer
        {
            get { return trendDBName; }
            set { trendDBName = value; }
        }

        [XmlElement("TrendServerHost")]
        public string TrendServerHost//The TrendServer as string (Name)
        {
            get { return trendServerHost; }
            set { trendServerHost = value; }
        }

        [XmlElement("TrendPort")]
        public int TrendPort//The port the MySql TrendServer uses
        {
            get { return trendPort; }
            set { trendPort = value; }
        }

        [XmlElement("ObjectBufferLength")]
        public int ObjectBufferLength//Amount of new objects in each update
        {
            get { return objectBufferLength; }
            set { objectBufferLength = value; }
        }

        [XmlElement("TrendYearTable")]
        public bool TrendYearTable//Bool if the TrendGrupert schould create in TRENDLOG_YYYY
        {
            get { return trendYearTable; }
            set { trendYearTable = value; }
        }

        [XmlElement("EventMonthTable")]
        public bool EventMonthTable//Bool if the EventGrupert schould create in EVENTLOG_MM
        {
            get { return eventMonthTable; }
            set { eventMonthTable = value; }
        }

        // *** Metoder som används vid skrivning/läsning av xmlfilen ***

        // Läser in xml fil med settings
        public static WSSettings Create(string filename)
        {
            // Any failure, a missing file or invalid XML, gives null, so callers must check for
            // it.
            try
            {
                using (System.IO.Stream stream = new System.IO.FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(WSSettings));
                    WSSettings settings = (WSSettings)serializer.Deserialize(stream);
                    stream.Close();
                    return settings;
                }
            }
            catch
            {
                return null;
            }
        }

        // Spara xml fil
        public bool Save(string filename)
        {
            // FileMode.Create truncates an existing file. Errors propagate, with the file closed,
            // so the true result only means no exception occurred.
            using (System.IO.Stream stream = new FileStream(filename, FileMode.Create))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(WSSettings));
                serializer.Serialize(stream, this);
                stream.Close();
            }
            return true;
        }
        
    }
}

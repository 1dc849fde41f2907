/*
 * Serves file-level requests for a web service rooted at one installation directory: it reads and
 * writes files below that root, keeps a cached file list with its newest timestamp, and hands
 * commands off by writing a command text file. For module information it deletes
 * ModuleInformation.XML, writes the command under MELNENIA.DEF\CARBONCOMMAND, then polls until
 * that XML file reappears. UpdateFileList uses a dirty flag, so the file list is rebuilt and saved
 * once per change notice rather than on every call. Caller paths may carry a %MelneniaRoot% token
 * or a drive letter, or be relative to the root. Errors go to a ProgramLog, either the shared
 * field or a local one whose XML text is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BrataRex.Common.Structures;
using BrataRex.Data.Object;
using System.IO;
using System.Threading;
using System.Text;
using BrataRex.Utils.Zip;

namespace BrataRex.Communication.Server.WebService.FILE
{
    public class LCFile : IFILE
    {
        /// <summary>
        /// Installation root. Every fixed subfolder and relative path here is built by appending a
        /// backslash-led name to it, so a trailing backslash on the root would produce doubled
        /// separators.
        /// </summary>
        private String szMelneniaRoot;
        /// <summary>
        /// Error log shared by several methods and exposed through LastError(). Some methods
        /// instead build a local ProgramLog that hides this field, so their errors never reach it.
        /// </summary>
        private ProgramLog lastError;
        private String fileListPath;
        /// <summary>
        /// Newest FileTime found in the last saved file list, as a DateTime string; stays empty
        /// until UpdateFileList has built a list.
        /// </summary>
        private String lastFileTime;
        /// <summary>
        /// Dirty flag for the file list. It starts true, so the first UpdateFileList(false) builds
        /// and saves the list.
        /// </summary>
        private Boolean fileChanged;
        /// <summary>
        /// Decided once in the constructor from whether the ActiveClients folder exists; Reload
        /// does not recompute it.
        /// </summary>
        private Boolean writeActiveClients;

        public LCFile(String MelneniaRoot)
        {
            szMelneniaRoot = MelneniaRoot;
            fileListPath = szMelneniaRoot + @"\MELNENIA.DOK\FileList.XML";
            lastFileTime = "";
            lastError = new ProgramLog("LCFile");
            fileChanged = true;
            writeActiveClients = false;
            try
            {
                if (Directory.Exists(szMelneniaRoot + @"\MELNENIA.DOK\ActiveClients"))
                {
                    writeActiveClients = true;
                }
            }
            catch (Exception)
            {
            }
        }

        public Boolean IsWriteActiveClients()
        {
            return writeActiveClients;
        }

        /// <summary>
        /// Overwrites one text file per client identifier with three key=value lines. ActiveTime is
        /// the current local time, so repeated calls refresh it. This method does not check
        /// writeActiveClients itself, and it returns false on any exception, such as a missing
        /// ActiveClients folder.
        /// </summary>
        public Boolean WriteActiveClient(String ClientIdentifier, String StartTime, String SessionID)
        {
            Boolean Result;
            
            try
            {
                String szFileName = szMelneniaRoot + @"\MELNENIA.DOK\ActiveClients\" + ClientIdentifier + ".txt";
                String Content = "StartTime=" + StartTime + "\r\n" + "ActiveTime=" + DateTime.Now.ToString() + "\r\n" + "SessionID=" + SessionID;
                File.WriteAllText(szFileName, Content);
                Result = true;
            }
            catch (Exception)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Only the root and the file list path change; the dirty flag, the cached last file time
        /// and writeActiveClients keep their values.
        /// </summary>
        public void Reload( String MelneniaRoot )
        {
            szMelneniaRoot = MelneniaRoot;
            fileListPath = szMelneniaRoot + @"\MELNENIA.DOK\FileList.XML";
        }

        public ProgramLog LastError()
        {
            return lastError;
        }

        /// <summary>
        /// Returns "OK", or "Katalog saknas" when the root directory does not exist; only the root
        /// itself is checked.
        /// </summary>
        public String CheckStatus()
        {
            String Status = "OK"; 
            if (!Directory.Exists(szMelneniaRoot))
            {
                Status = "Katalog saknas";
            }
            return Status;
        }

        /// <summary>
        /// Passing true only marks the list dirty and returns true. Passing false flushes: if the
        /// list is dirty, it is rebuilt, saved to fileListPath and lastFileTime recomputed, then
        /// the flag is cleared; if it is already clean, nothing happens. Example: the calls true,
        /// true, false rebuild once, at the third call, and a further false does nothing. Returns
        /// false only when the list could not be built.
        /// </summary>
        public Boolean UpdateFileList(Boolean FileChanged)
        {
            if (!FileChanged)
            {
                if (fileChanged)
                {
                    // Clears the flag before the rebuild; the null branch sets it back to true.
                    fileChanged = FileChanged;
                    List<LCFileInfo> GFDFileList = LCFileInfo.GetGFDFileList(szMelneniaRoot);
                    if (GFDFileList != null)
                    {
                        LCFileInfo.Save(fileListPath, GFDFileList);
                        // An exception from Save or GetLastFileTime is not caught here and leaves
                        // the flag cleared.
                        lastFileTime = GetLastFileTime(GFDFileList);
                    }
                    else
                    {
                        // The list is rebuilt at the next call.
                        fileChanged = true;
                        return false;
                    }
                }
            }
            fileChanged = FileChanged;
            return true;
        }

        public String LastFileTime()
        {
            return lastFileTime;
        }
        
        /// <summary>
        /// True when the MELNENIA.STK folder exists under the root.
        /// </summary>
        public Boolean OptimizerExist()
        {
            return Directory.Exists(szMelneniaRoot + @"\MELNENIA.STK");
        }

        /// <summary>
        /// Chooses "AVALON" when LCAvServer.exe is present in MELNENIA.PRG, otherwise "ATLANTIS";
        /// no other check is made.
        /// </summary>
        public String ServerEnvironment()
        {
            if (File.Exists(szMelneniaRoot + @"\MELNENIA.PRG\LCAvServer.exe"))
            {
                return "AVALON";
            }
            return "ATLANTIS";
        }

        /// <summary>
        /// Returns the latest FileTime in the list as a current-culture string, never earlier than
        /// the floor value set below. An empty list yields the floor itself. Each FileTime goes
        /// through Convert.ToDateTime, so a value that cannot be converted throws out of this
        /// method.
        /// </summary>
        private String GetLastFileTime(List<LCFileInfo> FileList)
        {
            DateTime latestTime = new DateTime(1980, 1, 1, 1, 1, 1);

            foreach (LCFileInfo fileInfo in FileList)
            {
                if (Convert.ToDateTime(fileInfo.FileTime) > latestTime)
                {
                    latestTime = Convert.ToDateTime(fileInfo.FileTime);
                }
            }
            
            return latestTime.ToString();
        }

        /// <summary>
        /// Writes a non-empty command to the carbon command file, replacing its content, and
        /// returns "OK". An empty command writes nothing and also returns "OK". A write failure
        /// returns the XML text of a local ProgramLog, which leaves the lastError field unchanged.
        /// </summary>
        public String SetCarbonCommand(String Command)
        {
            if (Command.Length > 0)
            {
                try
                {
                    File.WriteAllText(szMelneniaRoot + @"\MELNENIA.DEF\CARBONCOMMAND\CarbonCommand.txt", Command);
                }
                catch (Exception)
                {
                    ProgramLog lastError = new ProgramLog();
                    lastError.SetErrorLog(EnumErrorMessage.ErrorWriteCarbonCommand, "SetCarbonCommand", szMelneniaRoot + @"\MELNENIA.DEF\CARBONCOMMAND\CarbonCommand.txt");
                    return lastError.GetXMLString();
                }
            }
            return "OK";
        }

        /// <summary>
        /// With a non-empty command, it deletes ModuleInformation.XML, writes the command, then
        /// polls once per second until the XML file reappears, for at most 180 checks (about three
        /// minutes). Deleting first means only a file produced after the command ends the wait.
        /// With an empty command nothing is sent and the existing file, if any, is read. Returns
        /// the file's XML text, or an error XML when the file is absent.
        /// </summary>
        public String GetModuleConfiguration(String Command)
        {
            String szPath = szMelneniaRoot + @"\MELNENIA.DOK\ModuleInformation.XML";
            String xmlString;
            if (Command.Length > 0)
            {
                try
                {
                    // File.Delete does not throw for a missing file, so this step fails only on
                    // errors such as denied access.
                    File.Delete(szPath);
                }
                catch (Exception)
                {
                    ProgramLog lastError = new ProgramLog();
                    lastError.SetErrorLog(EnumErrorMessage.ErrorDeleteModuleInfo, "GetModuleConfiguration", szPath);
                    return lastError.GetXMLString();
                }
                try
                {
                    File.WriteAllText(szMelneniaRoot + @"\MELNENIA.DEF\CARBONCOMMAND\CarbonCommand.txt", Command);
                }
                catch (Exception)
                {
                    ProgramLog lastError = new ProgramLog();
                    lastError.SetErrorLog(EnumErrorMessage.ErrorWriteCarbonCommand, "getModuleConfiguration", szMelneniaRoot + @"\MELNENIA.DEF\CARBONCOMMAND\CarbonCommand.txt");
                    return lastError.GetXMLString();
                }
                int n = 0;
                // The do-while sleeps before its first check, so at least one second passes even
                // when the file appears at once.
                do
                {
                    Thread.Sleep(1000);
                    n++;
                }
                while (!File.Exists(szPath) && n < 180);
            }

            if (!File.Exists(szPath))
            {
                ProgramLog lastError = new ProgramLog();
                lastError.SetErrorLog(EnumErrorMessage.ErrorModuleInfoToObtain, "GetModuleConfiguration");
                return lastError.GetXMLString();
            }
            // Short pause before reading a file that may have only just appeared; a read failure
            // here is not caught.
            Thread.Sleep(500);
            xmlString = File.ReadAllText(szPath);

            return xmlString;
        }

        /// <summary>
        /// Same delete, write and poll sequence as GetModuleConfiguration, but with a ten-check
        /// limit (about ten seconds). On success it returns "OK" without reading the answer file.
        /// </summary>
        public String SetModuleConfiguration(String ModuleType, String ModuleID, int CurrentModbusID, int SetModbusID)
        {
            String szPath = szMelneniaRoot + @"\MELNENIA.DOK\ModuleInformation.XML";
            // Example: ModuleType "A", ModuleID "7", 1 and 2 give <SetModuleConfiguration
            // ModuleType="A"  ModuleID="7" CurrentModbusID="1" SetModbusID="2">.
            String Command = "<SetModuleConfiguration ModuleType=\"" + ModuleType + "\"" +
                             "  ModuleID=\"" + ModuleID + "\"" +
                             " CurrentModbusID=\"" + CurrentModbusID.ToString() + "\"" +
                             " SetModbusID=\"" + SetModbusID.ToString() + "\">";
            try
            {
                File.Delete(szPath);
            }
            catch (Exception)
            {
                ProgramLog lastError = new ProgramLog();
                lastError.SetErrorLog(EnumErrorMessage.ErrorDeleteFile, "SetModuleConfiguration", szPath);
                return lastError.GetXMLString();
            }
            try
            {
                File.WriteAllText(szMelneniaRoot + @"\MELNENIA.DEF\CARBONCOMMAND\CarbonCommand.txt", Command);
            }
            catch (Exception)
            {
                ProgramLog lastError = new ProgramLog();
                lastError.SetErrorLog(EnumErrorMessage.ErrorWriteFile, "SetModuleConfiguration", szMelneniaRoot + @"\MELNENIA.DEF\CARBONCOMMAND\CarbonCommand.txt");
                return lastError.GetXMLString();
            }
            int n = 0;
            do
            {
                Thread.Sleep(1000);
                n ++;
            }
            while (!File.Exists(szPath) && n < 10);
            if (!File.Exists(szPath))
            {
                ProgramLog lastError = new ProgramLog();
                lastError.SetErrorLog(EnumErrorMessage.ErrorFilToObtain, "SetModuleConfiguration");
                return lastError.GetXMLString();
            }
            return "OK";
        }

        public List<LCFileInfo> GetFileList(String Command, String FileListXML)
        {
            return GetFileList(Command, FileListXML, "");
        }

        /// <summary>
        /// Command is matched case-sensitively. "ALL" and "CREATEALL" both return the full list, or
        /// the list for GroupID when GroupID is non-empty; a null list is logged to lastError and
        /// returned as null. "ZIPFILES" returns the zip list as given, without logging. Any other
        /// command returns null with nothing logged.
        /// </summary>
        public List<LCFileInfo> GetFileList(String Command, String FileListXML, String GroupID)
        {
            switch (Command)
            {
                case "ALL":
                case "CREATEALL":
                    if (GroupID.Length == 0)
                    {
                        List<LCFileInfo> GFDFileList = LCFileInfo.GetGFDFileList(szMelneniaRoot);
                        if (GFDFileList != null)
                        {
                            return GFDFileList;
                        }
                        else
                        {
                            lastError.SetErrorLog(EnumErrorMessage.ErrorUpdateFileList, "UpdateFileList", fileListPath);
                            return null;
                        }
                    }
                    else
                    {
                        List<LCFileInfo> GFDFileList = LCFileInfo.GetGFDFileList(szMelneniaRoot, GroupID);
                        if (GFDFileList != null)
                        {
                            return GFDFileList;
                        }
                        else
                        {
                            lastError.SetErrorLog(EnumErrorMessage.ErrorUpdateFileList, "UpdateFileList", fileListPath);
                            return null;
                        }
                    }
                case "ZIPFILES":
                    {
                        return LCFileInfo.GetGFDZIPFileList(szMelneniaRoot);
                    }
            
            }
            return null;
        }

        /// <summary>
        /// Reads the group's TrendGroupList.XML as UTF-8. When the file is missing it returns an
        /// empty element instead of an error, e.g. GroupID "3" gives &lt;TrendGroupList
        /// GroupID="3"/&gt;. A read failure returns the error XML from lastError.
        /// </summary>
        public String GetTrendGroupList(String GroupID)
        {
            String szPath = szMelneniaRoot + @"\Melnenia.log\TrendGroup\Group " + GroupID + @"\TrendGroupList.XML";
            if (!File.Exists(szPath))
            {
                return "<TrendGroupList GroupID=\"" + GroupID + "\"/>";
            }
            String xmlString;
            try
            {
                xmlString = File.ReadAllText(szPath, Encoding.UTF8);
            }
            catch (Exception)
            {
                lastError.SetErrorLog(EnumErrorMessage.ErrorFileRead, "GetTrendGroupList", szPath);
                return lastError.GetXMLString();
            }
            return xmlString;
        }

        /// <summary>
        /// Creates the group folder when needed and replaces TrendGroupList.XML with the given text
        /// in UTF-8. On failure, the logged path is the folder path or the file path, depending on
        /// which step failed.
        /// </summary>
        public String SaveTrendGroupList(String GroupID, String TrendGroupListXML)
        {
            String szPath = "";
            try
            {
                szPath = szMelneniaRoot + @"\Melnenia.log\TrendGroup\Group " + GroupID;
                if (!Directory.Exists(szPath))
                {
                    Directory.CreateDirectory(szPath);
                }
                szPath = szPath + @"\TrendGroupList.XML";
                File.WriteAllText(szPath, TrendGroupListXML, Encoding.UTF8);
                
            }
            catch (Exception)
            {
                lastError.SetErrorLog(EnumErrorMessage.ErrorFileWrite, "SaveTrendGroupList", szPath);
                return lastError.GetXMLString();
            }
            return "OK";
        }

        /// <summary>
        /// Splits at the last backslash after index 0. Trace for C:\a\b.txt: the loop visits
        /// indexes 2 and 4, stops when no further backslash is found, and gives Dir "C:\a" and File
        /// "b.txt". Returns false with both outputs empty when there is no such backslash; a
        /// backslash at index 0 alone does not count. The out parameter File hides System.IO.File
        /// inside this method.
        /// </summary>
        private Boolean FileAndDirectory(String filePath, out String Dir, out String File)
        {
            int slash = 0;
            int newSlash = 0;
            Dir = "";
            File = "";

            do
            {
                slash = newSlash;
                newSlash = filePath.IndexOf("\\", slash + 1);
            }
            while (newSlash > 0);

            if (slash > 0)
            {
                Dir = filePath.Substring(0, slash);
                File = filePath.Substring(slash + 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the full name of the first file in the directory part that matches the wildcard
        /// name part, in the order GetFiles returns them. Returns an empty string when the path has
        /// no directory part or nothing matches. A missing directory makes GetFiles throw, and
        /// nothing here catches it.
        /// </summary>
        private String GetFileFromWildCard(String filePath)
        {
            String Dir;
            String FileName;
            String FullName = "";
            if (!FileAndDirectory(filePath, out Dir, out FileName))
            {
                return "";
            }
            DirectoryInfo directoryInfo = new DirectoryInfo(Dir);
            FileInfo[] files = directoryInfo.GetFiles(FileName);
            foreach (FileInfo fileInfo in files)
            {
                FullName = fileInfo.FullName;
                break;
            }
            return FullName;
        }

        /// <summary>
        /// True when the path contains * or ?.
        /// </summary>
        private Boolean HasWildCard(String filePath)
        {
            return (filePath.Contains("*") || filePath.Contains("?"));
        }

        /// <summary>
        /// Resolves the path one of three ways: a %MelneniaRoot% token is replaced by the root, a
        /// path whose second character is a colon is used as is, and anything else is taken as
        /// relative to the root. FileName gets the expanded path in the first two cases but keeps
        /// the caller's relative form in the third; e.g. MELNENIA.DOK\FileList.XML reads
        /// root\MELNENIA.DOK\FileList.XML and returns the relative name. On failure it returns null
        /// with an empty LastWriteTime and logs the resolved path.
        /// </summary>
        public byte[] GetFile(String filePath, out String LastWriteTime, out String FileName)
        {
            if (filePath.Contains("%MelneniaRoot%"))
            {
                filePath = filePath.Replace("%MelneniaRoot%", szMelneniaRoot);
                FileName = filePath;
            }
            else if (filePath.Length > 1 && filePath[1] == ':')
            {
                FileName = filePath;
            }
            else
            {
                FileName = filePath;
                filePath = szMelneniaRoot + @"\" + filePath;
            }

            try
            {
                byte[] fileBytes =  File.ReadAllBytes(filePath);
                // Local last-write time, formatted in the current culture.
                LastWriteTime = File.GetLastWriteTime(filePath).ToString();

                return fileBytes;
            }
            catch(Exception)
            {
                lastError.SetErrorLog(EnumErrorMessage.ErrorFileRead, "GetFile", filePath);
                LastWriteTime = "";
                return null;
            }
         }

      /// <summary>
      /// Expands %MelneniaRoot% in both paths, creates any missing folders, then overwrites the
      /// file with the bytes. When ExtractFile is set, the written file is unzipped into
      /// ExtractPath, or into the file's own folder when ExtractPath is empty. Returns false when
      /// the write or the unzip fails; after an unzip failure the written file stays in place.
      /// </summary>
      public Boolean WriteFile(String filePath, byte[] ba, Boolean ExtractFile , String ExtractPath )
        {
            if (filePath.Contains("%MelneniaRoot%"))
            {
                filePath = filePath.Replace("%MelneniaRoot%", szMelneniaRoot);
            }
            if (ExtractPath.Contains("%MelneniaRoot%"))
            {
                ExtractPath = ExtractPath.Replace("%MelneniaRoot%", szMelneniaRoot);
            }
            // Runs outside the try blocks, so a folder that cannot be created throws out of
            // WriteFile instead of returning false.
            this.CreateDirectoryFromFilePath(filePath);
            try
            {
                File.WriteAllBytes(filePath, ba);
           }
            catch (Exception)
            {
                lastError.SetErrorLog(EnumErrorMessage.ErrorFileWrite, "WriteFile", filePath);
                return false;
            }
            String unzipPath = "";
            
            try
            {
                if (ExtractFile)
                {
                    if (ExtractPath == "")
                    {
                        // Strips the last backslash-separated segment but keeps the trailing
                        // backslash: C:\a\b.zip gives C:\a\.
                        String[] dirFile = filePath.Split('\\');
                        int dirLength = dirFile.Length;
                        String file = dirFile[dirLength - 1];
                        unzipPath = filePath.Substring(0, filePath.Length - file.Length);
                    }
                    else
                    {
                        unzipPath = ExtractPath;
                    }

                    ZipHandler zipHandler = new ZipHandler();
                    zipHandler.UnzipFile(filePath, unzipPath);
                }
            }
            catch (Exception ioe)
            {
                lastError.SetErrorLog(EnumErrorMessage.ErrorFileWrite, "UnzipFile", filePath + " " + unzipPath + " " + ioe.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates each folder prefix that ends before a backslash after index 0, shortest first.
        /// Example: C:\a\b\c.txt checks C:, C:\a and C:\a\b in that order. The final segment is
        /// never created, because no backslash follows it. Always returns true; a Create failure
        /// throws to the caller.
        /// </summary>
        private Boolean CreateDirectoryFromFilePath(String Path)
        {
            String CPath;
            int Backslash = 0;
            while (Backslash >= 0)
            {
                Backslash = Path.IndexOf("\\", Backslash + 1);
                if (Backslash > 0)
                {
                    CPath = Path.Remove(Backslash);
                    DirectoryInfo directoryInfo = new DirectoryInfo(CPath);
                    if (!directoryInfo.Exists)
                    {
                        directoryInfo.Create();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Static helper that ignores the root: it reads the whole file at the given path and
        /// returns it compressed by ZipWrapper. Read errors reach the caller.
        /// </summary>
        public static byte[] GetFileCompressed(String filePath)
        {
            byte[] fileBytes = System.IO.File.ReadAllBytes(filePath);
            return ZipWrapper.CompressBytes(fileBytes);
        }
    }
}

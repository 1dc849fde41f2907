/*
 * Declares the file-side operations of the web service. They cover reloading from a root folder,
 * status and environment queries, trend group and module configuration passed as strings, and file
 * download and upload.
 */
namespace BrataRex.Communication.Server.WebService.FILE {
    using System;
    using System.Web;
    using System.Collections.Generic;

    using BrataRex.Common;
    using BrataRex.Common.Structures;
    using BrataRex.Data.Object;
    using BrataRex.Utils.Zip;


    public interface IFILE {
        void Reload(String MelneniaRoot);
        ProgramLog LastError();
        string CheckStatus();
        bool OptimizerExist();
        string ServerEnvironment();
        string GetTrendGroupList(string GroupID);
        string SaveTrendGroupList(string GroupID, string TrendGroupListXML);
        string GetModuleConfiguration(string Command);
        string SetModuleConfiguration(string ModuleType, string ModuleID, int CurrentModbusID, int SetModbusID);
        string SetCarbonCommand(string Command);


        // Download
        List<LCFileInfo> GetFileList(string Command, string FileListXML);
        string LastFileTime();
        /// <summary>
        /// Returns the file's bytes and reports its last write time and file name through the out
        /// parameters.
        /// </summary>
        byte[] GetFile(string filePath, out string LastWriteTime, out string FileName);
        // Upload
        bool WriteFile(string filePath, byte[] ba, bool ExtractFile, string ExtractPath);
        bool IsWriteActiveClients();
        bool WriteActiveClient(string ClientIdentifier, string StartTime, string SessionID);

    }

}

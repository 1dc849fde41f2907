using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// A file of the plant's MELNENIA.GFD folder: its name relative to the Melnenia root, starting
    /// with a backslash (e.g. \MELNENIA.GFD\ATLANTIS\PICTURE 3\PAGE 12.XML), and its write time.
    /// </summary>
    public class LCFileInfo
    {
        private string fileName;
        private string fileTime;

        public string FileName { get { return fileName; } set { fileName = value; } }
        public string FileTime { get { return fileTime; } set { fileTime = value; } }

        /// <summary>
        /// Every file under the root's MELNENIA.GFD folder, or null when the folder is missing.
        /// </summary>
        public static List<LCFileInfo> GetGFDFileList(string melneniaRoot)
        {
            return GetFileList(melneniaRoot, @"\MELNENIA.GFD", "");
        }

        /// <summary>
        /// The files of one picture group's folder, or null when the folder is missing.
        /// </summary>
        public static List<LCFileInfo> GetGFDFileList(string melneniaRoot, string groupID)
        {
            return GetFileList(melneniaRoot, @"\MELNENIA.GFD\ATLANTIS\PICTURE " + groupID, "");
        }

        /// <summary>
        /// The zip files under the root's MELNENIA.GFD folder, or null when the folder is missing.
        /// </summary>
        public static List<LCFileInfo> GetGFDZIPFileList(string melneniaRoot)
        {
            return GetFileList(melneniaRoot, @"\MELNENIA.GFD", ".zip");
        }

        /// <summary>
        /// The files under the folder whose names end with extension, in any case, as Windows
        /// matches them.
        /// </summary>
        private static List<LCFileInfo> GetFileList(string melneniaRoot, string folder, string extension)
        {
            DirectoryInfo root = new DirectoryInfo(melneniaRoot);
            DirectoryInfo directory = new DirectoryInfo(melneniaRoot + folder);
            if (!directory.Exists)
                return null;
            List<LCFileInfo> list = new List<LCFileInfo>();
            foreach (FileInfo file in directory.GetFiles("*", SearchOption.AllDirectories))
            {
                if (!file.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                    continue;
                LCFileInfo info = new LCFileInfo();
                info.FileName = "\\" + file.FullName.Substring(root.FullName.TrimEnd('/', '\\').Length + 1).Replace('/', '\\');
                info.FileTime = file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// Writes the list as XML to the file.
        /// </summary>
        public static bool Save(string path, List<LCFileInfo> list)
        {
            try
            {
                using (Stream stream = new FileStream(path, FileMode.Create))
                {
                    new XmlSerializer(typeof(List<LCFileInfo>)).Serialize(stream, list);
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

using System.IO;
using System.IO.Compression;

namespace BrataRex.Utils.Zip
{
    public class ZipHandler
    {
        /// <summary>
        /// Unpacks every entry of the zip file into targetPath, keeping the entries' folders and
        /// replacing files that are already there.
        /// </summary>
        public bool UnzipFile(string zipFilePath, string targetPath)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string path = Path.Combine(targetPath, entry.FullName);
                    if (entry.Name.Length == 0)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
            return true;
        }
    }
}

/*
 * Collects LCFileList entries with no repeated file names and returns their names filtered by
 * TypeOfFile. Add skips a name that is already present in any letter case. When the added name
 * contains Frame, Add also scans the file's folder for sibling .bmp frames and stores them as
 * Symbol entries. Both AddRange overloads go through Add, so they follow the same rules.
 */
using System.Collections.Generic;
using System.IO;

namespace BrataRex.Common.Functions
{
    public class FileNameList
    {
        /// <summary>
        /// Insertion order is kept, and GetFileList returns this list itself, so changes made
        /// through it bypass the duplicate check.
        /// </summary>
        List<LCFileList> fileList = new List<LCFileList>();

        public List<LCFileList> GetFileList()
        {
            return fileList;
        }

        /// <summary>
        /// Only used for the frame siblings: its duplicate test is case-sensitive and it starts no
        /// further frame search.
        /// </summary>
        private void AddToList(LCFileList file)
        {
            foreach (LCFileList l in fileList)
            {
                if (l.FileName == file.FileName)
                {
                    return;
                }
            }
            fileList.Add(file);
        }

        public void Add(LCFileList file)
        {
            foreach (LCFileList l in fileList)
            {
                if (l.FileName.ToUpper() == file.FileName.ToUpper())
                {
                    return;
                }
            }
            fileList.Add(file);

            // Om det finns fler framebilder för en symbol lägg till dessa i samma fil ex Symb00010.bmp, Symb00010Frame0.bmp
            if (file.FileName.Substring(file.FileName.LastIndexOf('\\') + 1).Contains("Frame"))
            {
                // Errors while building the path or reading the folder are swallowed; the file
                // itself is already stored at this point.
                try
                {
                    // Example: C:\Sym\Symb00010Frame0.bmp gives the folder C:\Sym\ and the name
                    // cut just after the last Frame, Symb00010Frame, so the search is
                    // Symb00010Frame*.bmp.
                    string[] parts = file.FileName.Split('\\');
                    string fileSearchPath = "";
                    string fileSearchName = "";
                    int numParts = parts.Length;
                    if (numParts > 0)
                    {
                        for (int i = 0; i < numParts - 1; i++)
                        {
                            fileSearchPath += parts[i];
                            fileSearchPath += "\\";
                        }
                        fileSearchName = parts[numParts - 1];
                        fileSearchName = fileSearchName.Substring(0, fileSearchName.LastIndexOf("Frame") + 5);
                    }

                    DirectoryInfo di = new DirectoryInfo(fileSearchPath);
                    if (di.Exists)
                    {
                        string[] entries = Directory.GetFileSystemEntries(fileSearchPath, fileSearchName + "*.bmp");
                        foreach (string newPath in entries)
                        {
                            // The file that started the search also matches the pattern, but
                            // AddToList skips it when its name has the same case.
                            AddToList(new LCFileList(newPath, TypeOfFile.Symbol));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        public void AddRange(List<LCFileList> fileList)
        {
            // A null list is ignored.
            if (fileList != null)
            {
                foreach (LCFileList l in fileList)
                {
                    Add(l);
                }
            }
        }

        public void AddRange(List<string> fileList, TypeOfFile fileType)
        {
            if (fileList != null)
            {
                foreach (string l in fileList)
                {
                    Add(new LCFileList(l, fileType));
                }
            }
        }

        public List<string> GetSymbolFileNames()
        {
            return GetFileNames(TypeOfFile.Symbol);
        }

        public List<string> GetPictureFileNames()
        {
            return GetFileNames(TypeOfFile.Picture);
        }

        public List<string> GetPictureDocumentFileNames()
        {
            return GetFileNames(TypeOfFile.Document);
        }

        public List<string> GetAllFileNames()
        {
            List<string> returnList = new List<string>();
            foreach (LCFileList f in fileList)
            {
                returnList.Add(f.FileName);
            }
            return returnList;
        }

        /// <summary>
        /// Walks the entries in insertion order and keeps only those of the requested type;
        /// Document entries feed GetPictureDocumentFileNames.
        /// </summary>
        private List<string> GetFileNames(TypeOfFile fileType)
        {
            List<string> returnList = new List<string>();
            foreach (LCFileList l in fileList)
            {
                if (l.FileType == fileType)
                {
                    returnList.Add(l.FileName);
                }
            }
            return returnList;
        }
    }
}

/*
 * Pairs a file path with its TypeOfFile and builds such pairs by scanning an XML page file as
 * plain text. GetFilesFromXmlFile makes two passes over the text. The first tags every quoted
 * value after FILENAME as a Symbol, with symbAddPath in front. The second tags quoted values after
 * FE as Document when they name an existing local file under larmiaroot, so symbols come before
 * documents in the result.
 */
using System.Collections.Generic;
using System.IO;
using System;

namespace BrataRex.Common.Functions
{
    public class LCFileList
    {
        public LCFileList(string fileName, TypeOfFile fileType)
        {
            this.fileName = fileName;
            this.fileType = fileType;
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        private TypeOfFile fileType;

        public TypeOfFile FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }

        /// <summary>
        /// This works like Functions.GetFilesFromXmlFile, but it tags FILENAME entries as Symbol
        /// and the found documents as Document. For a trend-group path it returns null, with the
        /// reader closed.
        /// </summary>
        public static List<LCFileList> GetFilesFromXmlFile(string symbAddPath, string larmiaroot, string filePath)
        {
            TextReader reader = new StreamReader(filePath, System.Text.Encoding.Default);

            // Hämtar inte filer från en trendGroup
            if (filePath.ToUpper().Contains("TRENDGROUPLIST"))
            {
                reader.Close();
                return null;
            }

            string xml = reader.ReadToEnd();
            reader.Close();
            int i1 = 0, i2 = 0;
            string s = null;
            string[] words;
            List<LCFileList> res = new List<LCFileList>();
            string filename;
            while (i1 >= 0)
            {
                // This is a text search, not XML parsing: the element runs from FILENAME to the
                // next />, and its first quoted value is taken, e.g. FILENAME="S1.bmp" /> gives
                // symbAddPath + S1.bmp.
                i1 = xml.IndexOf("FILENAME", i1);
                if (i1 < 0)
                {
                    break;
                }
                i2 = xml.IndexOf("/>", i1);
                if (i2 < 0)
                {
                    break;
                }
                s = xml.Substring(i1, i2 - i1);
                words = s.Split('"');
                filename = symbAddPath + words[1];
                res.Add(new LCFileList(filename, TypeOfFile.Symbol));
                // Stepping one character on lets IndexOf reach the next FILENAME; the loop ends
                // when none remains or no /> follows.
                i1++;
            }

            // Dokument
            i1 = 0; i2 = 0; s = null;
            while (i1 >= 0)
            {
                // FE is matched anywhere in the text, inside any element or attribute name, not
                // only as a whole name.
                i1 = xml.IndexOf("FE", i1);
                if (i1 < 0)
                {
                    break;
                }
                i2 = xml.IndexOf("/>", i1);
                if (i2 < 0)
                {
                    break;
                }
                s = xml.Substring(i1, i2 - i1);
                words = s.Split('"');
                filename = words[1];
                try
                {
                    // The root test ignores case. A value that isn't an absolute URI throws
                    // UriFormatException and is skipped, and so is a file that doesn't exist.
                    if (filename.ToUpper().Contains(larmiaroot.ToUpper()))
                    {
                        Uri newUri = new Uri(filename);
                        if (newUri.IsFile)
                        {
                            if (System.IO.File.Exists(filename))
                            {
                                res.Add(new LCFileList(filename, TypeOfFile.Document));
                            }
                        }
                    }
                }
                catch (UriFormatException)
                {
                }
                i1++;
            }

            return res;
        }
    }
}

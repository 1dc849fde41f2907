/*
 * Holds shared enums and the static Functions helpers: culture-tolerant number parsing, time
 * parsing, path trimming, recovery of a missing file from sibling version folders, and plain-text
 * scans of XML page files for linked files. SetupAdditionalZipFiles calls
 * GetMoreGroupsFromPageXML, which reads pages with GetXMLStringElement and GetXMLStringAttribute,
 * follows TG and PO references recursively, and the found pages are then grouped by folder name
 * plus .zip. GetFilesFromFolders and GetGroupOfFilesFromFolders walk directories depth-first and
 * filter files by a suffix cut from a wildcard pattern. The number parsers share one culture read
 * when the class is first used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using BrataRex.Common.LanguageResourceManager;


namespace BrataRex.Common
{
    public enum BorderStyleEnum
    {
        None = 0,
        FixedSingle = 1,
        TopAndBottom = 2,
    }
}

namespace BrataRex.Common.Functions
{
    /// <summary>
    /// FileNameList filters names by these values, and LCFileList creates Symbol and Document
    /// entries.
    /// </summary>
    public enum TypeOfFile
    {
        Picture = 0,
        Symbol = 1,
        Document = 2,
        None = 3
    }
}

namespace BrataRex.Common.Functions
{
    public class Functions
    {
        /// <summary>
        /// Matches three cases: a DC00-DFFF code unit with no D800-DBFF unit before it, a D800-DBFF
        /// unit with no DC00-DFFF unit after it, and single control or non-character code points. A
        /// complete surrogate pair is left alone.
        /// </summary>
        static Regex _invalidXMLChars = new Regex(
        @"(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]" + // high surrogates
        "|" +
        @"[\uD800-\uDBFF](?![\uDC00-\uDFFF])" + // low surrogates
        "|" +
        @"[\x00-\x08\x0B\x0C\x0E-\x1F\x7F-\x9F\uFEFF\uFFFE\uFFFF]", // invalid chars
        RegexOptions.Compiled
        );

        /// <summary>
        /// Read once at type initialization, so a later change of the thread's culture isn't seen
        /// by the parsers below.
        /// </summary>
        static CultureInfo currentCulture = CultureInfo.CurrentCulture;

        /// <summary>
        /// removes any unusual unicode characters that can't be encoded into XML
        /// </summary>
        public static string RemoveInvalidXMLChars(string text)
        {
            // Null and empty input both give an empty string, never null.
            if (string.IsNullOrEmpty(text)) return "";
            return _invalidXMLChars.Replace(text, "");
        }

        public static string GetLocalIPAdress()
        {
            IPHostEntry host;
            string localIP = "?";
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                // The enum name InterNetwork means IPv4. The last IPv4 address in the DNS list
                // wins, and ? is returned when there is none.
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    localIP = ip.ToString();
                }
            }
            return localIP;
        }

        /// <summary>
        /// Gör om första bokstaven i texten till versal
        /// </summary>
        public static string MakeFirstLetterUpper(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            // char.ToUpper uses the current culture, and only the first character changes, e.g.
            // abc gives Abc.
            return char.ToUpper(name[0]) + name.Substring(1);
        }

        /// <summary>
        /// T ex 08:34 -> 514
        /// </summary>
        public static int GetMinutesFromTime(string s)
        {
            if (s == null)
                return -1;

            // Null, or any count of colons other than one, gives -1. Neither part is
            // range-checked, so 25:90 gives 1590, and a non-numeric part makes int.Parse throw to
            // the caller.
            string[] part = s.Split(':');
            if (part.Length == 2)
            {

                int min = int.Parse(part[0]);
                min *= 60;
                min += int.Parse(part[1]);
                return min;
            }
            return -1;
        }

        public static float StringToFloat(string str)
        {
            // Parsing failures give 0.
            return StringToFloat(str, 0.0f);
        }

        public static string GetPathWithoutMelneniaExcludedPath(string fullpath)
        {
            // Upper-casing happens before the split, so the result is upper case:
            // C:\Data\Melnenia.gfd\Atlantis gives \MELNENIA.GFD\ATLANTIS.
            string[] dirs = fullpath.ToUpper().Split('\\');
            bool startAdd = false;
            string res = "";
            foreach (string dir in dirs)
            {
                // Everything from the first folder that starts with "MELNENIA." onwards is kept,
                // each part with a leading backslash. If there is no such folder, the result is an
                // empty string.
                if (dir.StartsWith("MELNENIA."))
                {
                    startAdd = true;
                }
                if (startAdd)
                {
                    res += "\\" + dir;
                }
            }
            return res;
        }

        /// <summary>
        /// Returns defaultValue if the converted string can't be parsed
        /// </summary>
        public static float StringToFloat(string str, float defaultValue)
        {
            String decimalSeparator = currentCulture.NumberFormat.NumberDecimalSeparator;
            float returnFloat = defaultValue;
            // A string that already holds the culture's separator is converted directly; if that
            // fails, defaultValue is returned.
            if (str.Contains(decimalSeparator))
            {
                try
                {
                    returnFloat = Convert.ToSingle(str);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Without the culture separator, a dot becomes a comma, and otherwise commas
                // become dots. In a comma culture, 1.5 becomes 1,5 and parses as 1.5; in a dot
                // culture, 1,5 becomes 1.5.
                if (str.Contains("."))
                    str = str.Replace(".", ",");
                else
                    str = str.Replace(",", ".");
                try
                {
                    returnFloat = Convert.ToSingle(str);
                }
                catch (Exception)
                {
                }
            }
            return returnFloat;

        }

        /// <summary>
        /// Uses the same separator swap as StringToFloat, but with TryParse, so a bad value returns
        /// false with value set to 0 instead of throwing.
        /// </summary>
        public static bool StringToDouble(string str, out double value)
        {
            String decimalSeparator = currentCulture.NumberFormat.NumberDecimalSeparator;
            if (!str.Contains(decimalSeparator))
            {
                if (str.Contains("."))
                    str = str.Replace(".", ",");
                else
                    str = str.Replace(",", ".");
            }
            bool returnValue = double.TryParse(str, out value);
            if (returnValue)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A string that holds the culture separator is converted without a catch, so a malformed
        /// one throws to the caller. After the separator swap, a failure returns Double.MinValue
        /// instead.
        /// </summary>
        public static double StringToDouble(string str)
        {
            String decimalSeparator = currentCulture.NumberFormat.NumberDecimalSeparator;
            double returnDouble = 0;
            if (str.Contains(decimalSeparator))
            {
                returnDouble = Convert.ToDouble(str);
            }
            else
            {
                if (str.Contains("."))
                    str = str.Replace(".", ",");
                else
                    str = str.Replace(",", ".");
                try
                {
                    returnDouble = Convert.ToDouble(str);
                }
                catch (Exception)
                {
                    return Double.MinValue;
                }
            }
            return returnDouble;
        }

        /// <summary>
        /// true gives 1 and false gives 0.
        /// </summary>
        public static double BoolToDouble(bool v)
        {
            double res = 0;
            try
            {
                res = Convert.ToDouble(v);
            }
            catch (Exception)
            {                
            }
            return res;
        }

        /// <summary>
        /// When fileName is missing, looks in every folder under the file's grandparent folder and
        /// copies the first file of the same name it finds, creating the target folder. It returns
        /// LM.Text of one key after a copy, and LM.Text of another key when the path has parts but
        /// nothing was copied. It returns an empty string when the file already exists or the path
        /// has a single part.
        /// </summary>
        public static string CopyClickOneFile(string fileName)
        {
            FileInfo f = new FileInfo(fileName);
            if (!f.Exists)
            {
                string[] parts = f.FullName.Split('\\');
                if (parts.Length > 1)
                {
                    string strippedFileName = parts[parts.Length - 1];
                    string testPath = "";
                    // Stopping at Length - 2 drops the file name and its own folder:
                    // C:\App\2.0\x.dll gives testPath C:\App\.
                    for (int i = 0; i < parts.Length - 2; i++)
                    {
                        testPath += parts[i] + "\\";
                    }
                    if (Directory.Exists(testPath))
                    {
                        string[] versionFolders = Directory.GetDirectories(testPath);
                        // StringComparer sorts shorter names first, so 10 comes after 9. The loop
                        // then walks from the end, trying the longest, last-sorting folder first.
                        Array.Sort(versionFolders, new StringComparer());
                        for (int i = versionFolders.Length - 1; i > -1; i--)
                        {
                            string testFilePath = versionFolders[i] + "\\" + strippedFileName;
                            if (File.Exists(testFilePath))
                            {
                                try
                                {
                                    // The target folder is created first because File.Copy doesn't
                                    // create it, and an existing target file is overwritten.
                                    System.IO.Directory.CreateDirectory(f.DirectoryName);
                                    File.Copy(testFilePath, f.FullName, true);
                                    // The "fetched" status is returned only when the copy has
                                    // succeeded.
                                    return LM.Text("Hämtat fil"); // Statusmeddelande
                                }
                                catch (Exception)
                                {
                                    // Ingen statusmeddelande.. an older folder is tried next
                                }
                            }
                        }
                    }
                    return LM.Text("Ny fil kommer att skapas");
                }
            }
            return "";
        }

        public static List<string> GetFilesFromXmlFile(string symbAddPath, string filePath)
        {
            // The reader is opened before the trend-group check, and it is closed when that check
            // returns null.
            TextReader reader = new StreamReader(filePath, Encoding.Default);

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
            List<string> res = new List<string>();
            string filename;
            while (i1 >= 0)
            {
                // Takes the first quoted value from each FILENAME up to the next />, prefixed with
                // symbAddPath, as in the larmiaroot overload's first pass; document references
                // aren't collected here.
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
                res.Add(filename);
                i1++;
            }

            return res;
        }

        /// <summary>
        /// Returns the FILENAME paths first, then the FE paths that contain larmiaroot (ignoring
        /// case), are absolute file URIs and exist. LCFileList.GetFilesFromXmlFile does the same
        /// with types attached.
        /// </summary>
        public static List<string> GetFilesFromXmlFile(string symbAddPath, string larmiaroot, string filePath)
        {
            TextReader reader = new StreamReader(filePath, Encoding.Default);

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
            List<string> res = new List<string>();
            string filename;
            while (i1 >= 0)
            {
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
                res.Add(filename);
                i1++;
            }

            // Dokument
            i1 = 0; i2 = 0; s = null;
            while (i1 >= 0)
            {
                // FE is found anywhere in the text; a value that isn't an absolute URI throws
                // UriFormatException and is skipped.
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
                    if (filename.ToUpper().Contains(larmiaroot.ToUpper()))
                    {
                        Uri newUri = new Uri(filename);
                        if (newUri.IsFile)
                        {
                            if (File.Exists(filename))
                            {
                                res.Add(filename);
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

        /// <summary>
        /// The pattern's first character is dropped, so *.xml becomes the suffix .xml. Both *.* and
        /// empty mean no filter, and every file is listed.
        /// </summary>
        public static List<string> GetFilesFromFolders(string path, string searchPattern)
        {
            string searchPatternTemp = "";

            if (searchPattern == "*.*")
            {
                searchPatternTemp = "";
            }
            else if (searchPattern == "")
            {
                searchPatternTemp = "";
            }
            else
            {
                searchPatternTemp = searchPattern.Substring(1, searchPattern.Length - 1);
            }
            List<string> filenames = new List<string>();
            GetFilesFromFolders(new string[] {path}, searchPatternTemp, filenames);
            return filenames;
        }

        /// <summary>
        /// Walks depth-first: a path that is a file is tested, a directory has its entries walked
        /// recursively, and results pile up in filePathsArray. With a suffix, a file is kept only
        /// if its path ends with that suffix, compared case-sensitively, and its name starts with
        /// PAGE in any case. The return value is always true.
        /// </summary>
        private static bool GetFilesFromFolders(string[] paths, string searchPattern, List<string> filePathsArray)
        {
            foreach (string filePath in paths)
            {
                FileInfo fi = new FileInfo(filePath);
                if (fi.Exists)
                {
                    if (searchPattern != "")
                    {
                        int i = filePath.IndexOf(searchPattern, 0, filePath.Length);
                        // i > 0, with i plus the suffix length equal to the path length, means the
                        // suffix sits at the very end of the path.
                        if (i > 0 && i + searchPattern.Length == filePath.Length)
                        {
                            string t = fi.Name.ToUpper();
                            if (t.StartsWith("PAGE"))
                            {
                                filePathsArray.Add(filePath);
                            }
                        }
                    }
                    else
                    {
                        filePathsArray.Add(filePath);
                    }
                }
                else
                {
                    DirectoryInfo di = new DirectoryInfo(filePath);
                    if (di.Exists)
                    {
                        string[] entries = Directory.GetFileSystemEntries(filePath);
                        GetFilesFromFolders(entries, searchPattern, filePathsArray);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// An ArrayList that also carries FileName and GroupID, both set from the last folder
        /// passed to Add(value, folder). Plain ArrayList.Add is still available and skips every
        /// check.
        /// </summary>
        public class GroupList : ArrayList
        {
            private string fileName;
            private string folder;
            public string FileName
            {
                get { return fileName; }
            }
            private string groupID;
            public string GroupID
            {
                get { return groupID; }
            }
            /// <summary>
            /// Example: ...\Atlantis\Picture 7 gives FileName Picture 7.zip and GroupID 007. A last
            /// name that doesn't split into exactly two parts at spaces leaves GroupID unchanged,
            /// and a non-numeric second part gives 0.
            /// </summary>
            private void SetFileName(string folder)
            {
                string[] names = folder.Split('\\');
                if (names.Length > 0)
                {
                    fileName = names[names.Length - 1] + ".zip";

                    string[] parts = names[names.Length - 1].Split(' ');
                    if (parts.Length == 2)
                    {
                        try
                        {
                            int i = Convert.ToInt32(parts[1]);
                            groupID = i.ToString("000");
                        }
                        catch (Exception)
                        {
                            groupID = "0";
                        }
                    }
                }
            }
            /// <summary>
            /// The folder is recorded even when the value is rejected. Items are added only under a
            /// path containing "melnenia.gfd\atlantis\picture ". The method returns 0 both when an
            /// item is rejected and when it is added at index 0.
            /// </summary>
            public int Add(object value, string folder)
            {
                string[] fileParts = folder.Split('\\');
                this.folder = folder;
                this.SetFileName(folder);

                // Picture folders and rename, must be location in folder path
                if (folder.ToLower().Contains(@"melnenia.gfd\atlantis\picture "))
                {
                    // fileName was just set from this folder, so the last folder name must itself
                    // contain picture, in any case.
                    if (fileName.ToLower().Contains("picture"))
                    {
                        return (base.Add(value));
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Trims the pattern as GetFilesFromFolders does, then walks from the single path with
        /// topLevel set.
        /// </summary>
        public static GroupList GetGroupOfFilesFromFolders(string path, string searchPattern)
        {
            string searchPatternTemp = "";

            if (searchPattern == "*.*")
                searchPatternTemp = "";
            else if (searchPattern == "")
                searchPatternTemp = "";
            else
                searchPatternTemp = searchPattern.Substring(1, searchPattern.Length - 1);

            return GetGroupOfFilesFromFolders(new string[] { path }, searchPatternTemp, true);
        }

        /// <summary>
        /// Builds one list per level. Files among the walked entries are offered to GroupList.Add
        /// with their own directory, which keeps only those inside a picture folder. A non-empty
        /// sub-folder result is nested as one element through ArrayList.Add. At the top level it
        /// replaces the current list instead, so the public overload returns the list built for the
        /// folder given.
        /// </summary>
        private static GroupList GetGroupOfFilesFromFolders(string[] paths, string searchPattern, bool topLevel)
        {
            GroupList localGroupList = new GroupList();

            foreach (string filePath in paths)
            {
                if (filePath != null)
                {
                    FileInfo fi = new FileInfo(filePath);
                    if (fi.Exists)
                    {
                        if (searchPattern != "")
                        {
                            // Unlike GetFilesFromFolders, the pattern and path are compared
                            // upper-cased, so the suffix test ignores case.
                            searchPattern = searchPattern.ToUpper();
                            string filePathString = filePath.ToUpper();
                            int i = filePathString.IndexOf(searchPattern, 0, filePathString.Length);
                            if (i > 0 && i + searchPattern.Length == filePathString.Length)
                            {
                                string t = fi.Name.ToUpper();
                                if (t.StartsWith("PAGE"))
                                {
                                    localGroupList.Add(filePath, fi.DirectoryName);
                                }
                            }
                        }
                        else
                        {
                            localGroupList.Add(filePath, fi.DirectoryName);
                        }
                    }
                    else
                    {
                        DirectoryInfo di = new DirectoryInfo(filePath);
                        if (di.Exists)
                        {
                            string[] entries = Directory.GetFileSystemEntries(filePath);
                            GroupList newLocalGroupList = GetGroupOfFilesFromFolders(entries, searchPattern, false);

                            if (newLocalGroupList.Count > 0)
                            {
                                if (topLevel)
                                {
                                    localGroupList = newLocalGroupList;
                                }
                                else
                                {
                                    localGroupList.Add(newLocalGroupList);
                                }
                            }
                        }
                    }
                }
            }
            return localGroupList;
        }

        public static List<string> CheckMultiSymbols(List<string> symbolList)
        {
            foreach (string f in symbolList)
            {
                if (f.Contains("Frame"))
                {
                }
            }
            return symbolList;
        }

        /// <summary>
        /// Follows page links from the given page files and drops found pages already in the input
        /// list, ignoring case. It groups the rest by their folder name plus .zip, e.g. ...\Picture
        /// 12\Page 3.xml goes under Picture 12.zip, and each full path appears once per key.
        /// </summary>
        public static Dictionary<string, List<string>> SetupAdditionalZipFiles(List<string> list)
        {
            List<string> complFilelist = new List<string>();

            // Hämta alla "vektorer" som finns i ett XML sidfil
            GetMoreGroupsFromPageXML(list, complFilelist);

            // Ta bort filer som redan ligger i pictures mappen
            foreach (string filename in list)
            {
                // RemoveAll removes every entry equal to filename ignoring case, not only the
                // first.
                complFilelist.RemoveAll(delegate(string s) { return String.Compare(s.ToLower(), filename.ToLower()) == 0; });
            }

            // Dictionaryt ser ut som              <mappnamn>.zip -> lista med filenames
            Dictionary<string, List<string>> pageFilesDictionary = new Dictionary<string, List<string>>();

            foreach (string filenameString in complFilelist)
            {
                FileInfo fileInfo = new FileInfo(filenameString);
                // Only the name of the file's own folder is used, so folders with the same name in
                // different trees share one key.
                string picturePath = fileInfo.Directory.Name + ".zip";
                // Kontrollera först om dictionaryt redan innehåller "<mappnamn>.zip" annars lägg till den
                if (!pageFilesDictionary.ContainsKey(picturePath))
                {
                    pageFilesDictionary.Add(picturePath, new List<string>());
                }

                // Kontrollera om dictionary listan redan innehåller filenamet
                if (!pageFilesDictionary[picturePath].Contains(fileInfo.FullName))
                {
                    // Lägg till i dictionary listan om filenamet inte redan ligger med
                    pageFilesDictionary[picturePath].Add(fileInfo.FullName);
                }
            }

            return pageFilesDictionary;
        }

        /// <summary>
        /// Works recursively: for each existing page, TG and PO elements name further pages by
        /// group and page number. A named Page file that exists and isn't yet in complFilelist is
        /// appended, and only those new pages are scanned next, so a page met again isn't read
        /// again and link cycles end. Missing input files are skipped.
        /// </summary>
        public static void GetMoreGroupsFromPageXML(List<string> fileList, List<string> complFilelist)
        {
            foreach (string pathname in fileList)
            {
                if (!System.IO.File.Exists(pathname))
                {
                    continue;
                }

                TextReader reader = new StreamReader(pathname, Encoding.Default);
                // The slice ends after "MELNENIA.GFD" (12 letters) plus the following backslash.
                // A path without that folder gives index -1 + 13 = 12, so it cuts the first twelve
                // characters.
                int i1 = pathname.ToUpper().IndexOf("MELNENIA.GFD");
                i1 += 13;
                string generalGFDPath = pathname.Substring(0, i1);

                string xml = reader.ReadToEnd();
                reader.Close();
                List<string> resList = new List<string>();

                int index = 0;
                string tagElement;
                string g, p;
                while (true)
                {
                    // A TG counts only when GT isn't 0 and PR is 0; a missing attribute comes back
                    // null, which fails the PR test.
                    tagElement = GetXMLStringElement(xml, "TG", ref index);
                    if (tagElement == null)
                    {
                        break;
                    }
                    // Gruppen får inte vara os och DefaultPage (PR=0)
                    if (GetXMLStringAttribute(tagElement, "GT") != "0" &&
                        GetXMLStringAttribute(tagElement, "PR") == "0")
                    {
                        g = GetXMLStringAttribute(tagElement, "G");
                        p = GetXMLStringAttribute(tagElement, "P");
                        if (g != null && p != null)
                        {
                            // Example: generalGFDPath C:\D\Melnenia.gfd\ with G 4 and P 2 gives
                            // C:\D\Melnenia.gfd\Atlantis\Picture 4\Page 2.xml.
                            string tempStr = generalGFDPath + "Atlantis\\Picture " + g + "\\Page " + p + ".xml";
                            if (System.IO.File.Exists(tempStr))
                            {
                                resList.Add(tempStr);
                            }
                        }
                    }
                }

                // The index is reset so the PO scan starts again from the top of the text.
                index = 0;
                while (true)
                {
                    tagElement = GetXMLStringElement(xml, "PO", ref index);
                    if (tagElement == null)
                    {
                        break;
                    }
                    // PO uses the GROUP and PAGE attribute names and only requires PR to be 0.
                    g = GetXMLStringAttribute(tagElement, "GROUP");
                    p = GetXMLStringAttribute(tagElement, "PAGE");
                    // Gruppen får inte vara PR=0
                    if (g != null && p != null &&
                        GetXMLStringAttribute(tagElement, "PR") == "0")
                    {
                        string tempStr = generalGFDPath + "Atlantis\\Picture " + g + "\\Page " + p + ".xml";
                        if (System.IO.File.Exists(tempStr))
                        {
                            resList.Add(tempStr);
                        }
                    }
                }

                // Filter reductions bort de filer som redan ligger listan
                List<string> fileNotInList = new List<string>();
                foreach (string lookString in resList)
                {
                    bool needAdd = true;
                    foreach (string containString in complFilelist)
                    {
                        // The match is exact and case-sensitive against everything found so far,
                        // including pages added in earlier recursion.
                        if (containString == lookString)
                        {
                            needAdd = false;
                            break;
                        }
                    }
                    if (needAdd)
                        fileNotInList.Add(lookString);
                }

                complFilelist.AddRange(fileNotInList);

                GetMoreGroupsFromPageXML(fileNotInList, complFilelist);
            }
        }

        /// <summary>
        /// Finds the next &lt;a at or after i1 and returns the text through its closing /&gt;,
        /// moving i1 past it so repeated calls walk the elements in order; e.g. &lt;TG G="4"
        /// P="2"/&gt; is returned whole. Null means there is no further start tag or no /&gt; after
        /// it, and a missing start also sets i1 to -1.
        /// </summary>
        public static string GetXMLStringElement(string e, string a, ref int i1)
        {
            i1 = e.IndexOf("<" + a, i1);
            if (i1 == -1)
            {
                return null;
            }
            int i2 = e.IndexOf("/>", i1);
            if (i2 == -1)
            {
                return null;
            }
            i2 += 2;
            string res = e.Substring(i1, i2 - i1);
            i1 = i2;
            return res;
        }

        public static string GetXMLStringAttribute(string e, string a)
        {
            int i1 = e.IndexOf(a + "=");
            if (i1 == -1)
            {
                return null;
            }
            // Skips the name, the = and the opening quote: for <TG G="4"/> and a = G, the value
            // starts at 4 and ends before the next quote.
            i1 += a.Length + 2;
            int i2 = e.IndexOf("\"", i1);
            if (i2 == -1)
            {
                return null;
            }
            return e.Substring(i1, i2 - i1);
        }

        /// <summary>
        /// Turns HH:MM or H into minutes since midnight. Invalid input shows a message box and
        /// returns a sentinel: Int32.MinValue for a start time and Int32.MaxValue for an end time
        /// on range errors, and Int32.MinValue after any exception.
        /// </summary>
        public static int GetMinutesFromString(string time, bool startTime)
        {
            string errorMessage = LM.Text("Fel inmatad data!");

            if (!startTime)
            {
                // Se dessa tider som tidigare undantag Verksamhet
                if (time == "00:00")
                {
                    // An end time of 00:00 maps to Constant.Timeschedule.XSCALE_MAX instead of 0.
                    return Constant.Timeschedule.XSCALE_MAX;
                }
            }
            // Retur värdet vid fel information
            int returnValue = Int32.MaxValue;
            if (startTime)
            {
                returnValue = Int32.MinValue;
            }

            try
            {
                string[] timeStrings = time.Split(':');
                int h;
                int m;
                if (timeStrings.Length == 2)
                {
                    h = Convert.ToInt32(timeStrings[0]);
                    if (h < 0 || h > 23)
                    {
                        MessageBox.Show(errorMessage);
                        return returnValue;
                    }
                    m = Convert.ToInt32(timeStrings[1]);
                    if (m < 0 || m > 59)
                    {
                        MessageBox.Show(errorMessage);
                        return returnValue;
                    }
                    // Example: 17:05 gives 17 * 60 + 5 = 1025.
                    return h * 60 + m;
                }
                else if (timeStrings.Length == 1)
                {
                    // An empty string gives -1 as a start and 1441, that is 24 * 60 + 1, as an
                    // end.
                    if (time == "")
                    {
                        if (startTime)
                        {
                            return (-1);
                        }
                        else
                        {
                            return (60 * 24 + 1); // 00:00 nästa dag
                        }
                    }

                    h = Convert.ToInt32(timeStrings[0]);
                    if (h < 0 || h > 23)
                    {
                        MessageBox.Show(errorMessage);
                        return returnValue;
                    }
                    // Hour only: 7 gives 420.
                    return h * 60;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(errorMessage);
            }
            // VIKTIGT !!! här kommer vi endast om exceptions uppstår
            return Int32.MinValue;
        }
    }
}

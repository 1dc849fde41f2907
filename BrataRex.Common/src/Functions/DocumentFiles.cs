/*
 * Keeps one list of file paths gathered from folders by regex and looks up the GRUPP and FUNKB
 * files for a group number. AddFiles must fill the list first. GetFilesFromPictureNumber turns a
 * picture folder path into a three-digit number and passes it to GetFiles. DeleteFiles, Count and
 * GetFiles() all work on the same list.
 */
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BrataRex.Common.Functions
{
    public class DocumentFiles
    {
        /// <summary>
        /// Adds the files in path whose upper-case name matches searchPattern
        /// </summary>
        public void AddFiles(string path, string searchPattern)
        {
            // searchPattern is a .NET regex, not a wildcard, and it is matched against the
            // upper-cased file name, so its letters must be upper case.
            Regex rx = new Regex(searchPattern);
            foreach (string file in Directory.GetFiles(path))
            {
                if (rx.IsMatch(Path.GetFileName(file.ToUpper())))
                    files.Add(file);
            }
        }

        /// <summary>
        /// If you send in 001 you will receive GRUPP001.* and FUNKB001.*
        /// </summary>
        public List<string> GetFiles(string s)
        {
            List<string> returnList = new List<string>();
            // The digit class in the stored pattern is replaced by the number itself: s = 001
            // gives ^GRUPP001\.., which matches GRUPP001 with any extension.
            string pattern = RegexString.Grupp.Replace("\\d{3,4}", s);
            Regex regex1 = new Regex(pattern);
            string pattern2 = RegexString.FunkB.Replace("\\d{3,4}", s);
            Regex regex2 = new Regex(pattern2);
            foreach (string f in files)
            {
                string s1 = Path.GetFileName(f);
                if (regex1.IsMatch(Path.GetFileName(s1.ToUpper())))
                {
                    returnList.Add(f);
                }
                if (regex2.IsMatch(Path.GetFileName(s1.ToUpper())))
                {
                    returnList.Add(f);
                }
            }
            return returnList;
        }

        /// <summary>
        /// ...\Picture 8 -> 008
        /// </summary>
        public List<string> GetFilesFromPictureNumber(string pictureXmlPath)
        {
            string[] pathParts = pictureXmlPath.ToUpper().Split('\\');
            if (pathParts.Length > 1)
            {
                string groupName = pathParts[pathParts.Length - 1];
                string s = groupName.ToUpper().Replace("PICTURE", "");
                try
                {
                    // Convert.ToInt32 accepts the space left after removing PICTURE. A non-numeric
                    // rest throws and is swallowed, so null comes back, as it does for a path
                    // without a backslash.
                    int groupId = System.Convert.ToInt32(s);
                    s = groupId.ToString("000");
                    return GetFiles(s);
                }
                catch (System.Exception)
                {
                }
            }
            return null;
        }

        public List<string> GetFiles()
        {
            return files;
        }

        public void DeleteFiles(List<string> files)
        {
            foreach (string f in files)
            {
                this.files.Remove(f);
            }
        }

        public int Count
        {
            get { return files.Count; }
        }

        List<string> files = new List<string>();
    }
}

/*
 * Collects the object numbers used by a picture page XML file and by every page reached from it
 * through TG and PO links. FromXMLFile reads a file and runs FixXML and then FixSO on its text.
 * Together they give repeated attributes distinct numbered names, escape every '&', and escape any
 * '<' or '>' inside attribute values. It then walks the elements with an XmlReader. Object numbers
 * go straight into the caller's objectList or are looked up in the time schedule list. The
 * caller's pictureFiles list is shared by all recursive calls and records every path already
 * tried, so each page is read at most once.
 */
namespace BrataRex.Communication.Server.WebService.FILE {
    using System;
    using System.IO;
    using System.Xml;
    using System.Collections.Generic;

    using BrataRex.Common;
    using BrataRex.Common.Structures;
    using BrataRex.Enumerators;

    public static class BuildObjectList {

        /// <summary>
        /// Turns raw page text into text XmlReader can parse, with the steps in a fixed order.
        /// Every '&amp;' is escaped, so an entity already in the file, such as &amp;lt;, becomes
        /// &amp;amp;lt; and reads back as the literal text &amp;lt;.
        /// </summary>
        public static string FixXML(string xml) {
            string ret;
            string loNumbered;
            string lcMarked;
            string ampEscaped;
            string pattern;

            // This runs first so the '&lt;' and '&gt;' added further down are not escaped a second
            // time.
            ampEscaped = System.Text.RegularExpressions.Regex.Replace(xml, "&", "&amp;");

            // Marks every LO attribute with a placeholder 'x' that the scan below overwrites with
            // a position digit. For example <TL LO="a" LO="b"/> becomes <TL LO1="a" LO2="b"/>,
            // since XML does not allow one attribute name twice in an element. LOx outside a tag
            // starting with '<TL' keeps the name LOx.
            ret = System.Text.RegularExpressions.Regex.Replace(ampEscaped, "LO=\"", "LOx=\"");

            // add 1 to 8 to LOx for TL elements.

            char[] ray = ret.ToCharArray();


            // The outer and inner loops share ii. Once a tag starting with '<TL' is found, the
            // inner loop walks to that tag's '/>' and the outer loop resumes after it. The bound
            // Length - 2 keeps ray[ii + 2] inside the array.
            for (int ii = 0; ii < ray.Length - 2; ii++) {
                if (ray[ii] == '<' && ray[ii + 1] == 'T' && ray[ii + 2] == 'L') {
                    int LO = 1;
                    for (; ii < (ray.Length - 2); ii++) {
                        if (ray[ii] == '/' && ray[ii + 1] == '>') {
                            break;
                        }
                        if (ray[ii] == 'L' && ray[ii + 1] == 'O' && ray[ii + 2] == 'x') {
                            // Only the first eight LO attributes of a tag get digits; a ninth and
                            // later keep the name LOx.
                            switch (LO) {
                                case 1: ray[ii + 2] = '1'; break;
                                case 2: ray[ii + 2] = '2'; break;
                                case 3: ray[ii + 2] = '3'; break;
                                case 4: ray[ii + 2] = '4'; break;
                                case 5: ray[ii + 2] = '5'; break;
                                case 6: ray[ii + 2] = '6'; break;
                                case 7: ray[ii + 2] = '7'; break;
                                case 8: ray[ii + 2] = '8'; break;
                            }
                            LO++;
                        }
                    }
                }
            }

            loNumbered = new string(ray);

            // The same numbering is then done for LC attributes, on text whose LO names are
            // already numbered.
            lcMarked = System.Text.RegularExpressions.Regex.Replace(loNumbered, "LC=\"", "LCx=\"");

            // add 1 to 8 to LCx for TL elements.

            ray = lcMarked.ToCharArray();

            for (int ii = 0; ii < ray.Length - 2; ii++) {
                if (ray[ii] == '<' && ray[ii + 1] == 'T' && ray[ii + 2] == 'L') {
                    int LC = 1;
                    for (; ii < (ray.Length - 2); ii++) {
                        if (ray[ii] == '/' && ray[ii + 1] == '>') {
                            break;
                        }
                        if (ray[ii] == 'L' && ray[ii + 1] == 'C' && ray[ii + 2] == 'x') {
                            switch (LC) {
                                case 1: ray[ii + 2] = '1'; break;
                                case 2: ray[ii + 2] = '2'; break;
                                case 3: ray[ii + 2] = '3'; break;
                                case 4: ray[ii + 2] = '4'; break;
                                case 5: ray[ii + 2] = '5'; break;
                                case 6: ray[ii + 2] = '6'; break;
                                case 7: ray[ii + 2] = '7'; break;
                                case 8: ray[ii + 2] = '8'; break;
                            }
                            LC++;
                        }
                    }
                }
            }

            ret = new string(ray);


            /*Fix start*/
            pattern = "=\"[^\"<]*[<]+[^\"]*\"";
            // Matches a whole attribute value that holds one or more '<'. For example, ="a<b"
            // becomes ="a&lt;b".
            System.Text.RegularExpressions.Regex ltRegex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.None);

            // All matches are collected before any replacement. string.Replace then rewrites every
            // occurrence of the matched text in the whole string, so the same value elsewhere is
            // escaped in the same pass.
            System.Text.RegularExpressions.MatchCollection mc = ltRegex.Matches(ret);

            foreach (System.Text.RegularExpressions.Match match in mc) {
                string MatchOld = match.Value;
                string MatchNew = MatchOld.Replace("<", "&lt;");
                ret = ret.Replace(MatchOld, MatchNew);
            }

            // The same is done for '>': ="a>b" becomes ="a&gt;b".
            pattern = "=\"[^\">]*[>]+[^\"]*\"";
            System.Text.RegularExpressions.Regex gtRegex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.None);

            mc = gtRegex.Matches(ret);

            foreach (System.Text.RegularExpressions.Match match in mc) {
                string MatchOld = match.Value;
                string MatchNew = MatchOld.Replace(">", "&gt;");
                ret = ret.Replace(MatchOld, MatchNew);
            }

            /*Fix end*/
            return ret;
        }

        /// <summary>
        /// Numbers repeated SO, SA and SV attributes inside each tag starting with '&lt;SO', so
        /// &lt;SO SO="5" SO="7" SA="1"/&gt; becomes &lt;SO SO1="5" SO2="7" SA1="1"/&gt;. A tag is
        /// taken to run from '&lt;SO' to the next '/&gt;'. Each name is counted separately from 1
        /// in every tag, with no upper limit, though FromXMLFile reads only SO1 to SO25.
        /// </summary>
        public static string FixSO(string xml) {
            int StartIndex = 0;
            int EndIndex = 0;
            int Index = 0;

            try {
                // The EvoStruxure configuration works with up to 25 Global program parameters, SO1,SO2,SO3,SO4.....,SO25
                // (When the program is used in a DUC or DRC1).


                do {

                    // When IndexOf returns -1, the increment at the end makes StartIndex 0 and the
                    // outer loop stops. A tag at index 0 is not processed, but the scan goes on
                    // from index 1.
                    StartIndex = xml.IndexOf("<SO", StartIndex);
                    if (StartIndex > 0) {

                        // With no '/>' after the tag, EndIndex is -1 and no attribute in it is
                        // renamed.
                        EndIndex = xml.IndexOf("/>", StartIndex);
                        Index = StartIndex;

                        int num = 1;
                        do {
                            Index = xml.IndexOf(" SO=", Index);
                            if (Index > 0) {
                                if (Index < EndIndex) {
                                    // Replacing the three characters ' SO' with ' SO' plus the
                                    // count turns ' SO=' into ' SO1=', which no longer matches, so
                                    // the next search finds the following unnumbered one. EndIndex
                                    // is looked up again because the insert lengthens the text.
                                    // The loop ends at the first match beyond this tag's '/>'.
                                    xml = xml.Remove(Index, 3);
                                    xml = xml.Insert(Index, " SO" + num.ToString());
                                    Index++;
                                    num++;
                                    EndIndex = xml.IndexOf("/>", StartIndex);
                                }
                            }
                        } while (Index > 0 && Index < EndIndex);


                        Index = StartIndex;
                        num = 1;
                        do {
                            Index = xml.IndexOf(" SA=", Index);
                            if (Index > 0) {
                                if (Index < EndIndex) {
                                    xml = xml.Remove(Index, 3);
                                    xml = xml.Insert(Index, " SA" + num.ToString());
                                    Index++;
                                    num++;
                                    EndIndex = xml.IndexOf("/>", StartIndex);
                                }
                            }
                        } while (Index > 0 && Index < EndIndex);


                        Index = StartIndex;
                        num = 1;
                        do {
                            Index = xml.IndexOf(" SV=", Index);
                            if (Index > 0) {
                                if (Index < EndIndex) {
                                    xml = xml.Remove(Index, 3);
                                    xml = xml.Insert(Index, " SV" + num.ToString());
                                    Index++;
                                    num++;
                                    EndIndex = xml.IndexOf("/>", StartIndex);
                                }
                            }
                        } while (Index > 0 && Index < EndIndex);

                    }
                    StartIndex++;
                } while (StartIndex > 0);
            } catch (Exception) {
                // Any exception returns the text as changed up to that point.
                return xml;
            }

            return xml;
        }

        /// <summary>
        /// Adds to objectList, as strings and without duplicates, the object numbers in the page at
        /// rootPath + pathAndFile and in the pages it links to. The path is recorded in
        /// pictureFiles before the file is checked, so a missing file, or a page reached again
        /// through a loop of links, is skipped on later calls. List.Contains compares paths
        /// exactly, so paths differing only in case count as different pages.
        /// </summary>
        public static void FromXMLFile(List<string> objectList, List<string> pictureFiles, List<TimeSchedule.TimeScheduleObjectNrList> TSchList, string rootPath, string pathAndFile) {

            if (pictureFiles.Contains(pathAndFile)) {
                return;
            }
            pictureFiles.Add(pathAndFile);

            if (!File.Exists(rootPath + pathAndFile)) {
                return;
            }

            // The file is read whole with Encoding.Default, and both fix-ups run on the text
            // before parsing.
            StreamReader sr = new StreamReader(rootPath + pathAndFile, System.Text.Encoding.Default);
            string tmpXml = FixXML(sr.ReadToEnd());
            sr.Close();

            tmpXml = FixSO(tmpXml);

            XmlReader reader = XmlReader.Create(new StringReader(tmpXml));

            while (true) {
                // These are reset to -1 for every node, so -1 means the current element does not
                // carry that attribute.
                int ObjNr = -1;
                int CCUNr = -1;
                int TSchNr = -1;
                int GroupID = -1;
                int PageNr = -1;
                int GTNr = -1;

                // A read error ends parsing quietly, and objects already added stay in objectList.
                try {
                    if (!reader.Read()) {
                        break;
                    }
                } catch (Exception) {
                    break;
                }

                switch (reader.NodeType) {
                    case XmlNodeType.Element:

                        if (reader.HasAttributes) {
                            int i;
                            string name;
                            string ElmName = reader.Name;

                            for (i = 0; i < reader.AttributeCount; i++) {

                                reader.MoveToAttribute(i);
                                name = reader.Name;
                                // Short and long attribute names are accepted alike. These values
                                // must be integers. Otherwise ReadContentAsInt throws, and that
                                // exception is not caught here and leaves the method.
                                switch (name) {	// get all OBJNR, a CCUNR and TSNR on page.
                                    case "O":
                                    case "OBJNR":
                                        ObjNr = reader.ReadContentAsInt();
                                        break;
                                    case "U":
                                    case "CCUNR":
                                        CCUNr = reader.ReadContentAsInt();
                                        break;
                                    case "N":
                                    case "TSNR":
                                        TSchNr = reader.ReadContentAsInt();
                                        break;
                                    case "G":
                                    case "GROUP":
                                        GroupID = reader.ReadContentAsInt();
                                        break;
                                    case "P":
                                    case "PAGE":
                                        PageNr = reader.ReadContentAsInt();
                                        break;
                                    case "GT":
                                        GTNr = reader.ReadContentAsInt();
                                        break;
                                    // The numbered SO names come from FixSO. Each value is added
                                    // at once, and only when the element itself is named SO. Names
                                    // past SO25 are not read.
                                    case "SO1":
                                    case "SO2":
                                    case "SO3":
                                    case "SO4":
                                    case "SO5":
                                    case "SO6":
                                    case "SO7":
                                    case "SO8":
                                    case "SO9":
                                    case "SO10":
                                    case "SO11":
                                    case "SO12":
                                    case "SO13":
                                    case "SO14":
                                    case "SO15":
                                    case "SO16":
                                    case "SO17":
                                    case "SO18":
                                    case "SO19":
                                    case "SO20":
                                    case "SO21":
                                    case "SO22":
                                    case "SO23":
                                    case "SO24":
                                    case "SO25":
                                        ObjNr = reader.ReadContentAsInt();
                                        if (ElmName == "SO" && ObjNr != -1 && !objectList.Contains(ObjNr.ToString())) {
                                            objectList.Add(ObjNr.ToString());
                                        }
                                        break;
                                }
                            } // End for 0 to AttributeCount.


                            // Once all attributes are read, the element name decides what is done
                            // with the collected numbers.
                            switch (ElmName) {
                                case "TD":
                                case "BD":
                                case "VD":
                                    if (ObjNr == -1) {
                                        break;
                                    }
                                    if (objectList.Contains(ObjNr.ToString())) {
                                        break;
                                    }
                                    // add ObjNr to list.
                                    objectList.Add(ObjNr.ToString());
                                    break;
                                // A time schedule element names its schedule by CCU number and
                                // schedule number. The object id comes from the first TSchList
                                // entry with the same DucID and Nr and a positive ObjectID, and
                                // the search stops there.
                                case "TT":
                                case "BT":
                                    if (CCUNr != -1) {
                                        if (TSchNr != -1) {
                                            foreach (TimeSchedule.TimeScheduleObjectNrList tsElem in TSchList) {
                                                if (CCUNr == tsElem.DucID && TSchNr == tsElem.Nr && tsElem.ObjectID > 0) {
                                                    if (!objectList.Contains(tsElem.ObjectID.ToString())) {
                                                        // add ObjectId to list.
                                                        objectList.Add(tsElem.ObjectID.ToString());
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // A TG element links to another page only when it carries G, P and
                                // a positive GT.
                                case "TG":
                                    if (GroupID != -1) {
                                        if (PageNr != -1) {
                                            if (GTNr != -1) {
                                                if (GTNr > 0) {
                                                    // Example: G=3, P=12 opens rootPath +
                                                    // \MELNENIA.GFD\ATLANTIS\PICTURE 3\PAGE 12.XML.
                                                    FromXMLFile(objectList, pictureFiles, TSchList, rootPath, @"\MELNENIA.GFD\ATLANTIS\PICTURE " + GroupID + @"\PAGE " + PageNr + @".XML");
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "PO":
                                    if (GroupID != -1) {
                                        if (PageNr != -1) {
                                            // A PO element links with just G and P. Recursive
                                            // calls share objectList and pictureFiles, so the
                                            // linked page adds to the same list.
                                            FromXMLFile(objectList, pictureFiles, TSchList, rootPath, @"\MELNENIA.GFD\ATLANTIS\PICTURE " + GroupID + @"\PAGE " + PageNr + @".XML");
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }

                        }
                        break;
                }
            }
            reader.Close();
        }
    }
}

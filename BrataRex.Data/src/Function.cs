/*
 * Translates between the string IDs of a controller group tree and the IDs derived from them. Two
 * ID styles exist side by side. Text IDs look like "CCU5 TIMESCHEDULE". Six-digit IDs use a prefix
 * for the kind: 21 is a CCU, 22, 23 and 24 are its schedule, condition and regulator folders, and
 * 200000 is the PC, with 200002 and 200003 as its folders. GetGroupType classifies an ID and
 * drives the folder-ID builders and ConvertArrayListToGroupList. The DUC-ID builders use the digit
 * style when version is 4 or more.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BrataRex.Data.Group;
using BrataRex.Data.Object;
using BrataRex.Data;
using BrataRex.Common;

namespace BrataRex.Data
{
    public static class Function
    {

        /// <summary>
        /// Returns the CCU number padded to at least three digits for a disposition or schedule ID,
        /// "000" for the PC schedule, and "" for anything else. The "000" format pads but never
        /// cuts, so 1234 stays "1234".
        /// </summary>
        public static string GetDUCIDFromGroupID(string id)
        {
            if (id.Contains("CCUPLAN"))
            { // for CCU DISPOSITION return ducid for CCU
                // " CCUPLAN" has to be removed before "CCU"; in the other order "CCU5 CCUPLAN"
                // would leave "5 PLAN" and Int32.Parse would throw. As written, "CCU5 CCUPLAN"
                // gives "005", and "210012 CCUPLAN" drops its 21 to "0012" and gives "012".
                id = id.Replace(" CCUPLAN", "");
                id = id.Replace("CCU", "");
                id = id.Trim();

                // hack for ccu= 210001-299999 
                if (id.StartsWith("21") && id.Length == 6)
                    id = id.Substring(2, id.Length - 2);

                int iCCU = Int32.Parse(id);
                return iCCU.ToString("000");
            }
            else if ((id.StartsWith("CCU") && id.Contains(" TIMESCHEDULE")) || (id.Length == 6 && id.StartsWith("22")))
            { // for TIMESCHEDULE return ducid for CCU
                id = id.Replace(" TIMESCHEDULE", "");
                id = id.Replace("CCU", "");
                id = id.Trim();

                // hack for ccu= 210001-299999 
                if (id.StartsWith("22") && id.Length == 6)
                    id = id.Substring(2, id.Length - 2);

                int iCCU = Int32.Parse(id);
                return iCCU.ToString("000");
            }
            else if ((id.StartsWith("PC") && id.Contains(" TIMESCHEDULE")) || (id == "200002"))
            {
                return 0.ToString("000");
            }
            return ""; // not a special group

        }

        /// <summary>
        /// Returns the group ID wrapped in single quotes. DUC ID "7" gives "'220007'" at version 4
        /// or above and "'CCU7 TIMESCHEDULE'" below that, while "0" gives the PC schedule. The text
        /// form keeps id exactly as passed, so "007" gives "'CCU007 TIMESCHEDULE'". Above 9999 the
        /// digit form grows past six digits.
        /// </summary>
        public static string BuildTimeScheduleGroupFromDucID(string id, long version)
        {

            int ud = Convert.ToInt32(id);
            if (ud == 0)
            {
                if (version >= 4)
                    return "'200002'";

                return "'PC TIMESCHEDULE'";
            }
            if (version >= 4)
                return "'22" + ud.ToString("0000") + "'";

            return "'CCU" + id + " TIMESCHEDULE'";
        }

        /// <summary>
        /// There is no PC case here, so "0" gives "'240000'" at version 4 and "'CCU0 REGULATOR'"
        /// below it.
        /// </summary>
        public static string BuildRegulatorGroupFromDucID(string id, long version)
        {
            int ud = Convert.ToInt32(id);
            if (version >= 4)
                return "'24" + ud.ToString("0000") + "'";

            return "'CCU" + id + " REGULATOR'";
        }

        /// <summary>
        /// Keeps the style of the group ID it is given: "CCU5" gives "CCU5 TIMESCHEDULE", "210015"
        /// gives "220015", "PC" gives "PC TIMESCHEDULE" and "200000" gives "200002". Every other
        /// group type, including the main CCU, gives "".
        /// </summary>
        public static string BuildTimeScheduleGroupFromGroupID(string id)
        {
            if (GetGroupType(id) == GroupType.CCU)
            {
                if (id.Contains("CCU"))
                {
                    return id + " TIMESCHEDULE";
                }
                else
                {
                    string nextgroup = id.Substring(2, 4);

                    return "22" + nextgroup;

                }
            }

            if (GetGroupType(id) == GroupType.PC)
            {
                if (id.Contains("PC"))
                    return id + " TIMESCHEDULE";

                return "200002";
            }
            return "";


        }


        /// <summary>
        /// Uses the same scheme for condition folders: "210015" gives "230015" and "200000" gives
        /// "200003".
        /// </summary>
        public static string BuildConditionGroupFromGroupID(string id)
        {
            if (GetGroupType(id) == GroupType.CCU)
            {
                if (id.Contains("CCU"))
                {
                    return id + " CONDITION";
                }
                else
                {
                    string nextgroup = id.Substring(2, 4);
                    return "23" + nextgroup;
                }
            }

            if (GetGroupType(id) == GroupType.PC)
            {
                if (id.Contains("PC"))
                    return id + " CONDITION";

                return "200003";
            }
            return "";
        }

        /// <summary>
        /// Only CCU groups get a regulator folder, so "210015" gives "240015" and anything else
        /// gives "".
        /// </summary>
        public static string BuildRegulatorGroupFromGroupID(string id)
        {
            if (GetGroupType(id) == GroupType.CCU)
            {
                if (id.Contains("CCU"))
                {
                    return id + " REGULATOR";
                }
                else
                {
                    string nextgroup = id.Substring(2, 4);
                    return "24" + nextgroup;

                }
            }

            return "";

        }


        /// <summary>
        /// Tests run in the order schedule, condition, regulator, with substring matches for text
        /// IDs, so the first match wins. The PC folders 200002 and 200003 are named outright
        /// because they lack the 22 or 23 prefix.
        /// </summary>
        public static TextContainerType GetTextContainerType(string id)
        {
            if (id.Contains("TIMESCHEDULE") || (id.Length == 6 && id.StartsWith("22")) || (id == "200002"))
            {
                return TextContainerType.TIMESCHEDULE;
            }
            else if (id.Contains("CONDITION") || (id.Length == 6 && id.StartsWith("23")) || (id == "200003"))
            {
                return TextContainerType.CONDITION;
            }
            else if (id.Contains("REGULATOR") || (id.Length == 6 && id.StartsWith("24")))
            {
                return TextContainerType.REGULATOR;
            }
            else
            {
                return TextContainerType.DEFAULT;
            }
        }

        public enum TextContainerType
        {
            TIMESCHEDULE,
            CONDITION,
            REGULATOR,
            DEFAULT
        }


        /// <summary>
        /// The order of the tests decides the result. CCUPLAN is checked first because "CCU5
        /// CCUPLAN" also fits the child-folder test. "CCU" and "210000" are caught before the CCU
        /// test, which "210000" also fits. "CCU5 REGULATOR" and "230005" are CCU child folders, and
        /// an unmatched ID without "USER" is GROUP.
        /// </summary>
        public static GroupType GetGroupType(string id)
        {
            if (id.Contains("CCUPLAN"))
            {
                return GroupType.CCUDISPOSITION;
            }
            else if (id == "CCU" || id == "210000")
            {
                return GroupType.MAINCCU;
            }
            else if ((id.StartsWith("CCU") && id.Length > 3 && !id.Contains(" ")) || (id.StartsWith("21") && id.Length == 6))
            {
                return GroupType.CCU;
            }
            else if ((id.StartsWith("CCU") && id.Length > 3 && id.Contains(" ")) || (id.Length == 6 && (id.StartsWith("22") || id.StartsWith("23") || id.StartsWith("24"))))
            {
                return GroupType.CCUCHILDFOLDER;
            }
            else if (id == "PC" || id == "200000")
            {
                return GroupType.PC;
            }
            else if ((id.StartsWith("PC") && id.Length > 3 && id.Contains(" ")) || (id == "200002" || id == "200003"))
            {
                return GroupType.PCCHILDFOLDER;
            }
            else if (id.Contains("USER"))
            {
                return GroupType.USER;
            }
            else
            {
                return GroupType.GROUP;
            }
        }


        public enum GroupType
        {
            MAINCCU,
            CCU,
            CCUCHILDFOLDER,
            CCUDISPOSITION,
            PC,
            PCCHILDFOLDER,
            GROUP,
            USER
        }

        /// <summary>
        /// Skips entries that are not Group and localizes the names of the Clone() results. It
        /// holds back the main CCU and the PC root, sorts the rest, then puts those two in front
        /// with the main CCU first.
        /// </summary>
        public static List<Group.Group> ConvertArrayListToGroupList(ArrayList al)
        {
            List<Group.Group> toplist = new List<BrataRex.Data.Group.Group>();
            Group.Group mainccugroup = null;
            Group.Group mainpcgroup = null;

            for (int i = 0; i < al.Count; i++)
            {
                if (al[i] is Group.Group)
                {
                    Group.Group grp = ((Group.Group)al[i]).Clone();
                    Function.GroupType gt = GetGroupType(grp.Id);
                    // Replace changes every occurrence, not just a prefix. DUC gets a colon only
                    // in names longer than three characters: "DUC" becomes the PLC text, while
                    // "DUC5" becomes the PLC text, a colon and 5.
                    grp.Name = grp.Name.Replace("PC", Common.LanguageResourceManager.LM.Text("PC"));
                    if (grp.Name.Length > 3)
                    {
                        grp.Name = grp.Name.Replace("DUC", Common.LanguageResourceManager.LM.Text("PLC") + ":");
                    }
                    else
                    {
                        grp.Name = grp.Name.Replace("DUC", Common.LanguageResourceManager.LM.Text("PLC"));
                    }

                    if (grp.Name.EndsWith("TIDKANALER"))
                    {
                        grp.Name = grp.Name.Replace("TIDKANALER", Common.LanguageResourceManager.LM.Text("TIDKANALER"));
                    }
                    else if (grp.Name.EndsWith("TIDKANAL"))
                    {
                        grp.Name = grp.Name.Replace("TIDKANAL", Common.LanguageResourceManager.LM.Text("TIDKANAL"));
                    }
                    if( grp.Name.EndsWith("REGULATORER"))
                    {
                        grp.Name = grp.Name.Replace("REGULATORER", Common.LanguageResourceManager.LM.Text("REGULATORER"));
                    }
                    if (grp.Name.EndsWith("VILLKOR"))
                    {
                        grp.Name = grp.Name.Replace("VILLKOR", Common.LanguageResourceManager.LM.Text("VILLKOR"));
                    }

                    // A CCU group whose ParentID is "0" counts as the main CCU. A later main CCU
                    // or PC group replaces the one already held, so only the last one is returned.
                    if (gt == GroupType.MAINCCU || (gt == GroupType.CCU && grp.ParentID == "0"))
                    {
                        mainccugroup = grp;
                    }
                    else if (gt == GroupType.PC)
                    {
                        mainpcgroup = grp;
                    }
                    else
                    {
                        toplist.Add(grp);
                    }
                    // Each CCU-type group, the main one included, gets a disposition child whose
                    // ID ends in " CCUPLAN". GetGroupType reports that ID as CCUDISPOSITION, and
                    // GetDUCIDFromGroupID turns it back into the CCU number.
                    if (gt == GroupType.CCU)
                    {
                        // lets make a schedule
                        Group.Group dispos = new  BrataRex.Data.Group.Group();
                        dispos.Id = grp.Id + " CCUPLAN";
                        dispos.ParentID = grp.Id;
                        dispos.Name = grp.Name + " " + Common.LanguageResourceManager.LM.Text("DISPOSITION");
                        dispos.PlantID = grp.PlantID;
                        toplist.Add(dispos);
                    }
                }

            }
            // The two main groups are inserted after sorting so the sort can't move them.
            // Inserting PC first leaves the main CCU ahead of it.
            toplist.Sort();
            if (mainpcgroup != null)
                toplist.Insert(0, mainpcgroup);
            if (mainccugroup != null)
                toplist.Insert(0, mainccugroup);
            return toplist;
        }


        /// <summary>
        /// Keeps the Base entries in their original order and drops other entries; nulls are
        /// dropped too, because is returns false for null.
        /// </summary>
        public static List<Base> ConvertArrayListToObjectList(ArrayList al)
        {
            List<Base> toplist = new List<Base>();

            for (int i = 0; i < al.Count; i++)
            {
                if (al[i] is Base)
                {

                    toplist.Add((Base)al[i]);

                }

            }

            return toplist;
        }



    }
}

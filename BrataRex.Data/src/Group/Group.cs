using System;
using System.Xml;
using System.Drawing;

using System.Xml.Serialization;
using BrataRex.Common.LanguageResourceManager;

using BrataRexSettings = BrataRex.Settings;
using BrataRex.Data.Object;

namespace BrataRex.Data.Group
{
	/// <summary>
	/// Group of monitored points. The default ordering is by parent ID and then by name, and both
	/// use natural order, where embedded numbers compare by their value.
	/// </summary>
	public class Group: BaseFunction, IComparable<Group>
	{
        #region IComparable<Group> Members

		/// <summary>
		/// Varje stationsnivå ska sorteras på parent och därefter name.
		/// </summary>
        public int CompareTo(Group other)
		{
			// På stationsnivå
			int result = Compare(this.parentID, other.parentID, true);

			//compare sta på parent eller på namn.
			if (result == 0)
				result = Compare(this.name, other.name, true);
				

			return result;
		}

		/// <summary>
		/// Compares two strings lexicographically, but compares embedded numbers
		/// by their numeric value, so "abc2.jpg" comes before "abc11.jpg".
		/// </summary>
		/// <example>
		/// With numeric comparison the order is
		/// file0.dat, file10.dat, file75.dat, file100.dat, file102012002.dat, file102012003.dat
		///
		/// while StringComparer.CurrentCulture would give
		/// file0.dat, file10.dat, file100.dat, file102012002.dat, file102012003.dat, file75.dat.
		/// </example>
		/// 
		/// <param name="s1">First string. A null or empty string comes first.</param>
		/// <param name="s2">Second string. A null or empty string comes first.</param>
		/// <param name="zeroesFirst">
		/// if <b>true</b> then the number with more leading zeroes comes first, whatever its value,
		/// so compareTo("image012.jpg", "image12.jpg") returns -1.
		/// if <b>false</b> then numbers are compared by value first.
		/// </param>
		/// <returns>0 if the strings are equal, negative if s1 comes before s2, positive if s1 follows s2</returns>
		int Compare( string s1, string s2, Boolean zeroesFirst )
		{
			// Null sorts before empty, and empty sorts before any non-empty string.
			if ( s1 == null && s2 == null ) 
				return 0;
			if ( s1 == null )
				return -1;
			if ( s2 == null ) 
				return 1;
			if ( s1.Length <= 0 && s2.Length <= 0 ) 
				return 0;
			if ( s1.Length <= 0 )
				return -1;
			if ( s2.Length <= 0 )
				return 1;

			// A string that starts with a symbol sorts before one that starts with a letter or
			// digit.
			bool firstS1 = char.IsLetterOrDigit(s1[0]);
			bool firstS2 = char.IsLetterOrDigit(s2[0]);
			if (firstS1 && !firstS2) 
				return 1;
			if (!firstS1 && firstS2) 
				return -1;

			int i1 = 0;
			int i2 = 0;
			int result = 0;

			do
			{
				char s1Char = s1[i1];
				char s2Char = s2[i2];

				firstS1 = (Char.IsDigit(s1Char));
				firstS2 = (Char.IsDigit(s2Char));

				if (!firstS1 && !firstS2)
				{
					bool s1Letter = char.IsLetter(s1Char);
					bool s2Letter = char.IsLetter(s2Char);
					
					// Letters compare without regard to case. Symbols compare by their character
					// code, and a symbol sorts before a letter.
					if (s1Letter && s2Letter != false)
					{
						result = Char.ToUpper(s1Char).CompareTo(Char.ToUpper(s2Char));
						if (result != 0) return result;
					}
					else if (!s1Letter && !s2Letter)
					{
						result = s1Char.CompareTo(s2Char);
						if (result != 0) return result;
					}
					else if (!s1Letter && s2Letter)
					{
						return -1;
					}
					else if (s1Letter && !s2Letter)
					{
						return 1;
					}
				}
				else if (firstS1 && firstS2 != false)
				{
					// CompareNum moves i1 and i2 to the last digit of each number, so the
					// increments below step just past it.
					result = CompareNum(s1 , ref i1, s2 , ref i2, zeroesFirst );
					if (result != 0) return result;
				}
				else if (firstS1)
				{
					// A digit sorts before a letter or a symbol at the same position.
					return -1;
				}
				else if (firstS2)
				{
					return 1;
				}
			
				i1++;
				i2++;
				if ((i1 >= s1.Length) && (i2 >= s2.Length)) 
				{
					return 0;
				}
				else if (i1 >= s1.Length)
				{
					return -1;
				}
				else if (i2 >= s2.Length)
				{
					return 1;
				}
				
			}while (true);
		}

		/// <summary>
		/// Compares two numeric segments starting at i1 and i2 and moves both
		/// indexes to the last digit of their segment.
		/// </summary>
		/// <param name="s1">First string</param>
		/// <param name="i1">Start of the segment in s1</param>
		/// <param name="s2">Second string</param>
		/// <param name="i2">Start of the segment in s2</param>
		/// <param name="zeroesFirst">
		/// if true then the segment with more leading zeroes comes first.
		/// </param>
		/// <returns>0 only if both segments are identical, negative if s1 comes first, positive if s2 comes first.</returns>
		int CompareNum(string s1, ref int i1, string s2, ref int i2, Boolean zeroesFirst)
		{
			// Order of tests: the number with more leading zeros comes first when zeroesFirst is
			// set, then the shorter number without its leading zeros comes first, then digit by
			// digit. "9" comes before "10", and "007" comes before "7".
			int nzStart1 = i1, nzStart2 = i2; // nz = non zero
			int end1 = i1, end2 = i2;
			
			ScanNumEnd(s1, i1, ref end1, ref nzStart1);
			ScanNumEnd(s2, i2, ref end2, ref nzStart2);

			int start1 = i1; i1 = end1 - 1; 
			int start2 = i2; i2 = end2 - 1;

			if (zeroesFirst)
			{
				int nzLength1 = nzStart1 - start1;
				int nzLength2 = nzStart2 - start2;
				if (nzLength1 > nzLength2) return -1;
				else if (nzLength1 < nzLength2) return +1;
			}
			
			int length1 = end1 - nzStart1;
			int length2 = end2 - nzStart2;

			if (length1 < length2) return -1;
			else if (length1 > length2) return +1;
			else
			{
				int nzi1 = nzStart1, nzi2 = nzStart2;
				while (nzi1 <= i1)
				{
					int result = s1[nzi1].CompareTo(s2[nzi2]);
					if (result != 0) return result;
					nzi1++; nzi2++;
				}
			}
			// The only case left is equal values written with a different number of leading zeros,
			// so the longer written form comes first.
			int fromStart1 = end1 - start1, fromStart2 = end2 - start2;
			
			if (fromStart1 == fromStart2) return 0;
			else if (fromStart1 > fromStart2) return -1;
			else return +1;
		}
		
		/// <summary>
		/// Sets end to one past the last digit and nzStart to the first non-zero digit. For "0042x"
		/// starting at 0 it gives nzStart 2 and end 4. For an all-zero run, nzStart equals end.
		/// </summary>
		void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
		{
			nzStart = start;
			end = start;
			Boolean countingZeroes = true;
			while (Char.IsDigit(s, end))
			{
				if (countingZeroes)
				{
					if (s[end].Equals('0')) 
						nzStart++;
					else 
						countingZeroes = false;
				}
				end++;
				if (end >= s.Length) return;
			}
		}

	    #endregion

        /// <summary>
        /// These comparisons are plain ordinal string comparisons, without the natural number order
        /// that CompareTo uses.
        /// </summary>
        public static Comparison<Group> ParentIDComparison = delegate(Group p1, Group p2) { return p1.parentID.CompareTo(p2.parentID); };
        public static Comparison<Group> NameComparison = delegate(Group p1, Group p2) { return p1.name.CompareTo(p2.name); };

        /// <summary>
		/// Område
		/// </summary>
		public string Area
		{
			get{return area;}
			set{area = value;}	
		}
		private	  string area = "";

		#region Get/set
		private string name = "";
		private string parentID = "";
		private string dialUpGroup = "";
		private string id = "";
		private string plantID = "";	
		private DynamicGroupInformation dymanicInformation;
		
		private Color color = Color.Black;

		public Group()
		{
            Font = BrataRexSettings.FontScheme.Object.Group;
			color = BrataRexSettings.ColorScheme.Object.Group.NormalColor;

			dymanicInformation = new DynamicGroupInformation();
		}
		
		/// <summary>
		/// Row layout: id, plant ID, name, parent ID and an optional dial-up group. A row with
		/// fewer than four columns returns false.
		/// </summary>
		public  Boolean Init(object[] o)
		{
			try
			{
				id = o[0].ToString();
				plantID = o[1].ToString();
				name = o[2].ToString();
				parentID = o[3].ToString();
				if (o.Length >= 5)
					DialUpGroup = o[4].ToString();
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

        #region Init XML/WRITETOXML
		public  Boolean Init(XmlNode Node)
		{
			if (Node.NodeType != XmlNodeType.Element)
				return false;
			
			if (Node.Name != "GROUP")
				return false;
			
			if (Node.Attributes == null)
				return false;
			
			string name, value;
            XmlAttributeCollection attributeCollection = Node.Attributes;
			
			for (int i = 0; i < attributeCollection.Count; i++)
			{
				name = attributeCollection.Item(i).Name;
				value = attributeCollection.Item(i).Value;
				
				switch (name)
				{
					case "GROUPID":
						id = value;
						break;
					case "PLANTID":
						plantID = value;
						break;
					
					case "NAME":
						this.name = value;
						break;

					case "PARENTID":
						parentID = value;
						break;
						
					case "DIALUPGROUP":
						DialUpGroup = value;
						break;
							
				}
			}

			return true;
		}
		
		public  Boolean Get(XmlTextWriter  writer)
	    {
            writer.WriteStartElement("GROUP");
	        writer.WriteAttributeString("GROUPID", id);
	        writer.WriteAttributeString("PLANTID", plantID);
	        writer.WriteAttributeString("NAME", name);
	        writer.WriteAttributeString("PARENTID", parentID);
	        writer.WriteAttributeString("DIALUPGROUP", DialUpGroup);			
	        writer.WriteEndElement();
	        return true;
	    }
	    #endregion
        #endregion

        /// <summary>
		/// Clone a group
		/// </summary>
		public Group Clone()
		{
			// Shallow copy: the clone shares dymanicInformation with the original, so alarm counts
			// set on one are seen through both.
			return (Group)this.MemberwiseClone();
		}
		
		#region Public Properties
		
		public DynamicGroupInformation DymanicInformation
		{
			get{return dymanicInformation;}
		}

 		public int NumberOfObjects
		{
			get{return dymanicInformation.NumberOfObjects;}
		}
		 

		public int NumberOfActivealarms
		{
			get{return dymanicInformation.NumberOfActivealarms;}
			set{dymanicInformation.NumberOfActivealarms=value;}
		}

		
		public int NumberOfAcknowledgeActive
		{
			get{return dymanicInformation.NumberOfAcknowledgeActive;}
		}
		
		
		public int Status
		{
			get{return dymanicInformation.Status;}
		}
		
		public int NumberOfManuelManoeuvre
		{
			get{return dymanicInformation.NumberOfManuelManoeuvre;}
		}

		public int NumberOfManuelManoeuvreSys
		{
			get{return dymanicInformation.NumberOfManuelManoeuvreSys;}
		}
		
		public int NumberOfManuelAnalogOut
		{
			get{return dymanicInformation.NumberOfManuelAnalogOut;}
		}
		
        public int NumberOfManuelAnalogOutSys
        {
            get { return dymanicInformation.NumberOfManuelAnalogOutSys; }
        }

 
        public int NumberOfManuel
        {
            get { return NumberOfManuelAnalogOutSys + NumberOfManuelAnalogOut + NumberOfManuelManoeuvreSys + NumberOfManuelManoeuvre; }
        }
      
		#endregion
		
		#region Set properties

        public string Name
		{
			// Only the returned value is changed: '·' is shown as '•'. Sorting, CaptionName and
			// the XML output all use the stored name unchanged.
			get { return name.Replace('·', '•'); }
			set{name = value;}
		}

		public string ParentID
		{
			get{return parentID;}
			set{parentID = value;}
		}

		public string DialUpGroup
		{
			get{return dialUpGroup;}
			set{dialUpGroup = value;}
		}

		public string PlantID
		{
			get{return plantID;}
			set{plantID = value;}
		}

		public string Id
		{
			get{return id;}
			set{id = value;}
		}
		
		public string CaptionName
		{
			get
			{
				string retValue = "";
				// Six-character IDs and the named special IDs show only the group name. Other
				// groups show their ID, with the area in front when one is set.
				if (id.Length == 6 || id.Contains("TIMESCHEDULE") || id.Contains("CONDITION") || id.Contains("REGULATOR")
                    || id.Contains("USER"))
					retValue = LM.Text("Grupp") + ": " + name;
				else
				{
                    if (area == "")
                        retValue = LM.Text("Grupp") + " " + Id + ": " + Name;
                    else
					    retValue = LM.Text("Område") + ":" + area + " " + LM.Text("Grupp") + " " + Id + ": " + Name;
                }
				return retValue;
			}
		}

		public string SortAfterProperties
		{
			get
			{
				string retValue = "";
				// USER IDs get an empty sort property, while six-character IDs and the named
				// special IDs sort by channel number.
				if (id.Length == 6 || id.Contains("TIMESCHEDULE") || id.Contains("CONDITION") || id.Contains("REGULATOR"))
					retValue = "ChannelNumber";
                else if (!id.Contains("USER"))
					retValue = "SortIndexInGroup";
                  
				return retValue;
			}
		}
		
		#endregion
		
		#region from baseFunction
		protected override string StatusText()
		{
			return "";
		}

        protected override Color CurrentColor(object position)
        {
            return color;
        }

        public override string EventTime
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public override string EventID
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }
		#endregion

	}
}

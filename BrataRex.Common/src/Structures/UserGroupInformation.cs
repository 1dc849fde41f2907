using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BrataRex.Common.Structures
{
	/// <summary>
	/// UserGroupInformation structure contains information about a users group.
	/// </summary>
	public class UserGroupInformation
	{
		private string		userGroupID;		// Admin, Service, Analyst, Customer
		private string		name;			// user group's real name, eg "System Admin" or "Service Engineers"
		private string		descr;		// user group's extended name or description that is shown to user
		private string		mainGroup;// is this the main group, 0 or 1
		private long		accessflag;		// UserRights flag, used Bitfield
		private ArrayList	area;			// areas a user group can access
		/// <summary>
		/// Constructor for user creation
		/// </summary>
		public UserGroupInformation()
		{
			// XmlSerializer builds objects through this constructor, so elements missing from the
			// XML stay "" or empty instead of null.
			accessflag=0;
			userGroupID="";
			name="";
			descr="";
			mainGroup="";
			area=new ArrayList();

		}

		public static UserGroupInformation CreateFromXMLString(string XMLStr)
		{
			UserGroupInformation objNew;
			XmlSerializer xmlSer = new XmlSerializer(typeof(UserGroupInformation));
			StringReader sr=new StringReader(XMLStr);
		
			// Deserialize throws InvalidOperationException when the XML does not match this type.
			objNew = (UserGroupInformation) xmlSer.Deserialize(sr);
			sr.Close();
			return objNew;
		}

		/// <summary>
		/// This function will return the current Object data as XML.
		/// </summary>
		/// <returns>XML as String</returns>
		public string GetXMLString()
		{
			XmlSerializer xmlSer = new XmlSerializer(typeof(UserGroupInformation));
			StringWriter sw= new StringWriter();
			xmlSer.Serialize(sw,this);
			return sw.ToString();
		}

		/// <summary>
		/// unique ID of user group
		/// </summary>
		[XmlElement("UserGroupID")]
		public string UserGroupID
		{
			get
			{
				return this.userGroupID;
			}
			set
			{
				this.userGroupID=value;
			}
		}
	
		/// <summary>
		/// Groups "real" name, eg: "group is administrator" or "group is service engineer"
		/// </summary>
		[XmlElement("UserGroupName")]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name=value;
			}
		}


		
		/// <summary>
		/// group description eg: "CustomerName Chemistry Service"
		/// </summary>
		[XmlElement("UserGroupDesc")]
		public string Description
		{
			get
			{
				return this.descr;
			}
			set
			{
				this.descr=value;
			}
		}
		
		/// <summary>
		/// SPecifies if this is the main group or not.
		/// Main will be shown in Groups, subgroup will not be shown.
		/// </summary>
		[XmlElement("MainGroup")]
		public string MainGroup
		{
			get
			{
				return this.mainGroup;
			}
			set
			{
				this.mainGroup=value;
			}
		}

		/// <summary>
		/// Access-flag of a user group, bitfield
		/// </summary>
		[XmlElement("AccessFlag")]
		public long AccessFlag
		{
			get
			{
				return this.accessflag;
			}
			set
			{
				this.accessflag=value;
			}
		}
	
		/// <summary>
		/// Special setter function, this sets a bit in the accessflag.
		/// </summary>
		/// <param name="Access">Access flag to set</param>
		/// <param name="set">true-bit is set, false, bit is unset</param>
		public void SetAccessFlag(UserAccessTypes Access, bool set)
		{
			// The enum's numeric value is the bit position, not a mask.
			int our_access = Convert.ToInt32(Access); //Access to an int
			long tmp=1;
			// Only positions 0 to 63 are applied; anything else is ignored. C# masks a long shift
			// count to six bits, so without this check position 64 would shift by 0 and change bit
			// 0.
			if (our_access<64 && our_access>=0)
			{
				tmp = tmp << our_access;
				if(set == true)
				{
					// For example, an access value of 3 gives tmp = 8, and OR-ing it in sets bit
					// 3.
					accessflag = tmp | accessflag;
				}
				else
				{
					// The inverted mask has every bit set except the target, so the AND clears
					// only that bit.
					tmp =  ~tmp;
					accessflag = tmp & accessflag;				
				} 
			}

		}
		/// <summary>
		/// Special getter function, this reads a bit in the accessflag.
		/// </summary>
		/// <param name="Access">Access flag to read</param>
		/// <returns>true-bit is set, false-bit is unset</returns>
		public bool GetAccessFlag(UserAccessTypes Access)
		{
			int our_access = Convert.ToInt32(Access); 
			long tmp=1;
			if (our_access<64 && our_access>=0)
			{
				tmp = tmp << our_access;
				return (tmp&accessflag)>0;
			}
			else return false;
		}

		/// <summary>
		/// array with strings with the areas this user has access to
		/// </summary>
		[XmlElement("Area")]
		public string[] Area
		{
			get
			{
				// The getter returns a copy, so editing the returned array does not change the
				// group. Use AddArea or the setter instead.
				string [] tmp = new string[area.Count];
				area.CopyTo(tmp);
				return tmp;
			}
			set
			{
				// A null value keeps the current areas rather than clearing them.
				if (value == null) return;
				ArrayList t = new ArrayList(value);

				area.Clear();
				foreach(string current in t)
				{
					area.Add(current);
				}
			}
		}
		
		/// <summary>
		///  add an area to the list of allowed areas
		/// </summary>
		/// <param name="Area">string with area id, like "MALDI"</param>
		public void AddArea(string Area)
		{
			area.Add(Area);
		}

		/// <summary>
		/// check if the list of allowed areas is empty or not
		/// </summary>
		/// <returns>true if areas exist, false if that list is empty</returns>
		public bool HasAreas()
		{
			return area.Count>0;
		}
		
		/// <summary>
		/// get all allowed areas back as one string
		/// </summary>
		/// <returns>one big string with all allowed areas</returns>
		public string GetAllAreas()
		{
			string greatResult="";
			for(int i=0; i<area.Count; i++)
			{
				// Areas are joined with no separator, so "MALDI" and "LC" give "MALDILC".
				greatResult +=area[i]; 
			}
			
			return greatResult;
		}

		/// <summary>
		/// removes all allowed area related entrys from this object
		/// </summary>
		public void RemoveAllAreas()
		{
			area.Clear();
		}
	}
}

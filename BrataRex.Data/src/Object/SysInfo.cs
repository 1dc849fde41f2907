using System;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// This class contains information 
    /// </summary>
    public class SysInfo
    {
        #region Private member function and variables
        private string name;
        private string objectID;
        private Base baseObject;
        /// <summary>
        /// The constructor that takes a name and an ID does not set this field, so there it keeps
        /// the enum default of 0 rather than MODULE_UNDEF.
        /// </summary>
        Data.Enumerators.EnumHardwareType hardwareType;
        #endregion

        public Data.Enumerators.EnumHardwareType HardwareType
        {
            get { return hardwareType; }
            set { hardwareType = value; }
        }
        #region Constructor
        /// <summary>
        /// Overload for constructor 2.
        /// </summary>
        public SysInfo()
        {
            this.name = "";
            this.objectID = "";
            this.baseObject = null;
            this.hardwareType =  Data.Enumerators.EnumHardwareType.MODULE_UNDEF;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns an empty string when there is no name, even if an object ID is set. The hardware
        /// type is never written out.
        /// </summary>
        public override string ToString()
        {
            if (name.Length > 0)
                return this.name + "," + this.objectID;
            else
                return "";
        }
        /// <summary>
        /// Overload for constructor 2.
        /// </summary>
        public SysInfo(string name, string objectID)
        {
            this.name = name;
            this.objectID = objectID;
            this.baseObject = null;
        }

        /// <summary>
        /// A null operand equals only null; two instances are equal when name and ID are.
        /// </summary>
        public static bool operator == (SysInfo a, SysInfo b)
        {
            if (System.Object.ReferenceEquals(a, null) != System.Object.ReferenceEquals(b, null))
                return false;
            if (System.Object.ReferenceEquals(a, b) == true)
                return true;

            return a.name == b.name && a.ObjectID == b.ObjectID; 
        }

        public static bool operator != (SysInfo a, SysInfo b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Overload for constructor 3. The string is divided into two strings by using the deliminater - ",". The first string inserted in the property Name the second into the property ObjectID
        /// </summary>
        public SysInfo(string Sys)
        {
            this.name = "";
            this.objectID = "";
            if (Sys.Length == 0)
                return;
            string[] strSplitt = Sys.Split(',');
            if (strSplitt.Length == 1)
                this.name = strSplitt[0];
            else if (strSplitt.Length == 2)
            {	
                this.name = strSplitt[0];
                this.objectID = strSplitt[1];
            }
            else if(strSplitt.Length == 3)
            {
                this.name = strSplitt[0];
                this.objectID = strSplitt[1];
                this.hardwareType = this.ParseHardwareType(strSplitt[2]);
            }
        }

        /// <summary>
        /// Expects a three-character token containing "HW" and reads its last digit as the enum
        /// value. For example "HW4" gives MODULE_DI8. A non-digit in that position throws a
        /// FormatException.
        /// </summary>
        Data.Enumerators.EnumHardwareType ParseHardwareType(string str)
        {
            if (str.Length == 3 && str.Contains("HW"))
                return (BrataRex.Data.Enumerators.EnumHardwareType)Convert.ToInt32(str.Substring(2, 1));
            else 
                return  Data.Enumerators.EnumHardwareType.MODULE_UNDEF;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This property contains/sets the name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// This property contains/sets the objectID.
        /// </summary>
        public string ObjectID
        {
            get { return this.objectID; }
            set { this.objectID = value; }
        }

        /// <summary>
        /// This property contains/sets the baseObject.
        /// </summary>
        public Base BaseObject
        {
            get { return this.baseObject; }
            set { this.baseObject = value; }
        }
        #endregion


    }
}

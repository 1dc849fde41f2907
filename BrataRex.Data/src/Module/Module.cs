/*
 * Describes one module in a module system: its Modbus address, type and identity text, version,
 * status, communication error and driver counters, and eight I/O values.
 * ModuleSlot.GetModuleSlotList fills instances from XML attributes and sorts them by ModuleID
 * through CompareTo. As a BaseFunction, a module also supplies a status text and a background
 * color chosen from its module type prefix.
 */
using System;

using System.Drawing;
using BrataRex.Data.Object;

namespace BrataRex.Data.Module
{
    /// <summary>
    /// Inherits BaseFunction and overrides its status text, color and event members.
    /// </summary>
    public class Module : BaseFunction, IComparable
    {
        private long modbusID;
        private string moduleType;
        private string moduleID;
        private long version;
        private long status;
        private long messageCounter;
        private long cRCErr;
        private long adressErr;
        private long functionErr;
        private long driverNoAnswer;
        private long driverLastException;
        private long driverNumberOfExceptions;
        private long driverTotalNoAnswer;


        public long DriverTotalNoAnswer
        {
            get { return driverTotalNoAnswer; }
            set { driverTotalNoAnswer = value; }
        }
        /// <summary>
        /// Created with eight entries per instance, indexed 0 to 7 for the attributes OI1 to OI8.
        /// The OIValue setter replaces the whole array.
        /// </summary>
        long[] iOValue = new long[8];
        public long[] OIValue { get { return iOValue; } set { iOValue = value; } }
        public long ModbusID { get { return modbusID; } set { modbusID = value; } }
        public string ModuleID { get { return moduleID; } set { moduleID = value; } }
        public string ModuleType { get { return moduleType; } set { moduleType = value; } }
        public long Version { get { return version; } set { version = value; } }
        public long Status { get { return status; } set { status = value; } }
        public long MessageCounter { get { return messageCounter; } set { messageCounter = value; } }
        public long CRCErr { get { return cRCErr; } set { cRCErr = value; } }
        public long AdressErr { get { return adressErr; } set { adressErr = value; } }
        public long FunctionErr { get { return functionErr; } set { functionErr = value; } }
        public long DriverNoAnswer { get { return driverNoAnswer; } set { driverNoAnswer = value; } }
        public long DriverLastException { get { return driverLastException; } set { driverLastException = value; } }
        public long DriverNumberOfExceptions { get { return driverNumberOfExceptions; } set { driverNumberOfExceptions = value; } }

        #region IComparable Members

        /// <summary>
        /// Anything that is not a Module, including null, compares as equal. Otherwise the ModuleID
        /// strings are compared with the culture-sensitive string.CompareTo, and a null ModuleID on
        /// this instance throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Module module = obj as Module;
            if (module == null) return 0;
            else return moduleID.CompareTo(module.moduleID);
        }

        #endregion


        /// <summary>
        /// Skriver ut rätt typ av statustext för avdelningen/objektet
        /// </summary>
        /// <returns></returns>
        protected override string StatusText()
        {
            // A module has no status text, whatever its state.
            return "";
        }

        /// <summary>
        /// Beräknar bakgrundsfärgen för modulen utifrån modultypen.
        /// </summary>
        /// <returns>Bakgrundsfärgen för avdelningen/objektet</returns>
        protected override System.Drawing.Color CurrentColor(object position)
        {
            // The position argument is not used here. Prefixes are tested in order and the first
            // match wins, so a type such as "CDI 81..." takes the alarm color; a null module type
            // throws.
            if (moduleType.StartsWith("CDI 81"))
            {
                return Settings.ColorScheme.Object.Alarm.AlarmColor;
            }
            else if (moduleType.StartsWith("CDO 81"))
            {
                return Settings.ColorScheme.Object.Manoeuvre.OnColor;
            }
            else if (moduleType.StartsWith("CAO 41"))
            {
                return Settings.ColorScheme.Object.AnalogOut.NormalColor;
            }
            else if (moduleType.StartsWith("CAI 8"))
            {
                return Settings.ColorScheme.Object.AnalogIn.NormalColor;
            }
            else if (moduleType.StartsWith("CPA"))
            {
                // This type gets a fixed color that does not come from the color scheme.
                return Color.LightGreen;
            }
            else
            {
                // Types that match none of the prefixes, including an empty type, get white.
                return Color.White;
            }
        }

        public override string EventTime
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public override string EventID
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
    }
}

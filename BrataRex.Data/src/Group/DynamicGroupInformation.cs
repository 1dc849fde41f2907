/*
 * Holds live counters for one group: object count, active alarms, active acknowledgements, a
 * status value and four kinds of manual override counts. The constructor calls Reset, and Reset
 * can also be called later to reuse one instance for a fresh count. NumberOfManuel is the only
 * derived value, and it is computed on each call rather than stored.
 */
namespace BrataRex.Data.Group
{
    public class DynamicGroupInformation
    {

        public DynamicGroupInformation()
        {
            Reset();
        }
        /// <summary>
        /// Sets every counter and the status back to zero.
        /// </summary>
        public void Reset()
        {
            numberOfObjects = 0;
            numberOfActivealarms = 0;
            numberOfAcknowledgeActive = 0;
            numberOfManuelManoeuvre = 0;
            numberOfManuelManoeuvreSys = 0;
            numberOfManuelAnalogOut = 0;
            numberOfManuelAnalogOutSys = 0;
            status = 0;
        }

        private int numberOfObjects;
        public int NumberOfObjects
        {
            set { numberOfObjects = value; }
            get { return numberOfObjects; }
        }

        private int numberOfActivealarms;
        public int NumberOfActivealarms
        {
            set { numberOfActivealarms = value; }
            get { return numberOfActivealarms; }
        }

        private int numberOfAcknowledgeActive;
        public int NumberOfAcknowledgeActive
        {
            set { numberOfAcknowledgeActive = value; }
            get { return numberOfAcknowledgeActive; }
        }

        private int status;
        public int Status
        {
            set { status = value; }
            get { return status; }
        }

        private int numberOfManuelManoeuvre;
        public int NumberOfManuelManoeuvre
        {
            set { numberOfManuelManoeuvre = value; }
            get { return numberOfManuelManoeuvre; }
        }

        private int numberOfManuelManoeuvreSys;
        public int NumberOfManuelManoeuvreSys
        {
            set { numberOfManuelManoeuvreSys = value; }
            get { return numberOfManuelManoeuvreSys; }
        }

        private int numberOfManuelAnalogOut;
        public int NumberOfManuelAnalogOut
        {
            set { numberOfManuelAnalogOut = value; }
            get { return numberOfManuelAnalogOut; }
        }

        private int numberOfManuelAnalogOutSys;
        public int NumberOfManuelAnalogOutSys
        {
            set { numberOfManuelAnalogOutSys = value; }
            get { return numberOfManuelAnalogOutSys; }
        }

        /// <summary>
        /// Adds the plain and system counts of manual manoeuvres and manual analog outputs; alarms,
        /// acknowledgements and objects are not included. For example, counts of 2, 1, 0 and 3 give
        /// 6.
        /// </summary>
        public int NumberOfManuel()
        {
            return numberOfManuelAnalogOutSys + numberOfManuelAnalogOut + numberOfManuelManoeuvreSys + numberOfManuelManoeuvre;
        }

    }

}

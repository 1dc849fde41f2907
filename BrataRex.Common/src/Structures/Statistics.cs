/*
 * Holds one statistics row as settable properties with no logic of their own. The five event times
 * are nullable, so a row can tell a time that has not been set from a real one, while the run
 * times, counters and value start at zero.
 */
using System;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// One row of the statistics table: times of the latest changes, counters and run times of
    /// an object. A time that has not happened stays null.
    /// </summary>
    public class Statistics
    {
        private int objectID;
        /// <summary>
        /// The times start as null. Reading .Value on one of them throws InvalidOperationException
        /// until it has been set, so readers should check HasValue first.
        /// </summary>
        private DateTime? timeAlarm;
        private DateTime? timeNormal;
        private DateTime? timeOn;
        private DateTime? timeOff;
        private DateTime? timeReset;
        /// <summary>
        /// The run times are long and the counters are int. Nothing here ties a counter to its run
        /// time or keeps the two consistent.
        /// </summary>
        private long alarmRunTime;
        private int alarmCounter;
        private long runTime;
        private int counter;
        /// <summary>
        /// A free numeric value of the row, stored as a double.
        /// </summary>
        private double statValue;

        public int ObjectID { get { return objectID; } set { objectID = value; } }
        public DateTime? TimeAlarm { get { return timeAlarm; } set { timeAlarm = value; } }
        public DateTime? TimeNormal { get { return timeNormal; } set { timeNormal = value; } }
        public DateTime? TimeOn { get { return timeOn; } set { timeOn = value; } }
        public DateTime? TimeOff { get { return timeOff; } set { timeOff = value; } }
        public DateTime? TimeReset { get { return timeReset; } set { timeReset = value; } }
        public long AlarmRunTime { get { return alarmRunTime; } set { alarmRunTime = value; } }
        public int AlarmCounter { get { return alarmCounter; } set { alarmCounter = value; } }
        public long RunTime { get { return runTime; } set { runTime = value; } }
        public int Counter { get { return counter; } set { counter = value; } }
        public double StatValue { get { return statValue; } set { statValue = value; } }
    }
}

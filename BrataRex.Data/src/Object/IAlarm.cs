using System;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// This interface is of importans beacause it determines if the class that implements this interface should store events in the event table.
    /// </summary>
    public interface IAlarm
    {
        /// <summary>
        /// This function returns if this class can generate alarms.
        /// True = It can generate alarms and events.
        /// False = Is can not generate alarms and events
        /// </summary>
        /// <returns></returns>
        bool CanAlarm();
    }
}

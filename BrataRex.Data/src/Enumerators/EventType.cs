/*
 * Two event kinds, event list and program log, with implicit values 0 and 1.
 */
namespace BrataRex.Data.Enumerators
{
    public enum EventType
    {
        EVENTLIST,
        PROGRAMLOG
    }
}

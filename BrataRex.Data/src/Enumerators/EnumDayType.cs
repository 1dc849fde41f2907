namespace BrataRex.Enumerators
{
    /// <summary>
    /// Day types of time schedules and the calendar, in the order of TimeSchedule.Data's
    /// dayTypeName list.
    /// </summary>
    public enum EnumDayType
    {
        Everyday = 0,
        Weekday = 1,
        Monday = 2,
        Tuesday = 3,
        Wednesday = 4,
        Thursday = 5,
        Friday = 6,
        Saturday = 7,
        Sunday = 8,
        StorHelgafton = 9,
        Helgdag = 10,
        Special1 = 11,
        Special2 = 12,
        Special3 = 13
    }
}

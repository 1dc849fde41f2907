/*
 * Holds a start time and a stop time as plain text, together with the day type they apply to,
 * without parsing or validating either time.
 */
using System;
using BrataRex.Enumerators;

namespace BrataRex.Data.Object
{
  public class TimePoint {
      private String startTime;
      private String stopTime;
      private EnumDayType dayType;

      public String StartTime {
	get { return startTime; }
	set { startTime = value; }
      }

      public String StopTime {
	get { return stopTime; }
	set { stopTime = value; }
      }

      public EnumDayType DayType {
          get { return dayType; }
          set { dayType = value; }
      }

  }
}

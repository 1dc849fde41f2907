/*
 * Orders Base objects for non-generic sorts through IComparer by one key fixed at construction:
 * position in the group, group ID, event ID or alarm priority, each ascending or descending. Nulls
 * always sort after non-null objects. Alarm-priority mode ranks each object from its alarm and
 * acknowledgement flags, breaks ties by the alarm class from GetAlarmClass as ranked by
 * AlarmClassXgeY, and then by numeric object ID through ObjectIDSort.
 */
using System;
using System.Collections;

using BrataRex.Data.Group;
using BrataRex.Data.Enumerators;

namespace BrataRex.Data.Object.Sort
{
	/// <summary>
	/// Sortieren der Objektliste um User beim Einstieg eine definierte Sortierung anzuzeigen
	/// </summary>
	public class SortObjectList : IComparer
	{
		/// <summary>
		/// Read on every Compare; a value outside the four handled kinds makes every non-null pair
		/// compare equal.
		/// </summary>
		private SortObjectListType sortType;	//Art der Sortierung der Objektliste

		//StandartKonstruktor
		//Setzen der Vorgabesortierung
		public SortObjectList()
		{
			sortType = SortObjectListType.GroupIDAscending;
		}

		public SortObjectList(SortObjectListType st)
		{
			sortType = st;
		}

		/// <summary>
		/// Only Alarm, Manoeuvre and AnalogIn have an alarm class, a Manoeuvre taking it from its
		/// alarm module; any other type yields an empty string, which ranks lowest in
		/// AlarmClassXgeY.
		/// </summary>
		private string GetAlarmClass(Base o) 
		{
			if(o.ObjectType == ObjectType.Alarm) 
			{
				return ((Alarm)o).AlarmClass;
			}
			else if(o.ObjectType == ObjectType.Manoeuvre) 
			{
				return ((Manoeuvre)o).GetAlarmModule().AlarmClass;

			}
			else if(o.ObjectType == ObjectType.AnalogIn) 
			{
				return ((AnalogIn)o).AlarmClass;
			}
			return "";
		}

		int IComparer.Compare(object x, object y)
		{
			//Objakt-Prüfung
			if(x == null && y == null)
			{
				return 0;
			}
			
			if(x == null)
			{
				return 1;
			}

			if(y == null)
			{
				return -1;
			}

			//Sortierung X oder Y Objekt immer
			if(sortType == SortObjectListType.GroupSortAscending || sortType == SortObjectListType.GroupSortDescending)
			{
				// Compares SortIndexInGroup numerically, e.g. indexes 2 and 5 give -1 ascending
				// and 1 descending.
				if(((Base)x).SortIndexInGroup == ((Base)y).SortIndexInGroup)
				{
					return 0;
				}
				if(((Base)x).SortIndexInGroup < ((Base)y).SortIndexInGroup)
				{
					if(sortType == SortObjectListType.GroupSortAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					if(sortType == SortObjectListType.GroupSortAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}				 
			}

			//Sortierung X oder Y Objekt immer
			if(sortType == SortObjectListType.GroupIDAscending || sortType == SortObjectListType.GroupIDDescending)
			{
				if(((Base)x).GroupID.CompareTo(((Base)y).GroupID) == 0)
				{
					return 0;
				}
				if(((Base)x).GroupID.CompareTo(((Base)y).GroupID) < 0)
				{
					if(sortType == SortObjectListType.GroupIDAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					if(sortType == SortObjectListType.GroupIDAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}				 
			}

			//sortieren nach EventID
			if(sortType == SortObjectListType.EventIDAscending || sortType == SortObjectListType.EventIDDescending)
			{
				if(((Base)x).EventID == ((Base)y).EventID)
				{
					return 0;
				}

				// An empty EventID on either side compares equal to anything, so such objects are
				// not ordered by this key.
				if(((Base)x).EventID.Length == 0 || ((Base)y).EventID.Length == 0) 
				{
					return 0;
				}

				// Equal numeric values with different text, such as "07" and "7", count as equal.
				if(Convert.ToInt32(((Base)x).EventID) == Convert.ToInt32(((Base)y).EventID))
				{
					return 0;
				}
				// Both IDs are parsed with Convert.ToInt32, so ordering is numeric: "9" sorts
				// before "10" ascending.
				if(Convert.ToInt32(((Base)x).EventID) < Convert.ToInt32(((Base)y).EventID))
				{
					if(sortType == SortObjectListType.EventIDAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					if(sortType == SortObjectListType.EventIDAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}				 
			}

			// Sortieren nach Alarmzustand
			// Prio 1 - Alarm unquittiert
			// Prio 2 - kein Alarm unquittiert
			// Prio 3 - Alarm quittiert
			// Prio 4 - kein Alarm quittiert
			if(sortType == SortObjectListType.AlarmPrioAscending || sortType == SortObjectListType.AlarmPrioDescending)
			{
				// Priority 4 stays when none of the three checks below match, that is no alarm and
				// nothing to acknowledge, and its alarm class stays empty.
				int intPrio_X = 4;
				string strAlarmClass_X = "";
					
				int intPrio_Y = 4;
				string strAlarmClass_Y = "";

				// The three conditions exclude each other, so at most one assignment runs for each
				// object.
				if (((Base)x).IsAlarm() && ((Base)x).IsNotAcknowledge())
				{
					intPrio_X = 1;
					strAlarmClass_X = GetAlarmClass(((Base)x));
				}
				if(!((Base)x).IsAlarm() && ((Base)x).IsNotAcknowledge()) 
				{
					intPrio_X = 2;
					strAlarmClass_X = GetAlarmClass(((Base)x));
				}
				if (((Base)x).IsAlarm() && !((Base)x).IsNotAcknowledge()) 
				{
					intPrio_X = 3;
					strAlarmClass_X = GetAlarmClass(((Base)x));
				}

				if (((Base)y).IsAlarm() && ((Base)y).IsNotAcknowledge()) 
				{
					intPrio_Y = 1;
					strAlarmClass_Y = GetAlarmClass(((Base)y));
				}
				if(!((Base)y).IsAlarm() && ((Base)y).IsNotAcknowledge()) 
				{
					intPrio_Y = 2;
					strAlarmClass_Y = GetAlarmClass(((Base)y));
				}
				if (((Base)y).IsAlarm() && !((Base)y).IsNotAcknowledge()) 
				{
					intPrio_Y = 3;
					strAlarmClass_Y = GetAlarmClass(((Base)y));
				}
				
				if (intPrio_X == 0 && intPrio_Y == 0) 
				{
					return ObjectIDSort(((Base)x).ObjectID,((Base)y).ObjectID);
				}
				
				if (intPrio_X > 0 && intPrio_Y == 0) 
				{
					if(sortType == SortObjectListType.AlarmPrioAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}

				if(intPrio_X == 0 && intPrio_Y > 0)	
				{
					if(sortType == SortObjectListType.AlarmPrioAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				
				if(intPrio_X > intPrio_Y)
				{
					if(sortType == SortObjectListType.AlarmPrioAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}

				// A lower priority number comes first ascending: an unacknowledged alarm (1)
				// against an acknowledged alarm (3) returns -1.
				if(intPrio_X < intPrio_Y)
				{
					if (sortType == SortObjectListType.AlarmPrioAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
								
				if(intPrio_X == intPrio_Y) 
				{
					// Ties within the same priority and class, or classes of the same rank, are
					// broken by numeric ObjectID.
					if(strAlarmClass_X == strAlarmClass_Y || (!AlarmClassXgeY(strAlarmClass_X,strAlarmClass_Y) && !AlarmClassXgeY(strAlarmClass_Y,strAlarmClass_X))) 
					{
						return ObjectIDSort(((Base)x).ObjectID,((Base)y).ObjectID);
					}
					// Within one priority a higher-ranked class comes first ascending: x class "1"
					// against y class "3" makes AlarmClassXgeY true and returns -1.
					if(AlarmClassXgeY(strAlarmClass_X,strAlarmClass_Y))
					{
						if(sortType == SortObjectListType.AlarmPrioAscending)
						{
							return -1;
						}
						else
						{
							return 1;
						}
					}
					if(sortType == SortObjectListType.AlarmPrioAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}

			}
			return 0;
		}

		/// <param name="X">X</param>
		/// <param name="Y">Y</param>
		private int ObjectIDSort(string X,string Y) 
		{
			try 
			{				
				long iX = Convert.ToInt64(X);
				long iY = Convert.ToInt64(Y);

				if(iX < iY) 
				{
					return -1;
				}
				else 
				{
					// Equal IDs return 0. Unparsable or null IDs are compared as text below.
					return iX == iY ? 0 : 1;
				}
			}
			catch(OverflowException) 
			{
			}
			catch(ArgumentException) 
			{
			}
			catch(FormatException) 
			{
			}	
			// Vergleich als Text
			return string.CompareOrdinal(X, Y);
		}

		/// <summary>
		/// Returns true when X outranks Y: a non-empty class outranks an empty one, two empties
		/// tie, and otherwise only the first character counts, its code minus 48 turning digits
		/// into 0 to 9, with the lower number ranking higher.
		/// </summary>
		private bool AlarmClassXgeY(string X,string Y) 
		{
			if(X.Length == 0 && Y.Length > 0) 
			{
				return false;
			}
			else if(Y.Length == 0 && X.Length > 0)
			{
				return true;
			}
			else if(Y.Length == 0 && X.Length == 0) 
			{
				return false;
			}
			else 
			{
				char X_char0 = X[0];
				int X_int = (int)X_char0;
				X_int = X_int - 48;
				if(X_int == 0) 
				{
					// A leading '0' maps to 100 so it ranks below classes starting with 1 to 9;
					// "0" against "2" gives 100 < 2, false.
					X_int = 100;
				}

				char Y_char0 = Y[0];
				int Y_int = (int)Y_char0;
				Y_int = Y_int - 48;
				if(Y_int == 0) 
				{
					Y_int = 100;
				}
					
				// Because the test is strictly less-than, equal first characters such as "2A" and
				// "2B" give false both ways, and the caller treats them as a tie.
				return (X_int < Y_int);

			}
		}

	}
}

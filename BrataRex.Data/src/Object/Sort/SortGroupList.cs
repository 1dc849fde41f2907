/*
 * Orders Group objects for non-generic sorts through IComparer, by name or by ID, ascending or
 * descending as chosen at construction. Nulls always sort after non-null entries in either
 * direction. In name mode the groups whose Id is CCU, PC or USER come before all other groups when
 * ascending and after them when descending, while they compare equal among themselves.
 */
using System;
using System.Collections;

using BrataRex.Data.Group;

namespace BrataRex.Data.Object.Sort
{
	/// <summary>
	/// Sortieren der Objektliste um User beim Einstieg eine definierte Sortierung anzuzeigen
	/// </summary>
	public class SortGroupList : IComparer
	{
		/// <summary>
		/// Read on every Compare; a value outside the four name and ID kinds makes every non-null
		/// pair compare equal.
		/// </summary>
		private SortGroupListType sortType;	//Art der Sortierung der Objektliste

		//StandartKonstruktor
		//Setzen der Vorgabesortierung
		public SortGroupList()
		{
			sortType = SortGroupListType.GroupIDAscending;
		}

		public SortGroupList(SortGroupListType st)
		{
			sortType = st;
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
				// A null x returns 1 so it goes behind y, and a null y returns -1, so nulls stay
				// at the end whatever the sort type.
				return 1;
			}

			if(y == null)
			{
				return -1;
			}

			//Sortierung X oder Y Objekt immer
			if(sortType == SortGroupListType.GroupNameAscending || sortType == SortGroupListType.GroupNameDescending)
			{
				//Name gleich
				if(((BrataRex.Data.Group.Group)x).Name == ((BrataRex.Data.Group.Group)y).Name)
				{
					return 0;
				}

				//Name gleich
				if(((BrataRex.Data.Group.Group)x).Name.CompareTo(((BrataRex.Data.Group.Group)y).Name) == 0)
				{
					return 0;
				}

				//unsere Sondergruppen
				if(((BrataRex.Data.Group.Group)x).Id == "CCU" || ((BrataRex.Data.Group.Group)x).Id == "PC" || ((BrataRex.Data.Group.Group)x).Id == "USER")
				{
					// Two special groups stop here at 0, so CCU, PC and USER keep no fixed order
					// among themselves.
					if(((BrataRex.Data.Group.Group)y).Id == "CCU" || ((BrataRex.Data.Group.Group)y).Id == "PC" || ((BrataRex.Data.Group.Group)y).Id == "USER")
					{
						return 0;
					}
				}

				// From here at most one side is special; x = CCU against an ordinary group gives
				// -1 ascending, placing CCU first whatever its name.
				if(((BrataRex.Data.Group.Group)x).Id == "CCU")
				{
					if(sortType == SortGroupListType.GroupNameAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}

				if(((BrataRex.Data.Group.Group)y).Id == "CCU")
				{
					if(sortType == SortGroupListType.GroupNameAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}

				if(((BrataRex.Data.Group.Group)x).Id == "PC")
				{
					if(sortType == SortGroupListType.GroupNameAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}

				if(((BrataRex.Data.Group.Group)y).Id == "PC")
				{
					if(sortType == SortGroupListType.GroupNameAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}

				if(((BrataRex.Data.Group.Group)x).Id == "USER")
				{
					if(sortType == SortGroupListType.GroupNameAscending)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}

				if(((BrataRex.Data.Group.Group)y).Id == "USER")
				{
					if(sortType == SortGroupListType.GroupNameAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}

				//Name normal
				if(((BrataRex.Data.Group.Group)x).Name.CompareTo(((BrataRex.Data.Group.Group)y).Name) < 0)
				{
					// Ordinary groups compare by name with String.CompareTo, which is
					// culture-sensitive; after the equality checks above, the else branch only
					// sees names that sort after y.
					if(sortType == SortGroupListType.GroupNameAscending)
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
					if(sortType == SortGroupListType.GroupNameAscending)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}	
			}

			//ID
			if(sortType == SortGroupListType.GroupIDAscending || sortType == SortGroupListType.GroupIDDescending)
			{
				//ID gleich
				if(((BrataRex.Data.Group.Group)x).Id == ((BrataRex.Data.Group.Group)y).Id)
				{
					return 0;
				}

				//ID gleich
				if(((BrataRex.Data.Group.Group)x).Id.CompareTo(((BrataRex.Data.Group.Group)y).Id) == 0)
				{
					return 0;
				}

				// ID mode has no special-group rule and compares ids as text, so "10" sorts before
				// "9" ascending.
				if(((BrataRex.Data.Group.Group)x).Id.CompareTo(((BrataRex.Data.Group.Group)y).Id) < 0)
				{
					if(sortType == SortGroupListType.GroupIDAscending)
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
					if(sortType == SortGroupListType.GroupIDAscending)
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
	}
}

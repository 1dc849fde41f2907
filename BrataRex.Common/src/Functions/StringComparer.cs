/*
 * Orders strings with null first, then by length, then by String.CompareTo, so 9 sorts before 10;
 * CopyClickOneFile uses this order to try version folders from the end.
 */
using System;
using System.Collections.Generic;

namespace BrataRex.Common.Functions
{
    public class StringComparer : IComparer<String>
    {
        public int Compare(String x, String y)
        {
            if (x == null)
                if (y == null)
                    return 0;
                else
                    return -1;
            else
            {
                if (y == null)
                    return 1;
                else
                {
                    int retval = x.Length.CompareTo(y.Length);
                    if (retval != 0)
                        return retval;
                    else
                        return x.CompareTo(y);
                }
            }
        }
    }
}

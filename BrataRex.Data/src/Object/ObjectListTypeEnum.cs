/*
 * Kinds of object list, with fixed values 1 through 5.
 */
namespace BrataRex.Data.Object
{
    using System;

    public enum ObjectListTypeEnum
    {
        STATIC = 1,
        DYNAMIC = 2,
        EVENT = 3,
        GROUP = 4,
        PROGRAMLOG = 5
    }
}

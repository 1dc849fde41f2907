/*
 * Struct holding a command's object ID, plant ID, and current and new value strings.
 */
namespace BrataRex.Data.Object
{
    using System;

    public struct CommandInfo
    {
        public string objectID;
        public int plantID;
        public string currentValue;
        public string newValue;
    }
}

using System;

namespace BrataRex.Atlas.Managers
{
    public static class WindowManager
    {
        /// <summary>
        /// The server's current time; the server is this machine.
        /// </summary>
        public static DateTime GetCurrentServerTime()
        {
            return DateTime.Now;
        }
    }
}

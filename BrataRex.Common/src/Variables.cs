/*
 * Static fields hold process-wide paths and connection flags that any code can read or set without
 * locking.
 */
namespace BrataRex.Common
{
    // Globala variabler
    public class Variables
    {
        public static string workingFolder = "";
        public static bool ClientRunInAvalon = false;
        public static bool ConnectedToAvalonServer = false;
        public static bool ConnectToLocalhost = false;
        public static string LocalIpAdress = "";
        public static bool TouchScreen = false;

        public static string UserConfigFileName = "";
        public static string UserConfigFileInfo = "";
        public static string UserConfigFilePath = "";

        /// <summary>
        /// Non-short-circuit &amp; on two bools: true only when both flags are true.
        /// </summary>
        public static bool ConnectedToLocalAvalonServer()
        {
            return ConnectedToAvalonServer & ConnectToLocalhost;

        }
    }
}

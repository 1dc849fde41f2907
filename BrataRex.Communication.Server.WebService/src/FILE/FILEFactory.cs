/*
 * Lazily creates one LCFile and returns that same object on every call.
 */
using System.Web;


namespace BrataRex.Communication.Server.WebService.FILE
{
    public class FILEFactory
    {
        private static LCFile fileSingleton;

        private FILEFactory()
        {
        }

        /// <summary>
        /// Only the first call's root is used; later calls return the existing object.
        /// </summary>
        public static LCFile GetInstance(string MelneniaRoot)
        {
            if (fileSingleton == null)
            {
                fileSingleton = new LCFile(MelneniaRoot);
            }

            return fileSingleton;
        }
    }
}

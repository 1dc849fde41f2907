/*
 * Lazily builds a single shared MySQL data-access object and returns it as IDAL to every caller,
 * locking so that concurrent first calls create it only once.
 */
using System.Web;

using BrataRex.Communication.Server.WebService.DAL;


namespace BrataRex.Communication.Server.WebService.DAL
{
    public class DALFactory
    {
        private static MySQL dalSingleton;
        private static readonly object instanceLock = new object();

        private DALFactory()
        {
        }

        /// <summary>
        /// Only the first call's arguments are used; later calls ignore theirs and get the existing
        /// object.
        /// </summary>
        public static IDAL GetInstance(string MapPath, string dataDBName, string dataServerHost, int dataPort, string trendDBName, string MelneniaRoot, int ObjectBufferLength)
        {
            lock (instanceLock)
            {
                if (dalSingleton == null)
                {
                    dalSingleton = new MySQL(MapPath, dataDBName, dataServerHost, dataPort, trendDBName, MelneniaRoot, ObjectBufferLength);
                }
            }

            return dalSingleton;
        }
    }
}

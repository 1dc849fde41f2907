/*
 * Keeps one shared MySQLTrend: the first GetInstance call creates it from its arguments, and later
 * calls return that same object and ignore the arguments they pass. The private constructor keeps
 * the factory itself from being instantiated.
 */
using System;
using System.Web;
using System.Data.Odbc;
using BrataRex.TrendAndEventHistory;

namespace BrataRex.Communication.Server.WebService.TREND
{
    public class TRENDFactory
    {
        private static BrataRex.TrendAndEventHistory.TREND.MySQLTrend trendSingleton = null;

        private TRENDFactory()
        {
        }

        public static ITREND GetInstance(String trendDBName, String trendServerHost, int trendPort, Boolean trendYearTable)
        {
            if (trendSingleton == null)
            {
                trendSingleton = new BrataRex.TrendAndEventHistory.TREND.MySQLTrend(trendDBName, trendServerHost, trendPort, trendYearTable);
            }
            return trendSingleton;
        }
    }
}

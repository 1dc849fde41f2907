namespace BrataRex.TrendAndEventHistory.TREND
{
    /// <summary>
    /// The trend and event history kept in the MySQL trend database.
    /// </summary>
    public class MySQLTrend : ITREND
    {
        private string trendDBName;
        private string trendServerHost;
        private int trendPort;
        private bool trendYearTable;

        public MySQLTrend(string trendDBName, string trendServerHost, int trendPort, bool trendYearTable)
        {
            this.trendDBName = trendDBName;
            this.trendServerHost = trendServerHost;
            this.trendPort = trendPort;
            this.trendYearTable = trendYearTable;
        }
    }
}

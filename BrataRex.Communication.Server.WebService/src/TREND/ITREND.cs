namespace BrataRex.TrendAndEventHistory
{
    /// <summary>
    /// The trend and event history part.
    /// </summary>
    public interface ITREND
    {
    }
}

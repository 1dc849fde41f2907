namespace BrataRex.Data.Object
{
    /// <summary>
    /// Marks object types whose value can be forced.
    /// </summary>
    public interface IForcedObject
    {
    }
}

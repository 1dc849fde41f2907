namespace BrataRex.Common.Structures
{
    /// <summary>
    /// An object of a trend group and the colour its curve is drawn in.
    /// </summary>
    public class TrendObject
    {
        private string objectID;
        private string color;

        public string ObjectID { get { return objectID; } set { objectID = value; } }
        public string Color { get { return color; } set { color = value; } }
    }
}

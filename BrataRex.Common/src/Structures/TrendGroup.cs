using System.Collections.Generic;

namespace BrataRex.Common.Structures
{
    /// <summary>
    /// Trend group
    /// </summary>
    public class TrendGroup
    {
        /// <summary>
        /// Stays null until Name is set.
        /// </summary>
        private string name;
        private List<TrendObject> trendObject = new List<TrendObject>();
        
        /// <summary>
        /// Constructor
        /// </summary>
        public TrendGroup()
        {
        }

        /// <summary>
        /// Get/Set function for trend group name
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Get function for trend objects list
        /// </summary>
        public List<TrendObject> TrendObject
        {
            get
            {
                // Returns the stored list itself, so changes made by callers alter this group
                // directly.
                return this.trendObject;
            }
        }

        /// <summary>
        /// New object will be added to the trend group
        /// </summary>
        public void AddTrendObject(string objectID, string color)
        {
            TrendObject to = new TrendObject();
            to.ObjectID = objectID; 
            to.Color = color;
            // IDs are not checked, so the same object ID can be added more than once.
            this.trendObject.Add(to);
        }
    }
}

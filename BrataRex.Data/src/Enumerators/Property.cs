/*
 * Holds one property's display name, property name and visibility flag. Both names start as empty
 * strings, the flag starts true, and all three have plain get and set access.
 */
namespace BrataRex.Data.Enumerators
{
    public class Property
    {
        private string displayName = "";

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private string propertyName = "";

        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        private bool visible = true;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

    }
}

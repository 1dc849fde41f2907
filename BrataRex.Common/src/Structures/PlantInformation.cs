/*
 * A plain holder for one plant's id, name, description, master password and CCU number. Every
 * field starts as the empty string rather than null, so a new object reads as blank values until
 * the setters fill it.
 */
namespace BrataRex.Common.Structures
{
    /// <summary>
    /// The plant's row of the PlantInfo table.
    /// </summary>
    public class PlantInformation
    {
        private string id = "";
        private string name = "";
        private string description = "";
        private string masterPwd = "";
        private string ccuNumber = "";

        public string ID { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string MasterPwd { get { return masterPwd; } set { masterPwd = value; } }
        public string CCUNumber { get { return ccuNumber; } set { ccuNumber = value; } }
    }
}

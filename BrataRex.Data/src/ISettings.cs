using System.Collections.Generic;
using System.Drawing;
using BrataRex.Data.Enumerators;

namespace BrataRex.Data
{
    /// <summary>
    /// This interface is a generic interface to retriev data between second layer (Data classes) and first level (GUI) classes.
    /// With this interface it is possible to build classes in the second layer that will take a propertglist as input/output and convert this to correct text that will be 
    /// placed inside the controll.
    /// </summary>
    public interface ISettings
    {
        System.Drawing.Font Font { get; set; }
        /// <summary>
        /// This property returns the status text for an object. For an indication object it could be (on/off), for a manouvre object it could be (auto/manual), for a alarm object it 
        /// could be (alarm/normal).
        /// </summary>
        string GetStatusText { get;}
        /// <summary>
        /// This function returns the color object o fthe current value.
        /// </summary>
        /// <returns></returns>
        Color GetCurrentColor(bool state);
        /// <summary>
        /// This function takes a propertieslist as input arguement and builds a list of key/value pairs. 
        /// </summary>
        /// <param name="propertiesList"></param>
        /// <returns></returns>
        System.Collections.ArrayList GetListText(List<BrataRex.Data.Enumerators.Property> propertiesList);
    }
}

using System;
using System.Drawing;
using BrataRex.Atlas.Managers;
using BrataRex.Data;
using BrataRex.Data.Enumerators;
using BrataRex.Common.Functions;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Data.Object;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// This class represents a value with its text color.
    /// </summary>
    public class SysInfoValue
    {
        private double value;
        private Color color;

        /// <summary>
        /// This property conains the value.
        /// </summary>
        public double Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// This property contins the color for the text
        /// </summary>
        public Color Color
        {
            get { return this.color; }
        }

        /// <summary>
        /// Class cosntuctor 1
        /// </summary>
        /// <param name="value">The value to the the value property</param>
        /// <param name="color">The value to set the text color</param>
        public SysInfoValue(double value, Color color)
        {
            this.value = value;
            this.color = color;
        }
    }
}

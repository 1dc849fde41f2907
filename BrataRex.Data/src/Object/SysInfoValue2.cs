using System;
using System.Drawing;
using BrataRex.Atlas.Managers;
using BrataRex.Data;
using BrataRex.Data.Enumerators;
using BrataRex.Common.Functions;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// This class represents SysInfoValue2. 
    /// </summary>
    public class SysInfoValue2
    {
        #region Private metoder
        private Base baseObject;
        private int number;
        private bool init = false;
        private string caption;
        private string prefix;
        private bool editableConstant;
        #endregion

        #region Properties
        /// <summary>
        /// This property contains/sets the object
        /// </summary>
        public Base BaseObject
        {
            get { return this.baseObject; }
            set { this.baseObject = value; }
        }

        /// <summary>
        /// This property returns the number (655A - 655F)
        /// </summary>
        public Char Number
        {
            get
            {
                return Convert.ToChar(number + 64);
            }
        }

        /// <summary>
        /// This property is true (always) after the constructor has been called
        /// </summary>
        public bool Init
        {
            get { return init; }
        }

        /// <summary>
        /// This property returns the name of the object or ""
        /// </summary>
        public string ListName
        {
            // The object name takes precedence. A constant is listed under the translated
            // "Konstant" label, and an empty prefix gives an empty name.
            get 
            {
                if (baseObject != null)
                    return baseObject.ObjectName;
                else if (this.prefix != "")
                    return LM.Text("Konstant");
                else 
                    return ""; 
            }
        }

        /// <summary>
        /// This property contains or sets the caption.
        /// </summary>
        public string Caption
        {
            get { return this.caption; }
            set { this.caption = value; }
        }

        /// <summary>
        /// This function check if the regulator prefix is the 'ID'.
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        private bool CheckRegulatorPrfeixIsOutPut(string prefix)
        {
            // The length check guards the indexing below. A null prefix would throw here, because
            // Length is read without a null test.
            if (prefix.Length > 2)
            {
                Char char0 = prefix[0];
                Char charLast = prefix[prefix.Length- 1];
                if (char0 == 'R' || char0 == 'r')
                    if (charLast >= 'A' && charLast <= 'I')
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// This property returns the status of the object or "".
        /// </summary>
        public string Status
        {
            get 
            {
                if (baseObject != null)
                {
                    if (this.CheckRegulatorPrfeixIsOutPut(this.prefix))
                        return LM.Text("N/A");
                    else
                        return baseObject.GetStatusText;
                }
                else if (this.prefix != "")
                    return "";
                else
                    return "";
            }
        }

        /// <summary>
        /// This function returns the valu for the prefix.
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        static public string GetValue(string prefix)
        {
            double doubleValue;
            if (Functions.StringToDouble(prefix, out doubleValue))
                return doubleValue.ToString();
            else if (prefix.ToUpper().EndsWith("TILL"))
                return "1";
            else if (prefix.ToUpper().EndsWith("FRÅN"))
                return "0";
            else if (prefix.ToUpper().EndsWith("PI"))
                return "3.14";
            else if (prefix.ToUpper().EndsWith("SEK"))
            {
                return WindowManager.GetCurrentServerTime().Second.ToString();
            }
            else if (prefix.ToUpper().EndsWith("MINUT"))
            {
                return WindowManager.GetCurrentServerTime().Minute.ToString();
            }
            else if (prefix.ToUpper().EndsWith("TIMME"))
            {
                return WindowManager.GetCurrentServerTime().Hour.ToString();
            }
            else if (prefix.ToUpper().EndsWith("KLOCKA"))
            {
                // Uses a 24-hour clock ("HH"), so 14:05:09 gives "140509".
                return WindowManager.GetCurrentServerTime().ToString("HHmmss");
            }
            else if (prefix.ToUpper().EndsWith("ÅR"))
            {
                return WindowManager.GetCurrentServerTime().ToString("yyyy");
            }
            else if (prefix.ToUpper().EndsWith("MÅNAD"))
            {
                return WindowManager.GetCurrentServerTime().Month.ToString();
            }
            else if (prefix.ToUpper().EndsWith("DAG") && !prefix.ToUpper().EndsWith("VDAG"))
            {
                return WindowManager.GetCurrentServerTime().Day.ToString();
            }
            else if (prefix.ToUpper().EndsWith("DATUM"))
            {
                // Two-digit year, month and day. For example 2024-03-07 gives "240307".
                return WindowManager.GetCurrentServerTime().ToString("yyMMdd");
            }
            else if (prefix.ToUpper().EndsWith("VDAG"))
            {
                // DayOfWeek counts Sunday as 0. It is remapped to 7 so that the week runs Monday =
                // 1 to Sunday = 7.
                int value = (int)WindowManager.GetCurrentServerTime().DayOfWeek;
                if (value == 0)
                    value = 7;
                return value.ToString();
            }
            else if (prefix.ToUpper().EndsWith("VARD"))
            {
                return LM.Text("N/A");
            }
            else if (prefix.ToUpper().EndsWith("MÅN"))
            {
                return CheckDay(1);
            }
            else if (prefix.ToUpper().EndsWith("TIS"))
            {
                return CheckDay(2);
            }
            else if (prefix.ToUpper().EndsWith("ONS"))
            {
                return CheckDay(3);
            }
            else if (prefix.ToUpper().EndsWith("TOR"))
            {
                return CheckDay(4);
            }
            else if (prefix.ToUpper().EndsWith("FRE"))
            {
                return CheckDay(5);
            }
            else if (prefix.ToUpper().EndsWith("LÖR"))
            {
                return CheckDay(6);
            }
            else if (prefix.ToUpper().EndsWith("SÖN"))
            {
                return CheckDay(7);
            }
            else
                return LM.Text("N/A");
        }

        /// <summary>
        /// This property returns the value or ""
        /// </summary>
        public string Value
        {
            get
            {
                // An object value takes precedence over a constant. An empty prefix with no object
                // gives an empty string.
                if (baseObject != null)
                {
                    if (this.CheckRegulatorPrfeixIsOutPut(this.prefix))
                        return LM.Text("N/A");
                    else
                        return baseObject.GetValueFromPrefix(this.prefix).ToString();
                }
                else if (prefix != "")
                    return GetValue(prefix);
                else
                    return "";
            }
        }

        /// <summary>
        /// Help-function to set the value for the day property/variable.
        /// </summary>
        /// <param name="searchDay">The day that should be activatd (Mon = 1, ..., Sun = 7).</param>
        /// <returns></returns>
        static private string CheckDay(int searchDay)
        {
            // Uses the same Monday = 1 to Sunday = 7 numbering as VDAG, and returns "1" only on
            // the requested day.
            int value = (int)WindowManager.GetCurrentServerTime().DayOfWeek;
            if (value == 0)
                value = 7;
            if (value == searchDay)
                return "1";
            else
                return "0";
        }

        /// <summary>
        /// This property returns the color or Transparent.
        /// </summary>
        public Color Color
        {
            // Rows with an object or a constant are drawn in black. Empty rows are transparent, so
            // nothing is shown for them.
            get 
            {
                if (baseObject != null)
                    return Color.Black;
                else if (this.prefix != "")
                    return Color.Black;
                else
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// This property contains/sets the prefix.
        /// </summary>
        public string Prefix
        {
            get { return this.prefix; }
            set { this.prefix = value; }
        }
        #endregion

        #region Consrtuctor
        /// <summary>
        /// Overload for construtor 3
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="baseObject"></param>
        /// <param name="number"></param>
        public SysInfoValue2(string prefix, Base baseObject, int number)
        {
            this.number = number;
            this.SetValues(prefix, baseObject, "", false);
        }

        /// <summary>
        /// This propeerty returns if the constant can be edited.
        /// </summary>
        public bool EditableConstant
        {
            get { return editableConstant; }
        }

        /// <summary>
        /// Overload for construtor 3
        /// </summary>
        public SysInfoValue2(string prefix, Base baseObject, string caption, bool editableConstant)
        {
            this.SetValues(prefix, baseObject, caption, editableConstant);
        }

        /// <summary>
        /// Overload for construtor 3
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="baseObject"></param>
        /// <param name="caption"></param>
        public SysInfoValue2(string prefix, Base baseObject, string caption)
        {
            this.SetValues(prefix, baseObject, caption, false);
        }
        #endregion


        /// <summary>
        /// Shared by all the constructors, so Init is true after any of them has run.
        /// </summary>
        private void SetValues(string prefix, Base baseObject, string caption, bool editableConstant)
        {
            this.caption = caption;
            this.prefix = prefix;
            this.baseObject = baseObject;
            this.init = true;
            this.editableConstant = editableConstant;
            this.init = true;
        }
    }
}

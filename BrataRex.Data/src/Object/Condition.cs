/*
 * Models a condition object that is filled either from a row of values or from a CONDITION XML
 * element, written back in the same XML shape, and shown with a numeric status. Both Set overloads
 * build an array of blank SysInfo slots, fill the slots named in the input, and append the whole
 * array to the shared inputs list. GetSysObjectList and SetSysObjects later use that list to
 * resolve each input's ObjectID to a loaded object. InitDynamic supplies the live value that
 * StatusText and GetValueFromPrefix render. The color and font are re-read from the settings
 * schemes every time a color is asked for.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BrataRex.Data.Enumerators;
using BrataRex.Common.Functions;
using BrataRex.Common;
using BrataRex.Settings;
using System.Xml;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// Klass för inlästa villkorsobjekt
    /// </summary>
    public class Condition : Base
    {
        /// <summary>
        /// Input slots in slot order; an entry's index is the position Get turns into its element
        /// name. Both Set overloads append rather than replace, so a second Set call adds a further
        /// full set of slots.
        /// </summary>
        List<SysInfo> inputs = new List<SysInfo>();
        string title = "";
        string outPut = "";

        /// <summary>
        /// Live value set by InitDynamic; StatusText and GetValueFromPrefix format it.
        /// </summary>
        private double currentValue;
        private Color normalColor;

        /// <summary>
        /// Reads a flat row where the fields start after offset 7: o[8] is the CCU number, o[9] the
        /// number, o[10] the output, and o[11] to o[18] the first eight input references, each
        /// split into a name and an object ID. Any exception, whether from a short array, an
        /// unconvertible value or base.Set, yields false. Properties assigned before the failure
        /// keep their new values, and no inputs are added.
        /// </summary>
        public override bool Set(object[] o)
        {
                try
                {
                    base.Set(o);

                    int i = 7;

                    CCUNumber = Convert.ToInt32(o[i + 1]);
                    Number = Convert.ToInt32(o[i + 2]);
                    OutPut = o[i + 3].ToString();

                    // Every slot starts as a blank SysInfo, so any slot the row does not fill is
                    // still appended as an empty input.
                    SysInfo[] si = new SysInfo[Constant.Condition.MAX_NUMBER_OF_INPUTS];
                    for (int j = 0; j < Constant.Condition.MAX_NUMBER_OF_INPUTS; j++)
                    {
                        si[j] = new SysInfo();
                    }
                    si[0].Name = ObjectList.SysInfoName(o[i + 4].ToString());
                    si[0].ObjectID = ObjectList.SysInfoObjectID(o[i + 4].ToString());

                    si[1].Name = ObjectList.SysInfoName(o[i + 5].ToString());
                    si[1].ObjectID = ObjectList.SysInfoObjectID(o[i + 5].ToString());

                    si[2].Name = ObjectList.SysInfoName(o[i + 6].ToString());
                    si[2].ObjectID = ObjectList.SysInfoObjectID(o[i + 6].ToString());

                    si[3].Name = ObjectList.SysInfoName(o[i + 7].ToString());
                    si[3].ObjectID = ObjectList.SysInfoObjectID(o[i + 7].ToString());

                    si[4].Name = ObjectList.SysInfoName(o[i + 8].ToString());
                    si[4].ObjectID = ObjectList.SysInfoObjectID(o[i + 8].ToString());

                    si[5].Name = ObjectList.SysInfoName(o[i + 9].ToString());
                    si[5].ObjectID = ObjectList.SysInfoObjectID(o[i + 9].ToString());

                    si[6].Name = ObjectList.SysInfoName(o[i + 10].ToString());
                    si[6].ObjectID = ObjectList.SysInfoObjectID(o[i + 10].ToString());

                    si[7].Name = ObjectList.SysInfoName(o[i + 11].ToString());
                    si[7].ObjectID = ObjectList.SysInfoObjectID(o[i + 11].ToString());

                    AddInputs(si);
                }
                catch (Exception)
                {
                    return false;
                }
            
            return true;
        }


        /// <summary>
        /// Accepts only an element named CONDITION that has an attribute collection; otherwise it
        /// returns false without changing anything. CCU and NR go through Convert.ToInt32, which
        /// throws on non-numeric text instead of returning false. Every other attribute goes to the
        /// general Set(name, value) overload.
        /// </summary>
        public bool Set(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
                return false;

            if (Node.Name != "CONDITION")
                return false;

            if (Node.Attributes == null)
                return false;

            string attributeName, attributeValue;
            XmlAttributeCollection attrList = Node.Attributes;

            for (int i = 0; i < attrList.Count; i++)
            {
                attributeName = attrList.Item(i).Name;
                attributeValue = attrList.Item(i).Value;

                switch (attributeName)
                {
                    case "CCU":
                        CCUNumber = Convert.ToInt32(attributeValue);
                        break;
                    case "NR":
                        Number = Convert.ToInt32(attributeValue);
                        break;
                    case "OUTPUT":
                        OutPut = attributeValue;
                        break;
                    default:
                        Set(attributeName, attributeValue);
                        break;
                }
            }

            // Only the first child is checked for INPUTS. If it is something else, the blank slot
            // array is still appended, so the condition gets MAX_NUMBER_OF_INPUTS empty inputs.
            if (Node.HasChildNodes)
            {
                SysInfo[] SysInfoList = new SysInfo[Constant.Condition.MAX_NUMBER_OF_INPUTS];
                for (int i = 0; i < Constant.Condition.MAX_NUMBER_OF_INPUTS; i++)
                {
                    SysInfoList[i] = new SysInfo();
                }
                XmlNode firstChildNode = Node.ChildNodes[0];
                if (firstChildNode.Name == "INPUTS")
                {
                    // Returning here skips AddInputs, so an empty INPUTS element leaves the input
                    // list untouched and reports false, even though the attributes above were
                    // already applied.
                    if (!firstChildNode.HasChildNodes)//NoInputs, Kom hit om inget villkor är ifyllt
                        return false;

                    foreach (XmlNode inputNode in firstChildNode.ChildNodes)
                    {
                        // AlphaToInt turns the child element's name into the slot index; Get
                        // writes these names with IntToAlpha. The index must be below
                        // MAX_NUMBER_OF_INPUTS or the array access throws.
                        int val = ObjectList.AlphaToInt(inputNode.Name);
                        XmlAttributeCollection attributecollection = inputNode.Attributes;
                        if (attributecollection == null)
                            return false;

                        // Only the first attribute is read, and only a SYSNR attribute fills the
                        // slot; any other first attribute leaves the slot blank.
                        attributeName = attributecollection.Item(0).Name;
                        attributeValue = attributecollection.Item(0).Value;

                        switch (attributeName)
                        {
                            case "SYSNR":
                                SysInfoList[val].Name = ObjectList.SysInfoName(attributeValue);
                                SysInfoList[val].ObjectID = ObjectList.SysInfoObjectID(attributeValue);
                                break;
                        }
                    }
                }
                AddInputs(SysInfoList);
            }
            return true;
        }
        /// <summary>
        /// Writes a CONDITION element holding the base attributes, CCU, NR and OUTPUT. It then
        /// writes an INPUTS child with one element per input, named by IntToAlpha of its position,
        /// each carrying a SYSNR attribute of the form name,objectID, which is what Set(XmlNode)
        /// reads back.
        /// </summary>
        public override bool Get(XmlTextWriter writer)
        {
            writer.WriteStartElement("CONDITION");
            //Skriv ut elementen i superklassen
            base.Get(writer);
            //Skriv upp aktuellt elementets variabler.
            writer.WriteAttributeString("CCU", CCUNumber.ToString());
            writer.WriteAttributeString("NR", Number.ToString());
            writer.WriteAttributeString("OUTPUT", OutPut);
            //skriv ut inputlistan.
            if (this.Inputs == null)
            {
                return false;
            }

            //skriv INPUTS elementet en gång.
            writer.WriteStartElement("INPUTS");

            //Skriv inputelementen med typ och input
            int i = 0;
            // Blank slots are written as well, so every slot position is kept in the output.
            foreach (SysInfo sysInfo in this.Inputs)
            {
                writer.WriteStartElement(ObjectList.IntToAlpha(i)); //Skriver namnet o elementet
                writer.WriteAttributeString("SYSNR", sysInfo.Name + "," + sysInfo.ObjectID);//Skriver ut en rad med variabeln Sysnr
                writer.WriteEndElement();
                i++;
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
            return true;
        }
        /// <summary>
        /// Applies a live update only when its ObjectID matches this object; otherwise it returns
        /// false and leaves the value alone. The value text is converted with
        /// Functions.StringToDouble before the base class handles the rest.
        /// </summary>
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            if (ObjectID != dyn.ObjectID)
                return false;
            CurrentValue = Functions.StringToDouble(dyn.CurrenValue);
            ManualPosition = dyn.Manuel;
            return base.InitDynamic(dyn);
        }
        public double CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
            }
        }

        public override double GetCurrentValue
        {
            get { return currentValue; }
        }

        /// <summary>
        /// A prefix starting with "i" returns the inverted state as "0" or "1". currentValue is
        /// rounded with Convert.ToInt32, and any nonzero result counts as on. For example 0.4
        /// rounds to 0 and gives "1", while 1 gives "0". Any other prefix returns StatusText.
        /// </summary>
        public override string GetValueFromPrefix(string prefix)
        {
            bool invert = false;
            if (prefix.StartsWith("i"))
                invert = true;

            if (invert)
            {
                int intValue = Convert.ToInt32(currentValue);
                return Convert.ToDouble(!(invert == Convert.ToBoolean(intValue))).ToString();
            }
            else
                return StatusText();
        }

        private int ccuNumber;
        /// <summary>
        /// Vilket ccu villkoret är ifrån
        /// </summary>
        public int CCUNumber
        {
            get
            {
                return ccuNumber;
            }
            set
            {
                ccuNumber = value;
            }
        }
        private int number;
        public override int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }
        /// <summary>
        /// Vilken utsignal från objektet (Ofta inteckningar vilket klarar av 0 och 1)
        /// </summary>
        public override string OutPut
        {
            get
            {
                return outPut;
            }
            set
            {
                outPut = value;
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        /// <summary>
        /// Returns the list itself, so callers that add or remove entries change this condition's
        /// inputs directly.
        /// </summary>
        public List<SysInfo> Inputs
        {
            get
            {
                return inputs;
            }
        }
        /// <summary>
        /// Konstruktor för klassen villkor
        /// </summary>
        public Condition()
        {
            objectTypeName = LM.Text("Villkor");
            SetSettingsScheme();
            ObjectType = ObjectType.Condition;
        }
        void SetSettingsScheme()
        {
            normalColor = ColorScheme.Object.Condition.NormalColor;
            Font = FontScheme.Object.Condition;
        }
        #region Metoder
        /// <summary>
        /// Lägger till en input i inputlistan
        /// </summary>
        /// <param name="input"></param>
        /// <returns>true eller false beroende på lyckat resultat eller ej</returns>
        public bool AddInput(SysInfo input)
        {
            // Appends without checking for duplicates or the slot count, and always reports true.
            inputs.Add(input);
            return true;
        }

        public bool AddInputs(SysInfo[] inputs)
        {
            this.inputs.AddRange(inputs);
            return true;
        }
        #endregion


        /// <summary>
        /// The value range is fixed at 0 to 100.
        /// </summary>
        public override double MinLimit
        {
            get
            {
                return 0;
            }
        }

        public override double MaxLimit
        {
            get
            {
                return 100;
            }
        }
        #region LOGICOBJECTMETHODS
        #region GETLOGICOBJECT
        /// <summary>
        /// Få en lista över vilka objekt som är involverade i detta objekt
        /// </summary>
        /// <returns></returns>
        public override List<string> GetSysObjectList()
        {
            // Only inputs that CheckIfSysInfoIsObject accepts contribute their ObjectID. Two
            // inputs naming the same object give that ID twice.
            List<string> ObjIDs = new List<string>();
            foreach (SysInfo si in inputs)
            {
                if (CheckIfSysInfoIsObject(si))
                    ObjIDs.Add(si.ObjectID);
            }
            return ObjIDs;
        }
        #endregion
        #region SETLOGICOBJECT
        /// <summary>
        /// Sätter rätt objekt till rätt kontroll
        /// </summary>
        /// <param name="sysObjects"></param>
        public override void SetSysObjects(List<Base> sysObjects)
        {
            // Links each input to every loaded object with a matching ObjectID; if several objects
            // share an ID, the last one in sysObjects wins. Inputs with no match keep whatever
            // BaseObject they already had.
            foreach (Base b in sysObjects)
            {
                foreach (SysInfo si in inputs)
                {
                    if (b.ObjectID == si.ObjectID)
                        si.BaseObject = b;
                }
            }
        }
        #endregion
        #endregion

        protected override string StatusText()
        {
            // Without a server connection the localized N/A text is shown. When connected, the
            // value is formatted with at most two decimals and no digit grouping, using the
            // display number format: 3.14159 gives 3.14 and 2.0 gives 2. If that format throws,
            // the value is shown rounded with N0.
            if (Variables.ConnectedToAvalonServer)
            {
                string valueString = "";
                const string format = "{0:0.##}";
                try
                {
                    valueString = string.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, format, currentValue);
                }
                catch (Exception)
                {
                    valueString = string.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, "{0:N0}", currentValue);
                }
                return valueString;
            }
            else
                return LM.Text("N/A");
        }

        public override string StatusText(bool bildmode)
        {
            string showString = StatusText();
            // In picture mode an empty status is replaced by V and the number, e.g. V5 for number
            // 5.
            if (bildmode && showString == "")
                showString = "V" + number;
            return showString;
        }

        public override bool IsAlarm()
        {
            return false;
        }
        public override bool IsNotAcknowledge()
        {
            return false;
        }
        protected override Color CurrentColor(object position)
        {
            // The scheme is re-read on each call so a settings change shows up without recreating
            // the object; the result is always normalColor.
            SetSettingsScheme();
            if (position != null)
                return normalColor;
            else
                return normalColor;
        }

        public override bool CanAlarm()
        {
            return false;
        }

        protected override string StatusTextFromEventCode()
        {
            return LM.Text("Villkor");
        }

        protected override Color CurrentColorFromEventCode()
        {
            return Color.Gray;
        }
    }
}

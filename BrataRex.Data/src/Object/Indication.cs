using System;
using System.Drawing;
using System.Xml;

using BrataRex.Common;
using BrataRex.Common.Functions;
using BrataRex.Settings;
using BrataRex.Data;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// Åtgård. Klassen innehåller egenskaper för objektet indikering
    /// </summary>
    public class Indication : Base
    {
        private string onText = "";
        private string offText = "";
        private string nonc = "";

        private System.Drawing.Color onColor;   // Färg 
        private System.Drawing.Color offColor;

        private bool currentValue = false;

        private long delay;

        // Konstruktor
        /// <summary>
        /// Contructor clears texts and colors
        /// </summary>
        public Indication()
            : base()
        {
            objectTypeName = "Indikering";
            SetSettingsScheme();


            this.ObjectType = BrataRex.Data.Enumerators.ObjectType.Indication;

        }

        // sets default values from the ColorScheme to color setting type
        private void SetSettingsScheme()
        {
           
            offColor = ColorScheme.Object.Indication.OffColor;
            onColor = ColorScheme.Object.Indication.OnColor;
         

            this.Font = FontScheme.Object.Indication;
            

        }


        // Metoden initierar med datan från Access(via en array)
        public override bool Set(object[] o)
        {
            try
            {
                // Kalla i i basklassen
                base.Set(o);

                int start = 7;
                //startindex för egenskaperna i arrayen

                this.OnText = o[start + 1].ToString();
                this.OffText = o[start + 2].ToString();

                // Column start+5 is the delay, the same position the manoeuvre row uses; a
                // non-integer value throws and makes Set return false.
                this.Delay = System.Convert.ToInt32(o[start + 5]);


                this.NONC = o[start + 6].ToString();

                return true;
            }

            catch (System.Exception)
            {
                return false;
            }


        }




        // metoden initierar med data från XML fil
        public bool Set(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
            {
                return false;
            }

            if (Node.Name != "INDICATION")
            {
                return false;
            }

            // Finns inga attribut
            if (Node.Attributes == null)
            {
                return false;
            }

            // måste skapa strängvariabler för hanteringen
            string attributeName, attributeValue;

            // skapa en attributlista
            XmlAttributeCollection attributeList = Node.Attributes;

            // gå igenom alla attributen
            for (int n = 0; n < attributeList.Count; n++)
            {
                attributeName = attributeList.Item(n).Name;		// attribut namn
                attributeValue = attributeList.Item(n).Value;	// attribut värde

                // kolla tillhörande attribut
                switch (attributeName)
                {
                    case "ONTEXT": this.OnText = attributeValue; break;
                    case "OFFTEXT": this.OffText = attributeValue; break;
                    case "DELAY": this.Delay = System.Convert.ToInt32(attributeValue); break;
                    case "NONC": this.NONC = attributeValue; break;
                    // Unknown attributes go to the base class's name/value Set; DELAY text that is
                    // not an integer throws out of this method.
                    default: Set(attributeName, attributeValue); break;

                }

            }
            return true;
        }




        // Fyll på XML dokumentet med data från doc objektet
        public override bool Get(XmlTextWriter writer)
        {
            writer.WriteStartElement("INDICATION");
            base.Get(writer);

            writer.WriteAttributeString("ONTEXT", this.OnText);
            writer.WriteAttributeString("OFFTEXT", this.OffText);
            writer.WriteAttributeString("DELAY", this.Delay.ToString());
            writer.WriteAttributeString("NONC", this.NONC);
            writer.WriteEndElement();
            return true;
        }

        // sätter de dynamiska värdena till objektet
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            if (this.ObjectID != dyn.ObjectID)
            {
                return false;
            }

            this.ManualPosition = dyn.Manuel;
            // The live value counts as on only when it is above 0.1.
            this.CurrentValue = Functions.StringToDouble(dyn.CurrenValue) > 0.1;

            return base.InitDynamic(dyn);
        }

        public override long Delay
        {
            get
            {
                return delay;
            }
            set
            {
                delay = value;
            }
        }

        // ny sträng för att läsa värdet
        public string NONC
        {
            get { return (nonc); }
            set { nonc = value; }
        }


        /// <summary>
        /// Metoden ger tillbaks ett värde ifrån prefixet
        /// prefixet beskrivs ej
        /// </summary>
        public override string GetValueFromPrefix(string prefix)
        {

            bool bInvers = false;

            // test innehåller ett "i" då sätts boolean invers
            if (prefix.StartsWith("i"))
            {
                bInvers = true;
            }

            // spill värdet mot currentvalue = boolvalue
            return Convert.ToDouble(!(bInvers == currentValue)).ToString();
        }

        public bool CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

        public override double GetCurrentValue
        {
            get
            {
                return BrataRex.Common.Functions.Functions.BoolToDouble(currentValue);
            }
        }

        public override string OnText
        {
            get { return onText; }
            set { onText = value; }
        }

        public override string OffText
        {
            get { return offText; }
            set { offText = value; }
        }

        public System.Drawing.Color OnColor
        {
            get
            {
                return (onColor);
            }
            set
            {
                onColor = value;
            }
        }
        public System.Drawing.Color OffColor
        {
            get
            {
                return (offColor);
            }
            set
            {
                offColor = value;
            }
        }


        // Metoden kollar om objektet har larm
        public override bool IsAlarm()
        {
            return false;

        }

        // Metoden kollar om objektet har larm som ej kvittats
        public override bool IsNotAcknowledge()
        {
            return false;


        }




        protected override string StatusText() // indicationsobjektet
        {
            return currentValue == true ? OnText : OffText;

        }


        protected override Color CurrentColor(object position)
        {
            // Colours are reloaded from the scheme on every call, so values set through
            // OnColor/OffColor never reach the display.
            this.SetSettingsScheme();

            // No alarm handling applies to an indication, so the blink position is not used.
            return currentValue ? onColor : offColor;

        }


        // Metoden kollar om objektet har larm
        public override bool CanAlarm()
        {
            return false;
        }


        protected override string StatusTextFromEventCode()
        {
            if (EventCode == "INDICATION_ON") return onText;
            else if (EventCode == "INDICATION_OFF") return offText;

            // default
            return LM.Text("Saknas") + ": " + EventCode;

        }

        protected override System.Drawing.Color CurrentColorFromEventCode()
        {
            // The scheme reload happens here too, so event colours always come from the scheme.
            this.SetSettingsScheme();
            if (EventCode == "INDICATION_ON") return onColor;
            else if (EventCode == "INDICATION_OFF") return offColor;

            // default
            return onColor;
        }




    }  // slut klass

}

/*
 * Holds one manoeuvre object and moves it between several forms. It is loaded from a positional
 * array (from Access) or from a MANOEUVRE XML element, and it is written back as XML. It is then
 * updated from dynamic runtime data and shown as status text, colors and prefix values. An
 * indication module and an alarm module are optional, and both load paths create them together.
 * Every later reader checks them for null, except Get, which expects the alarm module whenever the
 * indication module exists. Set must run before InitDynamic, otherwise neither module exists and
 * indication and alarm updates are silently skipped.
 */
using System;
using System.Drawing;
using System.Xml;
using System.IO;
using System.ComponentModel;

using BrataRex.Common;
using BrataRex.Common.Functions;
using BrataRex.Settings;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Data;



namespace BrataRex.Data.Object
{
     /// <summary>
     /// Klassen innehåller egenskaper för manöverobjektet.
     /// </summary>
     public class Manoeuvre : Base
     {
         /// <summary>
         /// These texts are shown by StatusText when currentValue is true or false.
         /// StatusTextFromEventCode also returns them for the MANOEUVRE_ON and MANOEUVRE_OFF event
         /// codes.
         /// </summary>
         private string onText = "";
         private string offText = "";

         /// <summary>
         /// Stored and round-tripped as the NONC attribute or array column only. Nothing in this
         /// class interprets it.
         /// </summary>
         private string nonc = "";

        // Det finns 4 olika slags implementationer för objekten.
        // Vanliga objekt som ej ska ha någonting förutom measurepoint
        // samt alarmmodule
        // Avancerade objekt som ska ha, möjligheten att ha manual steer 
        // samt alarmmodule
        // Manoeuvreobjekt. som har möjlighet till "manualsteer" 
        // samt indicationsmodule och alarmmodule
        // regulatorer med olika typer

        public  SysInfo AutoFunction = new SysInfo();

        /// <summary>
        /// Each of these three SysInfo fields is filled from one source string, which goes to both
        /// ObjectList.SysInfoName and ObjectList.SysInfoObjectID. Get writes them back as
        /// "Name,ObjectID".
        /// </summary>
        public  SysInfo ForcedStartFunction = new SysInfo();

        public  SysInfo ForcedStopFunction = new SysInfo();

        /// <summary>
        /// Stays null until a Set call finds indication data. Null makes this a manoeuvre without
        /// indication, and every method here checks for it before use.
        /// </summary>
        public IndicationModule indicationModule;

        /// <summary>
        /// Null means no alarm behaviour: CanAlarm, IsAlarm and IsNotAcknowledge return false, and
        /// CurrentColor skips the blink logic.
        /// </summary>
        private AlarmModule alarmModule;

        /// <summary>
        /// SetSettingsScheme overwrites these from ColorScheme on every CurrentColor call. A value
        /// assigned through OnColor or OffColor therefore only lasts until the next CurrentColor
        /// call.
        /// </summary>
        private System.Drawing.Color onColor;   // Färg 
        private System.Drawing.Color offColor;
            
        /// <summary>
        /// Set by InitDynamic, and true only when the runtime value is above 0.1. It drives
        /// StatusText, CurrentColor() and the default result of GetValueFromPrefix.
        /// </summary>
        private bool currentValue = false;

        // Konstruktor
        public Manoeuvre() :base()
        {
            objectTypeName = "Manöver";
            
            // Applies the same colors and font that SetSettingsScheme applies later, so an object
            // is drawn correctly before its first CurrentColor call.
            offColor = ColorScheme.Object.Manoeuvre.OffColor;
            onColor  = ColorScheme.Object.Manoeuvre.OnColor;

            this.Font = FontScheme.Object.Manoeuvre;

            this.ObjectType = BrataRex.Data.Enumerators.ObjectType.Manoeuvre;

        }

        // sets default values from the ColorScheme to color setting type
        private void SetSettingsScheme()
        {
           

            // Resets both colors and the font to the scheme values. CurrentColor calls it first,
            // so a scheme change shows on the next redraw.
            offColor = ColorScheme.Object.Manoeuvre.OffColor;
            onColor = ColorScheme.Object.Manoeuvre.OnColor;

            this.Font = FontScheme.Object.Manoeuvre;

        }

        // Metoden initierar med datan från Access (via en array)
        public override bool Set(object[] o)
        {
            // Any conversion or index exception below returns false. Fields already assigned
            // before the exception keep their new values, so a failed call can leave the object
            // partly loaded.
            try
            {
                // Kalla i i basklassen
                base.Set(o);

                // Properties start after the base columns. Without an indication module the
                // highest index read is start + 10, so the array needs 18 elements. With one it
                // reads up to start + 15 and needs 23 elements. Index start + 4 is not read here.
                int start = 7;
                //startindex för egenskaperna i vektorn

                OnText = o[start + 1].ToString();
                OffText = o[start + 2].ToString();


                // Convert.ToBoolean throws for values it cannot convert, and the catch turns that
                // into a false result.
                ManualSteer = System.Convert.ToBoolean(o[start + 3]);
                // Converted to a 32-bit int before being stored in the long Delay, so a value
                // outside int range throws here.
                Delay = System.Convert.ToInt32(o[start + 5]);


                NONC = o[start + 6].ToString();

                // The same column string is handed to both ObjectList helpers, once for the name
                // and once for the object ID.
                AutoFunction.Name = ObjectList.SysInfoName(o[start + 7].ToString());
                AutoFunction.ObjectID = ObjectList.SysInfoObjectID(o[start + 7].ToString());

                ForcedStartFunction.Name = ObjectList.SysInfoName(o[start + 8].ToString());
                ForcedStartFunction.ObjectID = ObjectList.SysInfoObjectID(o[start + 8].ToString());

                ForcedStopFunction.Name = ObjectList.SysInfoName(o[start + 9].ToString());
                ForcedStopFunction.ObjectID = ObjectList.SysInfoObjectID(o[start + 9].ToString());

                // Read from a boolean column like ManualSteer, and written back by Get as the DMAN
                // attribute.
                DoubleManoeuvre = System.Convert.ToBoolean(o[start + 10]);


                // IndicationModule nodes
                // should the object have a indication module, else not
                if (o[start + 11].ToString() == "true")
                {

                    // The flag column is compared case-sensitively with "true", so only that exact
                    // text creates the modules. Columns 13, 14 and 15 after start feed the
                    // indication module, and column 12 holds the alarm class.
                    IndicationModule iModule = new IndicationModule();
                    iModule.OnText = o[start + 13].ToString();
                    iModule.OffText = o[start + 14].ToString();
                    iModule.Address = o[start + 15].ToString();

                    this.SetIndicationModule(iModule);

                    // Alarm nodes
                        AlarmModule aModule = new AlarmModule();

                        // The alarm text does not come from the array. It is always looked up
                        // through the language manager with the same key, and the XML path does
                        // the same.
                        aModule.AlarmText = LM.Text("KONFLIKTLARM");

                        aModule.AlarmClass = o[start + 12].ToString();

                        // Both modules replace any earlier ones. When the flag is not "true",
                        // modules from an earlier load are left in place.
                        this.SetAlarmModule(aModule);
                }


            }

            catch (System.Exception)
            {
                // Returned for any exception in the block. The success path is the return after
                // the catch.
                return false;
            }
            return true;
        }

        // metoden initierar med data från XML fil
        public bool Set(XmlNode Node)
        {
            // The first three checks return false before anything is changed. Only a MANOEUVRE
            // element that has attributes is applied.
            if (Node.NodeType != XmlNodeType.Element)
            {
                return false;
            }

            if (Node.Name != "MANOEUVRE")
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
                // Attributes are applied in document order, and an unrecognised name is passed to
                // the two-argument Set overload.
                attributeName = attributeList.Item(n).Name;		// attribut namn
                attributeValue = attributeList.Item(n).Value;	// attribut värde

                // kolla tillhörande attribut
                switch (attributeName)
                {
                    case "ONTEXT": OnText = attributeValue; break;
                    case "OFFTEXT": OffText = attributeValue; break;
                    // The comparison ignores case, so "True" as written by Get and "true" both
                    // give true. Any other text gives false.
                    case "MANSTEER": ManualSteer = (attributeValue.ToLower() == "true"); break;
                    // There is no try here, so a non-numeric DELAY value throws FormatException to
                    // the caller, and attributes already applied keep their values.
                    case "DELAY": Delay = System.Convert.ToInt32(attributeValue); break;
                    case "NONC": NONC = attributeValue; break;
                    // Takes the same "Name,ObjectID" text that Get writes. FSTART and FSTOP below
                    // follow the same pattern.
                    case "AUTO":
                        {
                            AutoFunction.Name = ObjectList.SysInfoName(attributeValue);
                            AutoFunction.ObjectID = ObjectList.SysInfoObjectID(attributeValue);
                            break;
                        }
                    case "FSTART":
                        {
                            ForcedStartFunction.Name = ObjectList.SysInfoName(attributeValue);
                            ForcedStartFunction.ObjectID = ObjectList.SysInfoObjectID(attributeValue);
                            break;
                        }
                    case "FSTOP":
                        {
                            ForcedStopFunction.Name = ObjectList.SysInfoName(attributeValue);
                            ForcedStopFunction.ObjectID = ObjectList.SysInfoObjectID(attributeValue);
                            break;
                        }

                    // Parsed the same way as MANSTEER: "true" in any case means true, and any
                    // other value means false.
                    case "DMAN": DoubleManoeuvre = (attributeValue.ToLower() == "true"); break;

                    default: Set(attributeName, attributeValue); break;

                }

            }

            // Only the first child node is examined. If it is not an INDICATION element, the
            // existing modules are left untouched.
            if (Node.HasChildNodes)
            {
                XmlNode firstChildNode = Node.ChildNodes[0];
                if (firstChildNode.Name == "INDICATION")
                {
                    // Finns inga attribut
                    if (firstChildNode.Attributes == null)
                    {
                        // Returning false here comes after the MANOEUVRE attributes have already
                        // been applied, so the caller sees failure even though the object has
                        // changed.
                        return false;
                    }


                    // make temporary objects
                    IndicationModule iModule = new IndicationModule();

                    // Both modules are built before the loop, so the single attribute pass can
                    // route CLASS to the alarm module and the texts and address to the indication
                    // module.
                    AlarmModule aModule = new AlarmModule();

                    aModule.AlarmText = LM.Text("KONFLIKTLARM");

                    // skapa en attributlista
                    attributeList = firstChildNode.Attributes;

                    // gå igenom alla attributen
                    for (int n = 0; n < attributeList.Count; n++)
                    {
                        attributeName = attributeList.Item(n).Name;		// attribut namn
                        attributeValue = attributeList.Item(n).Value;	// attribut värde

                        switch (attributeName)
                        {

                            case "ONTEXT": iModule.OnText = attributeValue; break;
                            case "OFFTEXT": iModule.OffText = attributeValue; break;
                            case "ADDRESS": iModule.Address = attributeValue; break;
                            // CLASS is stored as text, and AlarmClassAsShortLetter later tries to
                            // read it as a number.
                            case "CLASS": aModule.AlarmClass = attributeValue; break;

                            // Unknown attributes on the child element go to this object's own Set
                            // overload, not to either module.
                            default: Set(attributeName, attributeValue); break;
                        }
                    }



                    // Both modules are assigned together after the loop, keeping the pairing that
                    // Get relies on.
                    SetIndicationModule(iModule);

                    SetAlarmModule(aModule);


                }

            }




            return true;
        }


        // Fyll på XML dokumentet med data från doc objektet
        public override bool Get(XmlTextWriter writer)
        {
            // base.Get runs after the start tag is open and before this class's attributes, so
            // everything it writes lands inside the MANOEUVRE element.
            writer.WriteStartElement("MANOEUVRE");


            base.Get(writer);

            writer.WriteAttributeString("ONTEXT", this.OnText);
            writer.WriteAttributeString("OFFTEXT", this.OffText);
            // bool.ToString writes "True" or "False", which the XML Set accepts through its
            // case-insensitive comparison.
            writer.WriteAttributeString("MANSTEER", this.ManualSteer.ToString());
            writer.WriteAttributeString("DELAY", this.Delay.ToString());
            writer.WriteAttributeString("NONC", this.NONC);
            // Written as "Name,ObjectID", the same form the AUTO, FSTART and FSTOP cases read
            // back.
            writer.WriteAttributeString("AUTO", this.AutoFunction.Name + "," + this.AutoFunction.ObjectID);
            writer.WriteAttributeString("FSTART", this.ForcedStartFunction.Name + "," + this.ForcedStartFunction.ObjectID);
            writer.WriteAttributeString("FSTOP", this.ForcedStopFunction.Name + "," + this.ForcedStopFunction.ObjectID);
            writer.WriteAttributeString("DMAN", this.DoubleManoeuvre.ToString());

            // Add indication module if exists
            if (indicationModule != null)
            {
                // Writes the child element the XML Set reads: the indication texts and address,
                // plus the alarm class.
                writer.WriteStartElement("INDICATION");
                writer.WriteAttributeString("ONTEXT", this.indicationModule.OnText);
                writer.WriteAttributeString("OFFTEXT", this.indicationModule.OffText);
                writer.WriteAttributeString("ADDRESS", this.indicationModule.Address);
                // Reads the alarm module without a null check. Both Set paths always assign it
                // together with the indication module.
                writer.WriteAttributeString("CLASS", this.alarmModule.AlarmClass);
                writer.WriteEndElement();


            }
            // Closes MANOEUVRE after the optional child, so INDICATION is nested inside it. The
            // method always returns true.
            writer.WriteEndElement();
            return true;
        }

        public string NONC
        {
            get { return (nonc); }
            set { nonc = value; }
        }

        // Metoden omvandlar indikeringsnodens status till boolean
        private bool GetManouvreStatus(string szManouvreStatus)
        {
            // Parses the dynamic status XML, expected as a STATUS element whose first child is an
            // INDICATION element with a STATUS attribute. It returns true only when that attribute
            // is exactly "1".
            bool ManouvreStatus = false;

            // An empty string returns false without parsing. A null string would throw on Length.
            if (szManouvreStatus.Length == 0)
            {
                return false;
            }

            XmlDocument statusDoc = new XmlDocument();
            // With no resolver, loading does not fetch any external entities or DTDs that the
            // string refers to.
            statusDoc.XmlResolver = null;
            StringReader statusReader = new StringReader(szManouvreStatus);
            // Malformed text makes Load throw XmlException. Nothing here catches it, so it
            // propagates out of InitDynamic.
            statusDoc.Load(statusReader);

            XmlNode stat;
            // FirstChild is used as it is. If the string begins with an XML declaration, that node
            // is not an element and the method returns false.
            stat = statusDoc.FirstChild;
            if (stat.NodeType != XmlNodeType.Element)
            {
                return false;
            }

            if (stat.Name != "STATUS")
            {
                return false;
            }

            if (!stat.HasChildNodes)
            {
                return false;
            }


            XmlNode indication;
            // Only the first child of STATUS is checked, so an INDICATION element placed after any
            // other node is not found.
            indication = stat.FirstChild;
            if (indication.NodeType != XmlNodeType.Element)
            {
                return false;
            }

            if (indication.Name != "INDICATION")
            {
                return false;
            }

            // Finns inga attribut
            if (indication.Attributes == null)
            {
                return false;
            }



            // skapa en attributlista
            XmlAttributeCollection attributeList = indication.Attributes;

            // måste skapa strängvariabler för hanteringen
            string attributeName, attributeValue;

            // gå igenom alla attributen
            for (int n = 0; n < attributeList.Count; n++)
            {
                attributeName = attributeList.Item(n).Name;		// attribut namn
                attributeValue = attributeList.Item(n).Value;	// attribut värde

                // kolla tillhörande attribut
                switch (attributeName)
                {
                    // Comparison is exact: "1" gives true, while "true" or " 1" gives false.
                    case "STATUS": ManouvreStatus = (attributeValue == "1"); break;
                }
            }


            return ManouvreStatus;
        }

        // sätter de dynamiska värdena till objektet
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            // Data for a different object ID is ignored and false is returned, so a caller can
            // offer each object every record.
            if (this.ObjectID != dyn.ObjectID)
            {
                return false;
            }

            // Example: "1" becomes 1.0, which is above 0.1, so the value is true. "0" and "0.05"
            // both give false.
            this.CurrentValue = Functions.StringToDouble(dyn.CurrenValue) > 0.1;
            this.ManualPosition = dyn.Manuel;

            // Both calls do nothing when no alarm module exists.
            this.SetAlarmModuleActivate(dyn.Alarm);
            this.SetAlarmModuleAcknowledgeActivate(dyn.Ack);

            // dyn.Status is parsed only when an indication module exists, so objects without one
            // never touch that string.
            if (GetIndicationModule() != null)   // it is a manouvre object
            {
                this.SetIndicationModuleStatus(this.GetManouvreStatus(dyn.Status));
            }

            return base.InitDynamic(dyn);
        }


        public bool CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

        /// <summary>
        /// Exposes the on/off state as a number through BoolToDouble.
        /// </summary>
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

        /// <summary>
        /// The component-model attributes name this property for property-grid display. The backing
        /// field defaults to true. Its value comes from array column start + 3 or MANSTEER, and the
        /// "M" prefix reads it.
        /// </summary>
        [
         Description("")
        ]
        [
        DisplayName("Manuell")
        ]
        public bool ManualSteer
        {
            get
            {
                return (manualSteer);
            }
            set
            {
                manualSteer = value;
            }
        }

        /// <summary>
        /// Read-only shortcuts. Changing a function still means setting the public SysInfo field.
        /// </summary>
        public string AutoFunctionName
        {
            get
            {
                return AutoFunction.Name;
            }
        }

        public string ForcedStartFunctionName
        {
            get
            {
                return ForcedStartFunction.Name;
            }
        }

        public string ForcedStopFunctionName
        {
            get
            {
                return ForcedStopFunction.Name;
            }

        }




        // 2006-05-08
        private bool manualSteer = true;

        // 2006-05-08
        [
        DisplayName("PositionslägeMedAutoFuncion"),
        Description("")]
        public override string PositionTextAndAutoFunction
        {
            get
            {
                // Example: PositionText "P1" with auto name "X" gives "P1:X". An empty auto name
                // gives "".
                if (AutoFunctionName != "")
                    return PositionText + ":" + AutoFunctionName;

                return "";
            }
        }






        /// <summary>
        /// Set from array column start + 10 or DMAN, and written back as DMAN.
        /// </summary>
        public bool DoubleManoeuvre
        {
            get
            {
                return doubleManoeuvre;
            }
            set
            {
                doubleManoeuvre = value;
            }

        }

        /// <summary>
        /// Loaded as an int from either source and written back with ToString.
        /// </summary>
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




        private bool doubleManoeuvre;

        private long delay;




        /// <summary>
        /// Replaces the alarm module. Passing null turns off all alarm behaviour in this class.
        /// </summary>
        public void SetAlarmModule(AlarmModule alarmModule)
        {
            this.alarmModule = alarmModule;

        }

        public AlarmModule GetAlarmModule()
        {
            return alarmModule;
        }

        // Metoden sätter larmstatus för objektet
        public void SetAlarmModuleActivate(bool alarmActivate)
        {
            // Runtime alarm state is dropped when there is no module to hold it.
            if (alarmModule != null)
            {
                alarmModule.AlarmActivate = alarmActivate;
            }
        }


        public void SetAlarmModuleAcknowledgeActivate(bool acknowledgeActivate)
        {
            if (alarmModule != null)
            {
                alarmModule.AcknowledgeActivate = acknowledgeActivate;
            }

        }



        // Metoden kollar om objektet har larm
        public override bool CanAlarm()
        {
            // True exactly when an alarm module has been set.
            if (alarmModule != null)
            {
                return true;
            }

            return false;
        }

        // Metoden kollar om objektet har larm
        public override bool IsAlarm()
        {
            if (alarmModule == null)
            {
                return false;
            }

            return alarmModule.AlarmActivate;

        }

        public override string AlarmClass
        {
            get
            {
                // An empty string stands for "no class" when there is no alarm module.
                if (alarmModule != null)
                {
                    return alarmModule.AlarmClass;
                }

                return string.Empty;

            }
        }

        public string AlarmClassLongNumber
        {
            get
            {
                if (alarmModule != null)
                {
                    // Shows the raw class text after the localized label, with no letter
                    // conversion.
                    return LM.Text("Klass") + ":" + alarmModule.AlarmClass;
                }

                return "";


            }

        }


        /// <summary>
        /// Maps a numeric class to a letter by adding 64. For example, "1" gives 65 ('A'), "2"
        /// gives 'B', and "0" gives 64, which returns "0". Text that does not parse, including "",
        /// throws inside and returns the raw class.
        /// </summary>
        public string AlarmClassAsShortLetter
        {
            get
            {
                if (alarmModule != null)
                {
                    try
                    {
                        string strClass = alarmModule.AlarmClass;
                        int intClass = Convert.ToInt32(strClass) + 64;
                        if (intClass == 64)
                        {
                            return "0";
                        }
                        else
                        {
                            return ((char)intClass).ToString();

                        }


                    }
                    catch (System.Exception)
                    {
                        return alarmModule.AlarmClass;
                    }
                }

                return "";

            }


        }



        /// <summary>
        /// Uses the letter form, unlike AlarmClassLongNumber. For example, class "3" shows the
        /// localized label followed by ":C".
        /// </summary>
        public override string AlarmClassAsLongLetter
        {
            get
            {
                if (alarmModule != null)
                {
                    return LM.Text("Klass") + ":" + this.AlarmClassAsShortLetter;
                }

                return "";


            }

        }

        // Metoden kollar om objektet har larm som ej kvittats
        public override bool IsNotAcknowledge()
        {
            if (alarmModule == null)
            {
                return false;
            }

            // True whenever the module exists and is not acknowledged, whether or not the alarm is
            // still active.
            return !alarmModule.AcknowledgeActivate;


        }





        /// <summary>
        /// Replaces the module. Get, InitDynamic and GetValueFromPrefix all treat null as having no
        /// indication.
        /// </summary>
        public void SetIndicationModule(IndicationModule indicationModule)
        {
            this.indicationModule = indicationModule;

        }

        public IndicationModule GetIndicationModule()
        {
            return indicationModule;
        }

        // Metoden sätter indikeringsobjektets status
        public void SetIndicationModuleStatus(bool indicationStatus)
        {
            // Does nothing when no indication module exists.
            if (indicationModule != null)
            {
                indicationModule.CurrentValue = indicationStatus;
            }



        }


        /// <summary>
        /// Reads the text fields directly. Unlike CurrentColor, it has no alarm-dependent branch.
        /// </summary>
        protected override string StatusText()
        {
            // manouvreobjekt
            return currentValue ? this.onText : this.offText;

        }

        /// <summary>
        /// Metoden ger tillbaks ett värde ifrån prefixet
        /// prefixet beskrivs ej
        /// en bas reglerlinje har skrivits över av indikeringsorsaker, men reglerlinjen ska fungera som den gjorde innan
        /// </summary>
        public override string GetValueFromPrefix(string prefix)
        {

            // A leading lowercase "i" inverts the result, and the last letter picks the source. If
            // no rule matches, the result is the manoeuvre's own currentValue. Example: "iL" with
            // an active alarm gives boolValue true and bInvers true, and !(true == true) gives
            // "0".
            bool bInvers = false;
            bool boolValue = currentValue;
            // test innehåller ett "i" då sätts boolean invers
            if (prefix.StartsWith("i"))
            {
                bInvers = true;
            }

            // test vilket prefix som skickades
            // se dokumentation
            if (indicationModule != null)
            {
                // The I, L, A, B and C suffixes are evaluated only when an indication module
                // exists. Otherwise they fall back to currentValue.
                if (prefix.EndsWith("I"))
                {
                    boolValue = indicationModule.CurrentValue;
                }
                else
                    if (prefix.EndsWith("L") || prefix.EndsWith("A") || prefix.EndsWith("B") || prefix.EndsWith("C"))
                    {
                        if (alarmModule != null)
                        {


                            // tänk på att "L" även finns med i "AL" och "BL"
                            if (prefix.EndsWith("L"))
                            {
                                // "L" is checked first, so a prefix such as "AL" or "BL" reads the
                                // alarm-active state.
                                if (alarmModule.AlarmActivate)
                                {
                                    boolValue = true;
                                }
                                else
                                {
                                    boolValue = false;
                                }
                            }
                            else
                                if (prefix.EndsWith("A"))
                                {
                                    // "A" is true while the alarm is unacknowledged.
                                    if (!alarmModule.AcknowledgeActivate)
                                    {
                                        boolValue = true;
                                    }
                                    else
                                    {
                                        boolValue = false;
                                    }
                                }
                                else
                                    if (prefix.EndsWith("B"))
                                    {
                                        // "B" is true only while the alarm is both active and
                                        // unacknowledged.
                                        if (!alarmModule.AcknowledgeActivate && alarmModule.AlarmActivate)
                                        {
                                            boolValue = true;
                                        }
                                        else
                                        {
                                            boolValue = false;
                                        }
                                    }
                                    else
                                        if (prefix.EndsWith("C"))
                                        {
                                            // C skall enbart visa invers för objekt som måste kvittera...
                                            if (!alarmModule.AcknowledgeActivate || alarmModule.AlarmActivate)
                                            {
                                                // "C" is true while the alarm is active or
                                                // unacknowledged, and false only once it is both
                                                // cleared and acknowledged.
                                                boolValue = true;
                                            }
                                            else
                                            {
                                                boolValue = false;
                                            }
                                        }
                        }
                    }
            }

            // M and T are checked regardless of modules. M overrides any value chosen above.
            if (prefix.EndsWith("M"))
            {
                if (this.IsAvalonObject)
                {
                    boolValue = manualSteer;
                }
                else
                {
                    // "ERR" and the localized N/A are returned as they are, with no inversion
                    // applied.
                    return "ERR";
                }
            }
            else
                if (prefix.EndsWith("T"))
                {
                    return LM.Text("N/A");
                }

            return Convert.ToDouble(!(bInvers == boolValue)).ToString();
        }

        protected override string StatusTextFromEventCode()
        {
            // Fixed event codes are matched first. USER_MAN and USER_AUTO append the event user
            // surrounded by spaces.
            if (EventCode == "MANOEUVRE_ON") return onText;
            else if (EventCode == "MANOEUVRE_OFF") return offText;
            else if (EventCode == "USER") return LM.Text("Användare");
            else if (EventCode == "MAN") return LM.Text("MAN");
            else if (EventCode == "AUTO") return LM.Text("AUTO");
            else if (EventCode == "USER_MAN") return LM.Text("Ändrad av") + String.Format(" {0} ", EventUserStr);
            else if (EventCode == "USER_AUTO") return LM.Text("Ändrad av") + String.Format(" {0} ", EventUserStr);

            // Indication and alarm codes resolve only when the matching module exists. Otherwise
            // they fall through to the localized "missing" text.
            if (indicationModule != null)
            {
                if (EventCode == "INDICATION_ON") return indicationModule.OnText;
                else if (EventCode == "INDICATION_OFF") return indicationModule.OffText;
            }
            if (alarmModule != null)
            {
                if (EventCode == "ALARM_ON") return alarmModule.AlarmText;
                else if (EventCode == "ALARM_OFF") return alarmModule.NormalText;
                else if (EventCode == "ACKNOWLEDGE") return alarmModule.AcknowledgeText + " " + EventUserStr;

            }
            // Example: code "XYZ" gives the localized text followed by ": XYZ ".
            return LM.Text("Saknas") + String.Format(":" + " {0} ", EventCode);
        }



        /// <summary>
        /// position must be a boxed bool, or the cast throws. An active, acknowledged alarm stays
        /// in the alarm color. An active, unacknowledged alarm shows the alarm color when position
        /// is true or blinking is off, and the normal color otherwise. A cleared, acknowledged
        /// alarm shows the normal color. A cleared, unacknowledged alarm shows the normal color
        /// only when position is true and blinking is on, and the acknowledge color otherwise.
        /// Alternating position makes the unacknowledged cases blink.
        /// </summary>
        protected override System.Drawing.Color CurrentColor(object position)
        {


            // Runs first so that the normal colors come from the current scheme.
            SetSettingsScheme();

            if (alarmModule != null)
            {
                if (alarmModule.AlarmActivate)
                {
                    if (alarmModule.AcknowledgeActivate)
                    {
                        return alarmModule.AlarmColor;

                    }
                    else
                    {

                        // When blinking is off, this case stays solid in the alarm color.
                        if ((bool)position || !CommonSettingsProperties.Default.ActivateAlarmBlink)
                        {
                            return alarmModule.AlarmColor;
                        }
                        else
                        {
                            return CurrentColor();
                        }
                    }
                }
                else
                {
                    if (alarmModule.AcknowledgeActivate)
                    {
                        return CurrentColor();

                    }
                    else
                    {
                        // When blinking is off, this case stays solid in the acknowledge color.
                        if ((bool)position && CommonSettingsProperties.Default.ActivateAlarmBlink)
                        {
                            return CurrentColor();
                        }
                        else
                        {
                            return alarmModule.AcknowledgeColor;
                        }
                    }
                }
            }
            else
            {
                return CurrentColor();

            }




        }


        // Metoden ger tillbaks bakgrundsfärgen för objektet
        private System.Drawing.Color CurrentColor()
        {
            // This is the normal on/off color with no alarm handling. It is used both as the blink
            // partner and as the result when there is no alarm module.
            return currentValue ? onColor : offColor;
        }

        protected override System.Drawing.Color CurrentColorFromEventCode()
        {


            // The user and mode codes share gray. This method does not call SetSettingsScheme, so
            // it uses whatever the color fields hold, and unmatched codes fall back to onColor.
            if (EventCode == "MANOEUVRE_ON") return onColor;
            else if (EventCode == "MANOEUVRE_OFF") return offColor;
            else if (EventCode == "USER") return System.Drawing.Color.Gray;
            else if (EventCode == "MAN") return System.Drawing.Color.Gray;
            else if (EventCode == "AUTO") return System.Drawing.Color.Gray;
            else if (EventCode == "USER_MAN") return System.Drawing.Color.Gray;
            else if (EventCode == "USER_AUTO") return System.Drawing.Color.Gray;

            if (indicationModule != null)
            {
                if (EventCode == "INDICATION_ON") return indicationModule.OnColor;
                else if (EventCode == "INDICATION_OFF") return indicationModule.OffColor;
            }
            if (alarmModule != null)
            {
                if (EventCode == "ALARM_ON") return alarmModule.AlarmColor;
                else if (EventCode == "ALARM_OFF") return alarmModule.NormalColor;
                else if (EventCode == "ACKNOWLEDGE") return alarmModule.AcknowledgeColor;

            }



            // default
            return onColor;

        }





    }  // slut klass


}

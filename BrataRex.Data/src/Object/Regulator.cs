/*
 * Models a regulator with a measurement, a set point, hold, block and forced-control references, a
 * list of show values and a list of outputs, each reference held as a SysInfo. It is filled from a
 * database row by Set(object[]) or from a REGULATOR element by Set(XmlNode), and written back by
 * Get. InitDynamic then applies live current and per-output values. GetSysObjectList gathers
 * referenced object IDs, and SetSysObjects attaches the resolved objects to matching references.
 * The value is a whole-number percent on a fixed 0–100 scale, and the regulator never alarms.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using BrataRex.Common;
using BrataRex.Common.Functions;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Data.Enumerators;

using BrataRexSettings = BrataRex.Settings;


namespace BrataRex.Data.Object
{
	public class Regulator : Base
	{
		/// <summary>
		/// One regulator output: its name, its min and max limit references, its two block
		/// references, and the live value set by Regulator.InitDynamic.
		/// </summary>
		public class Output
		{
			private int number = 0;
			private double currentValue = 0;

			private string name = "";
			private SysInfo minLimit = new SysInfo();
			private SysInfo maxLimit = new SysInfo();
			private SysInfo iBlock = new SysInfo();
			private SysInfo jBlock = new SysInfo();
			
			public Output()
			{
			}

			/// <summary>
			/// Chains to the empty constructor, then replaces every default SysInfo with the one
			/// given.
			/// </summary>
			public Output(string name, SysInfo minLimit, SysInfo maxLimit, SysInfo iBlock, SysInfo jBlock):this()
			{
				this.name = name;
                this.minLimit = minLimit;
                this.maxLimit = maxLimit;
                this.iBlock = iBlock;
                this.jBlock = jBlock;
			}

			public double CurrentValue
			{
				get{return currentValue;}
				set{currentValue = value;}
			}

			/// <summary>
			/// Rounds to a whole number by formatting with N0 and parsing the text back, so 42.6
			/// becomes 43.
			/// </summary>
			public double GetCurrentValue
			{
				get
				{
				    string s = String.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, "{0:N0}", currentValue);
				    return double.Parse(s);
				}
			}

			public string Name
			{
				get{return name;}
				set{name = value;}
			}

			public int Number
			{
				get{return number;}
				set{number = value;}
			}

			public SysInfo MinLimit
			{
				get{return minLimit;}
				set{minLimit = value;}
			}

			public SysInfo MaxLimit
			{
				get{return maxLimit;}
				set{maxLimit = value;}
			}

			public SysInfo IBlock
			{
				get{return iBlock;}
				set{iBlock = value;}
			}

			public SysInfo JBlock
			{
				get{return jBlock;}
				set{jBlock = value;}
			}
		}

		/// <summary>
		/// Both lists are filled only by appending. Set(object[]) and Set(XmlNode) add to them and
		/// never clear them.
		/// </summary>
		private List<Output> outputs = new List<Output>();
		private List<SysInfo> showValues = new List<SysInfo>();

		private string title = "";
		private SysInfo measurementValue = new SysInfo();
		private SysInfo setPointValue = new SysInfo();
		private SysInfo holdFunction = new SysInfo();
		private SysInfo iBlock = new SysInfo();
		private SysInfo jBlock = new SysInfo();
		private SysInfo forcedControl = new SysInfo();
		
		private double currentValue = 0;
		private Color normalColor = new Color();
		private int ccuNumber = 0;
		private int number = 0;

	    public bool AddOutput(Output output)
	    {
	        outputs.Add(output);
	        return true;
	    }

	    public bool AddOutputs(List<Output> outputs)
	    {
	        this.outputs.AddRange(outputs);
	        return true;
	    }

	    /// <summary>
	    /// Returns the live list, so changes a caller makes show up in GetSysObjectList, Get and
	    /// InitDynamic.
	    /// </summary>
	    public List<Output> GetOutPuts()
	    {
	        return outputs;
	    }

        public bool AddShowValue(SysInfo showValue)
		{
            showValues.Add(showValue);
			return true;
		}

		public bool AddShowValues(List<SysInfo> showValues)
		{
            this.showValues.AddRange(showValues);
			return true;
		}
		
		public List<SysInfo> GetShowValues()
		{
            return showValues;
		}

        #region Constructor

        /// <summary>
        /// Loads colour and font from the settings scheme before the object type is set.
        /// </summary>
        public Regulator()
        {
            objectTypeName = LM.Text("Regulator");
            SetSettingsScheme();

            ObjectType = ObjectType.Regulator;
        }

        #endregion

        #region Settings scheme

        /// <summary>
        /// Reloads normalColor and Font from the current settings. CurrentColor calls this each
        /// time, so a changed scheme is picked up at once.
        /// </summary>
        private void SetSettingsScheme()
        {
            normalColor = BrataRexSettings.ColorScheme.Object.Regulator.NormalColor;
            Font = BrataRexSettings.FontScheme.Object.Regulator;
        }

        #endregion

        #region syssObejct

        /// <summary>
        /// Collects the object ID of each reference that CheckIfSysInfoIsObject accepts. It checks
        /// each output's blocks and limits, then the show values, then the regulator's own six
        /// references. The same ID can appear more than once.
        /// </summary>
        public override List<string> GetSysObjectList()
        {
            List<string> sysObjects = new List<string>();
            foreach (Output output in outputs)
            {
                if (CheckIfSysInfoIsObject(output.IBlock))
                    sysObjects.Add(output.IBlock.ObjectID);
                if (CheckIfSysInfoIsObject(output.JBlock))
                    sysObjects.Add(output.JBlock.ObjectID);
                if (CheckIfSysInfoIsObject(output.MaxLimit))
                    sysObjects.Add(output.MaxLimit.ObjectID);
                if (CheckIfSysInfoIsObject(output.MinLimit))
                    sysObjects.Add(output.MinLimit.ObjectID);
            }

            foreach (SysInfo val in showValues)
            {
                if (CheckIfSysInfoIsObject(val))
                    sysObjects.Add(val.ObjectID);
            }

            if (CheckIfSysInfoIsObject(measurementValue))
                sysObjects.Add(measurementValue.ObjectID);
            if (CheckIfSysInfoIsObject(setPointValue))
                sysObjects.Add(setPointValue.ObjectID);
            if (CheckIfSysInfoIsObject(holdFunction))
                sysObjects.Add(holdFunction.ObjectID);
            if (CheckIfSysInfoIsObject(iBlock))
                sysObjects.Add(iBlock.ObjectID);
            if (CheckIfSysInfoIsObject(jBlock))
                sysObjects.Add(jBlock.ObjectID);
            if (CheckIfSysInfoIsObject(forcedControl))
                sysObjects.Add(forcedControl.ObjectID);

            return sysObjects;
        }

        /// <summary>
        /// Every reference whose ObjectID equals a supplied object's ID gets that object, so one
        /// object can fill several references. No CheckIfSysInfoIsObject test is made here;
        /// matching is by ID alone.
        /// </summary>
        public override void SetSysObjects(List<Base> sysObjects)
        {
            foreach (Base ob in sysObjects)
            {
                foreach (Output output in outputs)
                {
                    if (ob.ObjectID == output.IBlock.ObjectID)
                        output.IBlock.BaseObject = ob;
                    if (ob.ObjectID == output.JBlock.ObjectID)
                        output.JBlock.BaseObject = ob;
                    if (ob.ObjectID == output.MaxLimit.ObjectID)
                        output.MaxLimit.BaseObject = ob;
                    if (ob.ObjectID == output.MinLimit.ObjectID)
                        output.MinLimit.BaseObject = ob;
                }
                foreach (SysInfo val in showValues)
                {
                    if (ob.ObjectID == val.ObjectID)
                        val.BaseObject = ob;
                }
                if (ob.ObjectID == measurementValue.ObjectID)
                    measurementValue.BaseObject = ob;
                if (ob.ObjectID == setPointValue.ObjectID)
                    setPointValue.BaseObject = ob;
                if (ob.ObjectID == holdFunction.ObjectID)
                    holdFunction.BaseObject = ob;
                if (ob.ObjectID == iBlock.ObjectID)
                    iBlock.BaseObject = ob;
                if (ob.ObjectID == jBlock.ObjectID)
                    jBlock.BaseObject = ob;
                if (ob.ObjectID == forcedControl.ObjectID)
                    forcedControl.BaseObject = ob;
            }
        }

        #endregion

        /// <summary>
        /// For a prefix starting with "i", the value is rounded to an integer and inverted. Zero
        /// gives "1" and any other value gives "0", so 0.4 gives "1" and 45 gives "0". Every other
        /// prefix gets the status text.
        /// </summary>
        public override string GetValueFromPrefix(string prefix)
        {
            Boolean bi = false;
            if (prefix.StartsWith("i"))
            {
                bi = true;
            }

            if (bi)
            {
                Int32 iVal = Convert.ToInt32(currentValue);
                return Convert.ToDouble(bi != Convert.ToBoolean(iVal)).ToString();
            }
            return StatusText();
        }

        #region Properties

        /// <summary>
        /// Unit, MinLimit and MaxLimit together fix the scale as percent from 0 to 100.
        /// </summary>
        public override string Unit
        {
            get { return "%"; }
        }

		public double CurrentValue
		{
			get{return currentValue;}
			set{currentValue = value;}
		}

        /// <summary>
        /// Same whole-number rounding as Output.GetCurrentValue, so 42.6 becomes 43.
        /// </summary>
        public override double GetCurrentValue
        {
            get
            {
                String s = String.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, "{0:N0}", currentValue);

                return Double.Parse(s);
            }
        }
		
		public string Title
		{
			get{return title;}
			set{title = value;}
		}

		public int CCUNumber
		{
			get{return ccuNumber;}
			set{ccuNumber = value;}
		}

		public override int Number
		{
			get{return number;}
			set{number = value;}
		}

		public SysInfo MeasurementValue
		{
           get{return measurementValue;}
           set{measurementValue = value;}
		}

		public SysInfo SetPointValue
		{
           get{return setPointValue;}
           set{setPointValue = value;}
		}

		public SysInfo HoldFunction
		{
            get { return holdFunction; }
            set { holdFunction = value; }
		}

        public SysInfo IBlock
        {
            get { return iBlock; }
            set { iBlock = value; }
        }

        public SysInfo JBlock
        {
            get { return jBlock; }
            set { jBlock = value; }
        }
    
		public SysInfo ForcedControl
		{
            get { return forcedControl; }
            set { forcedControl = value; }
		}

        #endregion

        #region StatusText

        /// <summary>
        /// Shows the rounded value only while connected to the server. Otherwise it shows the
        /// localized "N/A".
        /// </summary>
        protected override string StatusText()
        {
            if (Variables.ConnectedToAvalonServer)
            {
                return String.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, "{0:N0}", currentValue);
            }
            else 
                return LM.Text("N/A");
        }

		/// <summary>
		/// When bildmode is set and the status text is empty, "R" and the regulator number take its
		/// place, for example "R3".
		/// </summary>
		public override string StatusText(Boolean bildmode)												  
		{
            string s = StatusText();
            if (bildmode && s == "")
                s = "R" + number;
            
            return s; 
		}
        #endregion

        #region currentColor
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
		    SetSettingsScheme();
            return normalColor;
		}

        public override Boolean CanAlarm()
        {
            return false;
        }

        protected override String StatusTextFromEventCode()
        {
            return LM.Text("regulator");
        }

        /// <summary>
        /// Refreshes the scheme but always returns gray, whatever the event code.
        /// </summary>
        protected override Color CurrentColorFromEventCode()
        {
            SetSettingsScheme();
            return Color.Gray;
        }

        #endregion

        #region MinLimit MaxLimit
        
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
        #endregion

        #region Set
        /// <summary>
        /// Reads the fields the base Set leaves. Any exception, such as a short array or a
        /// non-numeric number column, returns false. Fields assigned before the failure keep their
        /// new values.
        /// </summary>
        public override Boolean Set(object[] o)
        {
            try
            {
                base.Set(o);
                // Offsets from index give the column layout: CCU number o[9], number o[10],
                // measurement o[11], set point o[12], five show values o[13]–o[17], hold o[18],
                // IBlock o[19], JBlock o[20], forced control o[21], and eight outputs o[22]–o[29].
                int index = 7;

                CCUNumber = Convert.ToInt32(o[index + 2]);
                Number = Convert.ToInt32(o[index + 3]);
                MeasurementValue = new SysInfo(o[index + 4].ToString());
                SetPointValue = new SysInfo(o[index + 5].ToString());

                // These five are appended, so a second call adds five more show values instead of
                // replacing the first five.
                showValues.Add(new SysInfo(o[index + 6].ToString()));
                showValues.Add(new SysInfo(o[index + 7].ToString()));
                showValues.Add(new SysInfo(o[index + 8].ToString()));
                showValues.Add(new SysInfo(o[index + 9].ToString()));
                showValues.Add(new SysInfo(o[index + 10].ToString()));

                HoldFunction = new SysInfo(o[index + 11].ToString());
                IBlock = new SysInfo(o[index + 12].ToString());
                JBlock = new SysInfo(o[index + 13].ToString());
                ForcedControl = new SysInfo(o[index + 14].ToString());

                // Each output column is a '|'-separated string. "a|b|c|d|e" gives name a, min b,
                // max c, IBlock d and JBlock e. Parts beyond the fifth are ignored.
                for (int i = 0; i < 8; i++)
                {
                    string str = o[index + 15 + i].ToString();
                    char[] delimiter = { '|' };
                    string[] outputParts = str.Split(delimiter);

                    // A column with fewer than five parts, such as an empty one, adds no output.
                    // The output list can therefore hold fewer than eight entries.
                    if (outputParts.Length >= 5)
                    {
                        Output output = new Output();

                        output.Name = outputParts[0];
                        output.MinLimit = new SysInfo(outputParts[1]);
                        output.MaxLimit = new SysInfo(outputParts[2]);
                        output.IBlock = new SysInfo(outputParts[3]);
                        output.JBlock = new SysInfo(outputParts[4]);

                        AddOutput(output);
                    }
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Returns false unless the node is a REGULATOR element with attributes. Show values are
		/// appended in attribute order, which keeps the SHOWn numbering that Get writes.
		/// </summary>
		public Boolean Set(XmlNode Node)
		{
			if (Node.NodeType != XmlNodeType.Element)
				return false;
			
			if (Node.Name != "REGULATOR")
				return false;
			
			if (Node.Attributes == null)
				return false;
			
			string name, value;
            XmlAttributeCollection attributeCollection = Node.Attributes;
			
			for (int i = 0; i < attributeCollection.Count; i++)
			{
				name = attributeCollection.Item(i).Name;
				value = attributeCollection.Item(i).Value;
				
				switch (name)
				{
					case "CCU":
						CCUNumber = Convert.ToInt32(value);
						break;
						
					case "NR":
                        Number = Convert.ToInt32(value);
						break;

                    case "MEAS":
                        measurementValue = new SysInfo(value);
						break;
						
                    case "SETP":
                        setPointValue = new SysInfo(value);
						break;

                    case "SHOW1":
						showValues.Add(new SysInfo(value));
						break;
						
					case "SHOW2":
						showValues.Add(new SysInfo(value));
						break;
						
					case "SHOW3":
						showValues.Add(new SysInfo(value));
						break;
						
					case "SHOW4":
						showValues.Add(new SysInfo(value));
						break;
						
					case "SHOW5":
						showValues.Add(new SysInfo(value));
						break;
						
					case "HOLD":
                        HoldFunction = new SysInfo(value);
						break;
						
					case "IBLK":
						IBlock = new SysInfo(value);
						break;
						
					case "JBLK":
						JBlock = new SysInfo(value);
						break;
						
					case "FORCE":
						ForcedControl = new SysInfo(value);
						break;
				
					// An attribute not named here, including SHOW6 and beyond, goes to the
					// inherited Set(name, value).
					default:
						Set(name,value);
					break;
				}
			}

            // OUTPUTS
			if (Node.HasChildNodes)
			{
				// Only the first child node is examined, and only if it is named OUTPUTS. Each
				// element under it becomes one output whatever its element name, so names written
				// by ObjectList.IntToAlpha read back.
				XmlNode node = Node.ChildNodes[0]; 
				if (node.Name == "OUTPUTS")
				{
					if (!node.HasChildNodes)
						return true;
											
					foreach (XmlNode outPut in node.ChildNodes)
					{
						Output o = new Output();
							
						attributeCollection = outPut.Attributes; 
						// An output node without attributes, such as a text or whitespace node,
						// ends the load with false. Outputs added before it stay in the list.
						if (attributeCollection == null)
							return false;

						for (int i = 0; i < attributeCollection.Count; i++)
						{
							name = attributeCollection.Item(i).Name;
							value = attributeCollection.Item(i).Value;
							
							if (name == "NAME") 
								o.Name = value;
							
							if (name == "MIN") 
								o.MinLimit = new SysInfo(value);
							
							if (name == "MAX") 
								o.MaxLimit = new SysInfo(value);
							
							if (name == "IBLK") 
								o.IBlock = new SysInfo(value);
							
							if (name == "JBLK") 
								o.JBlock = new SysInfo(value);
						}
						AddOutput(o);
					}
				}
			}
			return true;
		}
        #endregion

        #region Get Xml string
		/// <summary>
		/// Writes the REGULATOR element, the base attributes, then its own attributes and an
		/// OUTPUTS child with one element per output. This is the layout that Set(XmlNode) reads
		/// back.
		/// </summary>
		public override Boolean Get(XmlTextWriter  writer)
	    {
            writer.WriteStartElement("REGULATOR");
	        
	        base.Get(writer);

            writer.WriteAttributeString("CCU", CCUNumber.ToString());
            writer.WriteAttributeString("NR", Number.ToString());
            writer.WriteAttributeString("MEAS", MeasurementValue.ToString());
	        writer.WriteAttributeString("SETP", SetPointValue.ToString());
	        
            // Show values are numbered from 1 in list order, so the third entry is written as
            // SHOW3.
            for (int i = 0; i < GetShowValues().Count; i++)
	            writer.WriteAttributeString("SHOW" + (i + 1).ToString(), GetShowValues()[i].ToString());

	        writer.WriteAttributeString("HOLD", HoldFunction.ToString());
	        writer.WriteAttributeString("IBLK", IBlock.ToString());
	        writer.WriteAttributeString("JBLK", JBlock.ToString());
	        writer.WriteAttributeString("FORCE", ForcedControl.ToString());
	        
            if (outputs == null)
				return false;
			
			writer.WriteStartElement("OUTPUTS");
            int outputIndex = 0;
            
            foreach (Output output in outputs)
			{				
				writer.WriteStartElement(ObjectList.IntToAlpha(outputIndex));
				writer.WriteAttributeString("NAME", output.Name);							
				writer.WriteAttributeString("MIN", output.MinLimit.ToString());							
				writer.WriteAttributeString("MAX", output.MaxLimit.ToString());							
                writer.WriteAttributeString("IBLK", output.IBlock.ToString());
                writer.WriteAttributeString("JBLK", output.JBlock.ToString());
				writer.WriteEndElement();
                outputIndex++;
			}						
			writer.WriteEndElement();
			// The first call closes OUTPUTS and the second closes REGULATOR.
			writer.WriteEndElement();
			return true;
	    }
        #endregion
		
		#region  InitDynamic
        /// <summary>
        /// Returns false without changing anything when the live record belongs to another object.
        /// Outputs with no matching parsed value, or all outputs when the status does not parse,
        /// keep their previous values.
        /// </summary>
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            if (ObjectID != dyn.ObjectID)
                return false;
			
            CurrentValue = Functions.StringToDouble(dyn.CurrenValue);
            ManualPosition = dyn.Manuel;

            // Output values are applied by position: outputs[i] takes dValues[i].
            double[] dValues = GetOutPutValue(dyn.Status);
            for (int i = 0; i < outputs.Count; i++)
            {   if (dValues != null && i < dValues.Length)
                    outputs[i].CurrentValue = dValues[i];
            }
            return base.InitDynamic(dyn);
        }

        /// <summary>
        /// Reads a STATUS document whose first child is an OUTPUTS element holding one element per
        /// output, each with a VALUE attribute. Returns null on empty input, an unexpected
        /// structure or any exception.
        /// </summary>
        private double[] GetOutPutValue(string szOutPutStatus)
        {
            if (szOutPutStatus.Length == 0)
                return null;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                StringReader stream = new StringReader(szOutPutStatus);
                doc.Load(stream);

                XmlNode Node = doc.FirstChild;
                if (Node.Name != "STATUS")
                    return null;
					
				if (!Node.HasChildNodes)
					return null;
				
				XmlNode ChildNode = Node.FirstChild;

				if (ChildNode.NodeType != XmlNodeType.Element)
					return null;
				
				if (ChildNode.Name != "OUTPUTS")
					return null;

	        
				if (!ChildNode.HasChildNodes)
					return null;
				
				XmlNodeList childList = ChildNode.ChildNodes;
                int index = 0;
                // The array is sized by the number of output elements. A slot with no VALUE stays
                // 0.
                double[] dRet = new double[childList.Count];
                
                foreach (XmlNode Child in childList)
				{
                    // The slot comes from the element name with every "O" removed, minus one, so
                    // O3 fills slot 2. A name whose remainder is not a number throws, and the
                    // method returns null.
                    index = Convert.ToInt32(Child.Name.Replace("O", "")) - 1;
					if (Child.Attributes == null)
						return null;
				
                    XmlAttributeCollection attributeCollection = Child.Attributes;
					string name, value;
					for (int i = 0; i < attributeCollection.Count; i++)
					{
						name = attributeCollection.Item(i).Name;
						value = attributeCollection.Item(i).Value;
						
						if (name == "VALUE" && index < dRet.Length)
						{
                            dRet[index] = Functions.StringToDouble(value);
						}						
					}
				}
                return dRet;
            }
            catch (Exception)
            {
                // A malformed document, a bad element name or an index below zero all end here,
                // and the caller keeps its output values.
                return null;
            }
        }
		#endregion
	}
}

/*
 * Models a curve object whose X and Y ranges, unit, decimals, limit flags and breakpoint count are
 * loaded from a positional array or a CURVE XML element and written back by Get. The X range
 * doubles as the object's min and max limits. The live value arrives through InitDynamic and is
 * formatted by Status. The nested Data class holds one curve's breakpoints as strings and converts
 * them to and from a small Curve XML document, and Identical compares two such sets with a numeric
 * tolerance. It never reports alarms.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using BrataRex.Common;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Common.Functions;
using BrataRex.Data.Enumerators;
using BrataRex.Settings;

namespace BrataRex.Data.Object
{
  public class Curve : Base
  {
    private double currentValue;
    private Color normalColor;

    private double xmin;
    private double xmax;
    private double ymin;
    private double ymax;
    private int numberOfDecimal;
    private int numberOfBreakPoints;
    private bool hasMinLimit;
    private bool hasMaxLimit;
    private string autoFunctionName = LM.Text("Kurva");

    /// <summary>
    /// Reads nine values at indices 8 to 16 after the base fields; an error returns false and
    /// leaves the earlier fields assigned.
    /// </summary>
    public override bool Set(object[] o)
    {
      try
      {
        base.Set(o);        
        int pos = 7;
        
        XMin = Functions.StringToDouble(o[pos + 1].ToString());
        XMax = Functions.StringToDouble(o[pos + 2].ToString());
        YMin = Functions.StringToDouble(o[pos + 3].ToString());
        YMax = Functions.StringToDouble(o[pos + 4].ToString());
        Unit = o[pos + 5].ToString();
        NumberOfDecimal = Convert.ToInt32(o[pos + 6]);
        HasMinLimit = Convert.ToBoolean(o[pos + 7]);
        HasMaxLimit = Convert.ToBoolean(o[pos + 8]);
        NumberOfBreakPoints = Convert.ToInt32(o[pos + 9]);        
      }
      catch (Exception) { return false; }
      return true;
    }

    /// <summary>
    /// Unknown attributes go to the base Set(name, value). MIN and MAX here are the limit flags,
    /// not numbers. Convert.ToBoolean accepts "True" or "true" but throws on other text, as does a
    /// non-numeric NODEC or NOBP, since there is no catch.
    /// </summary>
    public bool Set(XmlNode Node)
    {
      if (Node.NodeType != XmlNodeType.Element) return false;
      if (Node.Name != "CURVE") return false;
      if (Node.Attributes == null) return false;

      XmlAttributeCollection Params = Node.Attributes;
      for (int i = 0; i < Params.Count; i++)
      {
        string Name = Params.Item(i).Name;
        string Value = Params.Item(i).Value;

        switch (Name)
        {
          case "XMIN": XMin = Functions.StringToDouble(Value); break;
          case "XMAX": XMax = Functions.StringToDouble(Value); break;
          case "YMIN": YMin = Functions.StringToDouble(Value); break;
          case "YMAX": YMax = Functions.StringToDouble(Value); break;
          case "UNIT": Unit = Value; break;
          case "NODEC": NumberOfDecimal = Convert.ToInt32(Value); break;
          case "MIN": HasMinLimit = Convert.ToBoolean(Value); break;
          case "MAX": HasMaxLimit = Convert.ToBoolean(Value); break;
          case "NOBP": NumberOfBreakPoints = Convert.ToInt32(Value); break;
          default: Set(Name, Value); break;
        }
      }
      return true;
    }

    /// <summary>
    /// The attribute names match those read by Set(XmlNode), so an element written here loads back.
    /// </summary>
    public override bool Get(XmlTextWriter writer)
    {
      writer.WriteStartElement("CURVE"); base.Get(writer);

      writer.WriteAttributeString("XMIN", XMin.ToString());
      writer.WriteAttributeString("XMAX", XMax.ToString());
      writer.WriteAttributeString("YMIN", YMin.ToString());
      writer.WriteAttributeString("YMAX", YMax.ToString());
      writer.WriteAttributeString("UNIT", Unit);
      writer.WriteAttributeString("NODEC", NumberOfDecimal.ToString());
      writer.WriteAttributeString("MIN", HasMinLimit.ToString());
      writer.WriteAttributeString("MAX", HasMaxLimit.ToString());
      writer.WriteAttributeString("NOBP", NumberOfBreakPoints.ToString());

      writer.WriteEndElement();
      return true;
    }

    public override bool InitDynamic(DynamicList.Dynamic dyn)
    {
      if (ObjectID != dyn.ObjectID) return false;

      CurrentValue = Functions.StringToDouble(dyn.CurrenValue);
      ManualPosition = dyn.Manuel;
      return base.InitDynamic(dyn);
    }

    /// <summary>
    /// The X range serves as the limits, and there is no setter, so the limits change only through
    /// XMin and XMax.
    /// </summary>
    public override double MinLimit
    {
      get { return xmin; }
    }

    public override double MaxLimit
    {
      get { return xmax; }
    }        

    /// <summary>
    /// Only a prefix starting with "i" gets the inverted 0/1 reading: "1" when the value rounds to
    /// 0, else "0". Every other prefix returns the formatted value without a unit.
    /// </summary>
    public override string GetValueFromPrefix(string prefix)
    {
      bool inverted = false;
      if (prefix.StartsWith("i")) inverted = true;
      if (inverted)
      {
        int val = Convert.ToInt32(currentValue);
        return Convert.ToDouble(inverted != Convert.ToBoolean(val)).ToString();
      }

      return Status(false);      
    }

    public double CurrentValue
    {
      get { return currentValue; }
      set { currentValue = value; }
    }
    public override double GetCurrentValue
    {
      get { return currentValue; }
    }

    public double XMin
    {
      get { return xmin; }
      set { xmin = value; }
    }
    public double XMax
    {
      get { return xmax; }
      set { xmax = value; }
    }
    public double YMin
    {
      get { return ymin; }
      set { ymin = value; }
    }
    public double YMax
    {
      get { return ymax; }
      set { ymax = value; }
    }

    public int NumberOfDecimal
    {
      get { return numberOfDecimal; }
      set { numberOfDecimal = value; }
    }
    public int NumberOfBreakPoints
    {
      get { return numberOfBreakPoints; }
      set { numberOfBreakPoints = value; }
    }

    public bool HasMinLimit
    {
      get { return hasMinLimit; }
      set { hasMinLimit = value; }
    }
    public bool HasMaxLimit
    {
      get { return hasMaxLimit; }
      set { hasMaxLimit = value; }
    }

    public string AutoFunctionName
    {
      get { return autoFunctionName; }
    }    
    
    public Curve()
    {
      objectTypeName = LM.Text("Kurva");
      SetSettingsScheme();

      ObjectType = ObjectType.Curve;
    }
    private void SetSettingsScheme()
    {
      normalColor = ColorScheme.Object.Curve.NormalColor;
      Font = FontScheme.Object.Curve;
    }

    public override List<string> GetSysObjectList()
    {
      return new List<string>();
    }
    public override void SetSysObjects(List<Base> sysObjects)
    {
      foreach (Object.Base obj in sysObjects)
      {
      }
    }
    protected override string StatusText()
    {
      return Status(true);
    }
    /// <summary>
    /// NumberOfDecimal 1 turns 12.34 into "12.3", with " unit" appended when withUnit is set. If
    /// the requested precision fails to format, no decimals are used.
    /// </summary>
    private string Status(bool withUnit)
    {
      string format = "{0:N" + NumberOfDecimal.ToString() + "}";
      string unit = "";
      if (withUnit) unit = " " + this.unit;
      
      try{return string.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, format, currentValue) + unit;}
      catch (Exception){return string.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, "{0:N0}", currentValue) + unit;}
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
      SetSettingsScheme();
      return normalColor;
    }
    public override bool CanAlarm()
    {
      return false;
    }

    /// <summary>
    /// CURVE_CHANGE shows the user who made the change; every other code shows the same curve text.
    /// </summary>
    protected override string StatusTextFromEventCode()
    {
      if (EventCode == "CURVE_CHANGE")
        return LM.Text("Ändrad av") + string.Format(" {0}", EventUserStr);

      return LM.Text("Kurva");
    }
    /// <summary>
    /// Unlike CurrentColor, this does not re-read the scheme and always returns gray.
    /// </summary>
    protected override Color CurrentColorFromEventCode()
    {
      return Color.Gray;
    }

    /// <summary>
    /// Holds one curve's breakpoints as dot-decimal strings, with the displacement, breakpoint
    /// count and user kept as text.
    /// </summary>
    public class Data
    {
      public string Displacement
      {
        get { return displacement; }
        set { displacement = value; }
      }
      public string NumberOfBreakpoints
      {
        get { return numberOfBreakpoints; }
        set { numberOfBreakpoints = value; }
      }
      public string UserID
      {
        get { return userID; }
        set { userID = value; }
      }
      
      public List<BreakPoint> BPList
      {
        get { return bplist; }
      }
      private List<BreakPoint> bplist = new List<BreakPoint>();
      private string userID;
      private string displacement;
      private string numberOfBreakpoints;

      public Data()
      {
      }
              
      /// <summary>
      /// MemberwiseClone copies only the fields, so the copy shares the same breakpoint list and
      /// BreakPoint objects with the original.
      /// </summary>
      public Data Copy()
      {
        return (Data)MemberwiseClone();
      }
      /// <summary>
      /// Displacement and NumberOfBreakpoints must match as text, and the lists must be equally
      /// long. Each X and Y is then compared as a number and counts as equal within 0.001, so
      /// "1.0004" matches "1" but "1.002" does not. UserID is not compared.
      /// </summary>
      public static bool Identical(Data Data1, Data Data2)
      {
        if (Data1.Displacement != Data2.Displacement) return false;
        if (Data1.NumberOfBreakpoints != Data2.NumberOfBreakpoints) return false;
        if (Data1.BPList.Count != Data2.BPList.Count) return false;
        for (int i = 0; i < Data1.BPList.Count; i++)
        {
          double value1 = Functions.StringToDouble(Data1.BPList[i].X);
          double value2 = Functions.StringToDouble(Data2.BPList[i].X);
          if (Math.Abs(value1-value2)>0.001)return false;
          value1 = Functions.StringToDouble(Data1.BPList[i].Y);
          value2 = Functions.StringToDouble(Data2.BPList[i].Y);
          if (Math.Abs(value1 - value2) > 0.001) return false;
        }
        return true;
      }

      /// <summary>
      /// Turns a comma decimal into a dot, so "2,5" becomes "2.5" and stored points read the same
      /// whatever separator the source used; X and Y must not be null here.
      /// </summary>
      public void AddBreakPoint(BreakPoint breakpoint)
      {
        breakpoint.X = breakpoint.X.Replace(",", ".");
        breakpoint.Y = breakpoint.Y.Replace(",", ".");

        bplist.Add(breakpoint);
      }

      /// <summary>
      /// The Curve element must be the very first node, so text starting with an XML declaration
      /// returns null; GetXMLString writes none, so its output loads. XmlResolver is null so no
      /// external resources are fetched. A Curve with no child nodes returns null, and unparsable
      /// text throws from Load.
      /// </summary>
      public static Data CreateFromXMLString(string XMLStr)
      {
        Data newData = new Data();

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        StringReader reader = new StringReader(XMLStr);

        doc.Load(reader);
        XmlNode mainNode = doc.FirstChild;

        if (mainNode.NodeType != XmlNodeType.Element) return null;
        if (mainNode.Name != "Curve") return null;
        if (mainNode.Attributes == null) return null;

        XmlAttributeCollection param = mainNode.Attributes;
        for (int i = 0; i < param.Count; i++)
        {
          string name = param.Item(i).Name;
          string value = param.Item(i).Value;

          if (name == "Displacement") newData.Displacement = value;
          else if (name == "NumberOfBreakpoints") newData.NumberOfBreakpoints = value;
          else if (name == "UserID") newData.UserID = value;
        }

        if (!mainNode.HasChildNodes) return null;

        XmlNodeList bpList = mainNode.ChildNodes;
        // Child element names are not checked, so every child is read as a breakpoint, and one
        // lacking X or Y leaves that property null for AddBreakPoint.
        foreach (XmlNode bpNode in bpList)
        {
          XmlAttributeCollection bpAttributes = bpNode.Attributes;
          BreakPoint newBreakpoint = new BreakPoint();
          
          for (int i = 0; i < bpAttributes.Count; i++)
          {
            string name = bpAttributes.Item(i).Name;
            string value = bpAttributes.Item(i).Value;

            if (name == "X") newBreakpoint.X = value;
            else if (name == "Y") newBreakpoint.Y = value;
          }

          newData.AddBreakPoint(newBreakpoint);
        }

        return newData;
      }

      /// <summary>
      /// Writes the Curve element with one BP child per breakpoint, in list order and with no XML
      /// declaration. WriteFullEndElement gives an explicit closing tag even with no breakpoints,
      /// and Close flushes the writer before the text is read.
      /// </summary>
      public string GetXMLString()
      {
        StringWriter sw = new StringWriter();
        XmlTextWriter writer = new XmlTextWriter(sw);

        writer.Formatting = Formatting.Indented;

        writer.WriteStartElement("Curve");
        writer.WriteAttributeString("Displacement", Displacement);
        writer.WriteAttributeString("NumberOfBreakpoints", NumberOfBreakpoints);
        writer.WriteAttributeString("UserID", UserID);

        for (int i = 0; i < bplist.Count; i++)
        {
          writer.WriteStartElement("BP");
          writer.WriteAttributeString("X", bplist[i].X);
          writer.WriteAttributeString("Y", bplist[i].Y);
          writer.WriteEndElement();
        }

        writer.WriteFullEndElement();

        writer.Close();

        return sw.ToString();
      }

      /// <summary>
      /// Coordinates stay strings; Identical parses them only when comparing.
      /// </summary>
      public class BreakPoint
      {
        public string X
        {
          get { return x; }
          set { x = value; }
        }
        public string Y
        {
          get { return y; }
          set { y = value; }
        }

        private string x;
        private string y;
      }
    }
  }
}

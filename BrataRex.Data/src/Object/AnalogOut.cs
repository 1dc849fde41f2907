/*
 * Models an analog output object whose configuration is loaded from a positional object array or
 * an ANALOGOUT XML element and written back by Get under the same attribute names. InitDynamic
 * takes its live value and manual position from a dynamic record. Status turns that value into
 * display text for both StatusText and GetValueFromPrefix. Colors and font are re-read from the
 * scheme on each color request, and it never reports alarms. The auto function is a SysInfo whose
 * name and object ID are both taken from one serialized string.
 */
using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using BrataRex.Common;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Common.Functions;
using BrataRex.Data.Enumerators;
using BrataRex.Settings;

namespace BrataRex.Data.Object
{
  public class AnalogOut : Base
  {
    private int numberOfDecimal;
    private Color normalColor;
    private double currentValue;
    private long motorTime;
    private int decreaseLed;

    /// <summary>
    /// Fills the base fields first, then reads ten values at indices 8 to 17 in a fixed order. A
    /// conversion error or a too-short array returns false, but fields assigned before the failing
    /// index keep their new values.
    /// </summary>
    public override bool Set(object[] o)
    {
      try
      {
        base.Set(o);

        int pos = 7;

        MinLimit = Functions.StringToDouble(o[pos + 1].ToString());
        MaxLimit = Functions.StringToDouble(o[pos + 2].ToString());
        Unit = o[pos + 3].ToString();
        NumberOfDecimal = Convert.ToInt32(o[pos + 4]);
        ManualSteer = Convert.ToBoolean(o[pos + 5]);
        AutoFunction.Name = ObjectList.SysInfoName(o[pos + 6].ToString());
        AutoFunction.ObjectID = ObjectList.SysInfoObjectID(o[pos + 6].ToString());
        Mode = o[pos + 7].ToString();
        DecreaseAddress = o[pos + 8].ToString();
        MotorTime = Convert.ToInt32(o[pos + 9]);
        DecreaseLed = Convert.ToInt32(o[pos + 10]);
      }
      catch (Exception) { return false; }
      return true;
    }

    /// <summary>
    /// Applies each attribute of an ANALOGOUT element by name, in document order, and passes
    /// unknown names to the base Set(name, value). A wrong node type, a wrong name or no attributes
    /// returns false with nothing changed. There is no catch, so a non-numeric NODEC, MTIME or
    /// DECLED throws to the caller.
    /// </summary>
    public bool Set(XmlNode Node)
    {
      if (Node.NodeType != XmlNodeType.Element) return false;
      if (Node.Name != "ANALOGOUT") return false;
      if (Node.Attributes == null) return false;

      XmlAttributeCollection Params = Node.Attributes;
      for (int i = 0; i < Params.Count; i++)
      {
        string Name = Params.Item(i).Name;
        string Value = Params.Item(i).Value;

        switch (Name)
        {
          case "MIN": MinLimit = Functions.StringToDouble(Value); break;
          case "MAX": MaxLimit = Functions.StringToDouble(Value); break;
          case "UNIT": Unit = Value; break;
          case "NODEC": NumberOfDecimal = Convert.ToInt32(Value); break;
          // Only the exact text "True", as bool.ToString writes it in Get, turns manual steering
          // on; "true" or "1" turn it off.
          case "MAN": ManualSteer = (Value == "True"); break;
          // The AUTO value is the "Name,ObjectID" pair that Get writes, and both parts are taken
          // from that one string.
          case "AUTO":
            AutoFunction.Name = ObjectList.SysInfoName(Value);
            AutoFunction.ObjectID = ObjectList.SysInfoObjectID(Value);
            break;
          case "MODE": Mode = Value; break;
          case "DECADR": DecreaseAddress = Value; break;
          // MotorTime is a long but is parsed as a 32-bit int, so larger values throw.
          case "MTIME": MotorTime = Convert.ToInt32(Value); break;
          case "DECLED": DecreaseLed = Convert.ToInt32(Value); break;
          default: Set(Name, Value); break;
        }
      }
      return true;
    }

    /// <summary>
    /// base.Get runs right after the start tag so the base attributes land on this element; every
    /// attribute must be written before WriteEndElement closes it.
    /// </summary>
    public override bool Get(XmlTextWriter writer)
    {
      writer.WriteStartElement("ANALOGOUT");base.Get(writer);

      writer.WriteAttributeString("MIN", MinLimit.ToString());
      writer.WriteAttributeString("MAX", MaxLimit.ToString());
      writer.WriteAttributeString("UNIT", Unit);
      writer.WriteAttributeString("NODEC", NumberOfDecimal.ToString());
      writer.WriteAttributeString("MAN", ManualSteer.ToString());
      writer.WriteAttributeString("AUTO", AutoFunction.Name + "," + AutoFunction.ObjectID);
      writer.WriteAttributeString("MODE", Mode);
      writer.WriteAttributeString("DECADR", DecreaseAddress);
      writer.WriteAttributeString("MTIME", MotorTime.ToString());
      writer.WriteAttributeString("DECLED", DecreaseLed.ToString());

      writer.WriteEndElement();
      return true;
    }

    /// <summary>
    /// Returns false before changing anything when the record is for another object; for a match it
    /// stores the value and manual flag, then returns the base result.
    /// </summary>
    public override bool InitDynamic(DynamicList.Dynamic dyn)
    {
      if (ObjectID != dyn.ObjectID) return false;

      CurrentValue = Functions.StringToDouble(dyn.CurrenValue);
      ManualPosition = dyn.Manuel;
      return base.InitDynamic(dyn);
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

    public int NumberOfDecimal
    {
      get { return numberOfDecimal; }
      set { numberOfDecimal = value; }
    }

    public override double MinLimit
    {
      get { return minLimit; }
      set { minLimit = value; }
    }

    public override double MaxLimit
    {
      get { return maxLimit; }
      set { maxLimit = value; }
    }     
    public string AutoFunctionName
    {
      get { return AutoFunction.Name; }
    }

    public Color NormalColor
    {
      get { return normalColor; }
      set { normalColor = value; }
    }

    [DisplayName("PositionslägeMedAutoFuncion"), Description("")]
    public override string PositionTextAndAutoFunction
    {
      get
      {
        if (AutoFunctionName != "") return PositionText + ":" + AutoFunctionName;
        else return "";
      }
    }

    [DisplayName("Manuell"), Description("")]
    public bool ManualSteer
    {
      get { return manualSteer; }
      set { manualSteer = value; }
    }

    public string Mode
    {
      get { return mode; }
      set { mode = value; }
    }
    public string DecreaseAddress
    {
      get { return decreaseAddress; }
      set { decreaseAddress = value; }
    }
    public long MotorTime
    {
      get { return motorTime; }
      set { motorTime = value; }
    }
    public int DecreaseLed
    {
      get { return decreaseLed; }
      set { decreaseLed = value; }
    }

    /// <summary>
    /// The suffix is tested before the "i" prefix, so "iM" takes the manual branch, where the
    /// result is "1" when the inverted flag differs from ManualSteer; for example, "iM" with
    /// ManualSteer true gives "0". Other prefixes return the formatted value without a unit.
    /// </summary>
    public override string GetValueFromPrefix(string prefix)
    {
      bool inverted = false;
      if (prefix.StartsWith("i")) inverted = true;

      if (prefix.EndsWith("M"))
      {
        if (IsAvalonObject) return Convert.ToDouble(inverted != ManualSteer).ToString();
        else return LM.Text("Fel");
      }
      else if (prefix.EndsWith("A")) return LM.Text("N/A");
      else if (prefix.EndsWith("B")) return LM.Text("N/A");
      else if (inverted)
      {
        // Here inverted is always true, so the result is "1" when the value rounds to 0 and "0"
        // otherwise. Convert.ToInt32 rounds half to even, so 0.5 gives "1" and 1.5 gives "0".
        int val = Convert.ToInt32(currentValue);
        return Convert.ToDouble(inverted != Convert.ToBoolean(val)).ToString();
      }

      return Status(false);
    }

    public AnalogOut()
    {
      objectTypeName = LM.Text("Analog ut");

      SetSettingsScheme();

      ObjectType = ObjectType.AnalogOut;
    }
    private void SetSettingsScheme()
    {
      normalColor = ColorScheme.Object.AnalogOut.NormalColor;
      Font = FontScheme.Object.AnalogOut;
    }

    public SysInfo AutoFunction = new SysInfo();
    private bool manualSteer = true;

    protected override string StatusText()
    {
      return Status(true);
    }
    /// <summary>
    /// Builds the format from NumberOfDecimal: 2 gives "{0:N2}", and 3.14159 becomes "3.14", plus "
    /// unit" when withUnit is set. If that precision fails to format, no decimals are used. The
    /// number format has no digit grouping.
    /// </summary>
    private string Status(bool withUnit)
    {
      string format = "{0:N" + NumberOfDecimal.ToString() + "}";
      string unit = "";
      if (withUnit) unit = " " + this.unit;

      try { return string.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, format, currentValue) + unit; }
      catch (Exception) { return string.Format(Language.DisplayNumberFormatInfoWithOutDigitGrouping, "{0:N0}", currentValue) + unit; }
    }
    public override bool IsAlarm()
    {
      return false;
    }
    public override bool IsNotAcknowledge()
    {
      return false;
    }
    
    /// <summary>
    /// Re-reads the scheme on every call so a changed color or font setting shows without
    /// rebuilding the object; the position argument is not used.
    /// </summary>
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
    /// Known event codes map to display text, and the USER_ codes append the event user. Any other
    /// code gives the localized "Saknas" text followed by the code.
    /// </summary>
    protected override string StatusTextFromEventCode()
    {
      if (EventCode == "USER")
        return LM.Text("Användare");
      if (EventCode == "UNDEFINED")
        return "UNDEFINED";
      if (EventCode == "MAN")
        return "MAN";
      if (EventCode == "AUTO")
        return LM.Text("AUTO");
      if (EventCode == "USER_MAN")
        return LM.Text("MAN") + string.Format(" {0}", EventUserStr);
      if (EventCode == "USER_AUTO")
        return LM.Text("AUTO") + string.Format(" {0}", EventUserStr);

      return LM.Text("Saknas") + ":" + string.Format(" {0}", EventCode);
    }
    protected override Color CurrentColorFromEventCode()
    {
      SetSettingsScheme();
      return Color.Gray;
    }

    /// <summary>
    /// NumberOfChannels defaults to "4" and is neither read by Set nor written by Get.
    /// </summary>
    public string NumberOfChannels
    {
      get { return numberOfChannels; }
      set { numberOfChannels = value; }
    }
    private string mode = "";
    private string decreaseAddress = "";
    private string numberOfChannels = "4";
  }
}

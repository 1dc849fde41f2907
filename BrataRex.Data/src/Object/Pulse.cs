/*
 * Models a pulse object configured from a positional array or a PULSE XML element with a unit,
 * decimals and pulses per unit, written back by Get under the same attribute names. InitDynamic
 * takes the live value for a matching object ID. Status formats that value for display and for
 * GetValueFromPrefix. Colors come from the scheme, re-read on each request, and it never reports
 * alarms.
 */
using System;
using System.Xml;
using System.Drawing;
using BrataRex.Common;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Common.Functions;
using BrataRex.Data.Enumerators;
using BrataRex.Settings;

namespace BrataRex.Data.Object
{
  public class Pulse : Base
  {
    private int numberOfDecimal;
    private Color normalColor;
    private double numberOfPulsesByUnit;
    private double currentValue;

    /// <summary>
    /// Reads three values at indices 8 to 10 after the base fields; an error returns false with the
    /// earlier fields already set.
    /// </summary>
    public override bool Set(object[] o)
    {
      try
      {
        base.Set(o);

        int pos = 7;

        Unit = o[pos + 1].ToString();
        NumberOfDecimal = Convert.ToInt32(o[pos + 2]);
        NumberOfPulsesByUnit = Functions.StringToDouble(o[pos + 3].ToString());
      }
      catch (Exception) { return false; }
      return true;
    }

    /// <summary>
    /// Unknown attributes go to the base Set(name, value); a non-numeric NODEC throws to the caller
    /// since there is no catch.
    /// </summary>
    public bool Set(XmlNode Node)
    {
      if (Node.NodeType != XmlNodeType.Element) return false;
      if (Node.Name != "PULSE") return false;
      if (Node.Attributes == null) return false;

      XmlAttributeCollection Params = Node.Attributes;
      for (int i = 0; i < Params.Count; i++)
      {
        string Name = Params.Item(i).Name;
        string Value = Params.Item(i).Value;

        switch (Name)
        {
          case "UNIT": Unit = Value; break;
          case "NODEC": NumberOfDecimal = Convert.ToInt32(Value); break;
          case "NOPBY": NumberOfPulsesByUnit = Functions.StringToDouble(Value); break;
          default: Set(Name, Value); break;
        }
      }
      return true;
    }

    public override bool Get(XmlTextWriter writer)
    {
      writer.WriteStartElement("PULSE");base.Get(writer);

      writer.WriteAttributeString("UNIT", Unit);
      writer.WriteAttributeString("NODEC", NumberOfDecimal.ToString());
      writer.WriteAttributeString("NOPBY", NumberOfPulsesByUnit.ToString());

      writer.WriteEndElement();
      return true;
    }

    /// <summary>
    /// A record for another object returns false with nothing changed.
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
    public double NumberOfPulsesByUnit
    {
      get { return numberOfPulsesByUnit; }
      set { numberOfPulsesByUnit = value; }
    }
    
    public Color NormalColor
    {
      get { return normalColor; }
      set { normalColor = value; }
    }
    
    public Pulse()
    {
      objectTypeName = LM.Text("Puls");
      SetSettingsScheme();

      ObjectType = ObjectType.Pulse;
    }
    private void SetSettingsScheme()
    {
      normalColor = ColorScheme.Object.Pulse.NormalColor;
      Font = FontScheme.Object.Pulse;
    }
    protected override string StatusText()
    {
      return Status(true);
    }
    /// <summary>
    /// With NumberOfDecimal 0, the value 7.6 shows as "8", plus " unit" when withUnit is set. If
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
    /// <summary>
    /// Re-reads the scheme each time so color and font follow setting changes; the position is
    /// ignored.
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

    protected override string StatusTextFromEventCode()
    {
      return LM.Text("Puls");
    }
    protected override Color CurrentColorFromEventCode()
    {
      SetSettingsScheme();
      return Color.Gray;
    }

    /// <summary>
    /// A prefix starting with "i" gives "1" when the value rounds to 0 and "0" otherwise; all other
    /// prefixes return the value without a unit.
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
  }
}

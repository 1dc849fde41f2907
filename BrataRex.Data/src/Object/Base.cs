/*
 * Base holds the shared identity, address, event and statistics data of a plant object and turns
 * that data into display text. Values come in three ways: by position through Set(object[]); one
 * attribute at a time through Set(string,string), which passes names it does not handle to
 * SetEvent; or from a dynamic record through InitDynamic, which only copies the error code. Get
 * writes the same attribute names back to an XmlTextWriter. Event fields live in one EventData
 * instance, and its ViewAsEvent flag decides whether status text and colour come from the event
 * code or from the live status plus ErrorCode. Subclasses supply the alarm logic and the
 * event-code text, and they override the many virtual properties whose base versions return empty
 * or fixed values and discard writes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using BrataRex.Common.Structures;
using BrataRex.Common.LanguageResourceManager;

using BrataRex.Data.Enumerators;
using static BrataRex.Data.Object.DynamicList;




namespace BrataRex.Data.Object
{                     
    /// <summary>
    /// Subclasses must implement CanAlarm, IsAlarm, IsNotAcknowledge, StatusTextFromEventCode and
    /// CurrentColorFromEventCode. StatusText, CurrentColor and the state field are inherited.
    /// </summary>
    public abstract class Base : BaseFunction
    {
        /// <summary>
        /// GetStatusWithError and GetStatusWithErrorShort read this code. The values 1, 2 and 3
        /// select an error suffix, and any other value shows the bare status. It is set through
        /// ErrorCode or InitDynamic.
        /// </summary>
        protected int errorCode;
        protected bool manualPosition;

        /// <summary>
        /// Created non-null, so Address can be read before any Set call. It is replaced as a whole
        /// when ADRESS or o[5] is parsed.
        /// </summary>
        private SysInfo addressInfo = new SysInfo();
        private string objectName = "";
        private string groupID = "";
        private string groupName = "";
        private string plantID = "";
        private string objectID = "";
        private string technicalAddress = "";
        private string parentGroupNumber = "";
        private string timeStap = "";
        private int sortIndexInGroup;
        private int ledNumber;
        private ObjectType objectType;        

        protected string unit = "";

        /// <summary>
        /// LM.Text is resolved once, when the instance is built. A later change of the returned
        /// text does not reach this field unless it is reassigned.
        /// </summary>
        protected string objectTypeName = LM.Text("Okänd");

        // Max och min värden
        protected double minLimit;
        protected double maxLimit;

        /// <summary>
        /// Backing store for every event property below, including ViewAsEvent. It is never
        /// replaced, because EventData has no setter.
        /// </summary>
        private EventData eventData = new EventData();

        // Statistik
        Statistics statistics;
        
        

        public Base()
        {
            // The property writes into eventData, so a new object shows live status rather than
            // event-code status until VIEWASEVENT sets it.
            ViewAsEvent = false;
        }

        

        public Base GetBaseObject
        {
            get { return this; }
        }

        public string UserStr
        {
            get { return EventData.UserStr;  }
        }

        public string ObjectTypeName
        {
            get { return objectTypeName; }
            set { objectTypeName = value; }
        }

        public Statistics Statistics
        {
            get { return statistics; }
            set { statistics = value; }
        }

        public string TimeAlarm
        {
            // Missing Statistics and a missing timestamp both give empty text. The four timestamp
            // properties below follow the same pattern.
            get { if (Statistics != null && Statistics.TimeAlarm != null) return Statistics.TimeAlarm.Value.ToString(); else return ""; }
        }

        public string TimeNormal
        {
            get { if (Statistics != null && Statistics.TimeNormal != null) return Statistics.TimeNormal.Value.ToString(); else return ""; }
        }

        public string TimeOn
        {
            get { if (Statistics != null && Statistics.TimeOn != null) return Statistics.TimeOn.Value.ToString(); else return ""; }
        }

        public string TimeOff
        {
            get { if (Statistics != null && Statistics.TimeOff != null) return Statistics.TimeOff.Value.ToString(); else return ""; }
        }

        public string TimeReset
        {
            get { if (Statistics != null && Statistics.TimeReset != null) return Statistics.TimeReset.Value.ToString(); else return ""; }
        }

        public string Counter
        {
            // The counter value itself is not null-checked, so a number, 0 included, is shown
            // whenever Statistics exists.
            get { if (Statistics != null) return Statistics.Counter.ToString(); else return ""; }
        }

        public string AlarmCounter
        {
            get { if (Statistics != null) return Statistics.AlarmCounter.ToString(); else return ""; }
        }

        public string RunTime
        {
            get
            {
                if (Statistics != null)
                {
                    // RunTime is read as whole seconds. Hours come from TotalHours cast to long,
                    // so they do not wrap at 24. For example, 90125 s gives 25, 2 and 5, each
                    // followed by its localized unit.
                    long timeValue = Statistics.RunTime;
                    TimeSpan ts = new TimeSpan(timeValue * TimeSpan.TicksPerSecond);

                    return String.Format("{0}{1} {2}{3} {4}{5}", ((long)ts.TotalHours).ToString(), LM.Text("h"), ts.Minutes.ToString(),
                                                                LM.Text("min"), ts.Seconds.ToString(), LM.Text("sek"));
                }
                return "";
            }
        }

        public string AlarmRunTime
        {
            get
            {
                if (Statistics != null)
                {
                    // Same seconds-to-text conversion as RunTime.
                    long timeValue = Statistics.AlarmRunTime;
                    TimeSpan ts = new TimeSpan(timeValue * TimeSpan.TicksPerSecond);

                    return String.Format("{0}{1} {2}{3} {4}{5}", ((long)ts.TotalHours).ToString(), LM.Text("h"), ts.Minutes.ToString(), 
                                                                LM.Text("min"), ts.Seconds.ToString(), LM.Text("sek"));
                }
                return "";
            }
        }

        public string StatValue
        {
            get
            {
                if (Statistics != null)
                {
                    long timeValue = Convert.ToInt64((Statistics.StatValue * TimeSpan.TicksPerSecond));
                    TimeSpan ts = new TimeSpan(timeValue);

                    // Shown as a number with two decimals, e.g. 3.14159 gives "3.14". The decimal
                    // separator follows the current culture.
                    return Statistics.StatValue.ToString("0.00");
                }
                return "";
            }
        }

        /// <summary>
        /// When ErrorCode is 1, 2 or 3, prefixes an asterisk and adds a localized error label; code
        /// 3 lists both labels. GetCurrentStatusText and GetStatusText use this form.
        /// </summary>
        private string GetStatusWithError()
        {
            if (ErrorCode == 1)
            {
                return String.Format("*{0} ({1})", StatusText(), LM.Text("Kommunikationsfel")); 
            }
            else if (ErrorCode == 2)
            {
                return String.Format("*{0} ({1})", StatusText(), LM.Text("Givarfel")); 
            }
            else if (ErrorCode == 3)
            {
                return String.Format("*{0} ({1},{2})", StatusText(), LM.Text("Kommunikationsfel"), LM.Text("Givarfel"));
            }

            return StatusText();
        }

        /// <summary>
        /// Same mapping with shorter labels; code 3 uses one combined label instead of two.
        /// GetStatusTextShort uses this form.
        /// </summary>
        protected string GetStatusWithErrorShort()
        {
            if (ErrorCode == 1)
            {
                return String.Format("*{0} ({1})", StatusText(), LM.Text("Kom.fel"));
            }
            else if (ErrorCode == 2)
            {
                return String.Format("*{0} ({1})", StatusText(), LM.Text("Givarfel"));
            }
            else if (ErrorCode == 3)
            {
                return String.Format("*{0} ({1})", StatusText(), LM.Text("Kom/Givar-fel"));
            }

            return StatusText();
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }

        }

        [DisplayName("Tidsstämpel")]
        [Description("")]
        public string TimeStap
        {
            get { return timeStap; }
            set { timeStap = value; }
        }
        

        /// <summary>
        /// Always returns the live status with its error suffix and ignores ViewAsEvent, unlike
        /// GetStatusText.
        /// </summary>
        [DisplayName("Aktuell status"), Description("")]
        public string GetCurrentStatusText()
        {
            return GetStatusWithError();
        }
        
        

        #region Properties



        [DisplayName("Manuellt läge"), Description("")]
        public bool ManualPosition
        {
            get { return manualPosition; }
            set { manualPosition = value; }
        }


        [DisplayName("Positionsläge"), Description("")]
        public string PositionText
        {
            get
            {
                if (manualPosition)
                    return LM.Text("MAN");
                else
                    return LM.Text("AUTO");
            }
        }

        [DisplayName("Objektnamn"), Description("")]
        public string ObjectName
        {
            get { return objectName; }
            set { objectName = value; }
        }

        [DisplayName("Gruppnummer"), Description("")]
        public string GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }

        [DisplayName("Gruppnamn"), Description("")]
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        [DisplayName("Anläggningsid"), Description("")]
        public string PlantID
        {
            get { return plantID; }
            set { plantID = value; }
        }

        [DisplayName("Objektnummer"), Description("")]
        public string ObjectID
        {
            get { return objectID; }
            set { objectID = value; }
        }

        [DisplayName("Objekttyp"), Description("")]
        public ObjectType ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }
        [DisplayName("Adress"), Description("")]
        public string Address
        {
            // Read-only view of the parsed address name. To change it, replace AddressInfo.
            get { return addressInfo.Name; }
        }

        public bool IsAvalonObject
        {
            get
            {
                // Case-insensitive substring test, so the text can appear anywhere in the address
                // name.
                if (Address.ToUpper().Contains("AVALON"))
                {
                    return true;
                }
                return false;

            }
        }
        
        [DisplayName("AdressInfo"), Description("")]
        public SysInfo AddressInfo
        {
            get { return addressInfo; }
            set { addressInfo = value; }
        }

        [DisplayName("Tekniskadress"), Description("")]
        public string TechnicalAddress
        {
            get { return technicalAddress; }
            set { technicalAddress = value; }
        }

        [DisplayName("Hemma grupp"), Description("")]
        public string ParentGroupNumber
        {
            get { return parentGroupNumber; }
            set { parentGroupNumber = value; }
        }

        [DisplayName(""), Description("")]
        public int SortIndexInGroup
        {
            get { return sortIndexInGroup; }
            set { sortIndexInGroup = value; }
        }

        [DisplayName("Lysdiodsnummer"), Description("")]
        public int LedNumber
        {
            get { return ledNumber; }
            set { ledNumber = value; }
        }

        [DisplayName("LysdiodsnummerString"), Description("")]
        public string LedNumberString
        {
            get
            {
                // Zero and negative LED numbers show as empty text.
                if (ledNumber > 0)
                    return ledNumber.ToString();
                else
                    return "";

            }
        }

        #endregion

        #region EventDataProperties
        [DisplayName("EventData"), Description("")]
        public EventData EventData
        {
            get { return eventData; }
        }

        [DisplayName("Händelsetid"), Description("")]
        public override string EventTime
        {
            get { return eventData.EventTime; }
            set { eventData.EventTime = value; }
        }

        [DisplayName("Veckodag"), Description("")]
        public string WeekDay
        {
            get { return eventData.WeekDay;  }
        }

        [DisplayName("Händelsenummer"), Description("")]
        public override string EventID
        {
            get { return eventData.EventID; }
            set { eventData.EventID = value; }
        }

        [DisplayName("Händelsekod"), Description("")]
        public string EventCode
        {
            get { return eventData.EventCode; }
            set { eventData.EventCode = value; }
        }

        [DisplayName("HändelsekodEx"), Description("")]
        public string EventCodeEx
        {
            get { return eventData.EventCodeEx; }
            set { eventData.EventCodeEx = value; }
        }


        /// <summary>
        /// UserStr and EventUserStr both read the same EventData value; only this property can set
        /// it.
        /// </summary>
        [DisplayName("Användare"), Description("")]
        public string EventUserStr
        {
            get { return eventData.UserStr; }
            set { eventData.UserStr = value; }
        }


        [DisplayName("Händelselista visning"), Description("")]
        public bool ViewAsEvent
        {
            get { return eventData.ViewAsEvent; }
            set { eventData.ViewAsEvent = value; }
        }

        #endregion

        #region Virtuella methoder
        public abstract bool CanAlarm();

        public abstract bool IsAlarm();

        public abstract bool IsNotAcknowledge();

        /// <summary>
        /// Loads by position and expects at least eight elements, in this order: object id, plant
        /// id, name, numeric object type, group id, address text, sort index, LED number. Fewer
        /// elements throw IndexOutOfRangeException. Non-numeric type, sort or LED text throws from
        /// Convert.ToInt32, and a null element read with ToString throws. Event fields are
        /// untouched.
        /// </summary>
        public virtual bool Set(object[] o)
        {

            ObjectID = o[0].ToString();
            PlantID = o[1].ToString();
            ObjectName = o[2].ToString();
            ObjectType = (ObjectType)Convert.ToInt32(o[3]);
            GroupID = o[4].ToString();
            AddressInfo = new SysInfo(o[5].ToString());
            SortIndexInGroup = Convert.ToInt32(o[6]);
            LedNumber = Convert.ToInt32(o[7]);
            return true;
        }

        /// <summary>
        /// Matches the upper-case names exactly and ignores any other name, so the result is always
        /// true. VIEWASEVENT must parse as a boolean ("True" or "false"); other text makes
        /// Convert.ToBoolean throw FormatException.
        /// </summary>
        public bool SetEvent(string attrName, string attrValue)
        {
            switch (attrName)
            {
                case "EVENTID":
                    EventID = attrValue;
                    break;

                case "EVENTTIME":
                    EventTime = attrValue;
                    break;

                case "EVENTCODE":
                    EventCode = attrValue;
                    break;

                case "EVENTCODEEX":
                    EventCodeEx = attrValue;
                    break;

                case "VIEWASEVENT":
                    ViewAsEvent = Convert.ToBoolean(attrValue);
                    break;

                default:

                    break;
            }
            return true;
        }

        /// <summary>
        /// Loads one attribute per call, using the names Get writes. Names without a case here,
        /// OTYPE among them, fall through to SetEvent, which ignores anything that is not an event
        /// attribute. The return value is therefore always true.
        /// </summary>
        public bool Set(string attrName, string attrValue)
        {
            switch (attrName)
            {
                case "OID":
                    ObjectID = attrValue;
                    break;
                case "PID":
                    PlantID = attrValue;
                    break;
                case "NAME":
                    ObjectName = attrValue;
                    break;
                case "PARENT":
                    GroupID = attrValue;
                    break;
                case "ADRESS":
                    AddressInfo = new SysInfo(attrValue);
                    break;
                case "SORT":
                    // SORT and LED must be integer text; any other text throws FormatException
                    // instead of returning false.
                    SortIndexInGroup = Convert.ToInt32(attrValue);
                    break;
                case "LED":
                    LedNumber = Convert.ToInt32(attrValue);
                    break;

                default:
                    this.SetEvent(attrName, attrValue);
                    break;
            }
            return true;

        }

        /// <summary>
        /// Writes attributes on an element the caller has already opened; it opens and closes none
        /// itself. Event attributes are written only when EventID is non-null. Writer-state and
        /// argument errors return false, possibly after some attributes have already been written.
        /// </summary>
        public virtual bool Get(XmlTextWriter writer)
        {
            try
            {
                writer.WriteAttributeString("OID", ObjectID);
                writer.WriteAttributeString("PID", PlantID);
                writer.WriteAttributeString("NAME", ObjectName);
                // The type is written as its enum name, while Set(object[]) reads it as a number.
                writer.WriteAttributeString("OTYPE", ObjectType.ToString());
                writer.WriteAttributeString("PARENT", GroupID);
                writer.WriteAttributeString("ADRESS", AddressInfo.ToString());
                writer.WriteAttributeString("SORT", SortIndexInGroup.ToString());
                writer.WriteAttributeString("LED", LedNumber.ToString());
                if (EventID != null)
                {
                    writer.WriteAttributeString("EVENTID", EventID);
                    writer.WriteAttributeString("EVENTTIME", EventTime);
                    writer.WriteAttributeString("EVENTCODE", EventCode);
                    writer.WriteAttributeString("EVENTCODEEX", EventCodeEx);
                    writer.WriteAttributeString("VIEWASEVENT", ViewAsEvent.ToString());
                }
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies only the error code. An override that does not call this base version leaves
        /// ErrorCode unchanged.
        /// </summary>
        public virtual bool InitDynamic(Dynamic dyn)
        {
            errorCode = dyn.ErrCode;

            return true;
        }

        #endregion

        #region Svartexter !!! MVH

        /// <summary>
        /// Returns a localized label when the position is manual, otherwise empty text.
        /// </summary>
        public virtual string PositionTextAndAutoFunction
        {
            get
            {
                if (manualPosition)
                    return LM.Text("FORCERAD");
                else
                    return "";
            }
        }

        public virtual string AlarmClassAsLongLetter
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Returns empty text and discards any assigned value unless a subclass overrides it.
        /// AlarmClass, OffText, Delay, CalibrationOffset, OutPut and Number below behave the same
        /// way.
        /// </summary>
        public virtual string OnText
        {
            get
            {
                return "";
            }
            set
            {                
            }
        }

        public virtual string AlarmClass
        {
            get
            {
               return "";
            }
            set
            {                
            }
        }


        public virtual string OffText
        {
            get
            {
                return "";
            }
            set
            {                
            }
        }



        public virtual long Delay
        {
            get
            {
                return 0;
            }
            set
            {                
            }
        }

        /// <summary>
        /// Uses Delay, which a subclass may override. Zero or negative delays show as empty text.
        /// </summary>
        public string DelayString
        {
            get
            {
                long delay = Delay;

                if (delay > 0)
                    return delay.ToString();
                else
                    return "";
            }
        }


        public virtual double CalibrationOffset
        {
            get
            {
                return 0;
            }
            set
            {                
            }
        }

        
        public virtual string Calibration
        {
            get
            {
                double offset = CalibrationOffset;

                // Only positive offsets are shown; zero and negative offsets give empty text.
                if (offset > 0)
                    return offset.ToString();
                else
                    return "";
            }
        }


        public virtual string OutPut
        {
            get
            {
                return "";
            }
            set
            {                
            }
        }

        public virtual int Number
        {
            get
            {
                return 0;
            }
            set
            {                
            }
        }

        /// <summary>
        /// returnera tom sträng om Number &lt;= 0, annars returnera Number.ToString();
        /// </summary>
        public string ChannelNumber
        {
            get
            {
                int ch = Number;
                if (ch <= 0)
                    return "";
                else
                    return ch.ToString();
            }
        }

        /// <summary>
        /// The base defaults are a current value of 1 and limits of 0 and 1; the limit setters
        /// discard writes.
        /// </summary>
        public virtual double GetCurrentValue
        {
            get
            {
                return 1;
            }            
        }

        public virtual double MinLimit
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual double MaxLimit
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Unlike the placeholders above, Unit keeps what is assigned; its default is empty text.
        /// </summary>
        public virtual string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }



        /// <summary>
        /// The base version returns null, not an empty list, so callers must handle null.
        /// </summary>
        public virtual List<string> GetSysObjectList()
        {
            return null;
        }

        public virtual void SetSysObjects(List<Base> sysObjects)
        {

        }

        /// <summary>
        /// ViewAsEvent chooses between the subclass's event-code text and the live status with its
        /// error suffix.
        /// </summary>
        public override string GetStatusText
        {
            get
            {
                if (ViewAsEvent)
                    return StatusTextFromEventCode();
                else
                    return GetStatusWithError();
            }
        }

        public virtual string GetValueFromPrefix(string prefix)
        {
            return "";
        }


        /// <summary>
        /// Looks only at the prefix argument, not at the object's address. Empty text gives false,
        /// and text starting with a lowercase "i" gives true.
        /// </summary>
        public bool HasPrefixInAdress(string prefix)
        {
            if (prefix != "")
            {
                if (prefix.StartsWith("i"))
                    return true;
                else
                {
                    string lastChar = prefix.Substring(prefix.Length - 1, 1);

                    // The last character, upper-cased, is tested against codes 65 to 90, the
                    // letters A to Z. For example, "TA" ends in 'A' (65) and gives true, while
                    // "V12" ends in '2' (50) and gives false.
                    int value = Convert.ToInt32(Convert.ToChar(lastChar.ToUpper()));

                    if (value >= 65 && value <= 90)
                        return true;
                }
            }
            return false;
        }



        /// <summary>
        /// True for names starting with V, T, N or R, alone or after a lowercase i, e.g. "iT3". The
        /// test is case-sensitive, so "v1" gives false. A null name throws.
        /// </summary>
        protected bool CheckIfSysInfoIsObject(string sysinfoName)
        {
            if (sysinfoName.StartsWith("V") ||
                sysinfoName.StartsWith("iV") ||
                sysinfoName.StartsWith("T") ||
                sysinfoName.StartsWith("iT") ||
                sysinfoName.StartsWith("N") ||
                sysinfoName.StartsWith("iN") ||
                sysinfoName.StartsWith("R") ||
                sysinfoName.StartsWith("iR"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides by the parsed SysInfo instead: any ObjectID other than the empty string counts.
        /// </summary>
        protected bool CheckIfSysInfoIsObject(SysInfo sysInfo)
        {
            if (sysInfo.ObjectID != "")
            {
                return true;
            }

            return false;
        }

        protected abstract string StatusTextFromEventCode();

        protected abstract Color CurrentColorFromEventCode();

        /// <summary>
        /// Event-code text when ViewAsEvent is set, otherwise the short error form.
        /// </summary>
        public string GetStatusTextShort
        {
            get
            {
                if (ViewAsEvent)
                    return StatusTextFromEventCode();
                else
                    return GetStatusWithErrorShort();
            }
        }





        #endregion

        /// <summary>
        /// In event view the passed state is neither stored nor used. Otherwise it is stored in the
        /// inherited state field before CurrentColor computes the colour, so that field only tracks
        /// calls made outside event view.
        /// </summary>
        public override Color GetCurrentColor(bool state)
        {
            if (ViewAsEvent)
                return CurrentColorFromEventCode();
            else
            {
                this.state = state;
                return CurrentColor(state);
            }

        }     


        
    }
}

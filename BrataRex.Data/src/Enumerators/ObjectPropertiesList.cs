/*
 * Builds two lists of column descriptors for one kind of list view. One list holds every property
 * the view can offer; the other holds the properties shown by default. One constructor picks an
 * initializer from an ObjectListType value. The other classifies a string and falls back to the
 * object columns. Each initializer adds columns in the order they should appear, using
 * AddPropertyAllList for default columns and AddPropertyToList for columns that are only
 * available. Display names pass through LM.Text, and the isAvalon flag adds extra columns for some
 * list types.
 */
using System;
using System.Collections.Generic;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Enumerators
{
    public class ObjectPropertiesList
    {
        /// <summary>
        /// Every property the view can offer. It is filled only during construction and is exposed
        /// through a getter alone, but callers get the same list instance.
        /// </summary>
        private List<Property> propertiesList = new List<Property>();
        /// <summary>
        /// The default subset of columns. Callers may replace it through ShowingProperties.
        /// </summary>
        private List<Property> showingProperties = new List<Property>();

        /// <summary>
        /// Same as the two-argument constructor with isAvalon false, so no isAvalon-only columns
        /// are added.
        /// </summary>
        public ObjectPropertiesList(ObjectListType type)
            : this(type, false)
        {
        }
        /// <summary>
        /// Each enum value maps to exactly one initializer. A value with no branch leaves both
        /// lists empty.
        /// </summary>
        public ObjectPropertiesList(ObjectListType type, bool isAvalon)
        { 
            if (type == ObjectListType.Object)
            {
                InitObjectList(isAvalon);
            }
            else if(type == ObjectListType.Group)
            {
                InitGroupList();
            }
            else if (type == ObjectListType.User)
            {
                InitUserList();
            }
            else if (type == ObjectListType.Alarm)
            {
                InitAlarmList(isAvalon);
            }
            else if (type == ObjectListType.Event)
            {
                InitEventList();
            }
            else if (type == ObjectListType.ObjectListStatic)
            {
                InitObjectListStatic();
            }
            else if (type == ObjectListType.ProgramLog)
            {
                InitProgramLogList();
            }
            else if (type == ObjectListType.CCUStatic)
            {
                InitCCUStatic();
            }
            else if (type == ObjectListType.SysInfoList)
            {
                InitSysInfoList();
            }
        }



        /// <summary>
        /// Same as the two-argument string constructor with isAvalon false.
        /// </summary>
        public ObjectPropertiesList(string str)
            : this(str, false)
        {
        }
        /// <summary>
        /// The order of the tests decides the layout. A string is matched against the first test it
        /// passes, and anything unmatched gets the object columns.
        /// </summary>
        public ObjectPropertiesList(string str, bool isAvalon)
        {
            // A null str fails here or at the first Contains call below.
            Function.TextContainerType type = Function.GetTextContainerType(str);

            // This is tested before the container type, so a string containing TIMESCHEDULESHORT
            // gets the two-column layout even if it is also classified as TIMESCHEDULE.
            if (str.Contains("TIMESCHEDULESHORT"))
            {
                InitTimeScheduleListShort();
            }
            else if (type == Function.TextContainerType.TIMESCHEDULE)
            {
                InitTimeScheduleList(isAvalon, str);
            }
            else if (type == Function.TextContainerType.CONDITION)
            {
                InitConditionList(isAvalon);
            }
            else if (type == Function.TextContainerType.REGULATOR)
            {
                InitRegulatorList(isAvalon);
            }
            else if (str.Contains("USER"))
            {
                InitUserList();
            }
            else if (str.Contains("DATESCHEDULE"))
            {
                InitDateScheduleList();
            }
            else if (str.Contains("STRINGOBJECT"))
            {
                InitStringObjectList();
            }
            else
            {
                // This fallback is the same layout as ObjectListType.Object.
                InitObjectList(isAvalon);
            }
        }


        /// <summary>
        /// Adds a column to the full list only, so it can be chosen but is not shown by default.
        /// The column is marked visible.
        /// </summary>
        private void AddPropertyToList(string PropertyName, string DisplayName)
        {
            Property property = new Property();
            property.PropertyName = PropertyName;
            property.DisplayName = DisplayName;
            property.Visible = true;
            propertiesList.Add(property);
        }
        /// <summary>
        /// Same as the two-argument form, but the caller sets the Visible flag.
        /// </summary>
        private void AddPropertyToList(string PropertyName, string DisplayName, bool Visible)
        {
            Property property = new Property();
            property.PropertyName = PropertyName;
            property.DisplayName = DisplayName;
            property.Visible = Visible;
            propertiesList.Add(property);
        }

        /// <summary>
        /// Adds a column to the default list only, marked visible.
        /// </summary>
        private void AddPropertyToShowList(string PropertyName, string DisplayName)
        {
            Property property = new Property();
            property.PropertyName = PropertyName;
            property.DisplayName = DisplayName;
            property.Visible = true;
            showingProperties.Add(property);
        }

        private void AddPropertyToShowList(string PropertyName, string DisplayName, bool Visible)
        {
            Property property = new Property();
            property.PropertyName = PropertyName;
            property.DisplayName = DisplayName;
            property.Visible = Visible;
            showingProperties.Add(property);
        }

        /// <summary>
        /// Add a visible property to both list
        /// </summary>
        /// <param name="PropertyName"></param>
        private void AddPropertyAllList(string PropertyName, string DisplayName)
        {
            // Each call creates a new Property, so the two lists never share an instance. Changing
            // an entry in one list leaves the other list unchanged.
            AddPropertyToShowList(PropertyName, DisplayName);
            AddPropertyToList(PropertyName, DisplayName);
        }
        /// <summary>
        /// The Visible argument reaches only the default-list entry. The full-list entry is always
        /// marked visible.
        /// </summary>
        private void AddPropertyAllList(string PropertyName, string DisplayName, bool Visible)
        {
            AddPropertyToShowList(PropertyName, DisplayName, Visible);
            AddPropertyToList(PropertyName, DisplayName, true);
        }


        #region Different List Types
        
        /// <summary>
        /// Initiate the propertylist with the program log file properties
        /// </summary>
        private void InitProgramLogList()
        {
            // The first six columns are shown by default. The function, class and response time
            // columns are only available.
            AddPropertyAllList("DateEventTime", LM.Text("Tid"));
            AddPropertyAllList("ComputerName", LM.Text("Datornamn"));
            AddPropertyAllList("LogType", LM.Text("Typ"));
            AddPropertyAllList("Code", LM.Text("Kod"));
            AddPropertyAllList("Message", LM.Text("Meddelande"));
            AddPropertyAllList("EventID", LM.Text("Nummer"));
            AddPropertyToList("FunctionName", LM.Text("Källa"));
            AddPropertyToList("ClassName", LM.Text("Klassnamn"));
            AddPropertyToList("ResponsTime", LM.Text("Svarstid"));
        }

        /// <summary>
        /// Initiate the propertylist with the systeminfo properties
        /// </summary>
        private void InitSysInfoList()
        {
            AddPropertyAllList("Number", LM.Text("Nr"));
            AddPropertyAllList("ListName", LM.Text("Namn"));
            AddPropertyAllList("Status", LM.Text("Status"));
            AddPropertyAllList("Prefix", LM.Text("Prefix"));
            AddPropertyAllList("Value", LM.Text("Värde"));
        }

        /// <summary>
        /// Initiate the propertylist with the ccu static properties
        /// </summary>
        private void InitCCUStatic()
        {
            // Six counter columns are shown by default. Version, status and the error details are
            // only available.
            AddPropertyAllList("ModbusID", LM.Text("Modbus-ID"));
            AddPropertyAllList("ModuleID", LM.Text("Modul-ID"));
            AddPropertyAllList("ModuleType", LM.Text("Modul-Typ"));
            AddPropertyAllList("MessageCounter", LM.Text("Meddelanden"));
            AddPropertyAllList("DriverTotalNoAnswer", LM.Text("Inget Svar"));
            AddPropertyAllList("DriverNumberOfExceptions", LM.Text("Undantagsfel"));
            AddPropertyToList("Version", LM.Text("Version"));
            AddPropertyToList("Status", LM.Text("Status"));
            AddPropertyToList("CRCErr", LM.Text("CRC-fel"));
            AddPropertyToList("AdressErr", LM.Text("Adress-fel"));
            AddPropertyToList("FunctionErr", LM.Text("Funktions-fel"));
            AddPropertyToList("DriverNoAnswer", LM.Text("Inget svar från drivaren"));
            AddPropertyToList("DriverLastException", LM.Text("Drivar-fel"));
        }

        /// <summary>
        /// Initiate the propertylist with the group properties
        /// </summary>
        private void InitGroupList()
        {
            AddPropertyAllList("Name", LM.Text("Namn"));
            AddPropertyAllList("Id", LM.Text("Id"));
            AddPropertyAllList("Area", LM.Text("Area"));
        }

        /// <summary>
        /// Initiate the propertylist with the object static properties
        /// </summary>
        private void InitObjectListStatic()
        {
            // Only the default list is filled, so PropertiesList stays empty for this type.
            AddPropertyToShowList("ObjectID", LM.Text("Objekt-ID"));
            AddPropertyToShowList("ObjectName", LM.Text("Objektnamn"));
        }

        /// <summary>
        /// Initiate the propertylist with the object properties
        /// </summary>
        private void InitObjectList(bool isAvalon)
        {
            // GroupName leads the full list but is not shown by default, so the shown columns
            // begin with ObjectName.
            AddPropertyToList("GroupName", LM.Text("Gruppnamn"));
            AddPropertyAllList("ObjectName", LM.Text("Objektnamn"));
            AddPropertyAllList("GetStatusText", LM.Text("Status"));
            AddPropertyAllList("PositionTextAndAutoFunction",LM.Text("Läge"));            
            AddPropertyAllList("AlarmClassAsLongLetter", LM.Text("Larmklass"));

            //Not visibe
            AddPropertyToList("SortIndexInGroup", LM.Text("Sorteringsnummer"));
            AddPropertyToList("Address", LM.Text("Adress"));
            AddPropertyToList("ObjectTypeName", LM.Text("Typ"));
            AddPropertyToList("PlantID", LM.Text("Anläggningsnummer"));
            AddPropertyToList("LedNumberString", LM.Text("Lysdiod"));
            AddPropertyToList("ObjectID", LM.Text("Objektnummer"));
            AddPropertyToList("OnText", LM.Text("Till text"));
            AddPropertyToList("OffText", LM.Text("Från text"));
            AddPropertyToList("DelayString", LM.Text("Fördröjning"));
            // The calibration column exists only when isAvalon is true.
            if (isAvalon)
            {
                AddPropertyToList("Calibration", LM.Text("Kalibrering"));
            }
        }

        /// <summary>
        /// Initiate the propertylist with the countition properties
        /// </summary>
        private void InitConditionList(bool isAvalon)
        {
            AddPropertyAllList("ChannelNumber", LM.Text("Kanal"));
            AddPropertyAllList("GroupName", LM.Text("Gruppnamn"));
            AddPropertyAllList("ObjectName", LM.Text("Villkor"));
            AddPropertyAllList("OutPut",LM.Text("Utgång"));
            // The status column is added to both lists only when isAvalon is true.
            if (isAvalon)
            {
                AddPropertyAllList("GetStatusText", LM.Text("Status"));
            }
        }

        /// <summary>
        /// Initiate the propertylist with the timeshedule properties
        /// </summary>
        private void InitTimeScheduleList(bool isAvalon, string sqlstr)
        {
            AddPropertyAllList("ChannelNumber", LM.Text("Kanal"));
            AddPropertyAllList("GroupName", LM.Text("Gruppnamn"));
            AddPropertyAllList("ObjectName", LM.Text("Tidkanal"));
            // The status column appears when isAvalon is true or when the string's group type is
            // PCCHILDFOLDER. The string constructor calls this only for strings already classified
            // as TIMESCHEDULE, so on that path the second container check always holds.
            if (isAvalon || (Function.GetGroupType(sqlstr) == Function.GroupType.PCCHILDFOLDER && (Function.GetTextContainerType(sqlstr) == Function.TextContainerType.TIMESCHEDULE)))
            {
                AddPropertyAllList("GetStatusText", LM.Text("Status"));
            }
        }

        /// <summary>
        /// Initiate the propertylist with the short timeshedule properties
        /// </summary>
        private void InitTimeScheduleListShort()
        {
            // Unlike the full schedule layout, this layout has no group name and no status column.
            AddPropertyAllList("ChannelNumber", LM.Text("Kanal"));
            AddPropertyAllList("ObjectName", LM.Text("Tidkanal"));
        }

        /// <summary>
        /// Initiate the propertylist with the regulator properties
        /// </summary>
        private void InitRegulatorList(bool isAvalon)
        {
            AddPropertyAllList("ChannelNumber", LM.Text("Kanal"));
            AddPropertyAllList("GroupName", LM.Text("Gruppnamn"));
            AddPropertyAllList("ObjectName", LM.Text("Regulator"));
            if (isAvalon)
            {
                AddPropertyAllList("GetStatusText", LM.Text("Status"));
            }
        }

        /// <summary>
        /// Initiate the propertylist with the user properties
        /// </summary>
        private void InitUserList()
        {
            AddPropertyAllList("ObjectName",LM.Text("Användare"));
        }

        /// <summary>
        /// Initiate the propertylist with the date sheduel properties
        /// </summary>
        private void InitDateScheduleList()
        {
            AddPropertyAllList("StartDateString", LM.Text("Starttid"));
            AddPropertyAllList("StopDateString", LM.Text("Stopptid"));
            AddPropertyAllList("TimeScheduleText", LM.Text("Status"));
            AddPropertyAllList("OutPutValue", LM.Text("Utgång"));
        }

        /// <summary>
        /// Initiate the propertylist with the string object properties
        /// </summary>
        private void InitStringObjectList()
        {
            AddPropertyAllList("Text", LM.Text("Text"));
        }

        /// <summary>
        /// Initiate the propertylist with the alarm properties
        /// </summary>
        private void InitAlarmList(bool isAvalon)
        {
            // The SortIndexInGroup property is shown under the priority heading here, not the
            // sorting heading used by the object list.
            AddPropertyAllList("SortIndexInGroup", LM.Text("Prioritet"));
            AddPropertyAllList("AlarmClassAsLongLetter", LM.Text("Larmklass"));
            AddPropertyAllList("GroupName", LM.Text("Gruppnamn"));
            AddPropertyAllList("ObjectName", LM.Text("Objektnamn"));
            AddPropertyAllList("GetStatusText", LM.Text("Status"));

            //not visible
            AddPropertyToList("AlarmClass", LM.Text("Larmklass nummer"));
            AddPropertyToList("Address", LM.Text("Adress"));
            AddPropertyToList("ObjectID", LM.Text("Objektnummer"));
            if (isAvalon)
            {
                AddPropertyToList("Calibration", LM.Text("Kalibrering"));
            }

            // Column order follows call order in each list separately. TimeAlarm is the sixth
            // default column, but it comes after the hidden columns in the full list.
            AddPropertyAllList("TimeAlarm", LM.Text("Senaste larm"));
            AddPropertyToList("TimeNormal", LM.Text("Senaste återgång"));
            AddPropertyToList("AlarmCounter", LM.Text("Antal larm"));
            AddPropertyToList("AlarmRunTime", LM.Text("Larmtid"));
        }

        /// <summary>
        /// Initiate the propertylist with the event properties
        /// </summary>
        private void InitEventList()
        {
            AddPropertyAllList("EventTime", LM.Text("Datum"));
            // WeekDay sits second in the full list but is absent from the default list.
            AddPropertyToList("WeekDay", LM.Text("Veckodag"));
            AddPropertyAllList("GroupName", LM.Text("Gruppnamn"));
            AddPropertyAllList("ObjectName", LM.Text("Objektnamn"));
            AddPropertyAllList("GetStatusText", LM.Text("Händelse"));
            AddPropertyAllList("AlarmClassAsLongLetter", LM.Text("Larmklass"));

            //Not visible
            AddPropertyToList("EventCode", LM.Text("Eventkod"));
            // This is the only column in these initializers whose entry is marked not visible.
            AddPropertyToList("EventID", LM.Text("Nummer"),false);
            AddPropertyToList("ObjectID", LM.Text("Objekt-ID"));
        }


        #endregion


        /// <summary>
        /// Property to get the current propertylist, all available properties
        /// </summary>
        public List<Property> PropertiesList
        {
            // Returns the live list, so changes made by a caller change this instance's columns.
            get { return propertiesList; }
        }

        /// <summary>
        /// current showing properties in the current proplist
        /// </summary>
        public List<Property> ShowingProperties
        {
            get { return showingProperties; }
            // Replaces the reference without copying or checking for null. PropertiesList is not
            // affected.
            set { showingProperties = value; }
        }
    }
}

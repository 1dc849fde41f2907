/*
 * Holds the configured plant objects, each derived from Base, built from database rows where
 * column 3 holds the type code or from an OBJECTLIST element whose child names select the type.
 * After loading, InitDynamic copies live state from a DynamicList and InitEvent copies logged
 * events from a DataTable, both pairing entries with objects by ObjectID. The list can then be
 * sorted by alarm priority, pruned by alarm class and written back as OBJECTLIST XML. Failures
 * store a ProgramLog in lastError, which nothing here clears, and return false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Xml;
using System.IO;
using BrataRex.Data.Enumerators;
using BrataRex.Data.Object;

namespace BrataRex.Data.Object
{
    public class ObjectList : ArrayList
    {
        private ProgramLog lastError;

        public ObjectList()
        {

        }

        public bool HasError()
        {
            if (this.LastError == null)
                return false;
            return true;
        }

        public ProgramLog LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// Creates one object per row with the Set for its type code. A failed Set or an unknown
        /// code stops the load and logs the last ID added; earlier objects stay in the list.
        /// Example: rows 10 and 11 load and 12 fails, so the log says LastObjectID=11. Exceptions,
        /// such as a non-numeric type code, are logged as Unhandled.
        /// </summary>
        public bool Init(DataTable dtable)
        {
            object[] item;
            Base newObject = null;
            bool Ok = false;           
            string lastObjectIdAdded = "";
            ObjectType type;
            try
            {
                foreach (DataRow row in dtable.Rows)
                {
                    item = row.ItemArray;
                    // A number outside the enum casts without error and reaches the default case.
                    type = (ObjectType)Convert.ToInt32(item[3]);
                    Ok = false;
                    switch (type)
                    {
                        case ObjectType.Alarm:
                            newObject = new Alarm();
                            Ok = ((Alarm)newObject).Set(item);
                            break;
                        case ObjectType.AnalogIn:
                            newObject = new AnalogIn();
                            Ok = ((AnalogIn)newObject).Set(item);
                            break;
                        case ObjectType.Manoeuvre:
                            newObject = new Manoeuvre();
                            Ok = ((Manoeuvre)newObject).Set(item);
                            break;
                        case ObjectType.Indication:
                            newObject = new Indication();
                            Ok = ((Indication)newObject).Set(item);
                            break;
                        case ObjectType.Pulse:
                            newObject = new Pulse();
                            Ok = ((Pulse)newObject).Set(item);
                            break;
                        case ObjectType.AnalogOut:
                            newObject = new AnalogOut();
                            Ok = ((AnalogOut)newObject).Set(item);
                            break;
                        case ObjectType.Curve:
                            newObject = new Curve();
                            Ok = ((Curve)newObject).Set(item);
                            break;
                        case ObjectType.Condition:
                            newObject = new Condition();
                            Ok = ((Condition)newObject).Set(item);
                            break;
                        case ObjectType.Regulator:
                            newObject = new Regulator();
                            Ok = ((Regulator)newObject).Set(item);
                            break;
                        case ObjectType.TimeSchedule:
                            newObject = new TimeSchedule();
                            Ok = ((TimeSchedule)newObject).Set(item);
                            break;
                        case ObjectType.User:
                            newObject = new User();
                            Ok = ((User)newObject).Set(item);
                            break;
                        // A String row leaves Ok false, so it reaches the error branch and ends
                        // the load; the XML path skips STRING instead.
                        case ObjectType.String:
                            break;
                        default:
                            Ok = false;
                            break;
                    }
                    if (Ok == true)
                    {
                        lastObjectIdAdded = newObject.ObjectID;
                        this.Add(newObject);
                    }
                    else
                    {
                        lastError = new ProgramLog("ObjectList");
                        lastError.SetErrorLog(EnumErrorMessage.ERR_INIT_OBJECTLIST, "Intialize",
                            "LastObjectID=" + lastObjectIdAdded);
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                lastError = new ProgramLog("ObjectList");
                lastError.SetErrorLog(EnumErrorMessage.ERR_INIT_OBJECTLIST, "Intialize",
                    "Unhandled");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies live state into the objects, and an empty DynamicList is accepted with no change.
        /// With equal counts, records are paired by position, and the first ID mismatch returns
        /// false with earlier objects already updated.
        /// </summary>
        public bool InitDynamic(DynamicList d)
        {
            int numberOfObjects = this.Count;
            int numberOfDynamic = d.Count;
            if (numberOfDynamic == 0)   // Listan med Dynamic får vara tom
                return true;

            int i = 0;
            // With differing counts an error is logged, yet each object is matched by linear
            // search on ObjectID to the first record with that ID, and true is returned. Example:
            // for 3 objects and 2 records, unmatched objects stay untouched and HasError reports
            // true.
            if (numberOfObjects != numberOfDynamic)
            {
                lastError = new ProgramLog("ObjectList");
                lastError.SetErrorLog(EnumErrorMessage.ERR_INIT_CLIENT_OBJECT_DYNAMIC, "Intialize dynamic",
                    "Object=" + numberOfObjects + " Dynamic=" + numberOfDynamic);
                for (int j = 0; j < numberOfObjects; j++)
                {
                    i = 0;
                    while (i < numberOfDynamic)
                    {
                        if (((Base)this[j]).ObjectID == ((DynamicList.Dynamic)d[i]).ObjectID)
                        {                            
                            ((Base)this[j]).InitDynamic((DynamicList.Dynamic)d[i]);
                            break;
                        }
                        i++;
                    }
                }
                return true;
            }

            i = 0;
            foreach (Base o in this)
            {
                if (o.ObjectID == ((DynamicList.Dynamic)d[i]).ObjectID)
                {
                    o.InitDynamic((DynamicList.Dynamic)d[i]);
                }
                else
                {
                    lastError = new ProgramLog("ObjectList");
                    lastError.SetErrorLog(EnumErrorMessage.ERR_INIT_CLIENT_OBJECT_DYNAMIC, "Intialize dynamic",
                    "Error Object order");
                    return false;
                }
                i++;
            }           
            return true;
        }

        /// <summary>
        /// Rows must match the list one to one in count and order: row i must carry object i's ID
        /// in column 1. Columns 0, 4, 5 and 6 give event ID, time, code and extended code, and
        /// ViewAsEvent is set. A mismatch returns false with earlier objects already changed.
        /// Exceptions, such as short rows, are logged as a data conversion error.
        /// </summary>
        public bool InitEvent(DataTable dtable)
        {
            try
            {
                object[] item;
                int numberOfObjects = this.Count;
                int numberOfEvents = dtable.Rows.Count;
                if (numberOfObjects != numberOfEvents)
                {
                    lastError = new ProgramLog("ObjectList");
                    lastError.SetErrorLog(EnumErrorMessage.ERR_INIT_CLIENT_OBJECT_DYNAMIC, "Intialize events",
                    "Object=" + numberOfObjects + " Event=" + numberOfEvents);
                    return false;
                }

                Base o;

                DataRow row;

                for (int i = 0; i < numberOfObjects; i++)
                {
                    o = (Base)this[i];
                    row = dtable.Rows[i];
                    item = row.ItemArray;

                    if (o.ObjectID == item[1].ToString())
                    {
                        o.EventID = item[0].ToString();
                        o.EventTime = item[4].ToString();
                        o.EventCode = item[5].ToString();
                        o.EventCodeEx = item[6].ToString();
                        o.ViewAsEvent = true;
                    }
                    else
                    {
                        lastError = new ProgramLog("ObjectList");
                        lastError.SetErrorLog(EnumErrorMessage.ERR_INIT_CLIENT_OBJECT_DYNAMIC, "Intialize events",
                        "ObjectID=" + o.ObjectID + " Event ObjectID=" + item[1].ToString());
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                lastError = new ProgramLog("ObjectList");
                lastError.SetErrorLog(EnumErrorMessage.ERR_DATACONVERT, "Intialize events");
                return false;
            }
            return true;
        }

        /// <summary>
        /// After the in-place sort, SortIndexInGroup is numbered 1, 2, 3 and on in the new order,
        /// so the indexes match only until the list changes again.
        /// </summary>
        public void AlarmSort()
        {
            IComparer sorter = new Sort.SortObjectList(BrataRex.Data.Object.Sort.SortObjectListType.AlarmPrioAscending);
            this.Sort(sorter);
            int i = 1;
            foreach (Base item in this)
            {
                item.SortIndexInGroup = i++;
            }
        }
        
        /// <summary>
        /// Only Alarm, Manoeuvre (through its alarm module) and AnalogIn yield a class; every other
        /// type yields empty text.
        /// </summary>
        private string GetAlarmClass(Base o)
        {
            if (o.ObjectType == ObjectType.Alarm )
            {
                return ((Alarm)o).AlarmClass;
            }

            if ( o.ObjectType == ObjectType.Manoeuvre)
            {
                return ((Manoeuvre)o).GetAlarmModule().AlarmClass;
            }

            if (o.ObjectType == ObjectType.AnalogIn)
            {
                return ((AnalogIn)o).AlarmClass;
            }

            return "";
        }

        /// <summary>
        /// Both sides are normalised by AlarmClassAsLetter, so "2" and "B" match. A null or empty
        /// filter entry matches every object and removes all of them. A null or empty filter
        /// changes nothing. Matches are collected first because removing from an ArrayList inside
        /// its foreach throws InvalidOperationException.
        /// </summary>
        public void FilterAlarmClassObject(List<string> AlarmClassFilterList)
        {
            if ((AlarmClassFilterList == null))
                return;

            if (AlarmClassFilterList.Count == 0)
                return;

            ArrayList objectToRemove = new ArrayList();
            string objectClass;
            string maskClass;
            foreach (Base o in this)
            {
                objectClass = AlarmClassAsLetter(GetAlarmClass(o));
                foreach (string alarmClassMasked in AlarmClassFilterList)
                {
                    maskClass = AlarmClassAsLetter(alarmClassMasked);
                    if ( objectClass == maskClass || string.IsNullOrEmpty(maskClass) )
                    {
                        objectToRemove.Add(o);
                        break;
                    }
                }
            }
            foreach (Base o in objectToRemove)
            {
                this.Remove(o);
            }            
        }

        /// <summary>
        /// "1" to "6" map to "A" to "F" and anything else is returned unchanged, so "7" stays "7"
        /// here while Alarm.AlarmClassAsShortLetter gives "G".
        /// </summary>
        private string AlarmClassAsLetter(string Class)
        {
            switch (Class)
            {
                case "1":
                    return "A";
                case "2":
                    return "B";
                case "3":
                    return "C";
                case "4":
                    return "D";
                case "5":
                    return "E";
                case "6":
                    return "F";
                default:
                    return Class;
            }
        }

        /// <summary>
        /// Same parsing rules as DynamicList.Init(string). A failure of Init(XmlNode) gets a plain
        /// ERR_XML_TO_CLASS entry, which replaces any log that call wrote.
        /// </summary>
        public bool Init(string XMLString)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            StringReader stringReader = new StringReader(XMLString);
            doc.Load(stringReader);
            XmlNode node = doc.FirstChild;
            if (Init(node) == false)
            {
                lastError = new ProgramLog("ObjectList");
                lastError.SetErrorLog(EnumErrorMessage.ERR_XML_TO_CLASS, "Init");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds objects in document order through each type's Set(XmlNode). An unknown child
        /// name, which includes a comment node, or a Set returning false ends the load and logs the
        /// last added ID; earlier objects remain.
        /// </summary>
        public bool Init(XmlNode Node)
        {
            bool Ok;
            string lastObjectIdAdded = "";

            if (Node.NodeType != XmlNodeType.Element)
                return false;

            if (Node.Name != "OBJECTLIST")
                return false;

            if (Node.Attributes == null)
                return false;

            if (Node.ChildNodes == null)
                return true;

            Base newObject = null;
            foreach (XmlNode ChildNode in Node)
            {
                Ok = false;
                switch (ChildNode.Name)
                {
                    case "ALARM":
                        newObject = new Alarm();
                        Ok = ((Alarm)newObject).Set(ChildNode);
                        break;
                    case "ANALOGIN":
                        newObject = new AnalogIn();
                        Ok = ((AnalogIn)newObject).Set(ChildNode);
                        break;
                    case "MANOEUVRE":
                        newObject = new Manoeuvre();
                        Ok = ((Manoeuvre)newObject).Set(ChildNode);
                        break;
                    case "INDICATION":
                        newObject = new Indication();
                        Ok = ((Indication)newObject).Set(ChildNode);
                        break;
                    case "PULSE":
                        newObject = new Pulse();
                        Ok = ((Pulse)newObject).Set(ChildNode);
                        break;
                    case "ANALOGOUT":
                        newObject = new AnalogOut();
                        Ok = ((AnalogOut)newObject).Set(ChildNode);
                        break;
                    case "CURVE":
                        newObject = new Curve();
                        Ok = ((Curve)newObject).Set(ChildNode);
                        break;
                    case "CONDITION":
                        newObject = new Condition();
                        Ok = ((Condition)newObject).Set(ChildNode);
                        break;
                    case "REGULATOR":
                        newObject = new Regulator();
                        Ok = ((Regulator)newObject).Set(ChildNode);
                        break;
                    case "TIMESCHEDULE":
                        newObject = new TimeSchedule();
                        Ok = ((TimeSchedule)newObject).Set(ChildNode);
                        break;
                    case "USER":
                        newObject = new User();
                        Ok = ((User)newObject).Set(ChildNode);
                        break;
                    // String entries are written as nothing and skipped.
                    case "STRING":
                        continue;
                }
                if (Ok == true)
                {
                    lastObjectIdAdded = newObject.ObjectID;
                    this.Add(newObject);
                }
                else
                {
                    lastError = new ProgramLog("ObjectList");
                    lastError.SetErrorLog(EnumErrorMessage.ERR_XML_TO_CLASS, "Intialize",
                        "LastObjectID=" + lastObjectIdAdded);
                    return false;
                }
            }
            return true;
        }

        public string ToXMLString()
        {
            StringWriter outString = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(outString);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 4;
            this.ToXMLString(writer);
            return outString.ToString();
        }

        /// <summary>
        /// Writes each object with its own Get inside one OBJECTLIST element. String objects and
        /// types without a case write nothing, so they are absent when the output is read back.
        /// </summary>
        public void ToXMLString(XmlTextWriter writer)
        {
            writer.WriteStartElement("OBJECTLIST");
            Base o;
            foreach (object item in this)
            {
                o = (Base)item;
                switch (o.ObjectType)
                {
                    case ObjectType.Alarm:
                        ((Alarm)o).Get(writer);
                        break;
                    case ObjectType.AnalogIn:
                        ((AnalogIn)o).Get(writer);
                        break;
                    case ObjectType.Manoeuvre:
                        ((Manoeuvre)o).Get(writer);
                        break;
                    case ObjectType.Indication:
                        ((Indication)o).Get(writer);
                        break;
                    case ObjectType.Pulse:
                        ((Pulse)o).Get(writer);
                        break;
                    case ObjectType.AnalogOut:
                        ((AnalogOut)o).Get(writer);
                        break;
                    case ObjectType.Curve:
                        ((Curve)o).Get(writer);
                        break;
                    case ObjectType.Condition:
                        ((Condition)o).Get(writer);
                        break;
                    case ObjectType.Regulator:
                        ((Regulator)o).Get(writer);
                        break;
                    case ObjectType.TimeSchedule:
                        ((TimeSchedule)o).Get(writer);
                        break;
                    case ObjectType.User:
                        ((User)o).Get(writer);
                        break;
                    case ObjectType.String:
                        break;
                }
            }
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Text before the first comma, or all of it without a comma: "Pump,42" gives "Pump". Empty
        /// input gives empty text.
        /// </summary>
        public static string SysInfoName(string Sys)
        {
            if (Sys.Length == 0)
                return "";

            if (Sys.Contains(","))
            {
                int i = Sys.IndexOf(',');
                return Sys.Substring(0, i);
            }
            return Sys;
        }

        /// <summary>
        /// Second comma-separated field, or empty text without a comma: "Pump,42,7" gives "42".
        /// </summary>
        public static string SysInfoObjectID(string Sys)
        {
            if (Sys.Length == 0)
                return "";
            if (Sys.Contains(","))
            {
                return Sys.Split(',')[1];
            }
            return "";
        }

        /// <summary>
        /// Subtracts the code of 'A', 65, from the first character: "A" gives 0, "C" gives 2, and
        /// "a" gives 32. An empty string throws IndexOutOfRangeException.
        /// </summary>
        public static int AlphaToInt(string Alpha)
        {
            char ch = Alpha[0];
            int i = (int)ch;
            i -= 65;
            return i;
        }

        /// <summary>
        /// Inverse of AlphaToInt: 0 gives "A" and 2 gives "C". This is zero-based, unlike the
        /// alarm-class mappings where 1 means "A".
        /// </summary>
        public static string IntToAlpha(int Int)
        {
            char ch = (char)(Int + 65);
            return ch.ToString();
        }
    }
}

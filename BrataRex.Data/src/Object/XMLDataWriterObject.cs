/*
 * Writes one Alarm element per row into the XML built by XMLDataWriter, using the attribute names
 * that XMLDataReaderObject reads back. A row is an object array in fixed column order. Columns 0
 * to 7 are OID, PID, NAME, OTYPE, PARENT, ADRESS, SORT and LED. Columns 8 to 13 are the alarm
 * text, class, blocking, acknowledge blocking, delay and NO.
 */
using System;
using BrataRex.Data;
using BrataRex.Data.Enumerators;

namespace BrataRex.Data.Object
{
    //ObjectStatic på roten

    ///
    ///
    ///Writer classes Static objects
    ///
    ///
    public class XMLDataWriterObject : XMLDataWriter
    {
        public XMLDataWriterObject(string StartElement)
            : base()
        {
            startElement = StartElement;
        }


        /// <summary>
        /// Writes the shared attributes onto the element the caller has opened. An
        /// InvalidOperationException or ArgumentException stops at the failing attribute and
        /// returns false, and any attributes already written stay.
        /// </summary>
        private bool AddCommon(object[] o)
        {
            try
            {
                writer.WriteAttributeString("OID", o[0].ToString());
                writer.WriteAttributeString("PID", o[1].ToString());
                writer.WriteAttributeString("NAME", o[2].ToString());
                writer.WriteAttributeString("OTYPE", o[3].ToString());
                writer.WriteAttributeString("PARENT", o[4].ToString());
                writer.WriteAttributeString("ADRESS", o[5].ToString());
                writer.WriteAttributeString("SORT", o[6].ToString());
                writer.WriteAttributeString("LED", o[7].ToString());
                return true;
            }
            catch (InvalidOperationException)
            { return false; }
            catch (ArgumentException)
            { return false; }
        }

        public override bool Add(object[] o)
        {
            // Column 3 holds the type number. A value outside Alarm..String returns false, while
            // an in-range type other than Alarm writes nothing and still returns true.
            ObjectType thisPoint = (ObjectType)Convert.ToInt32(o[3]);
            if (thisPoint > ObjectType.String || thisPoint < ObjectType.Alarm)
                return false;
            switch (thisPoint)
            {

                case ObjectType.Alarm:
                    writer.WriteStartElement("Alarm");
                    this.AddCommon(o);
                    writer.WriteAttributeString("ALTXT", o[8].ToString());
                    writer.WriteAttributeString("ALCLASS", o[9].ToString());
                    writer.WriteAttributeString("ALBLOCK", o[10].ToString());
                    writer.WriteAttributeString("ACBLOCK", o[11].ToString());
                    writer.WriteAttributeString("DELAY", o[12].ToString());
                    writer.WriteAttributeString("NO", o[13].ToString());
                    writer.WriteEndElement();
                    break;
                default:
                    break;
            }
            return true;
        }
    }

}

/*
 * Holds one row of values as strings, which XmlSerializer writes as an O element with one D
 * element per value. Also defines XMLDataWriter, the base for writers that turn DataTable rows
 * into XML text. Add(DataTable) opens the root element named by startElement and passes each row
 * to the subclass Add(object[]). GetXMLText then closes the document and returns its text.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BrataRex.Data.Object
{
    [XmlRoot("O")]
    public class ObjectData
    {
        public ObjectData()
        { }

        [XmlElement("D")]
        public string[] Data
        {
            // A null assignment is ignored, so the previous array stays in place.
            set
            {
                if (value == null)
                    return;
                data = value;
            }
            get
            {
                return data;
            }
        }

        private string[] data;

        /// <summary>
        /// Allocates count slots but copies at most o.Length values, each through Convert.ToString.
        /// With three values and a count of 5, the last two slots stay null. The method always
        /// returns true.
        /// </summary>
        public bool Init(object[] o,int count)
        {
            data = new string[count];
            if (count > o.Length)
                count = o.Length;
            for (int i = 0; i < count; i++)
            {
                data[i] = Convert.ToString(o[i]);
            }

            return true;
        }

    }


    public abstract class XMLDataWriter
    {
        public XMLDataWriter()
        {
            sw = new StringWriter();
            writer = new XmlTextWriter(sw);
            writer.Formatting = Formatting.Indented;
            HasStart = false;
            HasStop = false;
        }



        public StringWriter sw;
        public XmlTextWriter writer;
        public string startElement;
        bool HasStart;
        bool HasStop;

        public abstract bool Add(object[] o);

        public bool Add(System.Data.DataTable dtable)
        {
            bool bOk = true;
            // Only the first call to Add(DataTable) opens the start element that GetXMLText closes.
            if (!HasStart)
            {
                writer.WriteStartElement(startElement);
                HasStart = true;
            }

            // A failed row sets the result to false, but the remaining rows are still written.
            foreach (System.Data.DataRow drow in dtable.Rows)
            {

                if (!Add(drow.ItemArray))
                    bOk = false;

            }
            return bOk;
        }



        public string GetXMLText()
        {
            if (!HasStop)
            {
                // Closes the element opened in Add(DataTable); the writer is closed afterwards, so
                // adding more rows later throws, and a second call returns the same text.
                if (HasStart)
                    writer.WriteFullEndElement();
                writer.Close();
                HasStop = true;
            }
            return sw.ToString();
        }

    }
}

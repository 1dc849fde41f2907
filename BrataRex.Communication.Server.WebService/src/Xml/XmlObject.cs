/*
 * Holds a DataSet and its XML text and keeps the two in step: setting either one, by constructor
 * or property, rebuilds the other.
 */
using System.Data;
using System.IO;
using System.Xml;

namespace BrataRex.Communication.Server.WebService.Xml
{
    public class XmlObject {

        private DataSet dataSet;
        private string xmlData;

        /// <summary>
        /// Leaves both values null until a property is set.
        /// </summary>
        public XmlObject() {
        }

        public XmlObject(DataSet dataSet) {
            this.dataSet = dataSet;
            this.xmlData = dataSet.GetXml();
        }

        public XmlObject(string xmlData) {
            this.xmlData = xmlData;
            DataSet ds = new DataSet();
            // Parsing skips DTD declarations and resolves no external resources; XmlReadMode.Auto
            // reads an inline schema if one is present and otherwise infers tables from the
            // markup.
            ds.ReadXml( XmlReader.Create(new StringReader(xmlData), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }), System.Data.XmlReadMode.Auto);                
            dataSet = ds;
            ds = null;
        }

        public DataSet DataSet {
            get { return dataSet; }
            set {
                dataSet = value;
                // Setting a null DataSet throws here, because GetXml is called on it.
                xmlData = dataSet.GetXml();
            }
        }

        public string XmlData {
            get { return xmlData; }
            set {
                xmlData = value;
                DataSet ds = new DataSet();
                ds.ReadXml( XmlReader.Create(new StringReader(xmlData), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }), System.Data.XmlReadMode.Auto);                
                dataSet = ds;
                ds = null;
            }
        }
    }
}

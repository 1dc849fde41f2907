/*
 * Base for readers that load an XML string into xmlDoc through Init and then collect objects into
 * al in the subclass Get, so Init must run first. No XmlResolver is set, so external references
 * are not fetched.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using BrataRex.Data;
using System.Collections;

namespace BrataRex.Data.Object
{
    public abstract class XMLDataReader
    {

        public XMLDataReader()
        {
            xmlDoc = new XmlDocument();
            al = new ArrayList();
        }

        public void Init(string XMLStr)
        {
            sr = new StringReader(XMLStr);
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(sr);
        }

        public XmlDocument xmlDoc;
        public StringReader sr;
        public System.Collections.ArrayList al;
        public string startElement;

        public abstract ArrayList Get();

    }
}

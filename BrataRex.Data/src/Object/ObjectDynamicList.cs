/*
 * Holds an object list and a dynamic list side by side. Both are loaded from two data tables or
 * from one OBJECTDYNAMICLIST XML document, and both are written back into that document. Errors
 * are reported for the pair: HasError is true if either list has one, and LastError gives the
 * object list's error ahead of the dynamic list's.
 */
using System;
using System.Xml;
using System.Data;
using System.IO;
using BrataRex.Data.Object;

namespace BrataRex.Data.Object
{
	public class ObjectDynamicList
	{
		public DynamicList dynamicList;
		public ObjectList objectList;

		public ObjectDynamicList()
		{
			dynamicList = new DynamicList();
			objectList = new ObjectList();
		}
		
		public  Boolean HasError()
		{
			return ((dynamicList.HasError()) || (objectList.HasError()));
		}
		
		public ProgramLog LastError
		{
			get
			{
				if (objectList.HasError())
					return objectList.LastError;
				else return dynamicList.LastError;
			}
		}
		
		public  Boolean InitObject(System.Data.DataTable dtable)
		{
			
			return objectList.Init(dtable);
		}

        public Boolean InitDynamic(System.Data.DataTable dtable)
		{
			return dynamicList.Init(dtable);
		}
		
        /// <summary>
        /// Children are matched by position, OBJECTLIST first and DYNAMICLIST second. A child with
        /// the wrong name is not loaded, but the method still returns true. FirstChild is used, so
        /// input that begins with an XML declaration fails the element check.
        /// </summary>
        public Boolean Init(string XMLString)
		{
			XmlDocument xmlDoc;
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
			StringReader stream = new StringReader(XMLString);
			xmlDoc.Load(stream);

			XmlNode Node = xmlDoc.FirstChild;
			if (Node.NodeType != XmlNodeType.Element)
				return false;
			
			if (Node.Name != "OBJECTDYNAMICLIST")
				return false;
			
			if (Node.Attributes == null)
				return false;

			if (Node.ChildNodes.Count != 2)
				return false;

			if (Node.ChildNodes[0].Name == "OBJECTLIST")
				objectList.Init(Node.ChildNodes[0]);

            if (Node.ChildNodes[1].Name == "DYNAMICLIST")
				dynamicList.Init(Node.ChildNodes[1]);
			
			return true;
		}
		
        public string ToXMLString()
		{
			StringWriter stringWriter = new StringWriter();
            
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.Indentation = 4;

            writer.WriteStartElement("OBJECTDYNAMICLIST");
			objectList.ToXMLString(writer);
			dynamicList.ToXMLString(writer);
            writer.WriteFullEndElement();

			return stringWriter.ToString();
		}
		
	}
}

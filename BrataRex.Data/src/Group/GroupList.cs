/*
 * Builds a list of Group items from database rows or from a GroupList XML document, and writes the
 * list back out in that same XML form. Each item is parsed by Group.Init, and an item it rejects
 * is left out instead of failing the whole load.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Collections;


namespace BrataRex.Data.Group
{
	public class GroupList : ArrayList
	{
		
		public GroupList()
		{
		}
		
		#region Init
		/// <summary>
		/// A row that Group.Init cannot read, such as one with fewer than four columns or a null
		/// cell, is skipped without notice.
		/// </summary>
		public  void Init(System.Data.DataTable dtable)
		{
			object[] ItemArray;
			Group n = null;
			
			foreach (DataRow r in dtable.Rows)
			{
				ItemArray = r.ItemArray;
				n = new Group();
				
				if (n.Init(ItemArray))
				{
					Add(n);
				}
			}
		}
		
		/// <summary>
		/// Returns false when the root is not GroupList or has no children. A child that is not a
		/// GROUP element is skipped. An empty list written by ToXMLString has no children, so it
		/// reads back as false.
		/// </summary>
		public  Boolean Init(string XMLString)
		{
			XmlDocument xmlDoc;
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
			Group n = null;
			StringReader stream = new StringReader(XMLString);
			xmlDoc.Load(stream);

			XmlNode Node = xmlDoc.DocumentElement;
			if (Node.NodeType != XmlNodeType.Element)
				return false;
			
			if (Node.Name != "GroupList")
				return false;

			
			if (!Node.HasChildNodes)
				return false;
			
			XmlNodeList ChildList = Node.ChildNodes;

			foreach (XmlNode Child in ChildList)
			{
				n = new Group();
				if (n.Init(Child))
				{
					Add(n);
				}
			}

			return true;
		}
		#endregion
		
		#region ToXml
        public string ToXMLString()
		{
			StringWriter stringWriter = new StringWriter();
            
            XmlTextWriter  writer = new XmlTextWriter (stringWriter);
            writer.Formatting = System.Xml.Formatting.Indented;

			writer.WriteStartElement("GroupList");
			foreach (Group g in this)
				g.Get(writer);
            writer.WriteFullEndElement();

			return stringWriter.ToString();
		}
		#endregion
	}
}

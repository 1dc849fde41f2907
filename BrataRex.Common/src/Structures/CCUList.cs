/*
 * Keeps an in-memory list of CCU entries (id, description, IP address) and converts it to and from
 * XML. ToXMLString writes a CCUList root with one CCU element per entry, its fields as the CCUID,
 * DESCRIPTION and IPADRESS attributes. CreateFromXMLString reads that shape back into a new list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace BrataRex.Common.Structures
{
    public class CCUList
    {
        /// <summary>
        /// A plain holder with no checks; a new item has CCUID 0 and null strings.
        /// </summary>
        public class CCUItem
        {
            private long ccuID;
            private string description;
            private string ipadress;

            public long        CCUID
            {
                get { return ccuID; }
                set { ccuID = value; }
            }
            public string      Description
            {
                get { return description; }
                set { description = value; }
            }
            public string      IPAdress
            {
                get { return ipadress; }
                set { ipadress = value; }
            }
        }

	    List<CCUItem> CCU = new List<CCUItem>();

        /// <summary>
        /// Returns the internal list itself, so callers that add or remove entries change this
        /// CCUList.
        /// </summary>
        public List<CCUItem> GetList()
        {
            return CCU;
        }

        /// <summary>
        /// Copies the three values into a new CCUItem; neither Add overload checks for a duplicate
        /// CCUID.
        /// </summary>
        public void Add(long CCUID, string Description, string IPAdress)
        {
            CCUItem ccuItem = new CCUItem();
            ccuItem.CCUID = CCUID;
            ccuItem.Description = Description;
            ccuItem.IPAdress = IPAdress;
            CCU.Add(ccuItem);

        }
        /// <summary>
        /// Stores the given object, so later changes to it show in the list.
        /// </summary>
        public void Add(CCUItem Item)
        {
            CCU.Add(Item);
        }

        public static void ObjektDesctiption(string XMLStr)
        {
	        XmlDocument doc = new XmlDocument();
	        doc.XmlResolver = null;

	        StringReader c = new StringReader(XMLStr);
	        doc.Load(c);
	        // retrieve root node, return if not found
	        XmlNode nodeRoot = doc.FirstChild;
        	
 	        if (nodeRoot.NodeType != XmlNodeType.Element)
		        // this isn't an element, return
		    return;
	        if (nodeRoot.Name != "GroupList")
		        // unknown element, return
		        return;
	        if (nodeRoot.HasChildNodes!= true)
		        //return because there is no groups
		        return;
	        XmlNodeList NodeGroupList = nodeRoot.ChildNodes;
            string Name, Value;
        	
	        // This a list of groups that is attached to a CCU
	        foreach (XmlNode nodeGroup in NodeGroupList)
	        {
		        if (nodeGroup.NodeType != XmlNodeType.Element)
			        return;
		        if (nodeGroup.Name != "GroupDesc")
			        return;
        		
		        if (nodeGroup.Attributes != null)
		        {
			        XmlAttributeCollection anodeAttr = nodeGroup.Attributes;

			        for (int i = 0; i < anodeAttr.Count; i++)
			        {
				        Name = anodeAttr.Item(i).Name;
				        Value = anodeAttr.Item(i).Value;
				        // switch to find name of attr
				        switch (Name)
				        {
					        case "GroupID":
						        break;
					        case "TemplateGroupID":
						        break;
				        }
			        }
		        }
		        // check if this node has childs
		        if (nodeGroup.HasChildNodes != true)
			        return;

		        XmlNodeList nodeObjectList = nodeGroup.ChildNodes;
		        // this a list of objects witch is attached to a group
		        foreach (XmlNode nodeObj in nodeObjectList)
		        {
			        if (nodeObj.NodeType != XmlNodeType.Element)
				        return;
			        if (nodeObj.Name != "ObjektDesc")
				        return;
        			
			        if (nodeObj.Attributes != null)
			        {
				        XmlAttributeCollection anodeAttr = nodeObj.Attributes;

				        for (int i = 0; i < anodeAttr.Count; i++)
				        {
					        Name = anodeAttr.Item(i).Name;
					        Value = anodeAttr.Item(i).Value;
        					
					        // switch to find name of attr
					        switch (Name)
					        {
						        case "Address":
							        break;
						        case "AddressID":
							        break;
					        }
				        }
			        }

		        }
	        }
        }

        public static CCUList CreateFromXMLString(string XMLStr)
        {
	        XmlDocument doc = new XmlDocument();
	        // With no resolver, external DTDs and entities referenced by the string are not
	        // fetched.
	        doc.XmlResolver = null;
	        // Stays null unless the root is a CCUList element with children, so both an empty
	        // CCUList and any other root give null, not an empty list.
	        CCUList ccuList = null;
	        StringReader c = new StringReader(XMLStr);
	        doc.Load(c);
	        // retrieve root node, return if not found
	        XmlNode nodeRoot = doc.FirstChild;
        	
	        // FirstChild is the first node of the document, so a string that opens with an XML
	        // declaration or a comment fails this check; ToXMLString writes no declaration, so its
	        // output passes.
	        if (nodeRoot.NodeType != XmlNodeType.Element)
		        // this isn't an element, return
	            return ccuList;

	        if (nodeRoot.Name != "CCUList")
		        // unknown element, return
		        return ccuList;
        	
	        if (nodeRoot.HasChildNodes!= true)
		        //return because there is no CCU:s
		        return ccuList;

            XmlNodeList nodeCCUList = nodeRoot.ChildNodes;
	        ccuList = new CCUList();
            // A new item is filled per CCU element; Add copies its fields into a new CCUItem, so
            // list entries never share this object.
            BrataRex.Common.Structures.CCUList.CCUItem ccuItem = new CCUItem();
	        string Name, Value;
        	
            foreach (XmlNode nodeCCU in nodeCCUList)
	        {
		        // The first child that is not a CCU element ends parsing and returns the entries
		        // read so far: CCU, CCU, Foo, CCU yields two entries.
		        if (nodeCCU.NodeType != XmlNodeType.Element)
			        return ccuList;
		        if (nodeCCU.Name != "CCU")
			        return ccuList;
        		
		        // A fresh item per element, so attributes missing on this element keep their
		        // defaults (CCUID 0, null strings) instead of the previous element's values.
		        ccuItem = new CCUItem();
		        if (nodeCCU.Attributes != null)
		        {
			        XmlAttributeCollection anodeAttr = nodeCCU.Attributes;

			        // Names are matched exactly, so a lowercase "ccuid" is ignored, as are any
			        // other attributes.
			        for (int i = 0; i < anodeAttr.Count; i++)
			        {
				        Name = anodeAttr.Item(i).Name;
				        Value = anodeAttr.Item(i).Value;

				        // switch to find name of attr
				        switch (Name)
				        {
					        case "CCUID":
						        // Non-numeric text throws FormatException.
						        ccuItem.CCUID = Convert.ToInt64(Value);
						        break;
					        case "DESCRIPTION":
						        ccuItem.Description = Value;
						        break;
					        case "IPADRESS":
						        ccuItem.IPAdress = Value;
						        break;
				        }
			        }
		        }
		        // save.. final description
		        ccuList.Add(ccuItem.CCUID, ccuItem.Description, ccuItem.IPAdress);
	        }
	        return ccuList;
        }


        public string ToXMLString()
        {
	        StringWriter sw = new StringWriter();
	        XmlTextWriter xml = new XmlTextWriter(sw);

	        xml.Formatting = Formatting.Indented;

	        // No declaration is written, so CCUList is the document's first node when the string
	        // is read back.
	        xml.WriteStartElement("CCUList");

	        foreach (CCUItem CCUHelp in CCU)
	        {	
		        xml.WriteStartElement("CCU");
                // For example, 42 is written as "42" and read back by Convert.ToInt64 in
                // CreateFromXMLString.
                xml.WriteAttributeString("CCUID", CCUHelp.CCUID.ToString());
		        xml.WriteAttributeString("DESCRIPTION", CCUHelp.Description);
		        xml.WriteAttributeString("IPADRESS", CCUHelp.IPAdress);
		        xml.WriteEndElement();	

	        }
	        // Forces a separate end tag, so an empty list gives <CCUList></CCUList>, which
	        // CreateFromXMLString turns into null because the root has no children.
	        xml.WriteFullEndElement();

	        return sw.ToString();
        }


    }
}

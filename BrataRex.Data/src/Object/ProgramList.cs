using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using BrataRex.Enumerators;

namespace BrataRex.Data.Object
{
	public class ProgramList : ArrayList
	{
		private ProgramLog lastError;

		public bool HasError()
		{
			// lastError is never cleared, so this stays true even after a later load succeeds.
			if (lastError == null) 
				return false;
			else return true;
		}

		public ProgramLog LastError
		{
			get
			{
				return lastError;
			}
		}

		public bool Init(DataTable dtable)
		{
			int i, count;
			object[] fList;
			DataRow row;

			count = dtable.Rows.Count;
			for (i=0; i < count; i++)
			{	
				row = dtable.Rows[i];
				fList = row.ItemArray;

				ProgramLog log = new ProgramLog();

				try
				{
					// Columns are read by position 0 to 8; a row with fewer than nine values
					// throws and lands in the catch.
					log.EventID = fList[0].ToString();
					log.LogType = fList[1].ToString();
					log.EventTime = fList[2].ToString();
					log.ResponsTime = fList[3].ToString();
					log.Code = fList[4].ToString();
					log.ComputerName = fList[5].ToString();
					log.ClassName = fList[6].ToString();
					log.FunctionName = fList[7].ToString();
					log.Message = fList[8].ToString();
				}
				catch(Exception)
				{
					// The first failure creates the error entry; later failures reuse it and only
					// set the new message, so it is never replaced.
					if (lastError == null)
						lastError = new ProgramLog("ObjectList");
					lastError.SetErrorLog(EnumErrorMessage.ERR_INIT_CLIENT_PROGRAMLOG, "InitProgramlog");
					// Rows read before the failing one stay in the list, so a false result can
					// leave it partly filled.
					return false;
				}

				// Add log to array list
				this.Add(log);
			}
			return true;
		}

		public string ToXMLString()
		{
			// Create string writer.
			StringWriter stringWriter = new StringWriter();

			// Create xml Text writer.
			XmlTextWriter writer = new XmlTextWriter(stringWriter);

			// Indentation , xml is made easier readable.
			writer.Formatting = Formatting.Indented;
			// Each nesting level is indented by four spaces.
			writer.Indentation = 4;

			this.ToXMLString(writer);

			// Return string , xml text
			return stringWriter.ToString();

		}

		public void ToXMLString(XmlTextWriter writer)
		{
			// Create new Element
			writer.WriteStartElement("PROGRAMLOGLIST");

			// Every item must be a ProgramLog; anything else added through ArrayList.Add makes the
			// cast throw.
			foreach (object obj in this)
			{
				// Cast object to ProgramLog inorder that we will use
				// Get method
				ProgramLog pLog =(ProgramLog)obj;

				// Create new objet Element ( Object level 1 )
				pLog.Get( writer);
			}

			// end of element
			writer.WriteEndElement();
		}

		public bool Init(string XMLString)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			doc.XmlResolver = null;

			// Create string reader that xml is in it.
			StringReader stringReader = new StringReader(XMLString);

			// Load XML text that is in string reater.
			doc.Load(stringReader);

			// Get first node , that will be ProgramLogList node , it has got all other elements in it.
			XmlNode nd = doc.FirstChild;

			// Call function , that set list items.
			if (!this.Init(nd))
			{
				// This replaces any error already set while reading the child nodes.
				lastError = new ProgramLog("ObjectList");
				lastError.SetErrorLog(EnumErrorMessage.ERR_XML_TO_CLASS, "Init");
				return false;
			}
			
			return true;
		}

		public bool Init(XmlNode Node)
		{
			// if Node Type is no element
			if (Node.NodeType != XmlNodeType.Element) return false;

			// If Node name is not ProgramLogList
			if (Node.Name != "PROGRAMLOGLIST") return false;

			// Node attributes may  not bee null
			if (Node.Attributes == null) return false;

			// Without child nodes the list stays empty
			if (Node.ChildNodes == null) return true;

			// loop all components ( nodes )
			foreach(XmlNode nd in Node)
			{
				// Create instance objec that will be added to array list
				ProgramLog pLog = new ProgramLog();


				// setting instance according to Xml
				bool fXml = pLog.Set(nd);

				// Loading stops at the first child that fails, and the children added before it
				// stay in the list.
				if (fXml)
				{
					this.Add(pLog);
				}
				else
				{
					lastError = new ProgramLog("ObjectList");
					lastError.SetErrorLog(EnumErrorMessage.ERR_XML_TO_CLASS, "Init");
					return false;
				}
			}

			return true;
		}
	}
}

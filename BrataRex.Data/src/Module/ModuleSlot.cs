/*
 * Groups modules under a numeric slot ID and parses a whole module system from XML into a list of
 * slots. The expected shape is a MODULESYSTEM root whose child elements are slots carrying a
 * MODULESLOT attribute, each holding module elements whose attributes fill Module properties.
 * After parsing, each slot's modules are sorted by ModuleID. Any structural mismatch or conversion
 * error yields null for the whole list rather than a partial result.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Xml;
using BrataRex.Data.Object;

namespace BrataRex.Data.Module
{
    public class ModuleSlot
    {
        /// <summary>
        /// Appends without checking whether the module is already in the slot, so duplicates are
        /// kept.
        /// </summary>
        public void AddModule(Module module)
        {
            moduleList.Add(module);
        }
        public void AddModules(List<Module> modules)
        {
            moduleList.AddRange(modules);
        }

        /// <summary>
        /// Element names below the root are not checked; only their attributes are read.
        /// </summary>
        public static List<ModuleSlot> GetModuleSlotList(string XML)
        {
            try
            {
                List<ModuleSlot> moduleSlotList = new List<ModuleSlot>();
                // Text shorter than ten characters is rejected before parsing. A null string
                // throws here, and the catch turns that into null.
                if (XML.Length < 10)
                    return null;
                XmlDocument doc = new XmlDocument();
                // With no resolver, external resources referenced by the document are not fetched.
                doc.XmlResolver = null;
                StringReader sr = new StringReader(XML);
                doc.Load(sr);
                XmlNode n = doc.DocumentElement;
                if (n.NodeType != XmlNodeType.Element)
                    return null;
                if (n.Name != "MODULESYSTEM")
                    return null;
                if (!n.HasChildNodes)
                    return null;
                XmlNodeList modulSlotList = n.ChildNodes;

                foreach (XmlNode modulSlotNode in modulSlotList)
                {
                    // Non-element children such as comments have no attribute collection, so a
                    // single comment under the root makes the whole result null.
                    if (modulSlotNode.Attributes == null)
                        return null;
                    XmlAttributeCollection moduleSlotAttribute = modulSlotNode.Attributes;
                    if (moduleSlotAttribute.Count == 0)
                        return null;
                    //Write Module Slot ID
                    ModuleSlot modulSlot = new ModuleSlot();
                    // Only the first attribute is examined, so a slot written as MODULESLOT after
                    // another attribute keeps the ID 0. Non-numeric text makes Convert throw, and
                    // the method returns null.
                    if (moduleSlotAttribute.Item(0).Name == "MODULESLOT")
                        modulSlot.ModulSlotID = System.Convert.ToInt32(moduleSlotAttribute.Item(0).Value);
                    //Write Modules for ModuleSlot
                    XmlNodeList modulList = modulSlotNode.ChildNodes;

                    foreach (XmlNode module in modulList)
                    {
                        if (module.Attributes == null)
                            return null;
                        XmlAttributeCollection moduleAttribute = module.Attributes;
                        Module m = new Module();
                        // Names are matched case-sensitively and unknown names are ignored.
                        // Numeric values go through Convert.ToInt32, so non-numeric text or text
                        // outside the int range throws and the whole parse returns null, even
                        // though the fields are long.
                        for (int i = 0; i < moduleAttribute.Count; ++i)
                        {
                            String name = moduleAttribute.Item(i).Name;
                            String value = moduleAttribute.Item(i).Value;
                            if (name == "ModuleType")
                                m.ModuleType = value;
                            if (name == "ModuleID")
                                m.ModuleID = value;
                            else if (name == "ModbusID")
                                m.ModbusID = System.Convert.ToInt32(value);
                            else if (name == "Version")
                                m.Version = System.Convert.ToInt32(value);
                            else if (name == "Status")
                                m.Status = System.Convert.ToInt32(value);
                            else if (name == "MessageCounter")
                                m.MessageCounter = System.Convert.ToInt32(value);
                            else if (name == "CRCErr")
                                m.CRCErr = System.Convert.ToInt32(value);
                            else if (name == "DriverNoAnswer")
                                m.DriverNoAnswer = System.Convert.ToInt32(value);
                            else if (name == "DriverTotalNoAnswer")
                                m.DriverTotalNoAnswer = System.Convert.ToInt32(value);
                            else if (name == "DriverLastException")
                                m.DriverLastException = System.Convert.ToInt32(value);
                            else if (name == "DriverNumberOfExceptions")
                                m.DriverNumberOfExceptions = System.Convert.ToInt32(value);
                            else if (name == "OI1")
                                m.OIValue[0] = System.Convert.ToInt32(value);
                            else if (name == "OI2")
                                m.OIValue[1] = System.Convert.ToInt32(value);
                            else if (name == "OI3")
                                m.OIValue[2] = System.Convert.ToInt32(value);
                            else if (name == "OI4")
                                m.OIValue[3] = System.Convert.ToInt32(value);
                            else if (name == "OI5")
                                m.OIValue[4] = System.Convert.ToInt32(value);
                            else if (name == "OI6")
                                m.OIValue[5] = System.Convert.ToInt32(value);
                            else if (name == "OI7")
                                m.OIValue[6] = System.Convert.ToInt32(value);
                            else if (name == "OI8")
                                m.OIValue[7] = System.Convert.ToInt32(value);
                        }
                        // A module is added even when none of its attributes matched.
                        modulSlot.ModuleList.Add(m);
                    }
                    // Sorting calls Module.CompareTo. With two or more modules, one that lacks a
                    // ModuleID makes the sort throw, and the method returns null.
                    modulSlot.ModuleList.Sort();
                    moduleSlotList.Add(modulSlot);
                }
                return moduleSlotList;
            }
            catch (Exception)
            {
                return null;
            }
        }
        private long modulSlotID;
        /// <summary>
        /// Starts empty so that AddModule and the parser can append at once; the ModuleList setter
        /// replaces it.
        /// </summary>
        private List<Module> moduleList = new List<Module>();

        public List<Module> ModuleList { get { return moduleList; } set { moduleList = value; } }
        public long ModulSlotID { get { return modulSlotID; } set { modulSlotID = value; } }
    }
}

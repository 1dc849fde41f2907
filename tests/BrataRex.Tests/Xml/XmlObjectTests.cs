/*
 * Checks that XmlObject keeps its DataSet and XmlData views in step: parsing XML fills the tables,
 * assigning a DataSet rewrites the XML, and assigning XML rebuilds the tables.
 */
using System.Data;
using BrataRex.Communication.Server.WebService.Xml;
using Xunit;

namespace BrataRex.Tests.Xml
{
    public class XmlObjectTests
    {
        [Fact]
        public void DataSetAndXmlStayInStep()
        {
            XmlObject obj = new XmlObject("<Plant><Object><ID>1</ID><Name>Pump</Name></Object><Object><ID>2</ID><Name>Fan</Name></Object></Plant>");
            Assert.Equal("Fan", obj.DataSet.Tables["Object"].Rows[1]["Name"]);

            DataSet ds = obj.DataSet;
            ds.Tables["Object"].Rows[0]["Name"] = "Valve";
            // Only after the edited DataSet is assigned back is XmlData expected to show the
            // change.
            obj.DataSet = ds;
            Assert.Contains("<Name>Valve</Name>", obj.XmlData);
            Assert.Equal("Valve", new XmlObject(ds).DataSet.Tables["Object"].Rows[0]["Name"]);

            obj.XmlData = "<Plant><Object><ID>3</ID></Object></Plant>";
            Assert.Equal("3", obj.DataSet.Tables["Object"].Rows[0]["ID"]);
            // One row shows the earlier rows were replaced, not merged.
            Assert.Single(obj.DataSet.Tables["Object"].Rows);
        }
    }
}

/*
 * Runs the attach key-in on a fresh copy of storm.xml and reads the saved file. Each matching
 * element gets exactly one item of its feature's type, and an item already there keeps its value.
 * Elements 403 and 101 get none, and the library is copied into the file once. Without the DgnLib
 * entry, the file stays byte for byte as it was.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace GaldaTo.Tests
{
    public class AttachTests
    {
        [Fact]
        public void AttachKeyinGivesEachMatchingElementTheItemTypeOfItsFeature()
        {
            string path = Host.Open("storm.xml");

            Host.Keyin("GaldaTo attachMissingITInstances");

            Assert.Single(Host.Items(path, 301, "SOLRIMEX_StormSanConduit"));
            Assert.Single(Host.Items(path, 311, "SOLRIMEX_StormSanNode"));
            Assert.Single(Host.Items(path, 401, "SOLRIMEX_StormSanConduit"));
            Assert.Single(Host.Items(path, 404, "SOLRIMEX_StormSanNode"));
            XElement carried = Assert.Single(Host.Items(path, 402, "SOLRIMEX_UtilityConduit"));
            Assert.Equal("OLD", (string)carried.Element("Value"));
            Assert.Empty(XDocument.Load(path).Descendants("Element").Single(e => (long)e.Attribute("id") == 403).Elements("Item"));
            Assert.Empty(XDocument.Load(path).Descendants("Element").Single(e => (long)e.Attribute("id") == 101).Elements("Item"));
            Assert.Single(XDocument.Load(path).Root.Elements("ItemTypeLibrary"), l => (string)l.Attribute("name") == "SOLRIMEX_DU");
        }

        [Fact]
        public void AttachKeyinChangesNothingWhereNoFileHasTheLibrary()
        {
            // The edit removes the design's DgnLib entry before the file is opened. The raw byte
            // comparison then shows that the file was not rewritten with any change.
            string path = Host.Open("storm.xml", design => design.Root.Element("DgnLib").Remove());
            byte[] before = File.ReadAllBytes(path);

            Host.Keyin("GaldaTo attachMissingITInstances");

            Assert.Equal(before, File.ReadAllBytes(path));
        }
    }
}

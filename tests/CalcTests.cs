/*
 * Exercises the add-in's calculations on the storm.xml test design and on plain numbers. The
 * update key-in fills conduit and node values on items the attach key-in gave first. The node
 * table pairs each node with its pipes. The unit, slope, direction, bearing and version helpers
 * are checked against hand-worked values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GaldaTo.Models;
using Xunit;

namespace GaldaTo.Tests
{
    public class CalcTests
    {
        [Fact]
        public void UpdateKeyinFillsConduitAndNodeValues()
        {
            string path = Host.Open("storm.xml");
            // Gives the elements their items before the update key-in runs.
            Host.Keyin("GaldaTo attachMissingITInstances");

            Host.Keyin("GaldaTo updateITProperties");

            Assert.Equal("100", Host.Value(path, 301, "SOLRIMEX_StormSanConduit", "NodeToNodeLength"));
            Assert.Equal("18\"", Host.Value(path, 301, "SOLRIMEX_StormSanConduit", "Size"));
            Assert.Equal("1", Host.Value(path, 301, "SOLRIMEX_StormSanConduit", "NodeToNodeSlope"));
            // Station notation puts hundreds before the plus: 0+30.48 is 30.48 along the
            // alignment, and -0+05.00 for node 312 is 5 before its start.
            Assert.Equal("0+30.48", Host.Value(path, 311, "SOLRIMEX_StormSanNode", "Station"));
            Assert.Equal("2", Host.Value(path, 311, "SOLRIMEX_StormSanNode", "Offset"));
            Assert.Equal("RT", Host.Value(path, 311, "SOLRIMEX_StormSanNode", "OffsetSide"));
            Assert.Equal("(IN) P-1, (OUT) G-12", Host.Value(path, 311, "SOLRIMEX_StormSanNode", "ConnectedPipes"));
            // A box conduit, and a node before the start of its alignment.
            Assert.Equal("24\"x36\"", Host.Value(path, 302, "SOLRIMEX_StormSanConduit", "Size"));
            Assert.Equal("-0+05.00", Host.Value(path, 312, "SOLRIMEX_StormSanNode", "Station"));
            Assert.Equal("LT", Host.Value(path, 312, "SOLRIMEX_StormSanNode", "OffsetSide"));
        }

        [Fact]
        public void GenerateNodeTableGivesEachNodeTheRecordsOfItsPipes()
        {
            Host.Open("storm.xml");

            List<DUFeature> features = Methods.generateNodeTable();

            // P-1 leaves IN-1 and enters MH-1.
            DUConnectedPipeInfo leaving = features.Find(x => x.ElemDesc == "Node: IN-1").ConnectedPipesInfo.Single();
            DUConnectedPipeInfo entering = features.Find(x => x.ElemDesc == "Node: MH-1").ConnectedPipesInfo.Single();
            Assert.Equal(new[] { "OUT", "P-1", "18\"" }, new[] { leaving.strInOut, leaving.strPipeName, leaving.strSize });
            Assert.Equal(new[] { "IN", "P-1", "18\"" }, new[] { entering.strInOut, entering.strPipeName, entering.strSize });
        }

        [Fact]
        public void ConvertLengthNumConvertsKnownUnitsAndLeavesOthersUnchanged()
        {
            // 30.48 m / 0.3048 = 100 ft, 1.5 ft × 12 = 18 in and 18 in × 25.4 = 457.2 mm; the last
            // argument of each Equal is the number of decimal places compared.
            Assert.Equal(100, Methods.convertLengthNum(30.48, "meters", "feet"), 3);
            Assert.Equal(18, Methods.convertLengthNum(1.5, "feet", "inches"), 6);
            Assert.Equal(457.2, Methods.convertLengthNum(18, "inches", "millimeters"), 3);
            // An unknown target unit, and a source written with a capital, both give the input
            // back, so unit names match only as spelled here.
            Assert.Equal(7, Methods.convertLengthNum(7, "meters", "furlongs"));
            Assert.Equal(7, Methods.convertLengthNum(7, "Meters", "feet"));
        }

        [Fact]
        public void ConvertSlopeNumConvertsKnownUnitsAndLeavesOthersUnchanged()
        {
            // 0.0125 × 100 = 1.25 %, 1 / 2 % = 50, 5 ft per 1000 ft = 0.5 % and 1 / 50 = 2 %;
            // degrees are not converted and 3 comes back as is.
            Assert.Equal(1.25, Methods.convertSlopeNum(0.0125, "meterPerMeter", "percentSlope"), 6);
            Assert.Equal(50, Methods.convertSlopeNum(2, "percentSlope", "oneOverSlope"), 6);
            Assert.Equal(0.5, Methods.convertSlopeNum(5, "footPer1000Feet", "percentSlope"), 6);
            Assert.Equal(2, Methods.convertSlopeNum(50, "oneOverSlope", "percentSlope"), 6);
            Assert.Equal(3, Methods.convertSlopeNum(3, "degrees", "percentSlope"));
        }

        /// <summary>
        /// Angles run counterclockwise from east in 45° sectors; 22.5 and each later edge fall into
        /// the sector above, so 337.5 is already E again, and a negative angle gives NA.
        /// </summary>
        [Theory]
        [InlineData(0, "E")]
        [InlineData(22.5, "NE")]
        [InlineData(67.5, "N")]
        [InlineData(112.5, "NW")]
        [InlineData(157.5, "W")]
        [InlineData(202.5, "SW")]
        [InlineData(247.5, "S")]
        [InlineData(292.5, "SE")]
        [InlineData(337.5, "E")]
        [InlineData(-1, "NA")]
        public void AngleToDirectionNamesTheSectorOfTheAngle(double angle, string direction)
        {
            Assert.Equal(direction, Methods.AngleToDirection(angle));
        }

        [Fact]
        public void GetBearingAngleIsCounterclockwiseFromEastInZeroTo360()
        {
            // Arguments are start x and y, then end x and y: north-east gives 45, due west 180,
            // and due south 270 rather than -90.
            Assert.Equal(45, Methods.getBearingAngle(0, 0, 1, 1), 9);
            Assert.Equal(180, Methods.getBearingAngle(1, 1, 0, 1), 9);
            Assert.Equal(270, Methods.getBearingAngle(0, 0, 0, -1), 9);
        }

        /// <summary>
        /// Generation 11, or 10 with major 12, reads as meters, while 10 with major 11 does not;
        /// the generation 10.5 cannot be read at all.
        /// </summary>
        [Theory]
        [InlineData("11", "0", true, true)]
        [InlineData("10", "12", true, true)]
        [InlineData("10", "11", true, false)]
        [InlineData("10.5", "12", false, false)]
        public void GetORDVersionTellsWhetherCoordinatesAreInMeters(string generation, string major, bool read, bool meters)
        {
            Host.Open("storm.xml", design =>
            {
                // Replaces every Variable entry of the design with just the two version variables.
                design.Root.Elements("Variable").Remove();
                design.Root.AddFirst(
                    new XElement("Variable", new XAttribute("name", "_USTN_PRODUCT_VERSION_GENERATION"), new XAttribute("value", generation)),
                    new XElement("Variable", new XAttribute("name", "_USTN_PRODUCT_VERSION_MAJOR"), new XAttribute("value", major)));
            });

            Assert.Equal(read, Methods.getORDVersion(out bool coordinatesInMeters));
            Assert.Equal(meters, coordinatesInMeters);
        }
    }
}

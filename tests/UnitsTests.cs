/*
 * Runs the changeUnits key-in on units.xml and checks the result in two ways. It reads each Units
 * element of the saved XML, then reopens the file in the platform session and checks every loaded
 * model's UorPerMeter.
 */
using System.Linq;
using System.Xml.Linq;
using Bentley.DgnPlatformNET;
using Bentley.MstnPlatformNET;
using Xunit;

namespace GaldaTo.Tests
{
    public class UnitsTests
    {
        [Fact]
        public void ChangeUnitsKeyinSetsEveryModelToInternationalFeet()
        {
            string path = Host.Open("units.xml");

            Host.Keyin("GaldaTo changeUnits");

            XElement[] units = XDocument.Load(path).Descendants("Units").ToArray();
            // Asserting the count first keeps the loop below from passing on a file with no Units
            // elements.
            Assert.Equal(2, units.Length);
            foreach (XElement unit in units)
            {
                Assert.Equal("International Feet", (string)unit.Attribute("storage"));
                Assert.Equal(12000, (double)unit.Attribute("uorPerStorage"));
                Assert.Equal("International Feet", (string)unit.Attribute("master"));
                Assert.Equal("International Inches", (string)unit.Attribute("sub"));
                Assert.Equal("DecimalFourPlaces", (string)unit.Attribute("precision"));
                Assert.Equal(633600000000, (double)unit.Attribute("solidExtent"), 3);
            }
            Session.Instance.OpenDesignFile(path);
            // 12000 units per international foot of 0.3048 m gives 12000 / 0.3048 ≈ 39370.0787
            // units per meter, compared to six decimal places.
            Assert.All(Session.Instance.GetActiveDgnFile().GetLoadedModelsCollection(), model => Assert.Equal(12000 / 0.3048, model.GetModelInfo().UorPerMeter, 6));
        }
    }
}

/*
 * Checks that setUDXProps copies item property values into the _SOLRIMEX presentation properties
 * of conduit and manhole elements. The key-ins before the call attach instances, set defaults and
 * update properties, so the item values exist to be copied.
 */
using Xunit;

namespace GaldaTo.Tests
{
    public class UdxTests
    {
        [Fact]
        public void SetUDXPropsCopiesItemValuesToPresentationProperties()
        {
            string path = Host.Open("storm.xml");
            Host.Keyin("GaldaTo attachMissingITInstances");
            Host.Keyin("GaldaTo setDefaultITValues FALSE");
            Host.Keyin("GaldaTo updateITProperties");

            // The window's "Update UDX Properties" button makes this call.
            Methods.setUDXProps();

            Assert.Equal("RCP", Host.Value(path, 101, "ConduitElementManager_Presentation", "Type_SOLRIMEX"));
            // Values compare as formatted text, so a start station before zero keeps its minus
            // sign, as -0+05.00 shows.
            Assert.Equal("-0+05.00", Host.Value(path, 101, "ConduitElementManager_Presentation", "Start_Station_SOLRIMEX"));
            Assert.Equal("0+30.48", Host.Value(path, 101, "ConduitElementManager_Presentation", "Stop_Station_SOLRIMEX"));
            Assert.Equal("KEEP", Host.Value(path, 101, "ConduitElementManager_Presentation", "Start_BLFeatureName_SOLRIMEX"));
            // MH-1 has a manhole presentation and no catch basin one.
            Assert.Equal("MH", Host.Value(path, 201, "ManholeElementManager_Presentation", "Type_SOLRIMEX"));
            Assert.Equal("0+30.48", Host.Value(path, 201, "ManholeElementManager_Presentation", "Baseline_Station_SOLRIMEX"));
            Assert.Equal("RT", Host.Value(path, 201, "ManholeElementManager_Presentation", "Baseline_Offset_Side_SOLRIMEX"));
        }
    }
}

/*
 * Runs key-ins through Host on the storm.xml fixture and checks item property values, read back by
 * element id, class and property name, where a missing value comes back as null. Each test opens
 * the fixture again. Where a test needs them, the key-ins run in order: attach missing instances,
 * set defaults, update properties, then sync.
 */
using Xunit;

namespace GaldaTo.Tests
{
    public class SyncAndDefaultTests
    {
        [Fact]
        public void SetDefaultKeyinCopiesFeatureDefinitionValuesToDesignInstances()
        {
            string path = Host.Open("storm.xml");
            Host.Keyin("GaldaTo attachMissingITInstances");

            // The FALSE argument is the same one the second test passes, there as " false", to
            // stop the prompt for the library sync.
            Host.Keyin("GaldaTo setDefaultITValues FALSE");

            // Element 301 is a design instance, so it takes the feature definition's values;
            // element 401 below gets none of them.
            Assert.Equal("RCP", Host.Value(path, 301, "SOLRIMEX_StormSanConduit", "Type"));
            Assert.Equal("True", Host.Value(path, 301, "SOLRIMEX_StormSanConduit", "isExisting"));
            Assert.Equal("MANHOLE", Host.Value(path, 311, "SOLRIMEX_StormSanNode", "TypeLabel"));
            Assert.Equal("GAS", Host.Value(path, 303, "SOLRIMEX_UtilityConduit", "Type"));
            // IN-1's feature definition carries no item, and the sheet model's instances are no design instances.
            Assert.Null(Host.Value(path, 312, "SOLRIMEX_StormSanNode", "Type"));
            Assert.Null(Host.Value(path, 401, "SOLRIMEX_StormSanConduit", "Type"));
        }

        /// <summary>
        /// The argument is appended straight to the key-in text, so the leading space in " false"
        /// separates it from the key-in name.
        /// </summary>
        [Theory]
        [InlineData("", true)]
        [InlineData(" false", false)]
        public void SetDefaultKeyinAsksForTheDgnLibSyncUnlessToldFalse(string argument, bool asks)
        {
            Host.Open("storm.xml");

            string printed = Host.Keyin("GaldaTo setDefaultITValues" + argument);

            // Whether the key-in asked is judged only by the quoted library name appearing in its
            // printed output.
            Assert.Equal(asks, printed.Contains("\"CIVIL DGNLIB\""));
        }

        [Fact]
        public void SyncKeyinCopiesDesignValuesToOtherInstancesOfTheSameDescription()
        {
            string path = Host.Open("storm.xml");
            Host.Keyin("GaldaTo attachMissingITInstances");
            Host.Keyin("GaldaTo setDefaultITValues FALSE");
            Host.Keyin("GaldaTo updateITProperties");

            // Before this key-in, element 401 had no Type, as the first test shows after the same
            // two steps.
            Host.Keyin("GaldaTo syncDesignITInstancesToOthers");

            // RCP is the value that design instance 301 got from its feature definition, now
            // copied to 401 of the same description.
            Assert.Equal("RCP", Host.Value(path, 401, "SOLRIMEX_StormSanConduit", "Type"));
            Assert.Equal("100", Host.Value(path, 401, "SOLRIMEX_StormSanConduit", "NodeToNodeLength"));
            Assert.Equal("0+30.48", Host.Value(path, 404, "SOLRIMEX_StormSanNode", "Station"));
            // Category is read-only, and isExisting is a Boolean, which the sync does not copy.
            Assert.Null(Host.Value(path, 401, "SOLRIMEX_StormSanConduit", "Category"));
            Assert.Equal("False", Host.Value(path, 401, "SOLRIMEX_StormSanConduit", "isExisting"));
        }
    }
}

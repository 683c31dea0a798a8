using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Bentley.MstnPlatformNET;
using Xunit;

namespace GaldaTo.Tests
{
    public class AddInTests
    {
        [Fact]
        public void LoadingTheAddInSetsItsInstance()
        {
            Host.Open("units.xml");

            object instance = typeof(GaldaToApp).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.IsType<GaldaToApp>(instance);
        }

        [Fact]
        public void EveryKeyinOfTheTableReachesTheKeyinsMethodOfItsName()
        {
            Host.Open("units.xml");
            XDocument table = XDocument.Load(typeof(GaldaToApp).Assembly.GetManifestResourceStream("commands.xml"));
            string[] keyins = table.Descendants().Where(x => x.Name.LocalName == "KeyinHandler").Select(x => (string)x.Attribute("Keyin")).ToArray();
            Type keyinsClass = typeof(GaldaToApp).Assembly.GetType("GaldaTo.Keyins");

            Assert.Equal(keyinsClass.GetMethods(BindingFlags.Static | BindingFlags.Public).Select(m => "GaldaTo " + m.Name).OrderBy(k => k), keyins.OrderBy(k => k));
            foreach (string keyin in keyins)
            {
                // Upper case and a doubled space show that matching ignores case and extra blanks,
                // and the rest "false" comes back as the unparsed text.
                MethodInfo method = Session.Instance.FindKeyin(keyin.ToUpperInvariant() + "  false", out string unparsed);
                Assert.Equal(keyinsClass, method.DeclaringType);
                Assert.Equal(keyin.Split(' ')[1], method.Name);
                Assert.Equal("false", unparsed);
            }
            // A key-in that is not in the table finds no handler.
            Assert.Null(Session.Instance.FindKeyin("GaldaTo removeExtraITInstances", out _));
        }
    }
}

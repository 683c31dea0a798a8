using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Bentley.MstnPlatformNET;
using Xunit;

// The stand-in host holds one active design file, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaldaTo.Tests
{
    /// <summary>Does the host's part: opens a copy of a test design and loads the add-in into it.</summary>
    internal static class Host
    {
        /// <summary>The add-in assembly that the tests reference, so that the host loads that one.</summary>
        public static string AddInPath
        {
            get { return typeof(GaldaToApp).Assembly.Location; }
        }

        /// <summary>
        /// Copies the test designs to a new folder, applies the edit to the named one, opens it and
        /// loads the add-in.
        /// </summary>
        public static string Open(string designName, Action<XDocument> edit = null)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Runs", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Designs")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            string path = Path.Combine(folder, designName);
            if (edit != null)
            {
                XDocument design = XDocument.Load(path);
                edit(design);
                design.Save(path);
            }
            Session.Instance.OpenDesignFile(path);
            Session.Instance.LoadAddIn(AddInPath);
            return path;
        }

        /// <summary>Runs a key-in, and gives what the host printed meanwhile.</summary>
        public static string Keyin(string keyin)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Session.Instance.Keyin(keyin);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>The items of that type on the element, as saved in the design file.</summary>
        public static XElement[] Items(string path, long elementId, string itemType)
        {
            return XDocument.Load(path).Descendants("Element").Single(e => (long)e.Attribute("id") == elementId)
                .Elements("Item").Where(i => (string)i.Attribute("type") == itemType).ToArray();
        }

        /// <summary>A value of the element's single item, or of its presentation instance, as saved.</summary>
        public static string Value(string path, long elementId, string owner, string name)
        {
            XElement element = XDocument.Load(path).Descendants("Element").Single(e => (long)e.Attribute("id") == elementId);
            XElement instance = element.Elements().Single(i => (string)i.Attribute("type") == owner || (string)i.Attribute("class") == owner);
            return (string)instance.Elements("Value").SingleOrDefault(v => (string)v.Attribute("name") == name);
        }
    }
}

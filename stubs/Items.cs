// Stand-in for the host's item type API (MicroStation's DgnPlatformNET), not the host's code.
// Item type libraries are ItemTypeLibrary entries of a design file; an item attached to an
// element is an Item entry of that element, with a Value entry for each property that is set.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using Bentley.ECObjects.Schema;

namespace Bentley.DgnPlatformNET
{
    public class ItemTypeLibrary : IECSchema
    {
        private readonly XElement m_xml;

        private ItemTypeLibrary(DgnFile file, XElement xml)
        {
            File = file;
            m_xml = xml;
        }

        internal DgnFile File { get; }

        internal string Name
        {
            get { return (string)m_xml.Attribute("name"); }
        }

        internal static IEnumerable<ItemTypeLibrary> InFile(DgnFile file)
        {
            return file.Document.Root.Elements("ItemTypeLibrary").Select(x => new ItemTypeLibrary(file, x));
        }

        /// <summary>The library of that name in the given file, or null.</summary>
        public static ItemTypeLibrary FindByName(string name, DgnFile file)
        {
            return InFile(file).FirstOrDefault(l => l.Name == name);
        }

        /// <summary>The library of that name in the file, else in its attached DGNLIBs.</summary>
        internal static ItemTypeLibrary Find(string name, DgnFile file)
        {
            return FindByName(name, file) ?? file.DgnLibs().Select(lib => FindByName(name, lib)).FirstOrDefault(l => l != null);
        }

        public ItemType GetItemTypeByName(string name)
        {
            return GetClasses().Cast<ItemType>().FirstOrDefault(t => t.Name == name);
        }

        public IECClass[] GetClasses()
        {
            return m_xml.Elements("ItemType").Select(x => (IECClass)new ItemType(this, x)).ToArray();
        }

        /// <summary>Copies this library into the file, unless the file has a library of its name already.</summary>
        internal void CopyTo(DgnFile file)
        {
            if (FindByName(Name, file) == null)
                file.Document.Root.AddFirst(new XElement(m_xml));
        }
    }

    public class ItemType : IECClass
    {
        private readonly XElement m_xml;

        internal ItemType(ItemTypeLibrary library, XElement xml)
        {
            Library = library;
            m_xml = xml;
        }

        internal ItemTypeLibrary Library { get; }

        public string Name
        {
            get { return (string)m_xml.Attribute("name"); }
        }

        public string DisplayLabel
        {
            get { return Name; }
        }

        internal List<ECProperty> Properties
        {
            get { return m_xml.Elements("Property").Select(p => new ECProperty((string)p.Attribute("name"), (string)p.Attribute("type") ?? "String", (bool?)p.Attribute("readOnly") ?? false, null)).ToList(); }
        }

        /// <summary>A Value entry for each property that has a default value.</summary>
        internal IEnumerable<XElement> DefaultValues()
        {
            return m_xml.Elements("Property").Where(p => p.Attribute("default") != null).Select(p => new XElement("Value", new XAttribute("name", (string)p.Attribute("name")), (string)p.Attribute("default")));
        }

        internal bool Matches(XElement item)
        {
            return (string)item.Attribute("library") == Library.Name && (string)item.Attribute("type") == Name;
        }
    }

    /// <summary>An item attached to an element.</summary>
    public class CustomItemPrimitive : DgnECInstance
    {
        internal CustomItemPrimitive(Element element, XElement xml, ItemType itemType) : base(element, xml, itemType, itemType.Properties) { }
    }

    public class CustomItemHost
    {
        private readonly Element m_element;

        public CustomItemHost(Element element, bool scheduleChanges)
        {
            m_element = element;
        }

        /// <summary>The element's item of that library and item type, or null.</summary>
        public CustomItemPrimitive GetCustomItem(string libraryName, string itemTypeName)
        {
            return DgnECInstance.AllOn(m_element).OfType<CustomItemPrimitive>().FirstOrDefault(i => i.ClassDefinition.Name == itemTypeName && (string)i.Xml.Attribute("library") == libraryName);
        }

        /// <summary>Attaches a new item of the type, with its properties' default values, and saves the file.</summary>
        public CustomItemPrimitive ApplyCustomItem(ItemType itemType, bool scheduleChanges)
        {
            DgnFile file = m_element.File;
            itemType.Library.CopyTo(file);
            var xml = new XElement("Item", new XAttribute("library", itemType.Library.Name), new XAttribute("type", itemType.Name), itemType.DefaultValues());
            m_element.Xml.Add(xml);
            file.Save();
            return new CustomItemPrimitive(m_element, xml, itemType);
        }
    }
}

// Stand-in for the host's EC API (ECObjects and DgnPlatformNET.DgnEC), not the host's code.
// An EC instance is read from an Item or Instance entry of an element in the design file;
// property values keep their text in the invariant culture and convert on each typed access.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using Bentley.EC.Persistence.Query;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;

namespace Bentley.ECObjects.Schema
{
    public enum SchemaMatchType { LatestCompatible }

    public interface IECClass
    {
        string Name { get; }
        string DisplayLabel { get; }
    }

    public interface IECSchema
    {
        IECClass[] GetClasses();
    }

    public interface IECType
    {
        string DisplayLabel { get; }
    }

    public interface IECProperty
    {
        IList<IECInstance> GetLocalPrimaryCustomAttributes();
    }
}

namespace Bentley.ECObjects.Instance
{
    public interface IECPropertyValue
    {
        string AccessString { get; }
        bool IsReadOnly { get; }
        bool IsArray { get; }
        IECType Type { get; }
        IECProperty Property { get; }
        string StringValue { get; set; }
        double DoubleValue { get; set; }
        int IntValue { get; set; }
        bool TryGetStringValue(out string value);
        bool TryGetNativeValue(out object value);
    }

    public interface IECStructValue : IECPropertyValue
    {
        IECStructValue GetStruct(string accessString);
        IECPropertyValue GetPropertyValue(string accessString);
    }

    public interface IECStructArrayValue : IECPropertyValue
    {
        int Count { get; }
        IECPropertyValue this[int index] { get; }
    }

    public interface IECRelationshipInstance : IECInstance { }

    public interface IECRelationshipInstanceCollection : IEnumerable<IECRelationshipInstance> { }

    public interface IECInstance : IEnumerable<IECPropertyValue>
    {
        IECClass ClassDefinition { get; }
        SelectCriteria SelectClause { get; set; }
        /// <summary>Throws when the instance has no such property.</summary>
        IECPropertyValue this[string accessString] { get; }
        /// <summary>Gives null when the instance has no such property.</summary>
        IECPropertyValue GetPropertyValue(string accessString);
        string GetAsString(string accessString);
        void SetAsString(string accessString, string value);
        bool GetBoolean(string accessString);
        void SetBoolean(string accessString, bool value);
        IECRelationshipInstanceCollection GetRelationshipInstances();
    }
}

namespace Bentley.EC.Persistence.Query
{
    public class SelectCriteria
    {
        public bool SelectAllProperties { get; set; }
        public IDictionary<string, object> ExtendedDataValueSetter { get; } = new Dictionary<string, object>();
    }

    public class ECQuery
    {
        public ECQuery(params IECClass[] classes)
        {
            SearchClasses = classes;
        }

        internal IECClass[] SearchClasses { get; }
        public SelectCriteria SelectClause { get; } = new SelectCriteria();
    }
}

namespace Bentley.Collections
{
    public static class NamedValueAccessor<TAccessor, TValue>
    {
        public static void SetIn(IDictionary<string, object> values, TValue value)
        {
            values[typeof(TAccessor).Name] = value;
        }
    }
}

namespace Bentley.DgnPlatformNET.DgnEC
{
    [Flags]
    public enum ECQueryProcessFlags
    {
        SearchAllClasses = 1,
        AssociatedClasses = 2,
        FromAllModel = 4,
        CatRelECClassWithCurve = 8,
        SkipDefaultInstanceContent = 16
    }

    public enum DgnECHostType { All, Element }

    public class DgnSelectAllRelationshipsAccessor { }

    public interface IDgnECInstance : IECInstance
    {
        Element Element { get; }
        /// <summary>Saves the changed values to the design file.</summary>
        void WriteChanges();
        /// <summary>Removes the instance from its element in the design file.</summary>
        void Delete();
    }

    public class DgnECInstanceCollection : HostCollection<IDgnECInstance>
    {
        internal DgnECInstanceCollection(IList<IDgnECInstance> items) : base(items) { }
    }

    public class FindInstancesScopeOption
    {
        /// <summary>
        /// Both arguments are ignored in this stub, and SearchPublicChildren is kept but never
        /// read. In the host's API they set which kinds of host are searched and whether
        /// attachments are included.
        /// </summary>
        public FindInstancesScopeOption(DgnECHostType hostType, bool searchAttachments)
        {
        }

        public bool SearchPublicChildren { get; set; }
    }

    public class FindInstancesScope
    {
        private FindInstancesScope(DgnFile file)
        {
            File = file;
        }

        internal DgnFile File { get; }

        /// <summary>
        /// The option is ignored, so a scope here is always the models of the one file, without any
        /// attachments. The host builds the scope from the option.
        /// </summary>
        public static FindInstancesScope CreateScope(DgnFile file, FindInstancesScopeOption option)
        {
            return new FindInstancesScope(file);
        }
    }

    public class DgnECManager
    {
        public static DgnECManager Manager { get; } = new DgnECManager();

        /// <summary>Every EC instance on the element: its presentation instances, then its items.</summary>
        public DgnECInstanceCollection GetElementProperties(Element element, ECQueryProcessFlags flags)
        {
            // The flags are ignored in this stub. In the host, they choose which kinds of
            // instances the call returns.
            return new DgnECInstanceCollection(DgnECInstance.AllOn(element).ToList<IDgnECInstance>());
        }

        /// <summary>An item type library of the scope's file, as the schema "DgnCustomItemTypes_" + library name.</summary>
        public IECSchema LocateSchemaInScope(FindInstancesScope scope, string schemaName, int major, int minor, SchemaMatchType matchType)
        {
            // The version numbers and the match type are ignored, and the library is matched by
            // schema name alone. The host's lookup also takes the requested version into account.
            return ItemTypeLibrary.InFile(scope.File).FirstOrDefault(l => "DgnCustomItemTypes_" + l.Name == schemaName);
        }

        /// <summary>The items of the query's item types on the elements of every model of the scope's file.</summary>
        public DgnECInstanceCollection FindInstances(FindInstancesScope scope, ECQuery query)
        {
            // The query's select clause is ignored here, while the host uses it to choose which
            // properties to load. Only Item entries that match one of the query's item types are
            // returned.
            var classes = query.SearchClasses.OfType<ItemType>().ToList();
            return new DgnECInstanceCollection(scope.File.Models.SelectMany(m => m.GetElements())
                .SelectMany(DgnECInstance.AllOn)
                .Where(i => i.Xml.Name == "Item" && classes.Any(c => c.Matches(i.Xml)))
                .ToList<IDgnECInstance>());
        }
    }

    /// <summary>One EC instance of an element, or a custom attribute of a property.</summary>
    public class DgnECInstance : IDgnECInstance
    {
        internal readonly XElement Xml;
        private readonly List<ECProperty> m_properties;
        private readonly Dictionary<string, string> m_values;

        internal DgnECInstance(Element element, XElement xml, IECClass classDefinition, List<ECProperty> properties)
        {
            Element = element;
            Xml = xml;
            ClassDefinition = classDefinition;
            m_properties = properties;
            // An empty Value entry, like a missing one, is a value that is not set.
            m_values = properties.ToDictionary(p => p.Name, p => xml.Elements("Value").FirstOrDefault(v => (string)v.Attribute("name") == p.Name)?.Value is string text && text != "" ? text : null);
        }

        /// <summary>The instances on an element: Instance entries, then the items whose item type can be found.</summary>
        internal static IEnumerable<DgnECInstance> AllOn(Element element)
        {
            foreach (XElement xml in element.Xml.Elements("Instance"))
            {
                var properties = xml.Elements("Value").Select(v => new ECProperty((string)v.Attribute("name"), (string)v.Attribute("type") ?? "String", (bool?)v.Attribute("readOnly") ?? false, (string)v.Attribute("unit"))).ToList();
                yield return new DgnECInstance(element, xml, new ECClass((string)xml.Attribute("class")), properties);
            }
            foreach (XElement xml in element.Xml.Elements("Item"))
            {
                ItemType itemType = ItemTypeLibrary.Find((string)xml.Attribute("library"), element.File)?.GetItemTypeByName((string)xml.Attribute("type"));
                if (itemType != null)
                    yield return new CustomItemPrimitive(element, xml, itemType);
            }
        }

        public Element Element { get; }
        public IECClass ClassDefinition { get; }
        public SelectCriteria SelectClause { get; set; }

        public IECPropertyValue GetPropertyValue(string accessString)
        {
            ECProperty property = m_properties.FirstOrDefault(p => p.Name == accessString);
            return property == null ? null : new ECPropertyValue(this, property);
        }

        public IECPropertyValue this[string accessString]
        {
            get { return GetPropertyValue(accessString) ?? throw new ArgumentException("No property " + accessString + " in " + ClassDefinition.Name); }
        }

        public string GetAsString(string accessString)
        {
            return this[accessString].StringValue ?? "";
        }

        public void SetAsString(string accessString, string value)
        {
            this[accessString].StringValue = value;
        }

        public bool GetBoolean(string accessString)
        {
            return bool.Parse(this[accessString].StringValue);
        }

        public void SetBoolean(string accessString, bool value)
        {
            this[accessString].StringValue = value.ToString();
        }

        public IECRelationshipInstanceCollection GetRelationshipInstances()
        {
            return new RelationshipInstances();
        }

        public void WriteChanges()
        {
            Xml.Elements("Value").Remove();
            bool describe = Xml.Name == "Instance";
            foreach (ECProperty property in m_properties.Where(p => describe || m_values[p.Name] != null))
                Xml.Add(property.Write(m_values[property.Name], describe));
            Element.File.Save();
        }

        public void Delete()
        {
            Xml.Remove();
            Element.File.Save();
        }

        internal string GetText(string name)
        {
            return m_values[name];
        }

        internal void SetText(string name, string text)
        {
            m_values[name] = text;
        }

        public IEnumerator<IECPropertyValue> GetEnumerator()
        {
            return m_properties.Select(p => (IECPropertyValue)new ECPropertyValue(this, p)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The stand-in keeps no relationships between instances.</summary>
        private class RelationshipInstances : List<IECRelationshipInstance>, IECRelationshipInstanceCollection { }
    }

    internal class ECClass : IECClass
    {
        internal ECClass(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string DisplayLabel
        {
            get { return Name; }
        }
    }

    /// <summary>A primitive property: String, Double, Integer or Boolean, with an optional HaestadUnit.</summary>
    internal class ECProperty : IECProperty, IECType
    {
        private readonly string m_unit;

        internal ECProperty(string name, string type, bool isReadOnly, string unit)
        {
            Name = name;
            DisplayLabel = type;
            IsReadOnly = isReadOnly;
            m_unit = unit;
        }

        public string Name { get; }
        public string DisplayLabel { get; }
        internal bool IsReadOnly { get; }

        public IList<IECInstance> GetLocalPrimaryCustomAttributes()
        {
            var attributes = new List<IECInstance>();
            if (m_unit != null)
            {
                var xml = new XElement("Instance", new XElement("Value", new XAttribute("name", "HaestadUnit"), m_unit));
                attributes.Add(new DgnECInstance(null, xml, new ECClass("HaestadUnitSpecification"), new List<ECProperty> { new ECProperty("HaestadUnit", "String", true, null) }));
            }
            return attributes;
        }

        /// <summary>Checks that the text converts to this property's type, and gives it in the invariant culture.</summary>
        internal string Normalize(string text)
        {
            switch (DisplayLabel)
            {
                case "Double": return double.Parse(text, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
                case "Integer": return int.Parse(text, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case "Boolean": return bool.Parse(text).ToString();
                default: return text;
            }
        }

        internal object Native(string text)
        {
            switch (DisplayLabel)
            {
                case "Double": return double.Parse(text, CultureInfo.InvariantCulture);
                case "Integer": return int.Parse(text, CultureInfo.InvariantCulture);
                case "Boolean": return bool.Parse(text);
                default: return text;
            }
        }

        /// <summary>An Instance entry describes each property on its Value; an item's type describes its own.</summary>
        internal XElement Write(string text, bool describe)
        {
            var xml = new XElement("Value", new XAttribute("name", Name));
            if (describe && DisplayLabel != "String")
                xml.SetAttributeValue("type", DisplayLabel);
            if (describe && m_unit != null)
                xml.SetAttributeValue("unit", m_unit);
            if (describe && IsReadOnly)
                xml.SetAttributeValue("readOnly", true);
            xml.Add(text);
            return xml;
        }
    }

    internal class ECPropertyValue : IECPropertyValue
    {
        private readonly DgnECInstance m_instance;
        private readonly ECProperty m_property;

        internal ECPropertyValue(DgnECInstance instance, ECProperty property)
        {
            m_instance = instance;
            m_property = property;
        }

        public string AccessString
        {
            get { return m_property.Name; }
        }

        public bool IsReadOnly
        {
            get { return m_property.IsReadOnly; }
        }

        public bool IsArray
        {
            // Always false in this stub, which has no array properties. The host gives true for
            // array and struct-array properties.
            get { return false; }
        }

        public IECType Type
        {
            get { return m_property; }
        }

        public IECProperty Property
        {
            get { return m_property; }
        }

        public string StringValue
        {
            get { return m_instance.GetText(m_property.Name); }
            set { m_instance.SetText(m_property.Name, value == null ? null : m_property.Normalize(value)); }
        }

        public double DoubleValue
        {
            get { return double.Parse(StringValue, CultureInfo.InvariantCulture); }
            set { StringValue = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public int IntValue
        {
            get { return int.Parse(StringValue, CultureInfo.InvariantCulture); }
            set { StringValue = value.ToString(CultureInfo.InvariantCulture); }
        }

        public bool TryGetStringValue(out string value)
        {
            value = StringValue;
            return value != null;
        }

        public bool TryGetNativeValue(out object value)
        {
            value = StringValue == null ? null : m_property.Native(StringValue);
            return value != null;
        }
    }
}

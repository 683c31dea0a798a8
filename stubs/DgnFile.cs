// Stand-in for the host's design file API (MicroStation's DgnPlatformNET), not the host's code.
// A design file here is a small XML file of the stand-in's own format (see the README); every
// change the add-in makes is saved back to that file at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Bentley.DgnPlatformNET.Elements;
using Bentley.MstnPlatformNET;

namespace Bentley.DgnPlatformNET
{
    public enum ModelId : int { }
    public enum DgnModelType { Normal, Sheet }
    public enum DgnLibSelector { Attached = 512 }

    public class DgnModelRef { }

    public class DgnFile
    {
        private readonly string m_path;
        internal readonly XDocument Document;
        internal readonly List<DgnModel> Models;
        private List<DgnFile> m_dgnLibs;

        private DgnFile(string path)
        {
            m_path = Path.GetFullPath(path);
            Document = XDocument.Load(m_path);
            Models = Document.Root.Elements("Model").Select(x => new DgnModel(this, x)).ToList();
        }

        /// <summary>Opens a design file of the stand-in's XML format.</summary>
        internal static DgnFile Open(string path)
        {
            return new DgnFile(path);
        }

        public string GetFileName()
        {
            return m_path;
        }

        public LoadedModelsCollection GetLoadedModelsCollection()
        {
            return new LoadedModelsCollection(Models);
        }

        public ModelIndexCollection GetModelIndexCollection()
        {
            return new ModelIndexCollection(Models.Select(m => new ModelIndex(m)).ToList());
        }

        public DgnModel FindLoadedModelById(ModelId id)
        {
            return Models.FirstOrDefault(m => m.GetModelId() == id);
        }

        internal DgnModel ActiveModel
        {
            get { return Models.FirstOrDefault(m => (bool?)m.Xml.Attribute("active") == true) ?? Models.FirstOrDefault(); }
        }

        internal string Variable(string name)
        {
            return (string)Document.Root.Elements("Variable").FirstOrDefault(v => (string)v.Attribute("name") == name)?.Attribute("value");
        }

        /// <summary>
        /// The DGNLIBs attached to this file, each another design file beside it; read once, since
        /// nothing writes to them.
        /// </summary>
        internal IEnumerable<DgnFile> DgnLibs()
        {
            return m_dgnLibs ?? (m_dgnLibs = Document.Root.Elements("DgnLib").Select(x => Open(Path.Combine(Path.GetDirectoryName(m_path), (string)x.Attribute("file")))).ToList());
        }

        internal FeatureDefinitionElement FindFeatureDefinition(string name)
        {
            XElement xml = Document.Root.Elements("FeatureDefinition").FirstOrDefault(x => (string)x.Attribute("name") == name);
            return new FeatureDefinitionElement(this, xml ?? new XElement("FeatureDefinition", new XAttribute("name", name)));
        }

        /// <summary>Writes the file back to disk, as the host does after each change.</summary>
        internal void Save()
        {
            Document.Save(m_path);
        }
    }

    public class DgnModel : DgnModelRef
    {
        internal readonly DgnFile File;
        internal readonly XElement Xml;
        private ModelInfo m_info;

        internal DgnModel(DgnFile file, XElement xml)
        {
            File = file;
            Xml = xml;
            m_info = ModelInfo.Read(xml.Element("Units") ?? new XElement("Units"));
        }

        public string ModelName
        {
            get { return (string)Xml.Attribute("name"); }
        }

        public ModelId GetModelId()
        {
            return (ModelId)(int)Xml.Attribute("id");
        }

        public ModelInfo GetModelInfo()
        {
            return m_info.Copy();
        }

        public void SetModelInfo(ModelInfo info)
        {
            m_info = info.Copy();
        }

        public void SaveModelSettings()
        {
            Xml.Element("Units")?.Remove();
            Xml.AddFirst(m_info.Write());
            File.Save();
        }

        public DgnAttachmentCollection GetDgnAttachments()
        {
            return new DgnAttachmentCollection(Xml.Elements("Attachment").Select(x => new DgnAttachment(this, x)).ToList());
        }

        public ModelElementsCollection GetElements()
        {
            return new ModelElementsCollection(Xml.Elements("Element").Select(x => new Element(this, x)).ToList());
        }

        internal Element FindElement(long id)
        {
            return GetElements().FirstOrDefault(e => (long)e.ElementId == id);
        }
    }

    public class ModelIndex
    {
        private readonly DgnModel m_model;

        internal ModelIndex(DgnModel model)
        {
            m_model = model;
        }

        public int Id
        {
            get { return (int)m_model.GetModelId(); }
        }

        public bool Is3D
        {
            get { return (bool?)m_model.Xml.Attribute("is3D") ?? false; }
        }

        public DgnModelType ModelType
        {
            get { return (DgnModelType)Enum.Parse(typeof(DgnModelType), (string)m_model.Xml.Attribute("type") ?? "Normal"); }
        }
    }

    public class DgnAttachment
    {
        private readonly DgnModel m_parent;
        private readonly XElement m_xml;

        internal DgnAttachment(DgnModel parent, XElement xml)
        {
            m_parent = parent;
            m_xml = xml;
        }

        public int NestDepth
        {
            get { return (int?)m_xml.Attribute("nestDepth") ?? 0; }
        }

        public DgnModel GetDgnModel()
        {
            // Looks for the attached model only among the parent's own file's models, and gives
            // null when no model has that id. In the host, an attachment can also refer to a model
            // of another design file.
            return m_parent.File.FindLoadedModelById((ModelId)(int)m_xml.Attribute("model"));
        }

        public DgnAttachmentCollection GetDgnAttachments()
        {
            return GetDgnModel().GetDgnAttachments();
        }
    }

    /// <summary>A list the host hands out; the add-in only enumerates it.</summary>
    public class HostCollection<T> : IEnumerable<T>
    {
        private readonly IList<T> m_items;

        internal HostCollection(IList<T> items)
        {
            m_items = items;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class LoadedModelsCollection : HostCollection<DgnModel>
    {
        internal LoadedModelsCollection(IList<DgnModel> items) : base(items) { }
    }

    public class ModelIndexCollection : HostCollection<ModelIndex>
    {
        internal ModelIndexCollection(IList<ModelIndex> items) : base(items) { }
    }

    public class DgnAttachmentCollection : HostCollection<DgnAttachment>
    {
        internal DgnAttachmentCollection(IList<DgnAttachment> items) : base(items) { }
    }

    public class ModelElementsCollection : HostCollection<Element>
    {
        internal ModelElementsCollection(IList<Element> items) : base(items) { }
    }

    /// <summary>Enumerates the DGNLIBs attached to the active design file.</summary>
    public class DgnLibIterator : IEnumerable<DgnFile>
    {
        /// <summary>
        /// The selector is ignored in this stub, which always gives every DgnLib entry of the
        /// active file. The host's iterator picks the libraries that match the selector.
        /// </summary>
        public DgnLibIterator(DgnLibSelector selector) { }

        public IEnumerator<DgnFile> GetEnumerator()
        {
            return Session.Instance.GetActiveDgnFile().DgnLibs().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Configuration variables, read from the active design file's Variable entries.</summary>
    public static class ConfigurationManager
    {
        public static bool IsVariableDefined(string name)
        {
            return Session.Instance.GetActiveDgnFile().Variable(name) != null;
        }

        public static string GetVariable(string name)
        {
            return Session.Instance.GetActiveDgnFile().Variable(name);
        }
    }
}

namespace Bentley.DgnPlatformNET.Elements
{
    public enum ElementId : long { }

    public class Element
    {
        internal readonly XElement Xml;

        internal Element(DgnModel model, XElement xml)
        {
            DgnModel = model;
            Xml = xml;
        }

        public ElementId ElementId
        {
            get { return (ElementId)((long?)Xml.Attribute("id") ?? 0); }
        }

        public string Description
        {
            get { return (string)Xml.Attribute("description") ?? ""; }
        }

        public DgnModel DgnModel { get; }

        internal virtual DgnFile File
        {
            get { return DgnModel.File; }
        }
    }

    /// <summary>The element of a feature definition, which carries its default items.</summary>
    internal class FeatureDefinitionElement : Element
    {
        private readonly DgnFile m_file;

        internal FeatureDefinitionElement(DgnFile file, XElement xml) : base(null, xml)
        {
            m_file = file;
        }

        internal override DgnFile File
        {
            get { return m_file; }
        }
    }
}

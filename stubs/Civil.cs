// Stand-in for the host's civil geometry and subsurface utility API (OpenRoads), not the host's
// code. A model has civil geometry when its design file entry has a Civil entry; alignments are
// polylines in meters, and stations and distances are shown in the model's master units.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Bentley.CifNET.GeometryModel.SDK;
using Bentley.CifNET.LinearGeometry;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.GeometryNET;

namespace Bentley.GeometryNET
{
    public struct DPoint3d
    {
        public double X;
        public double Y;
        public double Z;

        internal DPoint3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}

namespace Bentley.CifNET.SDK
{
    public class ConsensusConnection : IDisposable
    {
        private readonly DgnModel m_model;

        public ConsensusConnection(DgnModelRef modelRef)
        {
            m_model = modelRef as DgnModel;
        }

        /// <summary>The model's civil geometry, or null when it has none.</summary>
        public GeometricModel GetActiveGeometricModel()
        {
            XElement civil = m_model?.Xml.Element("Civil");
            return civil == null ? null : new GeometricModel(m_model, civil);
        }

        /// <summary>
        /// Does nothing in this stub. In the host's API, disposing a ConsensusConnection releases
        /// its connection to the model's civil data.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Bentley.CifNET.GeometryModel.SDK
{
    /// <summary>Something of the civil geometry that has a feature definition and an element.</summary>
    public abstract class CivilEntity
    {
        internal readonly DgnModel Model;
        internal readonly XElement Xml;

        internal CivilEntity(DgnModel model, XElement xml)
        {
            Model = model;
            Xml = xml;
        }

        public string Name
        {
            get { return (string)Xml.Attribute("name"); }
        }

        public FeatureDefinition FeatureDefinition
        {
            get { return Xml.Attribute("feature") == null ? null : new FeatureDefinition(Model.File.FindFeatureDefinition((string)Xml.Attribute("feature"))); }
        }

        public Element Element
        {
            get { return Model.FindElement((long)Xml.Attribute("element")); }
        }

        public DgnModel DgnModel
        {
            get { return Model; }
        }
    }

    public class FeatureDefinition
    {
        internal FeatureDefinition(Element element)
        {
            Element = element;
        }

        public string Name
        {
            get { return (string)Element.Xml.Attribute("name"); }
        }

        /// <summary>The element that carries the feature definition's default items.</summary>
        public Element Element { get; }
    }

    public class GeometricModel
    {
        private readonly DgnModel m_model;
        private readonly XElement m_xml;

        internal GeometricModel(DgnModel model, XElement xml)
        {
            m_model = model;
            m_xml = xml;
        }

        internal IEnumerable<XElement> Entries(string name)
        {
            return m_xml.Elements(name);
        }

        internal DgnModel Model
        {
            get { return m_model; }
        }

        public IEnumerable<Alignment> Alignments
        {
            get { return Entries("Alignment").Select(x => new Alignment(m_model, x)).ToList(); }
        }

        public IEnumerable<PointEntity2d> PointEntities2d
        {
            get { return Entries("Point").Select(x => new PointEntity2d(m_model, x)).ToList(); }
        }
    }

    public class Alignment : CivilEntity
    {
        internal Alignment(DgnModel model, XElement xml) : base(model, xml) { }

        public bool IsFinalElement
        {
            get { return (bool?)Xml.Attribute("final") ?? true; }
        }

        public LinearElement LinearGeometry
        {
            get
            {
                return new LinearElement(((string)Xml.Attribute("points")).Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split(',').Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray())
                    .Select(c => new DPoint3d(c[0], c[1], 0)).ToList());
            }
        }
    }

    public class PointEntity2d : CivilEntity
    {
        internal PointEntity2d(DgnModel model, XElement xml) : base(model, xml) { }

        public DPoint3d Coordinates
        {
            get { return new DPoint3d((double)Xml.Attribute("x"), (double)Xml.Attribute("y"), 0); }
        }
    }

    public class StationFormatSettings
    {
        private StationFormatSettings(DgnModel model)
        {
            Model = model;
        }

        internal DgnModel Model { get; }

        public static StationFormatSettings GetStationFormatSettingsForModel(DgnModel model)
        {
            return new StationFormatSettings(model);
        }
    }

    public class StationingFormatter
    {
        /// <summary>
        /// The alignment is ignored in this stub, so every alignment gets the same station format.
        /// The host's formatter formats stations for the alignment it is given.
        /// </summary>
        public StationingFormatter(Alignment alignment) { }

        /// <summary>Gives "S+RR.rr" in the model's master units, 100 units a station, for a distance in meters.</summary>
        public void FormatStation(ref string text, double station, StationFormatSettings settings)
        {
            double units = settings.Model.GetModelInfo().ToMaster(station);
            double size = Math.Round(Math.Abs(units), 2);
            double stations = Math.Floor(size / 100);
            text = (units < 0 ? "-" : "") + stations.ToString(CultureInfo.InvariantCulture) + "+" + (size - stations * 100).ToString("00.00", CultureInfo.InvariantCulture);
        }
    }
}

namespace Bentley.CifNET.LinearGeometry
{
    public class LinearPoint
    {
        public double DistanceAlong { get; internal set; }
        /// <summary>Distance along the extension past either end: negative before the start.</summary>
        public double DistanceOnExtension { get; internal set; }
        public bool IsOnExtension { get; internal set; }
        /// <summary>Signed offset, positive to the right of the direction of travel.</summary>
        public double Offset { get; internal set; }
        public double OffsetOnExtension { get; internal set; }
    }

    /// <summary>A polyline in meters.</summary>
    public class LinearElement
    {
        private readonly List<DPoint3d> m_points;

        internal LinearElement(List<DPoint3d> points)
        {
            m_points = points;
        }

        /// <summary>Projects the point onto the nearest segment, or onto the extension of the first or last one.</summary>
        public LinearPoint ProjectPointOnPerpendicular(DPoint3d point)
        {
            LinearPoint best = null;
            double bestDistance = double.MaxValue;
            double start = 0;
            for (int i = 0; i + 1 < m_points.Count; i++)
            {
                DPoint3d a = m_points[i], b = m_points[i + 1];
                double dx = b.X - a.X, dy = b.Y - a.Y, length = Math.Sqrt(dx * dx + dy * dy);
                double along = ((point.X - a.X) * dx + (point.Y - a.Y) * dy) / length;
                double offset = ((point.X - a.X) * dy - (point.Y - a.Y) * dx) / length;
                bool before = along < 0 && i == 0, after = along > length && i + 2 == m_points.Count;
                double clamped = Math.Max(0, Math.Min(length, along));
                double nearX = a.X + dx * clamped / length - point.X, nearY = a.Y + dy * clamped / length - point.Y;
                double distance = before || after ? Math.Abs(offset) : Math.Sqrt(nearX * nearX + nearY * nearY);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = new LinearPoint
                    {
                        DistanceAlong = start + clamped,
                        DistanceOnExtension = before || after ? along - clamped : 0,
                        IsOnExtension = before || after,
                        Offset = Math.Sign(offset) * Math.Sqrt(nearX * nearX + nearY * nearY),
                        OffsetOnExtension = offset
                    };
                }
                start += length;
            }
            return best;
        }
    }
}

namespace Bentley.CifNET.Formatting
{
    public static class FormatForDisplay
    {
        /// <summary>A distance in meters, in the model's master units, rounded for display.</summary>
        public static string Distance(double meters, DgnModel model, int precision)
        {
            return model.GetModelInfo().ToMaster(meters).ToString("F" + precision, CultureInfo.CurrentCulture);
        }
    }
}

namespace Bentley.Civil.Subsurface.SDKNet
{
    public class SubsurfaceModel
    {
        private readonly GeometricModel m_model;

        private SubsurfaceModel(GeometricModel model)
        {
            m_model = model;
        }

        public static SubsurfaceModel Create(GeometricModel model)
        {
            return new SubsurfaceModel(model);
        }

        public IEnumerable<Link> GetLinks()
        {
            return m_model.Entries("Link").Select(x => new Link(m_model.Model, x)).ToList();
        }

        public IEnumerable<Node> GetNodes()
        {
            return m_model.Entries("Node").Select(x => new Node(m_model.Model, x)).ToList();
        }
    }

    public class Link : CivilEntity
    {
        internal Link(DgnModel model, XElement xml) : base(model, xml) { }
    }

    public class Node : CivilEntity
    {
        internal Node(DgnModel model, XElement xml) : base(model, xml) { }
    }
}

// Stand-in for the host's units API (MicroStation's DgnPlatformNET), not the host's code.
// Units carry their size in meters; a model stores its units in the design file's Units entry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Bentley.DgnPlatformNET
{
    public enum UnitBase { Meter }

    public enum PrecisionFormat
    {
        DecimalWholeNumber,
        DecimalOnePlace,
        DecimalTwoPlaces,
        DecimalThreePlaces,
        DecimalFourPlaces,
        DecimalFivePlaces,
        DecimalSixPlaces
    }

    public class UnitDefinition
    {
        /// <summary>The host's table of linear units, with the size of each in meters.</summary>
        private static readonly UnitDefinition[] s_units =
        {
            new UnitDefinition("Kilometers", 1000),
            new UnitDefinition("Meters", 1),
            new UnitDefinition("Centimeters", 0.01),
            new UnitDefinition("Millimeters", 0.001),
            new UnitDefinition("International Feet", 0.3048),
            new UnitDefinition("International Inches", 0.0254),
            new UnitDefinition("US Survey Feet", 1200.0 / 3937.0),
        };

        private readonly string m_name;

        private UnitDefinition(string name, double meters)
        {
            m_name = name;
            Meters = meters;
        }

        internal double Meters { get; }

        public string GetName(bool singular, bool alternate)
        {
            // Both flags are ignored and the one stored plural name comes back, whereas the host's
            // method chooses a singular or alternate name by them.
            return m_name;
        }

        /// <summary>Lists the host's whole table of linear units, whose base is the meter.</summary>
        public static List<UnitListItem> BuildUnitListForUI(UnitDefinition masterUnit, UnitDefinition subUnit, UnitBase unitBase, bool includeSurvey, bool includeCustom, bool includeAngular)
        {
            // All six arguments are ignored, so every call gives the same fixed table, whereas the
            // host builds its list from them.
            return s_units.Select(u => new UnitListItem { m_name = u.m_name, m_unitDef = u }).ToList();
        }

        internal static UnitDefinition Find(string name)
        {
            return s_units.First(u => u.m_name == name);
        }
    }

    public class UnitListItem
    {
        public string m_name;
        public UnitDefinition m_unitDef;
    }

    public class ModelInfo
    {
        private UnitDefinition m_storage;
        private UnitDefinition m_master;
        private UnitDefinition m_sub;

        public double UorPerStorage { get; private set; }
        public PrecisionFormat LinearPrecision { get; set; }
        public double SolidExtent { get; set; }

        public double UorPerMeter
        {
            get { return UorPerStorage / m_storage.Meters; }
        }

        public UnitDefinition GetStorageUnit()
        {
            return m_storage;
        }

        public UnitDefinition GetMasterUnit()
        {
            return m_master;
        }

        public UnitDefinition GetSubUnit()
        {
            return m_sub;
        }

        public void SetStorageUnit(UnitDefinition unit, double uorPerStorage)
        {
            m_storage = unit;
            UorPerStorage = uorPerStorage;
        }

        public void SetWorkingUnits(UnitDefinition master, UnitDefinition sub)
        {
            m_master = master;
            m_sub = sub;
        }

        internal ModelInfo Copy()
        {
            return (ModelInfo)MemberwiseClone();
        }

        /// <summary>Reads a model's Units entry; a missing attribute takes the seed file's metric value.</summary>
        internal static ModelInfo Read(XElement xml)
        {
            return new ModelInfo
            {
                m_storage = UnitDefinition.Find((string)xml.Attribute("storage") ?? "Meters"),
                UorPerStorage = (double?)xml.Attribute("uorPerStorage") ?? 10000,
                m_master = UnitDefinition.Find((string)xml.Attribute("master") ?? "Meters"),
                m_sub = UnitDefinition.Find((string)xml.Attribute("sub") ?? "Millimeters"),
                LinearPrecision = (PrecisionFormat)Enum.Parse(typeof(PrecisionFormat), (string)xml.Attribute("precision") ?? "DecimalFourPlaces"),
                SolidExtent = (double?)xml.Attribute("solidExtent") ?? 1e9,
            };
        }

        internal XElement Write()
        {
            return new XElement("Units",
                new XAttribute("storage", m_storage.GetName(false, false)),
                new XAttribute("uorPerStorage", UorPerStorage),
                new XAttribute("master", m_master.GetName(false, false)),
                new XAttribute("sub", m_sub.GetName(false, false)),
                new XAttribute("precision", LinearPrecision),
                new XAttribute("solidExtent", SolidExtent));
        }

        /// <summary>Converts meters to the model's master units.</summary>
        internal double ToMaster(double meters)
        {
            return meters / m_master.Meters;
        }
    }
}

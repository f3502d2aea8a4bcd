// Stand-in for the civil host's application services: the civil document of a drawing and its settings.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.Settings;

namespace Autodesk.Civil.ApplicationServices
{
    public static partial class CivilApplication
    {
        public static CivilDocument ActiveDocument => CivilDocument.GetCivilDocument(HostApplicationServices.WorkingDatabase);
    }

    public sealed partial class CivilDocument
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Database, CivilDocument> s_documents =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Database, CivilDocument>();

        private CivilDocument(Database database)
        {
            Database = database;
        }

        private Database Database { get; }

        /// <summary>
        /// Settings are kept in memory for each Database, start from the defaults in the classes
        /// below, are filled only by DrawingFile.Load and are never written back, while Civil 3D
        /// stores these settings in the drawing itself.
        /// </summary>
        public SettingsRoot Settings => HostStandIn.DrawingFile.SettingsOf(Database);

        public static CivilDocument GetCivilDocument(Database db)
        {
            if (db == null) return null;
            return s_documents.GetValue(db, d => new CivilDocument(d));
        }

        /// <summary>The live objects whose class is, or derives from, the named runtime class.</summary>
        internal ObjectIdCollection IdsOf(string rxClassName)
        {
            var ids = new ObjectIdCollection();
            foreach (var record in Database.Records.Where(r => !r.IsErased).OrderBy(r => r.Handle))
            {
                for (var cls = RXObject.GetClass(record.ManagedType); cls != null; cls = cls.MyParent)
                {
                    if (cls.Name == rxClassName)
                    {
                        ids.Add(record.Id);
                        break;
                    }
                }
            }
            return ids;
        }
    }
}

namespace Autodesk.Civil.Settings
{
    public enum DrawingUnitType
    {
        Feet = 30,
        Meters = 31,
        Metric = Meters,
        Imperial = Feet
    }

    public enum ImperialToMetricConversionType
    {
        InternationalFoot = 1,
        UsSurveyFoot = 2
    }

    public sealed partial class SettingsRoot
    {
        public SettingsDrawing DrawingSettings { get; set; } = new SettingsDrawing();
    }

    public sealed partial class SettingsDrawing
    {
        public SettingsUnitZone UnitZoneSettings { get; set; } = new SettingsUnitZone();
        public SettingsAmbient AmbientSettings { get; set; } = new SettingsAmbient();
    }

    public sealed partial class SettingsUnitZone
    {
        public DrawingUnitType DrawingUnits { get; set; } = DrawingUnitType.Meters;
        public ImperialToMetricConversionType ImperialToMetricConversion { get; set; } = ImperialToMetricConversionType.InternationalFoot;
    }

    /// <summary>The drawing's unit and precision for each kind of value (unit names as the unit enums spell them).</summary>
    public sealed partial class SettingsAmbient
    {
        /// <summary>
        /// Unit is a plain string and Precision a plain int here, whereas in Civil 3D each of these
        /// settings is a typed object whose Unit and Precision are property wrappers read through
        /// Value.
        /// </summary>
        public UnitSetting Distance { get; set; } = new UnitSetting("Meter", 3);
        public UnitSetting Elevation { get; set; } = new UnitSetting("Meter", 3);
        public UnitSetting Dimension { get; set; } = new UnitSetting("Millimeter", 0);
        public UnitSetting Coordinate { get; set; } = new UnitSetting("Meter", 3);
        public UnitSetting Area { get; set; } = new UnitSetting("SquareMeter", 2);
        public UnitSetting Volume { get; set; } = new UnitSetting("CubicMeter", 2);
        public UnitSetting Time { get; set; } = new UnitSetting("Minute", 2);
        public UnitSetting Speed { get; set; } = new UnitSetting("MeterPerSec", 3);
        public UnitSetting Slope { get; set; } = new UnitSetting("RiseRun", 3);
        public UnitSetting GradeSlope { get; set; } = new UnitSetting("Decimal", 3);
    }

    public sealed partial class UnitSetting
    {
        public UnitSetting() { }
        public UnitSetting(string unit, int precision) { Unit = unit; Precision = precision; }
        public string Unit { get; set; }
        public int Precision { get; set; }
    }
}

namespace Autodesk.Civil.Runtime
{
    /// <summary>Asks an object for one of its attributes by id; GetAttribute fills Value.</summary>
    public partial class CivilAttribute
    {
        public CivilAttribute(uint attributeId) { Id = attributeId; }
        public uint Id { get; }
        public object Value { get; internal set; }
    }
}

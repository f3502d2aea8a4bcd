/*
 * Gathers, for each kind of object shown in results, a unit name and a decimal precision for each
 * kind of value. The ambient-settings constructor reads the drawing's settings once and copies
 * them into four groups, so later changes to the drawing do not reach an existing instance. The
 * parameterless constructor leaves every slot with an empty unit and precision zero. Deconstruct
 * hands out the four groups for tuple-style use.
 */
using Autodesk.Civil.Settings;

namespace Autodesk.Civil.IDDA.Data.Utils
{
    /// <summary>
    /// The units and precisions the values of each object kind are shown in. Each entry names a
    /// unit by its key in UnitConversionMatrices; the enums below name the units values are stored
    /// in.
    /// </summary>
    public class CivilUnits
    {
        public enum TimeUnit { Second, Minute, Hour }
        public enum DistanceUnit { Millimeter, Centimeter, Meter }
        public enum ElevationUnit { Meter }
        public enum CoordinateUnit { Meter }
        public enum AreaUnit { SquareMeter, SquareKilometer }
        public enum VolumeUnit { CubicMeter }
        public enum SpeedUnit { MeterPerSec }
        public enum GradeSlopeUnit { RiseRun, Decimal }

        /// <summary>
        /// A mutable pair. Each group holds its own instances, so editing one group's setting does
        /// not alter another group's.
        /// </summary>
        public class UnitSetting
        {
            public int Precision { get; set; }
            public string CurrentUnit { get; set; } = string.Empty;

            public UnitSetting() { }

            public UnitSetting(string currentUnit, int precision)
            {
                CurrentUnit = currentUnit;
                Precision = precision;
            }
        }

        public class ConnectionUnits
        {
            public UnitSetting Distance { get; set; } = new UnitSetting();
            public UnitSetting Dimension { get; set; } = new UnitSetting();
            public UnitSetting Elevation { get; set; } = new UnitSetting();
            public UnitSetting Slope { get; set; } = new UnitSetting();
        }

        public class StructureUnits
        {
            public UnitSetting Elevation { get; set; } = new UnitSetting();
            public UnitSetting Distance { get; set; } = new UnitSetting();
            public UnitSetting Dimension { get; set; } = new UnitSetting();
            public UnitSetting Coordinate { get; set; } = new UnitSetting();
            public UnitSetting GradeSlope { get; set; } = new UnitSetting();
        }

        public class InflowUnits
        {
            public UnitSetting Area { get; set; } = new UnitSetting();
            public UnitSetting Time { get; set; } = new UnitSetting();
            public UnitSetting Distance { get; set; } = new UnitSetting();
            public UnitSetting Slope { get; set; } = new UnitSetting();
            public UnitSetting Dimension { get; set; } = new UnitSetting();
            public UnitSetting Speed { get; set; } = new UnitSetting();
            public UnitSetting GradeSlope { get; set; } = new UnitSetting();
        }

        public class GenericUnits
        {
            public UnitSetting Time { get; set; } = new UnitSetting();
            public UnitSetting Elevation { get; set; } = new UnitSetting();
            public UnitSetting Distance { get; set; } = new UnitSetting();
            public UnitSetting Area { get; set; } = new UnitSetting();
            public UnitSetting Volume { get; set; } = new UnitSetting();
            public UnitSetting Dimension { get; set; } = new UnitSetting();
        }

        /// <summary>
        /// Each group starts non-null, so a caller can read Connection.Distance.CurrentUnit on a
        /// default instance without null checks.
        /// </summary>
        public ConnectionUnits Connection { get; set; } = new ConnectionUnits();
        public StructureUnits Structure { get; set; } = new StructureUnits();
        public InflowUnits Inflow { get; set; } = new InflowUnits();
        public GenericUnits Generic { get; set; } = new GenericUnits();

        public CivilUnits() { }

        /// <summary>
        /// The units and precisions of the drawing's ambient settings, each group taking the
        /// settings of the kinds of value it shows.
        /// </summary>
        public CivilUnits(SettingsAmbient ambient)
        {
            // Each group takes only the ambient settings its class declares. Dimension and
            // Distance go to all four groups, Coordinate only to Structure, Speed only to Inflow
            // and Volume only to Generic. A property added to a group class needs its line here
            // too, or it stays at the empty default.
            Connection = new ConnectionUnits
            {
                Distance = From(ambient.Distance),
                Dimension = From(ambient.Dimension),
                Elevation = From(ambient.Elevation),
                Slope = From(ambient.Slope),
            };
            Structure = new StructureUnits
            {
                Elevation = From(ambient.Elevation),
                Distance = From(ambient.Distance),
                Dimension = From(ambient.Dimension),
                Coordinate = From(ambient.Coordinate),
                GradeSlope = From(ambient.GradeSlope),
            };
            Inflow = new InflowUnits
            {
                Area = From(ambient.Area),
                Time = From(ambient.Time),
                Distance = From(ambient.Distance),
                Slope = From(ambient.Slope),
                Dimension = From(ambient.Dimension),
                Speed = From(ambient.Speed),
                GradeSlope = From(ambient.GradeSlope),
            };
            Generic = new GenericUnits
            {
                Time = From(ambient.Time),
                Elevation = From(ambient.Elevation),
                Distance = From(ambient.Distance),
                Area = From(ambient.Area),
                Volume = From(ambient.Volume),
                Dimension = From(ambient.Dimension),
            };
        }

        /// <summary>
        /// The drawing's type is named in full because the nested UnitSetting hides the type of the
        /// same name inside this class. Each call builds a new instance, so one ambient setting
        /// read into two groups yields two separate objects.
        /// </summary>
        private static UnitSetting From(Autodesk.Civil.Settings.UnitSetting setting)
        {
            return new UnitSetting(setting.Unit, setting.Precision);
        }

        /// <summary>
        /// Returns the live group objects, not copies, in the order Connection, Structure, Inflow,
        /// Generic. For example, var (connection, structure, inflow, generic) = units binds them by
        /// position, and mutating connection then changes units.Connection.
        /// </summary>
        public void Deconstruct(out ConnectionUnits connection, out StructureUnits structure, out InflowUnits inflow, out GenericUnits generic)
        {
            connection = Connection;
            structure = Structure;
            inflow = Inflow;
            generic = Generic;
        }
    }
}

using Autodesk.Civil.Settings;

namespace Autodesk.Civil.IDDA.Data.Utils
{
    /// <summary>
    /// The units and precisions the values of each object kind are shown in. Each entry names a
    /// member of one of the unit enums below, which are also the keys of UnitConversionMatrices.
    /// </summary>
    public class CivilUnits
    {
        public enum TimeUnit { Second, Minute, Hour }
        public enum DistanceUnit { Millimeter, Centimeter, Meter, Inch, Foot }
        public enum ElevationUnit { Meter, Foot }
        public enum CoordinateUnit { Meter, Foot }
        public enum AreaUnit { SquareMeter, SquareKilometer, Hectare, SquareFoot, Acre }
        public enum VolumeUnit { CubicMeter, CubicFoot }
        public enum SpeedUnit { MeterPerSec, FootPerSec }
        public enum GradeSlopeUnit { RiseRun, Decimal, Percent }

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

        public ConnectionUnits Connection { get; set; } = new ConnectionUnits();
        public StructureUnits Structure { get; set; } = new StructureUnits();
        public InflowUnits Inflow { get; set; } = new InflowUnits();
        public GenericUnits Generic { get; set; } = new GenericUnits();

        public CivilUnits() { }

        /// <summary>
        /// The units of a drawing in the given unit system: metres and millimetres for a metric
        /// drawing, feet and inches for an imperial one.
        /// </summary>
        public CivilUnits(DrawingUnitType drawingUnit)
        {
            bool metric = drawingUnit == DrawingUnitType.Meters;
            string length = metric ? nameof(DistanceUnit.Meter) : nameof(DistanceUnit.Foot);
            string dimension = metric ? nameof(DistanceUnit.Millimeter) : nameof(DistanceUnit.Inch);
            string area = metric ? nameof(AreaUnit.SquareMeter) : nameof(AreaUnit.SquareFoot);
            string catchmentArea = metric ? nameof(AreaUnit.Hectare) : nameof(AreaUnit.Acre);
            string volume = metric ? nameof(VolumeUnit.CubicMeter) : nameof(VolumeUnit.CubicFoot);
            string speed = metric ? nameof(SpeedUnit.MeterPerSec) : nameof(SpeedUnit.FootPerSec);

            Connection = new ConnectionUnits
            {
                Distance = new UnitSetting(length, 3),
                Dimension = new UnitSetting(dimension, metric ? 0 : 2),
                Elevation = new UnitSetting(length, 3),
                Slope = new UnitSetting(nameof(GradeSlopeUnit.RiseRun), 2),
            };
            Structure = new StructureUnits
            {
                Elevation = new UnitSetting(length, 3),
                Distance = new UnitSetting(length, 3),
                Dimension = new UnitSetting(dimension, metric ? 0 : 2),
                Coordinate = new UnitSetting(length, 3),
                GradeSlope = new UnitSetting(nameof(GradeSlopeUnit.Percent), 2),
            };
            Inflow = new InflowUnits
            {
                Area = new UnitSetting(catchmentArea, 4),
                Time = new UnitSetting(nameof(TimeUnit.Minute), 2),
                Distance = new UnitSetting(length, 3),
                Slope = new UnitSetting(nameof(GradeSlopeUnit.Percent), 2),
                Dimension = new UnitSetting(dimension, 2),
                Speed = new UnitSetting(speed, 3),
                GradeSlope = new UnitSetting(nameof(GradeSlopeUnit.Percent), 2),
            };
            Generic = new GenericUnits
            {
                Time = new UnitSetting(nameof(TimeUnit.Minute), 2),
                Elevation = new UnitSetting(length, 3),
                Distance = new UnitSetting(length, 3),
                Area = new UnitSetting(area, 2),
                Volume = new UnitSetting(volume, 3),
                Dimension = new UnitSetting(dimension, metric ? 0 : 2),
            };
        }

        public void Deconstruct(out ConnectionUnits connection, out StructureUnits structure, out InflowUnits inflow, out GenericUnits generic)
        {
            connection = Connection;
            structure = Structure;
            inflow = Inflow;
            generic = Generic;
        }
    }
}

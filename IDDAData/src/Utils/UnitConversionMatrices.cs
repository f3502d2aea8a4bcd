namespace Autodesk.Civil.IDDA.Data.Utils
{
    /// <summary>
    /// One unit of a matrix: the factor that takes a value in this unit to each other unit, and
    /// the symbol shown after a value in this unit.
    /// </summary>
    public class UnitConversionRow
    {
        public IReadOnlyDictionary<string, double> dict { get; }
        public string symbol { get; }

        public UnitConversionRow(IReadOnlyDictionary<string, double> dict, string symbol)
        {
            this.dict = dict;
            this.symbol = symbol;
        }
    }

    /// <summary>
    /// Conversion factors between the units of one dimension, keyed by the unit names CivilUnits
    /// entries hold: value * from[original].dict[target] is the value in the target unit.
    /// </summary>
    public class UnitConversionMatrix
    {
        public IReadOnlyDictionary<string, UnitConversionRow> from { get; }

        /// <param name="units">Each unit's name, its size in the dimension's base unit and its symbol.</param>
        public UnitConversionMatrix(params (string name, double size, string symbol)[] units)
        {
            from = units.ToDictionary(
                u => u.name,
                u => new UnitConversionRow(units.ToDictionary(t => t.name, t => u.size / t.size), u.symbol));
        }
    }

    public static class UnitConversionMatrices
    {
        private const double kFoot = 0.3048;

        public static readonly UnitConversionMatrix TimeConversionMatrix = new UnitConversionMatrix(
            ("Second", 1.0, "s"), ("Minute", 60.0, "min"), ("Hour", 3600.0, "h"));

        /// <summary>Distance, elevation, dimension and coordinate share this matrix.</summary>
        public static readonly UnitConversionMatrix LengthConversionMatrix = new UnitConversionMatrix(
            ("Millimeter", 0.001, "mm"), ("Centimeter", 0.01, "cm"), ("Meter", 1.0, "m"),
            ("Inch", kFoot / 12.0, "in"), ("Foot", kFoot, "ft"));

        public static readonly UnitConversionMatrix AreaConversionMatrix = new UnitConversionMatrix(
            ("SquareMeter", 1.0, "m²"), ("SquareKilometer", 1.0e6, "km²"), ("Hectare", 1.0e4, "ha"),
            ("SquareFoot", kFoot * kFoot, "ft²"), ("Acre", 43560.0 * kFoot * kFoot, "ac"));

        public static readonly UnitConversionMatrix VolumeConversionMatrix = new UnitConversionMatrix(
            ("CubicMeter", 1.0, "m³"), ("CubicFoot", kFoot * kFoot * kFoot, "ft³"));

        public static readonly UnitConversionMatrix SpeedConversionMatrix = new UnitConversionMatrix(
            ("MeterPerSec", 1.0, "m/s"), ("FootPerSec", kFoot, "ft/s"));
    }

    /// <summary>
    /// Slopes in the three forms: RiseRun is n of a 1:n slope (one unit of rise per n units of
    /// run), Decimal is rise over run and Percent is a hundred times that. The matrix is built
    /// around one value, so from[original].dict[target] is the value itself in the target form.
    /// </summary>
    public class GradeSlopeConversionMatrix
    {
        public IReadOnlyDictionary<string, UnitConversionRow> from { get; }

        public GradeSlopeConversionMatrix(double value)
        {
            from = new Dictionary<string, UnitConversionRow>
            {
                { "RiseRun", Row(1.0 / value, "1:n") },
                { "Decimal", Row(value, "") },
                { "Percent", Row(value / 100.0, "%") },
            };
        }

        /// <param name="rise">The value as rise over run.</param>
        private static UnitConversionRow Row(double rise, string symbol)
        {
            return new UnitConversionRow(new Dictionary<string, double>
            {
                { "RiseRun", 1.0 / rise },
                { "Decimal", rise },
                { "Percent", rise * 100.0 },
            }, symbol);
        }
    }
}

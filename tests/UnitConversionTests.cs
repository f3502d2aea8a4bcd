/*
 * Checks unit conversion in both directions: drawing values to metres, square metres and square
 * kilometres, according to the drawing unit and the foot definition; and service values to a
 * target unit, rounded to a set precision. It also checks the unit symbols used in column headers.
 */
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.Settings;
using HostStandIn;
using Xunit;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;

/// <summary>Drawing units to the service's units, and service units to the units values are shown in.</summary>
public class UnitConversionTests
{
    [Theory]
    [InlineData(DrawingUnitType.Meters, ImperialToMetricConversionType.InternationalFoot, 10.0, 12000.0)]
    [InlineData(DrawingUnitType.Feet, ImperialToMetricConversionType.InternationalFoot, 3.048, 1114.8364800)]
    [InlineData(DrawingUnitType.Feet, ImperialToMetricConversionType.UsSurveyFoot, 3.0480061, 1114.8409390)]
    public void DrawingValuesBecomeMetres(DrawingUnitType units, ImperialToMetricConversionType foot, double tenInMetres, double areaInSqm)
    {
        HostSession.NewDrawing();
        try
        {
            var unitZone = CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings;
            unitZone.DrawingUnits = units;
            unitZone.ImperialToMetricConversion = foot;
            // In feet, 10 × 0.3048 gives 3.048 m with the international foot and 3.0480061 m with
            // the survey foot; in metres the value is unchanged. For area, 12000 × 0.09290304
            // gives 1114.83648 m².
            Assert.Equal(tenInMetres, 10.0.ConvertValueToMetres(), 6);
            Assert.Equal(areaInSqm, UnitConversion.ConvertValueToSqm(12000.0), 6);
            // Square kilometres are the square-metre result divided by 1e6, so they follow the
            // same drawing unit and foot choice.
            Assert.Equal(areaInSqm / 1.0e6, UnitConversion.ConvertValueToKm2(12000.0), 12);
        }
        finally
        {
            HostSession.CloseAll();
        }
    }

    [Theory]
    [InlineData(90.0, "Time", "Minute", "Hour", 4, 1.5)]
    [InlineData(1.0, "Distance", "Meter", "Foot", 4, 3.2808)]
    [InlineData(1.0, "Area", "Hectare", "SquareMeter", 0, 10000.0)]
    [InlineData(1.0, "Volume", "CubicMeter", "CubicFoot", 2, 35.31)]
    [InlineData(1.0, "Speed", "MeterPerSec", "FootPerSec", 3, 3.281)]
    [InlineData(4.0, "Slope", "RiseRun", "Percent", 2, 25.0)]
    [InlineData(0.02, "GradeSlope", "Decimal", "RiseRun", 2, 50.0)]
    [InlineData(12.345, "", "Meter", "Foot", 0, 12.345)]
    public void ServiceValuesAreShownInTheTargetUnitRounded(double value, string dimension, string original, string target, int precision, double expected)
    {
        var map = new UnitMapWithPrecision { UnitDimension = dimension, OriginalUnit = original, TargetUnit = target, Precision = precision };
        // Results are rounded to Precision: 1 m is 3.28084 ft, giving 3.2808 at 4 places; a 4:1
        // run to rise is 25 %; a 0.02 grade is 1:50. With an empty dimension, or with no map at
        // all, the value is returned unchanged.
        Assert.Equal(expected, ConvertToTargetUnit(value, map), 9);
        Assert.Equal(value, ConvertToTargetUnit(value, null));
    }

    [Theory]
    [InlineData("Slope", "Percent", "%")]
    [InlineData("Area", "SquareKilometer", "km²")]
    [InlineData("Coordinate", "Foot", "ft")]
    [InlineData("Unknown", "Meter", "")]
    public void TheSymbolIsTheTargetUnits(string dimension, string target, string symbol)
    {
        // A dimension with no known symbols gives an empty symbol rather than an error.
        Assert.Equal(symbol, GetUnitSymbol(new UnitMapWithPrecision { UnitDimension = dimension, TargetUnit = target }));
    }
}

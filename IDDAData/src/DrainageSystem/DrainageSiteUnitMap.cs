/*
 * Converts drainage-site input values from fixed stored units into the currently selected units,
 * and supplies the symbol of the unit shown. InputTargetDimensionMap builds one table per object
 * category, from field key to a UnitMapWithPrecision. Each entry pairs the unit the value is held
 * in with a target unit and precision, both read from UnitConversion.GetCivilUnits at call time. A
 * caller looks up a field's entry and passes it either to ConvertToTargetUnit, which picks a
 * conversion matrix by the entry's UnitDimension string, or to GetUnitSymbol for the label.
 * Entries set to null mark fields whose values pass through unchanged and show no symbol.
 */
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.Utils;
using static Autodesk.Civil.IDDA.Data.Utils.CivilUnits;
using static Autodesk.Civil.IDDA.Data.Utils.UnitConversionMatrices;
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Civil.IDDA.Data.DrainageSystem
{
    /// <summary>
    /// Holds no state of its own: every map is rebuilt from the current unit settings on each call,
    /// so results follow any change of units made between calls.
    /// </summary>
    public static class DrainageSiteUnitMap
    {
        /// <summary>
        /// Describes one field's conversion. OriginalUnit is the unit the value is converted from
        /// and TargetUnit the unit it is converted to. UnitDimension is the label that chooses the
        /// conversion matrix, and Precision is the number of decimal places kept by Math.Round.
        /// </summary>
        public class UnitMapWithPrecision
        {
            /// <summary>
            /// Passed as the digits argument of Math.Round, which accepts 0 to 15 and throws
            /// ArgumentOutOfRangeException outside that range; every entry built in GetDimensionMap
            /// sets it from its unit group, so this default only applies to instances created
            /// elsewhere.
            /// </summary>
            public int Precision { get; set; } = 4;
            /// <summary>
            /// Must be a unit name the chosen matrix knows, both as a key of from (read for the
            /// symbol) and as a key of the inner dict (read for the factor).
            /// </summary>
            public string TargetUnit { get; set; } = string.Empty;
            /// <summary>
            /// Filled with nameof of a unit enum member, so it holds the member's name, e.g.
            /// nameof(TimeUnit.Minute) is "Minute"; the matrices are looked up by these same names.
            /// </summary>
            public string OriginalUnit { get; set; } = string.Empty;
            /// <summary>
            /// Must equal one of the case labels in ConvertToTargetUnit and GetUnitSymbol exactly,
            /// since string switch matching is case-sensitive; any other text falls to the default
            /// branch, which leaves the value unconverted and the symbol empty.
            /// </summary>
            public string UnitDimension { get; set; } = string.Empty;
        }

        /// <summary>
        /// Keys in every table are field names compared with the default case-sensitive string
        /// comparer, so "Velocity" and "velocity" would be different keys and a lookup must use the
        /// casing written here.
        /// </summary>
        public static class InputTargetDimensionMap
        {
            /// <summary>
            /// Chooses which table a field key is looked up in. The same key can carry a different
            /// stored unit in different categories: innerWidth is held in Meter under Structure but
            /// in Millimeter under Connection, and area in SquareKilometer under Inflow but in
            /// SquareMeter under SWC.
            /// </summary>
            public enum ObjectCategory
            {
                /// <summary>
                /// Takes its precision and target units from the generic unit group.
                /// </summary>
                AnalysisCriteria,
                /// <summary>
                /// Takes its precision and target units from the inflow unit group.
                /// </summary>
                Inflow,
                /// <summary>
                /// Takes its precision and target units from the structure unit group.
                /// </summary>
                Structure,
                /// <summary>
                /// Takes its precision and target units from the connection unit group.
                /// </summary>
                Connection,
                /// <summary>
                /// Like AnalysisCriteria, takes its precision and target units from the generic
                /// unit group.
                /// </summary>
                SWC,
            }
            /// <summary>
            /// Returns only the keys that have a conversion entry and drops the null-valued ones,
            /// so every value in the result is non-null even though the value type is still
            /// declared nullable.
            /// </summary>
            public static FrozenDictionary<string, UnitMapWithPrecision?> GetAvailableDimensionMap(ObjectCategory category)
            {
                // Rebuilds the full five-category map through GetDimensionMap, then filters one
                // category and freezes a new dictionary; nothing is cached between calls.
                return GetDimensionMap(category).
                    Where(kvp => kvp.Value != null).
                    ToFrozenDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
            /// <summary>
            /// Returns one category's table with its null entries kept, so ContainsKey can tell a
            /// field that is listed without conversion apart from a key that is not listed at all.
            /// </summary>
            public static FrozenDictionary<string, UnitMapWithPrecision?> GetDimensionMap(ObjectCategory category)
            {
                // Builds all five tables in order to return one. The FrozenDictionary indexer
                // throws KeyNotFoundException for a category value outside the enum, because only
                // the five declared members are keys.
                return GetDimensionMap()[category];
            }
            /// <summary>
            /// The key is the dimension name (e.g. receiving in panel), the value is the target unit (e.g. m for metre)
            /// </summary>
            /// <returns></returns>
            public static FrozenDictionary<ObjectCategory, FrozenDictionary<string, UnitMapWithPrecision?>> GetDimensionMap()
            {
                // Reads the current unit settings once per call, as four groups. Connection,
                // structure and inflow units each feed their own category, and the generic units
                // feed both AnalysisCriteria and SWC. Each entry copies a group's CurrentUnit and
                // Precision at this moment, so a later change of settings shows only in maps built
                // after it.
                var (connectionUnits,
                    structureUnits,
                    inflowUnits,
                    genericUnits) = UnitConversion.GetCivilUnits();

                // Each category's table is frozen as it is built, so no keys can be added or
                // removed afterwards. Keys mapped to null have no unit conversion and no symbol.
                // Within one category, fields of the same kind can still be stored in different
                // units: timeOfConcentration in Second, TravelTime in Hour and hortonDryingTime in
                // Minute are all converted to the single inflow time unit.
                var dict = new Dictionary<ObjectCategory, FrozenDictionary<string, UnitMapWithPrecision?>>
                {
                    {
                        ObjectCategory.AnalysisCriteria,
                        new Dictionary<string, UnitMapWithPrecision?>
                        {
                            { "duration", new UnitMapWithPrecision
                            {
                                Precision = genericUnits.Time.Precision,
                                TargetUnit = genericUnits.Time.CurrentUnit,
                                OriginalUnit = nameof(TimeUnit.Minute),
                                UnitDimension = "Time"
                            }},
                            { "runtime", new UnitMapWithPrecision
                            {
                                Precision = genericUnits.Time.Precision,
                                TargetUnit = genericUnits.Time.CurrentUnit,
                                OriginalUnit = nameof(TimeUnit.Minute),
                                UnitDimension = "Time"
                            }},
                        }.ToFrozenDictionary()
                    },
                    {
                        ObjectCategory.Inflow,
                        new Dictionary<string, UnitMapWithPrecision?>
                        {
                            { "area", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Area.Precision,
                                TargetUnit = inflowUnits.Area.CurrentUnit,
                                OriginalUnit = nameof(AreaUnit.SquareKilometer),
                                UnitDimension = "Area"
                            }},
                            { "cv", null },
                            { "timeOfConcentration", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Time.Precision,
                                TargetUnit = inflowUnits.Time.CurrentUnit,
                                OriginalUnit = nameof(TimeUnit.Second),
                                UnitDimension = "Time"
                            }},
                            { "pCurveNumber", null },
                            { "initAbstractionDepth", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Distance.Precision,
                                TargetUnit = inflowUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Distance"
                            }},
                            { "averageSlope", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Slope.Precision,
                                TargetUnit = inflowUnits.Slope.CurrentUnit,
                                OriginalUnit = nameof(GradeSlopeUnit.RiseRun),
                                UnitDimension = "Slope"
                            }},
                            { "equivalentWidth", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Distance.Precision,
                                TargetUnit = inflowUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                            { "imperviousDepressionDepth", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Dimension.Precision,
                                TargetUnit = inflowUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "perviousDepressionDepth", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Dimension.Precision,
                                TargetUnit = inflowUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "minInfiltrationRate", null },
                            { "maxInfiltrationRate", null },
                            { "maxInfiltrationVolume", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Dimension.Precision,
                                TargetUnit = inflowUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "hortonDryingTime", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Time.Precision,
                                TargetUnit = inflowUnits.Time.CurrentUnit,
                                OriginalUnit = nameof(TimeUnit.Minute),
                                UnitDimension = "Time"
                            }},
                            { "decayConstant", null },
                            { "conductivity", null },
                            { "suctionHead", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Dimension.Precision,
                                TargetUnit = inflowUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "scsDryingTime", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Time.Precision,
                                TargetUnit = inflowUnits.Time.CurrentUnit,
                                OriginalUnit = nameof(TimeUnit.Minute),
                                UnitDimension = "Time"
                            }},
                            { "Velocity", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Speed.Precision,
                                TargetUnit = inflowUnits.Speed.CurrentUnit,
                                OriginalUnit = nameof(SpeedUnit.MeterPerSec),
                                UnitDimension = "Speed"
                            }},
                            { "TravelTime", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Time.Precision,
                                TargetUnit = inflowUnits.Time.CurrentUnit,
                                OriginalUnit = nameof(TimeUnit.Hour),
                                UnitDimension = "Time"
                            }},
                            { "WettedPerimeter", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Distance.Precision,
                                TargetUnit = inflowUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                            { "CrossSectionArea", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Area.Precision,
                                TargetUnit = inflowUnits.Area.CurrentUnit,
                                OriginalUnit = nameof(AreaUnit.SquareMeter),
                                UnitDimension = "Area"
                            }},
                            { "ManningRoughness", null },
                            { "Rainfall2yr24hr", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Dimension.Precision,
                                TargetUnit = inflowUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Centimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "Slope", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.GradeSlope.Precision,
                                TargetUnit = inflowUnits.GradeSlope.CurrentUnit,
                                OriginalUnit = nameof(GradeSlopeUnit.Decimal),
                                UnitDimension = "GradeSlope"
                            }},
                            { "Length", new UnitMapWithPrecision()
                            {
                                Precision = inflowUnits.Distance.Precision,
                                TargetUnit = inflowUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                        }.ToFrozenDictionary()
                    },
                    {
                        ObjectCategory.Structure,
                        new Dictionary<string, UnitMapWithPrecision?>
                        {
                            { "coverLevel", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Elevation.Precision,
                                TargetUnit = structureUnits.Elevation.CurrentUnit,
                                OriginalUnit = nameof(ElevationUnit.Meter),
                                UnitDimension = "Elevation"
                            }},
                            { "invertLevel", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Elevation.Precision,
                                TargetUnit = structureUnits.Elevation.CurrentUnit,
                                OriginalUnit = nameof(ElevationUnit.Meter),
                                UnitDimension = "Elevation"
                            }},
                            { "sumpDepth", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Distance.Precision,
                                TargetUnit = structureUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                            { "innerDiameterLength", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "innerWidth", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "chamberDepth", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Distance.Precision,
                                TargetUnit = structureUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                            { "northing", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Coordinate.Precision,
                                TargetUnit = structureUnits.Coordinate.CurrentUnit,
                                OriginalUnit = nameof(CoordinateUnit.Meter),
                                UnitDimension = "Coordinate"
                            }},
                            { "easting", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Coordinate.Precision,
                                TargetUnit = structureUnits.Coordinate.CurrentUnit,
                                OriginalUnit = nameof(CoordinateUnit.Meter),
                                UnitDimension = "Coordinate"
                            }},
                            { "depression", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "clogging", null },
                            { "roadCrossSlope", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.GradeSlope.Precision,
                                TargetUnit = structureUnits.GradeSlope.CurrentUnit,
                                OriginalUnit = nameof(GradeSlopeUnit.RiseRun),
                                UnitDimension = "GradeSlope"
                            }},
                            { "gutterCrossSlope", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.GradeSlope.Precision,
                                TargetUnit = structureUnits.GradeSlope.CurrentUnit,
                                OriginalUnit = nameof(GradeSlopeUnit.RiseRun),
                                UnitDimension = "GradeSlope"
                            }},
                            { "gutterWidth", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "manningsn", null },
                            { "longSlope", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.GradeSlope.Precision,
                                TargetUnit = structureUnits.GradeSlope.CurrentUnit,
                                OriginalUnit = nameof(GradeSlopeUnit.RiseRun),
                                UnitDimension = "GradeSlope"
                            }},
                            { "grateLength", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "grateWidth", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "curbLength", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "curbHeight", new UnitMapWithPrecision()
                            {
                                Precision = structureUnits.Dimension.Precision,
                                TargetUnit = structureUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                        }.ToFrozenDictionary()
                    },
                    {
                        ObjectCategory.Connection,
                        new Dictionary<string, UnitMapWithPrecision?>
                        {
                            { "length", new UnitMapWithPrecision()
                            {
                                Precision = connectionUnits.Distance.Precision,
                                TargetUnit = connectionUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                            { "innerDiameter", new UnitMapWithPrecision()
                            {
                                Precision = connectionUnits.Dimension.Precision,
                                TargetUnit = connectionUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "innerWidth", new UnitMapWithPrecision()
                            {
                                Precision = connectionUnits.Dimension.Precision,
                                TargetUnit = connectionUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "innerHeight", new UnitMapWithPrecision()
                            {
                                Precision = connectionUnits.Dimension.Precision,
                                TargetUnit = connectionUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Millimeter),
                                UnitDimension = "Dimension"
                            }},
                            { "startInvertElevation", new UnitMapWithPrecision()
                            {
                                Precision = connectionUnits.Elevation.Precision,
                                TargetUnit = connectionUnits.Elevation.CurrentUnit,
                                OriginalUnit = nameof(ElevationUnit.Meter),
                                UnitDimension = "Elevation"
                            }},
                            { "endInvertElevation", new UnitMapWithPrecision()
                            {
                                Precision = connectionUnits.Elevation.Precision,
                                TargetUnit = connectionUnits.Elevation.CurrentUnit,
                                OriginalUnit = nameof(ElevationUnit.Meter),
                                UnitDimension = "Elevation"
                            }},
                            { "manningCoefficient", null },
                            { "entryLoss", null },
                            { "averageLoss", null },
                            { "exitLoss", null },
                            { "sideSlope", new UnitMapWithPrecision()
                            {
                                Precision = connectionUnits.Slope.Precision,
                                TargetUnit = connectionUnits.Slope.CurrentUnit,
                                OriginalUnit = nameof(GradeSlopeUnit.RiseRun),
                                UnitDimension = "Slope"
                            }},
                        }.ToFrozenDictionary()
                    },
                    {
                        ObjectCategory.SWC,
                        new Dictionary<string, UnitMapWithPrecision?>()
                        {
                            { "exceedanceLevel", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Elevation.Precision,
                                TargetUnit = genericUnits.Elevation.CurrentUnit,
                                OriginalUnit = nameof(ElevationUnit.Meter),
                                UnitDimension = "Elevation"
                            }},
                            { "baseLevel", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Elevation.Precision,
                                TargetUnit = genericUnits.Elevation.CurrentUnit,
                                OriginalUnit = nameof(ElevationUnit.Meter),
                                UnitDimension = "Elevation"
                            }},
                            { "sideInfiltrationRate", null },
                            { "safetyFactorInfil", null },
                            { "baseInfiltrationRate", null },
                            { "freeboard", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Distance.Precision,
                                TargetUnit = genericUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                            { "depth", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Distance.Precision,
                                TargetUnit = genericUnits.Distance.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Distance"
                            }},
                            { "area", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Area.Precision,
                                TargetUnit = genericUnits.Area.CurrentUnit,
                                OriginalUnit = nameof(AreaUnit.SquareMeter),
                                UnitDimension = "Area"
                            }},
                            { "volume", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Volume.Precision,
                                TargetUnit = genericUnits.Volume.CurrentUnit,
                                OriginalUnit = nameof(VolumeUnit.CubicMeter),
                                UnitDimension = "Volume"
                            }},
                            { "diameter", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Dimension.Precision,
                                TargetUnit = genericUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "width", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Dimension.Precision,
                                TargetUnit = genericUnits.Dimension.CurrentUnit,
                                OriginalUnit = nameof(DistanceUnit.Meter),
                                UnitDimension = "Dimension"
                            }},
                            { "coefficientOfDischarge", null },
                            { "invertLevel", new UnitMapWithPrecision()
                            {
                                Precision = genericUnits.Elevation.Precision,
                                TargetUnit = genericUnits.Elevation.CurrentUnit,
                                OriginalUnit = nameof(ElevationUnit.Meter),
                                UnitDimension = "Elevation"
                            }}
                        }.ToFrozenDictionary()
                    }
                };
                // Freezes the outer dictionary with the default comparer for the enum keys;
                // building frozen collections costs more than building a plain Dictionary, and
                // this whole build repeats on every call.
                return dict.ToFrozenDictionary();
            }
        }

        /// <summary>
        /// Convert the number based on the original unit and target unit. There should to be a metadata dimension mapped to that number.
        /// </summary>
        /// <param name="value">User input that is going to be sent to the system.</param>
        /// <param name="unitMap">Unit map that contains the information of the current dimension of that user input. If null, return the original value.</param>
        /// <returns></returns>
        public static double ConvertToTargetUnit(double value, UnitMapWithPrecision? unitMap)
        {
            // A null map, as used for the fields listed with null, means the value has no unit
            // conversion, so it is returned exactly as given and is not rounded.
            if (unitMap == null) { return value; }
            // Dispatches on the UnitDimension string, and several labels share one matrix:
            // Distance, Elevation, Dimension and Coordinate are all converted as lengths, and
            // Slope and GradeSlope share the grade-slope converter.
            switch (unitMap.UnitDimension)
            {
                case "Time":
                    // from[OriginalUnit].dict[TargetUnit] is a multiplying factor. With an
                    // illustrative Minute-to-Hour factor of 1/60, 90 becomes 1.5. Math.Round then
                    // keeps Precision decimal places and rounds halves to even, so 0.125 at
                    // precision 2 gives 0.12, not 0.13.
                    return Math.Round(value * UnitConversionMatrices.TimeConversionMatrix.from[unitMap.OriginalUnit].dict[unitMap.TargetUnit], unitMap.Precision);
                case "Distance":
                case "Elevation":
                case "Dimension":
                case "Coordinate":
                    // All length-type labels use one matrix. For example, a Connection
                    // innerDiameter stored in Millimeter with a Meter target is multiplied by the
                    // Millimeter-to-Meter factor, so 450 becomes 0.45 if that factor is 0.001, and
                    // is then rounded to the connection dimension precision.
                    return Math.Round( value * UnitConversionMatrices.LengthConversionMatrix.from[unitMap.OriginalUnit].dict[unitMap.TargetUnit], unitMap.Precision);
                case "Area":
                    // Uses the same factor approach as the other branches. Because Inflow area is
                    // held in SquareKilometer while SWC area is held in SquareMeter, it is the
                    // entry's OriginalUnit, not the label, that fixes which factor is read.
                    return Math.Round( value * UnitConversionMatrices.AreaConversionMatrix.from[unitMap.OriginalUnit].dict[unitMap.TargetUnit], unitMap.Precision) ;
                case "Volume":
                    // Among the built maps, only the SWC volume field carries this label,
                    // converted from CubicMeter.
                    return Math.Round(value * UnitConversionMatrices.VolumeConversionMatrix.from[unitMap.OriginalUnit].dict[unitMap.TargetUnit], unitMap.Precision);
                case "Speed":
                    // Among the built maps, only the Inflow Velocity field carries this label,
                    // converted from MeterPerSec.
                    return Math.Round (value * UnitConversionMatrices.SpeedConversionMatrix.from[unitMap.OriginalUnit].dict[unitMap.TargetUnit], unitMap.Precision);
                case "GradeSlope":
                case "Slope":
                    // Slope and GradeSlope share this converter. It is constructed around the
                    // value itself, so its dict entry is already the converted number rather than
                    // a factor, and no multiplication follows. Stored units vary here too: most
                    // slope fields are held in RiseRun, while the Inflow Slope field is held in
                    // Decimal.
                    var converter = new GradeSlopeConversionMatrix(value);
                    // Rounds to the entry's Precision the same way as the factor-based branches.
                    return Math.Round( converter.from[unitMap.OriginalUnit].dict[unitMap.TargetUnit], unitMap.Precision);
                default:
                    // An unrecognised label passes the value through unrounded, the same as a null
                    // map.
                    return value;
            }
        }

        /// <summary>
        /// Get the unit symbol of the target unit based on the dimension.
        /// </summary>
        /// <param name="unitMap">Contains the target unit and the dimension of the number/input.</param>
        /// <returns></returns>
        public static string GetUnitSymbol(UnitMapWithPrecision? unitMap)
        {
            // A null entry gives an empty symbol, which matches ConvertToTargetUnit returning the
            // value unchanged for the same entry.
            if (unitMap == null)
            {
                return "";
            }
            // Uses the same label groups as ConvertToTargetUnit, but reads the symbol of
            // TargetUnit from the top-level from entry, so OriginalUnit plays no part here.
            switch (unitMap.UnitDimension)
            {
                case "Time":
                    return UnitConversionMatrices.TimeConversionMatrix.from[unitMap.TargetUnit].symbol;
                case "Distance":
                case "Elevation":
                case "Dimension":
                case "Coordinate":
                    // All length-type labels take their symbol from the length matrix, so
                    // Elevation, Dimension and Coordinate show the same symbol as Distance for the
                    // same target unit.
                    return UnitConversionMatrices.LengthConversionMatrix.from[unitMap.TargetUnit].symbol;
                case "Area":
                    return UnitConversionMatrices.AreaConversionMatrix.from[unitMap.TargetUnit].symbol;
                case "Volume":
                    return UnitConversionMatrices.VolumeConversionMatrix.from[unitMap.TargetUnit].symbol;
                case "Speed":
                    return UnitConversionMatrices.SpeedConversionMatrix.from[unitMap.TargetUnit].symbol;
                case "GradeSlope":
                case "Slope":
                    // 0.0 only fills the constructor's value argument; only the symbol of the
                    // target unit is read from the converter.
                    var converter = new GradeSlopeConversionMatrix(0.0);
                    return converter.from[unitMap.TargetUnit].symbol;
                default:
                    // Labels outside the switch give an empty symbol.
                    return "";
            }
        }
    }
}

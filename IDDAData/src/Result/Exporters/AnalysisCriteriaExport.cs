using System.Collections.Frozen;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using ClosedXML.Excel;
using Autodesk.Civil.IDDA.Data.DrainageSystem;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Data.Result.Exporters;
using Autodesk.Civil.IDDA.Data.Resources;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.Settings;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters
{
    /// <summary>
    /// Provides methods to generate and export analysis criteria data to an Excel workbook.
    /// </summary>
    public static class AnalysisCriteriaExport
    {
        private static readonly int MIN_COL_WIDTH = 10;
        private static readonly int MAX_COL_WIDTH = 30;
        private static readonly int MAX_COL_WIDTH_CHECK = 5;

        /// <summary>
        /// Exports analysis criteria data to an Excel worksheet.
        /// </summary>
        /// <param name="workbook">The Excel workbook to which the data will be exported.</param>
        /// <param name="analysisCriteria">The analysis criteria model containing the data to export.</param>
        public static void Export(XLWorkbook workbook, Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1 analysisCriteria, RainfallEventInfo rainfallEventInfo, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            // Inserting at position 0 puts the criteria sheet first in the workbook, ahead of any
            // sheets that were already added.
            IXLWorksheet worksheet = workbook.AddWorksheet(Resources.Resources.EXPORT_AC_HEADER, 0);

            // Each tuple becomes one row with a label, a value and a unit symbol; InsertData
            // spreads the three items across columns A to C.
            List<Tuple<string, object, string>> rainfallData = GetRainfallData(analysisCriteria.WaterAnalysisCriteria.Rainfalls, rainfallEventInfo, dimensionsMap);
            // Column 1 holds the labels, so bolding the whole column styles every label row
            // without having to count rows.
            worksheet.Column(1).Style.Font.SetBold();
            worksheet.Cell(1, 1).InsertData(rainfallData);
            // Column widths are fitted only after the data is written, and are held between 10 and
            // 30.
            WorksheetFormatter.AdjustColumContents(worksheet, MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);
        }

        private static List<Tuple<string, object, string>> GetRainfallData(List<Autodesk_aec_water_baseRainfall_1_0_0_infoObj> rainfalls, RainfallEventInfo rainfallEventInfo, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
           // The set and event labels are written first, so the type row inserted below at index 0
           // ends up above them.
           List<Tuple<string, object, string>> rainfallData = [
                Tuple.Create(Resources.Resources.EXPORT_AC_RAINFALL_SET_HEADER, (object)rainfallEventInfo.RainfallLabel, string.Empty),
                Tuple.Create(Resources.Resources.EXPORT_AC_RAINFALL_EVENT_HEADER, (object)rainfallEventInfo.EventLabel, string.Empty),
            ];

            // Only known and distribution-based rainfalls can match. Any other rainfall type, or a
            // missing Value, counts as no match.
            Autodesk_aec_water_baseRainfall_1_0_0_infoObj rainfallInfo = rainfalls.Find(r =>
            {
                if (r is Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj knownRainfall)
                    return knownRainfall.Value != null && String.Equals(knownRainfall.Value.Guid, rainfallEventInfo.RainfallId);
                if (r is Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj distributionRainfall)
                    return distributionRainfall.Value != null && String.Equals(distributionRainfall.Value.Guid, rainfallEventInfo.RainfallId);
                return false;
            }) ?? throw new RainfallImportException();

            if (rainfallInfo is Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj knownRainfallInfo)
            {
                // The type row goes to the top so it stays above the set and event rows. The rows
                // for the specific rainfall kind follow after them.
                rainfallData.Insert(0, Tuple.Create(Resources.Resources.EXPORT_AC_RAINFALL_TYPE_HEADER, (object)Resources.Resources.EXPORT_AC_RAINFALL_TYPE_KNOWN, string.Empty));
                rainfallData.AddRange(GetRainfallData(knownRainfallInfo.Value, rainfallEventInfo, dimensionsMap));
            }
            else if (rainfallInfo is Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj distributionRainfallInfo)
            {
                rainfallData.Insert(0, Tuple.Create(Resources.Resources.EXPORT_AC_RAINFALL_TYPE_HEADER, (object)Resources.Resources.EXPORT_AC_RAINFALL_TYPE_DISTRIBUTION, string.Empty));
                rainfallData.AddRange(GetRainfallData(distributionRainfallInfo.Value, rainfallEventInfo, dimensionsMap));
            }
            else
            {
                // This is only reached if a matched rainfall is neither of the two types tested in
                // the Find predicate.
                throw new RainfallImportException();
            }
            return rainfallData;
        }

        /// <summary>
        /// If no storm has the selected event id, duration and runtime are both written as 0
        /// converted to the target unit.
        /// </summary>
        private static IEnumerable<Tuple<string, object, string>> GetRainfallData(Autodesk_aec_water_rainfall_knownRainfall_1_0_0 actualRainfall, RainfallEventInfo rainfallEventInfo, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            // Find the first matching storm detail
            var selectedStorm = actualRainfall.StormDetails.FirstOrDefault(storm => storm.Guid == rainfallEventInfo.EventId);

            // Get the time depths for duration calculation
            var timeDepths = selectedStorm?.TimeDepths?.ToList() ?? new List<Autodesk_aec_water_rainfall_knownRainfall_timeDepth_1_0_0>();

            // Calculate duration
            double duration = CalculateDuration(timeDepths);

            // Indexing dimensionsMap throws KeyNotFoundException when the "duration" or "runtime"
            // key is missing.
            return[
                Tuple.Create(Resources.Resources.EXPORT_AC_DURATION, (object)DrainageSiteUnitMap.ConvertToTargetUnit(duration, dimensionsMap["duration"]), DrainageSiteUnitMap.GetUnitSymbol(dimensionsMap["duration"])),
                Tuple.Create(Resources.Resources.EXPORT_AC_RUNTIME, (object)DrainageSiteUnitMap.ConvertToTargetUnit(selectedStorm?.RunTime ?? 0.0, dimensionsMap["runtime"]), DrainageSiteUnitMap.GetUnitSymbol(dimensionsMap["runtime"]))
            ];
        }

        /// <summary>
        /// Calculates the duration of a rainfall storm event based on the provided time depths.
        /// </summary>
        /// <remarks>The method assumes that the time depths represent discrete rainfall intervals: the duration is computed as the last
        /// time value plus the length of the last interval, effectively projecting the event to its plateau end.</remarks>
        /// <param name="timeDepths">A list of time depths, where each element represents the timestamp for a corresponding depth measurement
        /// during a rainfall event. The list must contain at least two entries to compute a duration; otherwise, the
        /// duration is assumed 0. </param>
        /// <returns>The duration of the event in the same time unit as the input depths. Returns 0.0 if fewer than two depths
        /// are provided.</returns>
        private static double CalculateDuration(List<Autodesk_aec_water_rainfall_knownRainfall_timeDepth_1_0_0> timeDepths)
        {
            // A single time point has no interval to extend, so an empty or one-entry list gives a
            // duration of 0.
            if (timeDepths.Count < 2)
                return 0.0;

            double lastTime = timeDepths.Last().Time;
            double penultimateTime = timeDepths[timeDepths.Count - 2].Time;
            // The last interval is repeated once. For example, times 0, 10, 20 give 20 + (20 − 10)
            // = 30.
            return lastTime + (lastTime - penultimateTime);//we assume that the final step ends where the plateau stars
        }

        private static IEnumerable<Tuple<string, object, string>> GetRainfallData(Autodesk_aec_water_distributionBasedRainfall_1_0_0 actualRainfall, RainfallEventInfo rainfallEventInfo, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            // Only the first storm with the matching id is used. A missing storm makes every value
            // 0 or empty.
            var selectedStorm = actualRainfall.StormDetails.FirstOrDefault(storm => storm.Guid == rainfallEventInfo.EventId);
            // A missing or unmapped distribution is written as an empty cell, not as an error.
            var distribution = selectedStorm?.Distribution.HasValue is true ? StormDistributionToValue((Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution)selectedStorm.Distribution) : string.Empty;
            // The unit label comes from the drawing unit. Meters gives millimetres and anything
            // else gives inches.
            string lengthUnit = UnitConversion.GetDrawingUnit() == DrawingUnitType.Meters ? Resources.Resources.LENGTH_UNIT_MILLIMETER : Resources.Resources.LENGTH_UNIT_INCH;
            return[
                Tuple.Create(Resources.Resources.EXPORT_AC_DISTRIBUTION_NAME, (object)distribution, string.Empty),
                Tuple.Create(Resources.Resources.EXPORT_AC_DEPTH, (object)UnitConversion.ConvertValueToInches(selectedStorm?.Depth ?? 0.0), lengthUnit),
                Tuple.Create(Resources.Resources.EXPORT_AC_DURATION, (object)DrainageSiteUnitMap.ConvertToTargetUnit(selectedStorm?.Duration ?? 0.0, dimensionsMap["duration"]), DrainageSiteUnitMap.GetUnitSymbol(dimensionsMap["duration"])),
                Tuple.Create(Resources.Resources.EXPORT_AC_RUNTIME, (object)DrainageSiteUnitMap.ConvertToTargetUnit(selectedStorm?.RunTime ?? 0.0, dimensionsMap["runtime"]), DrainageSiteUnitMap.GetUnitSymbol(dimensionsMap["runtime"]))
            ];
        }

        private static string StormDistributionToValue(Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution distribution)
        {
            // These are fixed names and are not translated. Any enum value outside 0 to 3 maps to
            // an empty string.
            return distribution switch
            {
                Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution._0 => "SCS Type I",
                Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution._1 => "SCS Type IA",
                Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution._2 => "SCS Type II",
                Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution._3 => "SCS Type III",
                _ => string.Empty
            };
        }
    }
}

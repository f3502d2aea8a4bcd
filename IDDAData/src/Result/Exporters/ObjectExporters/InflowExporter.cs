/*
 * Writes the catchment inflows of a drainage-system payload into ClosedXML worksheets: one sheet
 * each for time-of-concentration flow segments, SWMM, SBUH, SCS and time-area runoff. Export
 * builds the unit dimension map, creates an exporter and calls the five Add methods in a fixed
 * order. Each Add method filters the payload's inflows by the type of their runoff details and
 * returns without adding a sheet when nothing matches. Otherwise it builds headers carrying unit
 * symbols from the shared dimension map, builds rows in the same column order, and writes them
 * through WriteTableToWorksheet. The flow-segment sheet and the time-of-concentration method
 * columns also read Catchment objects from the working AutoCAD database inside a transaction.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.DrainageSystem;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;
using Autodesk.Civil.IDDA.Data.Utils;
using ClosedXML.Excel;
using Autodesk_aec_water_component_catchment_1_0_1 = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_catchment_1_0_1;
using Autodesk_aec_water_component_catchment_1_0_1_infoObj = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_catchment_1_0_1_infoObj;
using Autodesk_aec_water_payload_elementSpec_inflow_1_0_0 = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_payload_elementSpec_inflow_1_0_0;
using Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_payload_idda_drainageSystem_1_0_0;
using Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj;
using Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj;
using Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0_infoObj = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0_infoObj;
using Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0_infoObj = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0_infoObj;
using InfiltrationMethod_infoObj_base = Autodesk.Civil.IDDA.Data.AnalysisModel.InfiltrationMethod_infoObj_base;
using Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0 = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0;
using Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0 = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0;
using Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0 = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0;


namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters
{
    using Resources = Autodesk.Civil.IDDA.Data.Resources.Resources;

    /// <summary>
    /// Class to export catchments by analysis models to worksheet
    /// </summary>
    public class InflowExporter
    {
        #region Private Constants
        /// <summary>
        /// Column width bounds that every sheet passes, with MAX_COL_WIDTH_CHECK, to
        /// WorksheetFormatter.AdjustColumContents, because every Add method writes through
        /// WriteTableToWorksheet.
        /// </summary>
        private static readonly int MIN_COL_WIDTH = 20;
        private static readonly int MAX_COL_WIDTH = 40;
        private static readonly int MAX_COL_WIDTH_CHECK = 1;
        #endregion Private Constants

        #region Private Members
        /// <summary>
        /// Workbook that receives the new sheets; each Add method adds at most one sheet to it by
        /// name.
        /// </summary>
        private XLWorkbook _workbook;
        private Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 _drainageSystem;
        /// <summary>
        /// Dimension entries looked up by string key, such as "Length", "area" or "scsDryingTime",
        /// both for header unit symbols and for value conversion. The FrozenDictionary indexer
        /// throws KeyNotFoundException for a missing key, so every key an exporting method uses
        /// must be present.
        /// </summary>
        private FrozenDictionary<string, DrainageSiteUnitMap.UnitMapWithPrecision> _dimensionsMap;
        #endregion Private Members

        #region Constructor
        /// <summary>
        /// Sets the three fields once; they are only read afterwards. Arguments are not checked
        /// here, so a null argument causes a failure only when an Add method uses it.
        /// </summary>
        public InflowExporter(XLWorkbook workbook, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds, FrozenDictionary<string, DrainageSiteUnitMap.UnitMapWithPrecision> dimensionsMap)
        {
            _workbook = workbook;
            _drainageSystem = ds;
            _dimensionsMap = dimensionsMap;
        }

        /// <summary>
        /// Single entry point: it creates a fresh exporter for the Inflow dimension category and
        /// runs every sheet writer against the same workbook and payload.
        /// </summary>
        public static void Export(XLWorkbook workbook, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds)
        {
            var dimensionsMap = InputTargetDimensionMap.GetAvailableDimensionMap(
                InputTargetDimensionMap.ObjectCategory.Inflow);
            var exporter = new InflowExporter(workbook, ds, dimensionsMap);

            // The call order sets the sheet order in the workbook. Each Add method creates its
            // sheet with a fixed resource name, so calling one twice on the same workbook would
            // request a second sheet with the same name.
            exporter.AddTocFlowSegments();
            exporter.AddSwmmRunoff();
            exporter.AddSBUHRunoff();
            exporter.AddSCSRunoff();
            exporter.AddTimeAreaRunoff();
        }

        /// <summary>
        /// Builds a lookup from inflow.Id to a display string for the time-of-concentration method,
        /// read from the drawing Catchment with that GUID. Callers index the result with i.Id for
        /// every inflow they pass in, so this method writes an entry for each inflow, including
        /// those it cannot resolve.
        /// </summary>
        private static Dictionary<string, string> GetTimeOfConcentrationMethods(Dictionary<string, Autodesk_aec_water_payload_elementSpec_inflow_1_0_0> inflows)
        {
            var tocMethodList = new Dictionary<string, string>(inflows.Count);
            // The transaction only reads objects and is disposed when the method returns; the
            // strings it produces do not depend on it staying open.
            using var tx = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            foreach (var inflow in inflows.Values)
            {
                string inflowId = inflow.Id;
                // If the looked-up object is not a Catchment, the entry is an empty string rather
                // than a missing key. This keeps the later tocMethodList[i.Id] lookups from
                // throwing.
                if (tx.GetObject(DrainageSystemReader.getObjectFromGuid(inflow.Id), OpenMode.ForRead) is not Catchment catchment)
                {
                    tocMethodList[inflowId] = string.Empty;
                    continue;
                }

                // Only TR55 is named explicitly; any other calculation method is shown as user
                // defined.
                var tocMethod = catchment.TimeOfConcentrationCalculationMethod == TimeOfConcentrationCalculationMethod.TR55
                    ? Resources.TR55
                    : Resources.USER_DEFINED;

                tocMethodList[inflowId] = tocMethod;
            }
            return tocMethodList;
        }

        /// <summary>
        /// Resolves each inflow to its drawing Catchment and keeps only those whose time of
        /// concentration is calculated with TR55. Objects that are not catchments are dropped. It
        /// uses the caller's transaction because the caller goes on to read FlowPath segments from
        /// the returned catchments, which needs that transaction to still be open.
        /// </summary>
        private static List<Catchment> GetCatchmentsUsingTR55(List<Autodesk_aec_water_payload_elementSpec_inflow_1_0_0> inflows, Transaction tx)
        {
            return [.. inflows
                .Select(inflow => tx.GetObject(DrainageSystemReader.getObjectFromGuid(inflow.Id), OpenMode.ForRead) as Catchment)
                .Where(catchment => catchment != null && catchment.TimeOfConcentrationCalculationMethod == TimeOfConcentrationCalculationMethod.TR55)
                .Select(catchment => catchment!)];
        }

        /// <summary>
        /// Row 1 holds the headers in bold and data starts at row 2, column 1. Each inner list of
        /// dataRows becomes one row, so each row's entries must follow the header order.
        /// </summary>
        private static void WriteTableToWorksheet(IXLWorksheet worksheet, List<string> headers, List<List<object>> dataRows)
        {
            worksheet.Row(1).Style.Font.SetBold();
            // The headers are wrapped in a one-element list so InsertData writes them across a
            // single row instead of down a column.
            worksheet.Cell(1, 1).InsertData(new List<List<string>> { headers });
            worksheet.Cell(2, 1).InsertData(dataRows);
            // Column widths are adjusted after the data is inserted, so the adjustment sees the
            // final cell contents.
            WorksheetFormatter.AdjustColumContents(worksheet, MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);
        }
        #endregion Constructor

        #region Time Of Concentration Flow Segments
        /// <summary>
        /// Lists every TR55 flow segment of the qualifying catchments, one row per segment, with a
        /// running travel-time total per catchment. An inflow qualifies only if its payload runoff
        /// type is time-area, SCS or SBUH and its drawing Catchment also uses TR55.
        /// </summary>
        public void AddTocFlowSegments()
        {
            // Type ids compared against RunOffDetails.Typeid. The SWMM sheet filters the same way
            // with its own id string, while the other runoff sheets match on the runoff-details
            // type instead.
            var timeArea = "autodesk.aec.water:runoffDetails.timeOfConcentration-1.0.0";
            var scs = "autodesk.aec.water:runoffDetails.scs-1.0.0";
            var sbuh = "autodesk.aec.water:runoffDetails.sbuh-1.0.0";

            // Inflows whose WaterInflow is not a catchment info object fail the pattern and are
            // skipped before any database access.
            var inflowsWithToc = _drainageSystem.Inflows.Values
                .Where(i => i.WaterInflow is Autodesk_aec_water_component_catchment_1_0_1_infoObj c &&
                (c.Value.RunOffDetails.Typeid == timeArea || c.Value.RunOffDetails.Typeid == scs || c.Value.RunOffDetails.Typeid == sbuh))
                .ToList();
            if (inflowsWithToc.Count == 0)
                return;

            // Declared with using at method scope, so the transaction stays open through the
            // segment loop below, where FlowPath and the segment properties are read from the
            // catchments.
            using var tx = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            var catchmentsWithTOC = GetCatchmentsUsingTR55(inflowsWithToc, tx);
            if (catchmentsWithTOC.Count == 0)
                return;

            // The sheet is added only after both early returns. When no catchment uses TR55, the
            // workbook gets no empty flow-segment sheet.
            var worksheet = _workbook.AddWorksheet(Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS);

            // There are 13 columns, and GetTOCFlowSegmentsData must return values in exactly this
            // order. Segment time and cumulative time share the TravelTime unit.
            var headers = new List<string>(13)
            {
                Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_NAME,
                Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_SEGMENT,
                Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_FLOW_TYPE,
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_LENGTH} ({GetUnitSymbol(_dimensionsMap["Length"])})",
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_SLOPE} ({GetUnitSymbol(_dimensionsMap["Slope"])})",
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_RAINFALL} ({GetUnitSymbol(_dimensionsMap["Rainfall2yr24hr"])})",
                Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_SURFACE_TYPE,
                Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_ROUGHNESS,
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_CROSS_SECTION_AREA} ({GetUnitSymbol(_dimensionsMap["CrossSectionArea"])})",
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_WETTED_PERIMETER} ({GetUnitSymbol(_dimensionsMap["WettedPerimeter"])})",
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_VELOCITY} ({GetUnitSymbol(_dimensionsMap["Velocity"])})",
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_TIME} ({GetUnitSymbol(_dimensionsMap["TravelTime"])})",
                $"{Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_CUMULATIVE_TIME} ({GetUnitSymbol(_dimensionsMap["TravelTime"])})"
            };

            var dataRows = new List<List<object>>();
            foreach (var catchment in catchmentsWithTOC)
            {
                if (catchment == null)
                    continue;

                int segsCount = catchment.FlowPath.FlowSegmentCount;
                // Reset for each catchment, so the cumulative time restarts at zero on every
                // catchment's first segment.
                double cumulativeTime = 0.0;
                for (int i = 0; i < segsCount; i++)
                {
                    FlowSegment flowSegment = catchment.FlowPath.GetFlowSegmentAt(i);
                    // A segment without a calculated travel time adds nothing. For example, travel
                    // times 0.1, uncalculated and 0.3 give running totals 0.1, 0.1 and 0.4, and
                    // the middle row shows a blank cumulative cell because its own time is not
                    // calculated.
                    cumulativeTime += flowSegment.IsTravelTimeCalculated ? flowSegment.TravelTime : 0.0;
                    List<object> row = GetTOCFlowSegmentsData(flowSegment, catchment.Name, cumulativeTime);
                    dataRows.Add(row);
                }
            }

            WriteTableToWorksheet(worksheet, headers, dataRows);
        }
        #endregion Time Of Concentration Flow Segments

        /// <summary>
        /// Builds one flow-segment row in header order. Columns that do not apply to the segment's
        /// flow type hold an empty string instead of a number, so they appear as blank cells.
        /// </summary>
        private List<object> GetTOCFlowSegmentsData(FlowSegment flowSegment, string catchmentName, double cumulativeTime)
        {
            // Which type-specific columns are filled: rainfall only for Sheet, surface type only
            // for ShallowConcentrated, Manning roughness for every type except
            // ShallowConcentrated, and cross-section area and wetted perimeter only for Channel.
            var result = new List<object>(13)
            {
            catchmentName,
            flowSegment.Index,
            FlowType(flowSegment.FlowType),
            DrainageSiteUnitMap.ConvertToTargetUnit(flowSegment.Length, _dimensionsMap["Length"]),
            (flowSegment.Slope != 0) ? DrainageSiteUnitMap.ConvertToTargetUnit(flowSegment.Slope, _dimensionsMap["Slope"]) : 0,
            (flowSegment.FlowType == TR55FlowSegmentType.Sheet) ? DrainageSiteUnitMap.ConvertToTargetUnit(flowSegment.Rainfall2yr24hr, _dimensionsMap["Rainfall2yr24hr"]) : string.Empty,
            (flowSegment.FlowType == TR55FlowSegmentType.ShallowConcentrated) ? SurfaceType(flowSegment.SurfaceType) : string.Empty,
            (flowSegment.FlowType != TR55FlowSegmentType.ShallowConcentrated) ? flowSegment.ManningRoughness : string.Empty,
            (flowSegment.FlowType == TR55FlowSegmentType.Channel) ? DrainageSiteUnitMap.ConvertToTargetUnit(flowSegment.CrossSectionArea, _dimensionsMap["CrossSectionArea"]) : string.Empty,
            (flowSegment.FlowType == TR55FlowSegmentType.Channel) ? DrainageSiteUnitMap.ConvertToTargetUnit(flowSegment.WettedPerimeter, _dimensionsMap["WettedPerimeter"]) : string.Empty,
            (flowSegment.FlowType != TR55FlowSegmentType.Sheet && flowSegment.IsTravelTimeCalculated) ? DrainageSiteUnitMap.ConvertToTargetUnit(UnitConversion.ConvertValueToMetres(flowSegment.Velocity), _dimensionsMap["Velocity"]) : string.Empty,
            flowSegment.IsTravelTimeCalculated ? DrainageSiteUnitMap.ConvertToTargetUnit(flowSegment.TravelTime, _dimensionsMap["TravelTime"]) : string.Empty,
            flowSegment.IsTravelTimeCalculated ? DrainageSiteUnitMap.ConvertToTargetUnit(cumulativeTime, _dimensionsMap["TravelTime"]) : string.Empty
            };
            return result;
        }

        #region Time Of Concentration Flow Segments
        /// <summary>
        /// Maps the three TR55 segment types to display strings; any other value gives an empty
        /// cell.
        /// </summary>
        private static string FlowType(TR55FlowSegmentType flowType_)
        {
            return flowType_ switch
            {
                TR55FlowSegmentType.Sheet => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_SHEET,
                TR55FlowSegmentType.ShallowConcentrated => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_SHALLOW_CONCENTRATED,
                TR55FlowSegmentType.Channel => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_CHANNEL,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Maps the shallow-flow surface types to display strings; an unlisted value gives an empty
        /// string.
        /// </summary>
        static string SurfaceType(ShallowFlowSurfaceType surfaceType_)
        {
            return surfaceType_ switch
            {
                ShallowFlowSurfaceType.Unpaved => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_UNPAVED,
                ShallowFlowSurfaceType.Paved => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_PAVED,
                ShallowFlowSurfaceType.ShortGrass => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_SHORT_GRASS,
                ShallowFlowSurfaceType.CultivatedStraight => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_CULTIVATED_STRAIGHT,
                ShallowFlowSurfaceType.Woodland => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_WOODLAND,
                ShallowFlowSurfaceType.NearlyBare => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_NEARLY_BARE,
                ShallowFlowSurfaceType.GrassedWaterway => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_GRASSED_WATERWAY,
                ShallowFlowSurfaceType.ForestWithHeavyLitter => Resources.EXPORT_INFLOWS_TOC_FLOW_SEGMENTS_FOREST_HEAVY_LITTER,
                _ => string.Empty,
            };
        }
        #endregion Time Of Concentration Flow Segments

        #region Time Area Runoff
        /// <summary>
        /// Writes one row per catchment whose runoff details are the time-of-concentration type.
        /// The rows follow the enumeration order of the filtered dictionary.
        /// </summary>
        public void AddTimeAreaRunoff()
        {
            // The dictionary keeps the payload's keys, but the method lookup later uses each
            // inflow's Id, which is what GetTimeOfConcentrationMethods keys its result by.
            var inflows = _drainageSystem.Inflows.Where(kvp => kvp.Value.WaterInflow is Autodesk_aec_water_component_catchment_1_0_1_infoObj c && c.Value.RunOffDetails is Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0_infoObj)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            if (inflows.Count == 0)
                return;

            var worksheetName = Resources.TIME_AREA_RUNOFF;
            var worksheet = _workbook.AddWorksheet(worksheetName);

            // This opens its own short read transaction on the working database; the rows below
            // read only the payload plus the strings returned here.
            var tocMethodList = GetTimeOfConcentrationMethods(inflows);

            var headers = new List<string>
            {
                Resources.NAME ?? "",
                Resources.REFERENCE_STRUCTURE ?? "",
                $"{Resources.AREA} ({GetUnitSymbol(_dimensionsMap["area"])})",
                Resources.RUNOFF_COEFFICIENT ?? "",
                Resources.TIME_OF_CONCENTRATION_METHOD ?? "",
                $"{Resources.TIME_OF_CONCENTRATION} ({GetUnitSymbol(_dimensionsMap["timeOfConcentration"])})",
            };

            var dataRows = inflows.Values.Select<Autodesk_aec_water_payload_elementSpec_inflow_1_0_0, List<object>>(i =>
            {
                // These casts cannot fail, because the filter above admitted only inflows with
                // these exact types.
                var infoObj = (Autodesk_aec_water_component_catchment_1_0_1_infoObj)i.WaterInflow;
                var rd = (Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0_infoObj)infoObj.Value.RunOffDetails;
                return
                [
                    infoObj.Value.Name,
                    APSDrainageSystemReader.GetNodeNameByGuid(_drainageSystem, infoObj.Value.DestinationReference.ObjectId.Id) ?? string.Empty,
                    DrainageSiteUnitMap.ConvertToTargetUnit(infoObj.Value.Area, _dimensionsMap["area"]),
                    rd.Value.SummerRunoffCoefficient,
                    tocMethodList[i.Id],
                    DrainageSiteUnitMap.ConvertToTargetUnit(rd.Value.TimeOfConcentration, _dimensionsMap["timeOfConcentration"])
                ];
            }).ToList();

            WriteTableToWorksheet(worksheet, headers, dataRows);
        }
        #endregion Time Area Runoff

        #region SCS Runoff
        /// <summary>
        /// Same shape as the time-area sheet, with curve number, hydrograph shape and initial
        /// abstraction columns added.
        /// </summary>
        public void AddSCSRunoff()
        {
            var inflows = _drainageSystem.Inflows.Where(kvp => kvp.Value.WaterInflow is Autodesk_aec_water_component_catchment_1_0_1_infoObj c && c.Value.RunOffDetails is Autodesk_aec_water_runoffDetails_scs_1_0_0_infoObj)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            if (inflows.Count == 0)
                return;

            var worksheetName = Resources.SCS_RUNOFF;
            var worksheet = _workbook.AddWorksheet(worksheetName);

            var tocMethodList = GetTimeOfConcentrationMethods(inflows);

            var headers = new List<string>
            {
                Resources.NAME,
                Resources.REFERENCE_STRUCTURE,
                $"{Resources.AREA} ({GetUnitSymbol(_dimensionsMap["area"])})",
                Resources.CURVE_NUMBER,
                Resources.TIME_OF_CONCENTRATION_METHOD,
                $"{Resources.TIME_OF_CONCENTRATION} ({GetUnitSymbol(_dimensionsMap["timeOfConcentration"])})",
                Resources.SHAPE_TYPE,
                Resources.SHAPE_FACTOR,
                Resources.INITIAL_ABSTRACTION_TYPE,
                $"{Resources.INITIAL_ABSTRACTION_DEPTH} ({GetUnitSymbol(_dimensionsMap["initAbstractionDepth"])})",
                Resources.INITIAL_ABSTRACTION_FRACTION
            };

            var dataRows = inflows.Values.Select<Autodesk_aec_water_payload_elementSpec_inflow_1_0_0, List<object>>(i =>
            {
                var infoObj = (Autodesk_aec_water_component_catchment_1_0_1_infoObj)i.WaterInflow;
                // Safe by construction, because the filter admitted only SCS runoff details.
                var rd = (Autodesk_aec_water_runoffDetails_scs_1_0_0_infoObj)infoObj.Value.RunOffDetails;
                return
                [
                    infoObj.Value.Name,
                    APSDrainageSystemReader.GetNodeNameByGuid(_drainageSystem, infoObj.Value.DestinationReference.ObjectId.Id) ?? string.Empty,
                    DrainageSiteUnitMap.ConvertToTargetUnit(infoObj.Value.Area, _dimensionsMap["area"]),
                    rd.Value.PreviousCurveNumber,
                    tocMethodList[i.Id],
                    DrainageSiteUnitMap.ConvertToTargetUnit(rd.Value.TimeOfConcentration, _dimensionsMap["timeOfConcentration"]),
                    rd.Value.ShapeType == Autodesk_aec_water_runoffDetails_scs_1_0_0ShapeType._0 ? Resources.SHAPE_TYPE_CURVILINEAR : Resources.SHAPE_TYPE_TRIANGULAR,
                    rd.Value.ShapeFactor,
                    rd.Value.InitAbstractionType == Autodesk_aec_water_runoffDetails_scs_1_0_0InitAbstractionType._0 ? Resources.INITIAL_ABSTRACTION_DEPTH_TYPE : Resources.INITIAL_ABSTRACTION_FRACTION_TYPE,
                    (rd.Value.InitAbstractionDepth == 0)? string.Empty : DrainageSiteUnitMap.ConvertToTargetUnit(rd.Value.InitAbstractionDepth, _dimensionsMap["initAbstractionDepth"]),
                    (rd.Value.InitAbstractionFraction == 0)? string.Empty : rd.Value.InitAbstractionFraction
                ];
            }).ToList();

            WriteTableToWorksheet(worksheet, headers, dataRows);
        }
        #endregion SCS Runoff

        #region SBUH Runoff
        /// <summary>
        /// Exports SBUH runoff inflows to a new worksheet in the workbook.
        /// </summary>
        public void AddSBUHRunoff()
        {
            // The columns are the same as on the time-area sheet, except that a curve number takes
            // the runoff coefficient's place.
            var inflows = _drainageSystem.Inflows.Where(kvp => kvp.Value.WaterInflow is Autodesk_aec_water_component_catchment_1_0_1_infoObj c && c.Value.RunOffDetails is Autodesk_aec_water_runoffDetails_sbuh_1_0_0_infoObj)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            if (inflows.Count == 0)
                return;

            var worksheetName = Resources.SBUH_RUNOFF;
            var worksheet = _workbook.AddWorksheet(worksheetName);

            // Every inflow passed in gets an entry, so tocMethodList[i.Id] below always finds its
            // key.
            var tocMethodList = GetTimeOfConcentrationMethods(inflows);

            var headers = new List<string>
            {
                Resources.NAME,
                Resources.REFERENCE_STRUCTURE,
                $"{Resources.AREA} ({GetUnitSymbol(_dimensionsMap["area"])})",
                Resources.CURVE_NUMBER,
                Resources.TIME_OF_CONCENTRATION_METHOD,
                $"{Resources.TIME_OF_CONCENTRATION} ({GetUnitSymbol(_dimensionsMap["timeOfConcentration"])})"
            };

            var dataRows = inflows.Values.Select<Autodesk_aec_water_payload_elementSpec_inflow_1_0_0, List<object>>(i =>
            {
                var infoObj = (Autodesk_aec_water_component_catchment_1_0_1_infoObj)i.WaterInflow;
                var rd = (Autodesk_aec_water_runoffDetails_sbuh_1_0_0_infoObj)infoObj.Value.RunOffDetails;
                return
                [
                    infoObj.Value.Name,
                    APSDrainageSystemReader.GetNodeNameByGuid(_drainageSystem, infoObj.Value.DestinationReference.ObjectId.Id) ?? string.Empty,
                    DrainageSiteUnitMap.ConvertToTargetUnit(infoObj.Value.Area, _dimensionsMap["area"]),
                    rd.Value.PreviousCurveNumber,
                    tocMethodList[i.Id],
                    DrainageSiteUnitMap.ConvertToTargetUnit(rd.Value.TimeOfConcentration, _dimensionsMap["timeOfConcentration"])
                ];
            }).ToList();

            WriteTableToWorksheet(worksheet, headers, dataRows);
        }
        #endregion SBUH Runoff

        #region SWMM Runoff
        /// <summary>
        /// Writes one 27-column row per catchment whose runoff Typeid is the SWMM id. Infiltration
        /// columns are filled only for the method the catchment actually uses.
        /// </summary>
        public void AddSwmmRunoff()
        {
            // The first Select yields null for non-catchment inflows, and the Where removes them
            // before the Typeid is read. The list therefore holds the unwrapped catchment values.
            List<Autodesk_aec_water_component_catchment_1_0_1> inflows = [.. _drainageSystem.Inflows.Values
                .Select(i => i.WaterInflow as Autodesk_aec_water_component_catchment_1_0_1_infoObj)
                .Where(c => c != null && c.Value.RunOffDetails.Typeid == "autodesk.aec.water:runoffDetails.swmm-1.0.0")
                .Select(c => c?.Value)];

            if (inflows.Count == 0)
                return;

            // The header unit for the infiltration rates is chosen from the drawing unit. The rate
            // values below go through ConvertValueToInchesPerHour, which keeps metres per hour in
            // a metric drawing and gives inches per hour otherwise, as the header shows.
            var unit = UnitConversion.GetDrawingUnit() == DrawingUnitType.Metric
            ? Resources.SPEED_UNIT_METERPERHOUR
            : Resources.SPEED_UNIT_INCHPERHOUR;

            // The sheet is added only once at least one SWMM catchment exists.
            var worksheet = _workbook.AddWorksheet(Resources.EXPORT_INFLOWS_SWMM_HEADER);

            // This order must match the list built in GetSwmmInflowData: shared area and routing
            // data first, then the Horton, Green-Ampt and SCS-CN infiltration groups.
            var headers = new List<string>(27)
            {
                Resources.NAME,
                Resources.REFERENCE_STRUCTURE,
                $"{Resources.AREA} ({GetUnitSymbol(_dimensionsMap["area"])})",
                $"{Resources.EXPORT_INFLOWS_SWMM_PERCENT_IMPERVIOUS} (%)",
                $"{Resources.EXPORT_INFLOWS_SWMM_AVERAGE_SLOPE} ({GetUnitSymbol(_dimensionsMap["averageSlope"])})",
                $"{Resources.EXPORT_INFLOWS_SWMM_EQUIVALENT_WIDTH} ({GetUnitSymbol(_dimensionsMap["equivalentWidth"])})",
                Resources.EXPORT_INFLOWS_SWMM_INTERNAL_ROUTING,
                $"{Resources.EXPORT_INFLOWS_SWMM_ROUTING_PERCENTAGE} (%)",
                $"{Resources.EXPORT_INFLOWS_SWMM_IMPERVIOUS_AREA} ({GetUnitSymbol(_dimensionsMap["area"])})",
                $"{Resources.EXPORT_INFLOWS_SWMM_IMPERVIOUS_DEPRESSION_STORAGE_DEPTH} ({GetUnitSymbol(_dimensionsMap["imperviousDepressionDepth"])})",
                Resources.EXPORT_INFLOWS_SWMM_IMPERVIOUS_MANNING,
                $"{Resources.EXPORT_INFLOWS_SWMM_IMPERVIOUS_NO_DEPRESSION} (%)",
                $"{Resources.EXPORT_INFLOWS_SWMM_PERVIOUS_AREA} ({GetUnitSymbol(_dimensionsMap["area"])})",
                $"{Resources.EXPORT_INFLOWS_SWMM_PERVIOUS_DEPRESSION_STORAGE_DEPTH} ({GetUnitSymbol(_dimensionsMap["perviousDepressionDepth"])})",
                Resources.EXPORT_INFLOWS_SWMM_PERVIOUS_MANNING,
                Resources.EXPORT_INFLOWS_SWMM_INFILTRATION_METHOD,
                Resources.EXPORT_INFLOWS_SWMM_SUB_METHOD,
                $"{Resources.EXPORT_INFLOWS_SWMM_MAX_INFILTRATION_RATE} ({unit})",
                $"{Resources.EXPORT_INFLOWS_SWMM_MIN_INFILTRATION_RATE} ({unit})",
                $"{Resources.EXPORT_INFLOWS_SWMM_MAX_INFILTRATION_VOLUME} ({GetUnitSymbol(_dimensionsMap["maxInfiltrationVolume"])})",
                Resources.EXPORT_INFLOWS_SWMM_DECAY_CONSTANT,
                $"{Resources.EXPORT_INFLOWS_SWMM_HORTON_DRYING_TIME} ({GetUnitSymbol(_dimensionsMap["hortonDryingTime"])})",
                $"{Resources.EXPORT_INFLOWS_SWMM_SUCTION_HEAD} ({GetUnitSymbol(_dimensionsMap["suctionHead"])})",
                Resources.EXPORT_INFLOWS_SWMM_CONDUCTIVITY,
                Resources.EXPORT_INFLOWS_SWMM_INITIAL_DEFICIT,
                Resources.EXPORT_INFLOWS_SWMM_COMPOSITE_CURVE_NUMBER,
                $"{Resources.EXPORT_INFLOWS_SWMM_SCS_DRYING_TIME} ({GetUnitSymbol(_dimensionsMap["scsDryingTime"])})"
            };

            var dataRows = new List<List<object>>();
            foreach (var inflow in inflows)
            {
                if (inflow == null)
                    continue;

                // The catchment was matched by Typeid string. If its RunOffDetails is not the SWMM
                // info type, GetSwmmInflowData returns an empty list, which InsertData writes as
                // an empty row.
                var row = GetSwmmInflowData(inflow, _drainageSystem);
                dataRows.Add(row);
            }

            WriteTableToWorksheet(worksheet, headers, dataRows);
        }

        /// <summary>
        /// Builds one SWMM row. The area split and the infiltration-method selection are computed
        /// first, so the list below can be filled in header order.
        /// </summary>
        private List<object> GetSwmmInflowData(Autodesk_aec_water_component_catchment_1_0_1 inflow, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds)
        {
            var swmmData = (inflow.RunOffDetails as Autodesk_aec_water_runoffDetails_swmm_1_0_0_infoObj)?.Value;
            if (swmmData == null)
                return [];

            // The impervious share is taken from the area after conversion to target units. For
            // example, an area of 2.0 with 25 percent impervious gives 2.0 × 0.25 = 0.5, and the
            // pervious area is 2.0 − 0.5 = 1.5.
            double imperviousArea = DrainageSiteUnitMap.ConvertToTargetUnit(inflow.Area, _dimensionsMap["area"]) * (swmmData.ImperviousPercentage / 100.0);
            double perviousArea = DrainageSiteUnitMap.ConvertToTargetUnit(inflow.Area, _dimensionsMap["area"]) - imperviousArea;

            // At most one element of the tuple is non-null, chosen by the infiltration method's
            // runtime type. The casts give each null its type so the three switch arms agree on
            // one tuple type. An unrecognised method leaves all three null, which blanks every
            // infiltration column.
            var (horton, greenAmpt, scsCn) = swmmData.InfiltrationMethod switch
            {
                Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj h => (h.Value, (Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0)null, (Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0)null),
                Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj ga => ((Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0)null, ga.Value, null),
                Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0_infoObj scs => ((Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0)null, (Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0)null, scs.Value),
                _ => ((Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0)null, (Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0)null, (Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0)null)
            };

            var result = new List<object>(27)
            {
                inflow.Name,
                APSDrainageSystemReader.GetNodeNameByGuid(ds, inflow.DestinationReference.ObjectId.Id),
                DrainageSiteUnitMap.ConvertToTargetUnit(inflow.Area, _dimensionsMap["area"]),
                swmmData.ImperviousPercentage,
                DrainageSiteUnitMap.ConvertToTargetUnit(swmmData.AverageSlope, _dimensionsMap["averageSlope"]),
                DrainageSiteUnitMap.ConvertToTargetUnit(swmmData.EquivalentWidth, _dimensionsMap["equivalentWidth"]),
                InternalRouting(swmmData.InternalRouting),
                swmmData.RoutingPercentage,
                imperviousArea,
                DrainageSiteUnitMap.ConvertToTargetUnit(swmmData.ImperviousDepressionDepth, _dimensionsMap["imperviousDepressionDepth"]),
                swmmData.ImperviousManningsRoughness,
                swmmData.ImperviousNoDepression,
                perviousArea,
                DrainageSiteUnitMap.ConvertToTargetUnit(swmmData.PerviousDepressionDepth, _dimensionsMap["perviousDepressionDepth"]),
                swmmData.PerviousManningsRoughness,
                InfiltrationMethod(swmmData.InfiltrationMethod),
                IsModified(swmmData.InfiltrationMethod),
                horton != null ? UnitConversion.ConvertValueToInchesPerHour(horton.MaxInfiltrationRate) : string.Empty,
                horton != null ? UnitConversion.ConvertValueToInchesPerHour(horton.MinInfiltrationRate) : string.Empty,
                horton != null ? DrainageSiteUnitMap.ConvertToTargetUnit(horton.MaxInfiltrationVolume, _dimensionsMap["maxInfiltrationVolume"]) : string.Empty,
                horton != null ? horton.DecayConstant : string.Empty,
                horton != null ? DrainageSiteUnitMap.ConvertToTargetUnit(horton.DryingTime, _dimensionsMap["hortonDryingTime"]) : string.Empty,
                greenAmpt != null ? DrainageSiteUnitMap.ConvertToTargetUnit(greenAmpt.SuctionHead, _dimensionsMap["suctionHead"]) : string.Empty,
                greenAmpt != null ? greenAmpt.Conductivity : string.Empty,
                greenAmpt != null ? greenAmpt.InitDeficit : string.Empty,
                scsCn != null ? scsCn.CurveNumber : string.Empty,
                scsCn != null ? DrainageSiteUnitMap.ConvertToTargetUnit(scsCn.DryingTime, _dimensionsMap["scsDryingTime"]) : string.Empty
            };
            return result;
        }

        /// <summary>
        /// Maps the routing enum values _0, _1 and _2 to direct, to-pervious and to-impervious
        /// labels. Any other value gives an empty string.
        /// </summary>
        private static string InternalRouting(global::Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting internalRouting_)
        {
            return internalRouting_ switch
            {
                global::Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting._0 => Resources.EXPORT_INFLOWS_SWMM_INTERNAL_ROUTING_DIRECT,
                global::Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting._1 => Resources.EXPORT_INFLOWS_SWMM_INTERNAL_ROUTING_TO_PERVIOUS,
                global::Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting._2 => Resources.EXPORT_INFLOWS_SWMM_INTERNAL_ROUTING_TO_IMPERVIOUS,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Names the infiltration method from its runtime type; any type other than Horton,
        /// Green-Ampt or SCS-CN, including null, gives an empty cell.
        /// </summary>
        private static string InfiltrationMethod(InfiltrationMethod_infoObj_base infiltrationMethod_)
        {
            return infiltrationMethod_ switch
            {
                Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj => Resources.EXPORT_INFLOWS_SWMM_INFILTRATION_HORTON,
                Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj => Resources.EXPORT_INFLOWS_SWMM_INFILTRATION_GREEN_AMPT,
                Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0_infoObj => Resources.EXPORT_INFLOWS_SWMM_INFILTRATION_SCS_CN,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Only Horton and Green-Ampt entries whose IsModified is true are labelled modified.
        /// SCS-CN, unknown types and null always show as standard.
        /// </summary>
        private static string IsModified(InfiltrationMethod_infoObj_base infiltrationMethod)
        {
            return infiltrationMethod switch
            {
                Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj { Value.IsModified: true } => Resources.EXPORT_INFLOWS_SWMM_INFILTRATION_MODIFIED,
                Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj { Value.IsModified: true } => Resources.EXPORT_INFLOWS_SWMM_INFILTRATION_MODIFIED,
                _ => Resources.EXPORT_INFLOWS_SWMM_INFILTRATION_STANDARD
            };
        }
        #endregion SWMM Runoff
    }
}

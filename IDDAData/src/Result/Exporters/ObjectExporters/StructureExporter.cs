using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.DrainageSystem;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Data.Resources;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;
using Autodesk.Civil.IDDA.Data.Utils;
using ClosedXML.Excel;
using System.Collections.Frozen;
using Manhole = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_manhole_1_0_0;
using Structure = Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_structure_1_0_0;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters;

public static class StructureExporter
{
    /// <summary>
    /// Values passed unchanged to WorksheetFormatter.AdjustColumContents in Export, in the order
    /// MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH; nothing else in this class reads them.
    /// </summary>
    private static readonly int MIN_COL_WIDTH = 10;
    private static readonly int MAX_COL_WIDTH = 30;
    private static readonly int MAX_COL_WIDTH_CHECK = 1;

    /// <summary>
    /// Exports Structure data into an Excel worksheet.
    /// </summary>
    /// <param name="workbook">The workbook to which the data will be exported.</param>
    /// <param name="ds">The drainage system containing structure objects.</param>
    public static void Export(XLWorkbook workbook, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds)
    {
        // Every key read below (coverLevel, northing, easting, invertLevel, sumpDepth,
        // innerDiameterLength, innerWidth, chamberDepth) must exist in this map, because the
        // FrozenDictionary indexer throws KeyNotFoundException on a missing key.
        var unitMapDictionary = InputTargetDimensionMap
            .GetAvailableDimensionMap(InputTargetDimensionMap.ObjectCategory.Structure);

        var ws = workbook.AddWorksheet(Resources.Resources.EXPORT_INPUT_STRUCTURES_HEADER);

        // Style Header
        ws.Row(1).Style.Font.SetBold();

        // Thirteen column titles, with the unit symbol from the dimension map appended in
        // parentheses to each measured column; inner diameter and inner length share the
        // innerDiameterLength unit, so both show the same symbol. Every row list built by the
        // GetStructureData overloads and GetOutfallStructureData must follow this order and count.
        List<string> structureHeader = new()
        {
            Resources.Resources.NAME ?? string.Empty,
            Resources.Resources.EXPORT_STRUCTURE_PART_TYPE ?? string.Empty,
            Resources.Resources.EXPORT_STRUCTURE_STRUCTURE_TYPE ?? string.Empty,
            $"{Resources.Resources.EXPORT_STRUCTURE_RIM_ELEVATION} ({unitMapDictionary["coverLevel"].GetUnitSymbol()})",
            $"{Resources.Resources.EXPORT_STRUCTURE_NORTHING} ({unitMapDictionary["northing"].GetUnitSymbol()})",
            $"{Resources.Resources.EXPORT_STRUCTURE_EASTING} ({unitMapDictionary["easting"].GetUnitSymbol()})",
            $"{Resources.Resources.EXPORT_STRUCTURE_SUMP_ELEVATION} ({unitMapDictionary["invertLevel"].GetUnitSymbol()})",
            $"{Resources.Resources.EXPORT_STRUCTURE_SUMP_DEPTH} ({unitMapDictionary["sumpDepth"].GetUnitSymbol()})",
            Resources.Resources.EXPORT_STRUCTURE_SHAPE ?? string.Empty,
            $"{Resources.Resources.EXPORT_STRUCTURE_INNER_DIAMETER} ({unitMapDictionary["innerDiameterLength"].GetUnitSymbol()})",
            $"{Resources.Resources.EXPORT_STRUCTURE_INNER_LENGTH} ({unitMapDictionary["innerDiameterLength"].GetUnitSymbol()})",
            $"{Resources.Resources.EXPORT_STRUCTURE_INNER_WIDTH} ({unitMapDictionary["innerWidth"].GetUnitSymbol()})",
            $"{Resources.Resources.EXPORT_STRUCTURE_CHAMBER_DEPTH} ({unitMapDictionary["chamberDepth"].GetUnitSymbol()})"
        };

        // The transpose flag lays the list out across row 1, one title per column, instead of down
        // column A.
        ws.Cell(1, 1).InsertData(structureHeader, true);
        // Runs after the header row is written and before any data rows are inserted.
        WorksheetFormatter.AdjustColumContents(ws, MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);

        // Rows are produced in the key order of ds.Structures; this same list drives both the
        // raw-data pass and the row loop.
        List<string> structureIds = ds.Structures.Keys.ToList();
        // All Civil 3D lookups for the structures happen here in one transaction, before any row
        // is built; ids with no drawing object or whose object is not a Civil 3D Structure get no
        // entry.
        var rawStructureDatas = GetRawStructureData(structureIds);
        List<List<object>> structuresDatas = new();
        foreach (string structureId in structureIds)
        {
            // Same ObjectId.Null test that GetRawStructureData applies, so structures with no
            // drawing object are left out of the sheet before the raw-data lookup below.
            if (DrainageSystemReader.getObjectFromGuid(structureId) == ObjectId.Null) continue;
            Autodesk_aec_water_payload_elementSpec_structure_1_0_0 structure = ds.Structures[structureId];
            StructureExportRawData rawData = rawStructureDatas[structureId];
            // The model's WaterStructure wrapper decides which overload produces the 13 cells for
            // this row.
            List<object> structureData = GetStructureData(structure.WaterStructure, rawData, unitMapDictionary);
            structuresDatas.Add(structureData);
        }
        // Each inner list becomes one row starting at column A, so the first structure lands in
        // row 2 directly under the header.
        ws.Cell(2, 1).InsertData(structuresDatas);

        // The same raw-data dictionary, keyed by structure id, is handed to StructureInletExporter
        // together with the workbook and drainage system.
        StructureInletExporter.Export(workbook, ds, rawStructureDatas);
    }

    /// <summary>
    /// Gets structure data based on the type of base structure.
    /// </summary>
    /// <param name="baseStructure">Base structure common values of a drainage system.</param>
    /// <param name="rawData">Raw structure data common values retrieved directly from civil3d.</param>
    /// <param name="dimensionsMap">Dimension mapping used when exporting drainage system into excel (for example: degree to radian, feet to meter, etc).</param>
    /// <exception cref="NotImplementedException">Throws exception for unhandled base structure type.</exception>
    private static List<object> GetStructureData(
        Water_structure_infoObj_base baseStructure,
        StructureExportRawData rawData,
        FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        // Dispatches on the runtime wrapper type and unwraps its Value, so overload resolution
        // picks the Manhole or Structure version by the static type of Value; any other wrapper
        // type throws NotImplementedException.
        return baseStructure switch
        {
            Autodesk_aec_water_component_manhole_1_0_0_infoObj manhole => GetStructureData(manhole.Value, rawData, dimensionsMap),
            Autodesk_aec_water_component_structure_1_0_0_infoObj structure => GetStructureData(structure.Value, rawData, dimensionsMap),
            _ => throw new NotImplementedException()
        };
    }

    /// <summary>
    /// Gets common structure data which are stored in a custom dictionary that need to
    /// be retrieved directly from Autodesk Civil 3D.
    /// </summary>
    /// <param name="structuresIds">Drainage system's structures id.</param>
    /// <returns>Structure's common data retrieved directly from Civil 3D.</returns>
    private static Dictionary<string, StructureExportRawData> GetRawStructureData(List<string> structuresIds)
    {
        // Keyed by the drainage-system id string; ids that fail either check in the loop are
        // simply absent from the result.
        Dictionary<string, StructureExportRawData> rawStructureDatas = new();

        // One read-only transaction covers every structure; it is disposed without commit since
        // nothing is modified.
        using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            foreach (string structureId in structuresIds)
            {
                ObjectId objectId = DrainageSystemReader.getObjectFromGuid(structureId);
                if (objectId == ObjectId.Null) continue;

                // Objects that resolve but are not Civil 3D Structures are skipped, the same as
                // unresolved ids.
                if (tr.GetObject(objectId, OpenMode.ForRead) is not Autodesk.Civil.DatabaseServices.Structure structure)
                    continue;

                // Enum values become localized text; a null resource yields an empty string, and
                // any part type not listed falls to the undefined text.
                var partTypeDescription = structure.PartType switch
                {
                    PartType.Null => Resources.Resources.EXPORT_STRUCTURE_PART_TYPE_NULL ?? string.Empty,
                    PartType.Junction => Resources.Resources.EXPORT_STRUCTURE_PART_TYPE_JUNCTION ?? string.Empty,
                    PartType.InletOutlet => Resources.Resources.EXPORT_STRUCTURE_PART_TYPE_INLET_OUTLET ?? string.Empty,
                    _ => Resources.Resources.EXPORT_STRUCTURE_UNDEFINED ?? string.Empty,
                };

                // Only the five listed structure types get their own text; every other type shows
                // the undefined text.
                var structureTypeDescription = structure.StructureType switch
                {
                    PipeNetworkStructureType.GratedInlet => Resources.Resources.EXPORT_STRUCTURE_TYPE_GRATE_INLET ?? string.Empty,
                    PipeNetworkStructureType.CurbInlet => Resources.Resources.EXPORT_STRUCTURE_TYPE_CURB_INLET ?? string.Empty,
                    PipeNetworkStructureType.CombinationInlet => Resources.Resources.EXPORT_STRUCTURE_TYPE_COMBINATION_INLET ?? string.Empty,
                    PipeNetworkStructureType.Outfall => Resources.Resources.EXPORT_STRUCTURE_TYPE_OUTFALL ?? string.Empty,
                    PipeNetworkStructureType.Manhole => Resources.Resources.EXPORT_STRUCTURE_TYPE_MANHOLE ?? string.Empty,
                    _ => Resources.Resources.EXPORT_STRUCTURE_UNDEFINED ?? string.Empty,
                };

                // Shapes other than Cylinder and Box show the undefined text.
                var structureShape = structure.BoundingShape switch
                {
                    BoundingShapeType.Cylinder => Resources.Resources.EXPORT_STRUCTURE_PART_SHAPE_CYLINDER ?? string.Empty,
                    BoundingShapeType.Box => Resources.Resources.EXPORT_STRUCTURE_PART_SHAPE_BOX ?? string.Empty,
                    _ => Resources.Resources.EXPORT_STRUCTURE_UNDEFINED ?? string.Empty,
                };

                // The is-pattern groups the three inlet types first, then both && conditions
                // apply; for example a CurbInlet located ON_LINK with a set BypassTarget yields
                // that target structure's name, while a Manhole, an inlet at another location, or
                // an inlet with no target yields null. It is also null when the target object is
                // not a Structure.
                var bypassTargetName = structure.StructureType is
                    PipeNetworkStructureType.GratedInlet or
                    PipeNetworkStructureType.CurbInlet or
                    PipeNetworkStructureType.CombinationInlet &&
                    structure.InletLocation == InletLocationType.ON_LINK &&
                    structure.BypassTarget != ObjectId.Null
                    ? (tr.GetObject(structure.BypassTarget, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Structure)?.Name
                    : null;

                // Stores the id alongside the texts so GetOutfallStructureData can later reopen
                // the same drawing object from rawData.StructureId.
                rawStructureDatas[structureId] = new StructureExportRawData(
                    structureId,
                    structure.Name ?? string.Empty,
                    partTypeDescription,
                    structureTypeDescription,
                    structureShape,
                    bypassTargetName);
            }
        }

        return rawStructureDatas;
    }

    /// <summary>
    /// Gets raw structure data (data retrieved directly from civil3d) whose structure is outfall type.
    /// </summary>
    /// <param name="structureId">Outfall structure unique id.</param>
    /// <param name="dimensionsMap">Dimension map for exporting drainage system to excel (for example: degree to radian, feet to meter, etc).</param>
    /// <returns>Raw data with the type of outfall structure.</returns>
    private static OutfallExportRawData GetRawOutfallData(
        string structureId,
        FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        // Opens its own read-only transaction for each outfall, separate from the one used in
        // GetRawStructureData.
        using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            ObjectId objectId = DrainageSystemReader.getObjectFromGuid(structureId);
            // The as-cast gives null when the object is not a Structure; every value below then
            // falls back to an empty string through the null-conditional patterns.
            Autodesk.Civil.DatabaseServices.Structure? structure = tr.GetObject(objectId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Structure;

            // Values read from the drawing go through ConvertValueToMetres first and then to the
            // column's target unit; when the structure is null the cell is an empty string
            // instead.
            object rimElevation = structure?.RimElevation is double _rimElevation
                ? _rimElevation.ConvertValueToMetres().ConvertToTargetUnit(dimensionsMap["coverLevel"])
                : string.Empty;

            object sumpElevation = structure?.SumpElevation is double _sumpElevation
                ? _sumpElevation.ConvertValueToMetres().ConvertToTargetUnit(dimensionsMap["invertLevel"])
                : string.Empty;

            object sumpDepth = structure?.SumpDepth is double _sumpDepth
                ? _sumpDepth.ConvertValueToMetres().ConvertToTargetUnit(dimensionsMap["sumpDepth"])
                : string.Empty;

            // Diameter is left blank for Box shapes, because for a box InnerDiameterOrWidth holds
            // the width; any other shape reports it here as the diameter.
            object innerDiameter = structure is { BoundingShape: BoundingShapeType.Box } ||
                structure?.InnerDiameterOrWidth is not double _innerDiameter
                ? string.Empty
                : _innerDiameter.ConvertValueToMetres().ConvertToTargetUnit(dimensionsMap["innerDiameterLength"]);

            // Length is filled only for Box shapes; once the first test passes the structure is
            // known non-null, so InnerLength needs no null-conditional.
            object innerLength = structure is not { BoundingShape: BoundingShapeType.Box } ||
                structure.InnerLength is not double _innerLength
                ? string.Empty
                : _innerLength.ConvertValueToMetres().ConvertToTargetUnit(dimensionsMap["innerDiameterLength"]);

            // For Box shapes InnerDiameterOrWidth goes to the width column, converted with the
            // innerWidth unit rather than the innerDiameterLength one.
            object innerWidth = structure is not { BoundingShape: BoundingShapeType.Box } ||
                structure.InnerDiameterOrWidth is not double _innerWidth
                ? string.Empty
                : _innerWidth.ConvertValueToMetres().ConvertToTargetUnit(dimensionsMap["innerWidth"]);

            // Left blank for InletOutlet part types; otherwise the drawing's RimToSumpHeight fills
            // the chamber depth column.
            object rimToSumpHeight = structure is { PartType: PartType.InletOutlet } ||
                structure?.RimToSumpHeight is not double _rimToSumpHeight
                ? string.Empty
                : _rimToSumpHeight.ConvertValueToMetres().ConvertToTargetUnit(dimensionsMap["chamberDepth"]);

            return new OutfallExportRawData(
                rimElevation,
                sumpElevation,
                sumpDepth,
                innerDiameter,
                innerLength,
                innerWidth,
                rimToSumpHeight);
        }
    }

    /// <summary>
    /// Gets the structure data that need to export based on the object.
    /// </summary>
    /// <param name="structure">Drainage system structure.</param>
    /// <param name="rawData">Raw structure data.</param>
    private static List<object> GetStructureData(
        Manhole structure,
        StructureExportRawData rawData,
        FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        // A non-null InnerWidth marks a rectangular manhole, in which case InnerDiameterLength
        // moves to the length column; for example InnerWidth 1.2 and InnerDiameterLength 1.5 give
        // diameter empty, length 1.5 and width 1.2, while a null InnerWidth gives diameter 1.5
        // with length and width empty, each then converted to its target unit.
        object innerDiameterOrLength = structure.InnerWidth is not null
            ? string.Empty
            : structure.InnerDiameterLength.ConvertToTargetUnit(dimensionsMap["innerDiameterLength"]);

        // A null InnerWidth fails the double pattern, so round manholes get an empty width cell;
        // unlike GetRawOutfallData, model values here go straight to ConvertToTargetUnit without
        // ConvertValueToMetres.
        object innerWidth = structure.InnerWidth is not double
            ? string.Empty
            : ((double)structure.InnerWidth).ConvertToTargetUnit(dimensionsMap["innerWidth"]);

        object innerLength = structure.InnerWidth is not null
            ? structure.InnerDiameterLength.ConvertToTargetUnit(dimensionsMap["innerDiameterLength"])
            : string.Empty;

        // Northing comes from Location.Y and easting from Location.X; the diameter, length and
        // width cells hold the three values computed above in header order.
        List<object> structureData = new(13)
        {
            // Collection order must match the "List<string> structureHeader" header sequence

            rawData.StructureName,
            rawData.PartTypeDescription,
            rawData.StructureTypeDescription,
            structure.CoverLevel.ConvertToTargetUnit(dimensionsMap["coverLevel"]),
            structure.Location.Y.ConvertToTargetUnit(dimensionsMap["northing"]),
            structure.Location.X.ConvertToTargetUnit(dimensionsMap["easting"]),
            structure.InvertLevel.ConvertToTargetUnit(dimensionsMap["invertLevel"]),
            structure.SumpDepth.ConvertToTargetUnit(dimensionsMap["sumpDepth"]),
            rawData.StructureShape,
            innerDiameterOrLength,
            innerLength,
            innerWidth,
            structure.ChamberDepth.ConvertToTargetUnit(dimensionsMap["chamberDepth"]),
        };

        return structureData;
    }

    /// <summary>
    /// Gets the structure data that need to export based on the object.
    /// </summary>
    /// <param name="structure">Drainage system structure.</param>
    /// <param name="rawData">Raw structure data.</param>
    private static List<object> GetStructureData(
        Structure structure,
        StructureExportRawData rawData,
        FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        // Structures with outfall details take their measured columns from the drawing object
        // rather than from the analysis model.
        if (structure.OutfallDetail != null)
            return GetOutfallStructureData(structure, rawData, dimensionsMap);

        // Other non-manhole structures export only identity, type, coordinates and shape; the
        // remaining measured columns get empty strings so every cell still lines up under its
        // header.
        List<object> structureData = new(13)
        {
            // Collection order must match the "List<string> structureHeader" header sequence

            rawData.StructureName,
            rawData.PartTypeDescription,
            rawData.StructureTypeDescription,
            string.Empty, // coverLevel
            structure.Location.Y.ConvertToTargetUnit(dimensionsMap["northing"]),
            structure.Location.X.ConvertToTargetUnit(dimensionsMap["easting"]),
            string.Empty, // invertLevel
            string.Empty, // sumpDepth
            rawData.StructureShape,
            string.Empty, // innerDiameter
            string.Empty, // innerLength
            string.Empty, // innerWidth
            string.Empty, // chamberDepth
        };

        return structureData;
    }

    /// <summary>
    /// Gets the outfall structure data that need to export based on the object.
    /// </summary>
    /// <param name="structure">Drainage system structure.</param>
    /// <param name="rawData">Raw structure data.</param>
    private static List<object> GetOutfallStructureData(
        Structure structure,
        StructureExportRawData rawData,
        FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        // Reopens the drawing object by the id saved in the raw data, converting each value into
        // the unit named by its header column.
        var outfallData = GetRawOutfallData(rawData.StructureId, dimensionsMap);

        // Northing and easting still come from the model's Location, while the levels, depths and
        // inner dimensions come from the drawing values in outfallData.
        List<object> structureData = new(13)
        {
            // Collection order must match the "List<string> structureHeader" header sequence

            rawData.StructureName,
            rawData.PartTypeDescription,
            rawData.StructureTypeDescription,
            outfallData.RimElevation,
            structure.Location.Y.ConvertToTargetUnit(dimensionsMap["northing"]),
            structure.Location.X.ConvertToTargetUnit(dimensionsMap["easting"]),
            outfallData.SumpElevation,
            outfallData.SumpDepth,
            rawData.StructureShape,
            outfallData.InnerDiameter,
            outfallData.InnerLength,
            outfallData.InnerWidth,
            outfallData.RimToSumpHeight,
        };

        return structureData;
    }
}

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters
{
    /// <summary>
    /// Structure values read from the drawing, keyed by the drainage-system id.
    /// </summary>
    internal record StructureExportRawData(
        string StructureId,
        string StructureName,
        string PartTypeDescription,
        string StructureTypeDescription,
        string StructureShape,
        string? BypassTargetName);

    /// <summary>
    /// Outfall levels and sizes read from the drawing, converted to the target units, or an empty
    /// string where the drawing has no value.
    /// </summary>
    internal record OutfallExportRawData(
        object RimElevation,
        object SumpElevation,
        object SumpDepth,
        object InnerDiameter,
        object InnerLength,
        object InnerWidth,
        object RimToSumpHeight);
}

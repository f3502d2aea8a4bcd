using Autodesk.Civil.IDDA.Data.DrainageSystem;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters
{
    /// <summary>
    /// The unit-map statics of DrainageSiteUnitMap in the extension form StructureExporter calls.
    /// </summary>
    internal static class UnitMapExtensions
    {
        public static string GetUnitSymbol(this UnitMapWithPrecision? unitMap) => DrainageSiteUnitMap.GetUnitSymbol(unitMap);

        public static double ConvertToTargetUnit(this double value, UnitMapWithPrecision? unitMap) => DrainageSiteUnitMap.ConvertToTargetUnit(value, unitMap);
    }
}

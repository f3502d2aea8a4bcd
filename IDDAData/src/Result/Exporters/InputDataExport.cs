using Autodesk.Civil.IDDA.Data.AnalysisModel;
using ClosedXML.Excel;
using Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters
{ 
    /// <summary>
    /// Provides methods for exporting input data from a drainage system into an Excel workbook.
    /// </summary>
    /// <remarks>This class is used to organize and save drainage system data, including inflows, connections,
    /// structures, and stormwater controls, into an Excel worksheet. It relies on various exporter classes to handle
    /// specific data types and integrates with the ClosedXML library for Excel file creation.</remarks>
    public static class InputDataExport
    {
        /// <summary>
        /// Exports the specified drainage system data to an Excel worksheet within the provided workbook.
        /// </summary>
        /// <remarks>The export process includes multiple components of the drainage system, such
        /// as inflows, connections, structures, and stormwater controls. The resulting worksheet is organized to
        /// reflect the hierarchical structure of the drainage system.</remarks>
        /// <param name="workbook">The Excel workbook to which the data will be exported. The workbook must be initialized and accessible.</param>
        /// <param name="ds">The drainage system model containing the data to export. This includes inflows, connections, structures, and
        /// stormwater controls.</param>
        public static void Export(XLWorkbook workbook, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds)
        {
            // Each exporter receives the same workbook, so the order of these calls sets the order
            // in which their sheets are added.
            InflowExporter.Export(workbook, ds);
            ConnectionExporter.Export(workbook, ds);
            StructureExporter.Export(workbook, ds);
            SwcExporter.Export(workbook, ds.StormWaterControls);
            // Outlets need ds.Connections as well as the controls, presumably to resolve the
            // connections attached to each outlet.
            SwcOutletExporter.Export(workbook, ds.StormWaterControls, ds.Connections);
            SwcStorageExporter.Export(workbook, ds.StormWaterControls);
        }
    }
}

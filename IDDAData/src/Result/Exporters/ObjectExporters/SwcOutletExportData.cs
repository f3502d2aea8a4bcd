/*
 * Holds one outlet's type label and numeric values, with NaN marking a value the outlet type does
 * not supply.
 */
namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters
{
    internal record SwcOutletExportData
    {
        public string Type { get; set; } = string.Empty;
        public double InvertLevel { get; set; } = double.NaN;
        public double Width { get; set; } = double.NaN;
        public double Diameter { get; set; } = double.NaN;
        public double CoefficientOfDischarge { get; set; } = double.NaN;
    }
}

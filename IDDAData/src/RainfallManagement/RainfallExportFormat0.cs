/*
 * Defines the serialized shapes of a rainfall export, one class per format, each adding its
 * rainfall list to the metadata inherited from the base class. The Required attributes let
 * DataAnnotations validation reject a payload that is missing these members.
 */
using System.ComponentModel.DataAnnotations;
using Autodesk.Civil.IDDA.Data.AnalysisModel;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallExportFormat0 : RainfallExportFormatBase
    {
        [Required]
        public List<Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj> rainfalls { get; set; } = new();
    }

    public class RainfallExportFormat2025_04_24 : RainfallExportFormatBase
    {
        [Required]
        public List<Autodesk_aec_water_baseRainfall_1_0_0_infoObj> rainfalls { get; set; } = new();
    }

    public class RainfallExportFormat2025_06_13 : RainfallExportFormatBase
    {
        [Required]
        public List<Autodesk_aec_water_baseRainfall_1_0_0_infoObj> rainfalls { get; set; } = new();

        [Required]
        public Dictionary<string, Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0> customDistributions { get; set; } = new();
    }
}

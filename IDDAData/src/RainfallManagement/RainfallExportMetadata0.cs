/*
 * Metadata classes paired with the export formats: per rainfall set id, the labels and analysis
 * flags of its events, and in the later format also custom distribution labels keyed by pattern
 * id.
 */
using System.ComponentModel.DataAnnotations;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallExportMetadata0 : RainfallExportMetadataBase
    {
        [Required]
        public Dictionary<string, RainfallMetadata0> rainfalls { get; set; } = new();
    }

    public class RainfallExportMetadata2025_06_13 : RainfallExportMetadataBase
    {
        [Required]
        public Dictionary<string, RainfallMetadata0> rainfalls { get; set; } = new();

        [Required]
        public Dictionary<string, CustomDistributionsMetadata0> customDistributions { get; set; } = new();
    }
}

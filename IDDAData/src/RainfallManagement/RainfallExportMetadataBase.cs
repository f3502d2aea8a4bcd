/*
 * Base of the export metadata, carrying the version field shared by every metadata format.
 */
using System.ComponentModel.DataAnnotations;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallExportMetadataBase
    {
        [Required]
        public Version nodVersion { get; set; } = new();
    }
}

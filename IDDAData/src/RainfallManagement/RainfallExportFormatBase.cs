/*
 * Common root of the export formats, holding the metadata every format carries.
 */
using System.ComponentModel.DataAnnotations;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallExportFormatBase
    {
        [Required]
        public RainfallExportMetadataBase metadata { get; set; } = new();
    }
}

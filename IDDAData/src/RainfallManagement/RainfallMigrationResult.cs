/*
 * Holds migrated rainfall data as a string and a flag telling whether an update is required.
 */
using System.ComponentModel.DataAnnotations;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallMigrationResult
    {
        [Required]
        public string rainfallData { get; set; } = string.Empty;

        public bool requiresUpdate { get; set; }
    }
}

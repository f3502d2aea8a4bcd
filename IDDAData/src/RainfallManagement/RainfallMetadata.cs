/*
 * Metadata records stored beside exported rainfall: for each event its label and whether it is
 * used in analysis, grouped per set, and for custom distributions a label and an optional
 * rainfall.
 */
using System.ComponentModel.DataAnnotations;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallEventMetadata0
    {
        [Required]
        public string eventLabel { get; set; } = string.Empty;

        [Required]
        public bool useInAnalysis { get; set; }
    }

    public class RainfallMetadata0
    {
        [Required]
        public Dictionary<string, RainfallEventMetadata0> events { get; set; } = new();
    }

    public class CustomDistributionsMetadata0
    {
        [Required]
        public string label { get; set; } = string.Empty;

        public Rainfall? rainfall { get; set; }
    }
}

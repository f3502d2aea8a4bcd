/*
 * Records holding per-rainfall selection data (label, id, type, selected and total event counts,
 * maximum runtime, selected flag), gathered into one output list.
 */
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria
{
    public record AnalysisRainfallsSelection
    {
        public required string rainfallLabel { get; set; }
        public required string rainfallId { get; set; }
        public required string rainfallType { get; set; }
        public required int selectedEventsCount { get; set; }
        public required int totalEventsCount { get; set; }
        public required double maxRuntime { get; set; }
        public required bool isSelected { get; set; }
    }

    public record AnalysisCriteriaOutput
    {
        /// <summary>
        /// Record equality compares this sequence by reference, so two outputs holding equal
        /// entries in different collections are unequal.
        /// </summary>
        public required IEnumerable<AnalysisRainfallsSelection> rainfallSelection { get; set; }
    }
}

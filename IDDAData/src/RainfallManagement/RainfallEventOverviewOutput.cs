namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an overview of a rainfall event, containing basic information about the event.
    /// </summary>
    public record class RainfallEventOverviewOutput
    {
        /// <summary>
        /// Gets or sets the label of the rainfall event.
        /// </summary>
        public required string eventLabel { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the rainfall event.
        /// </summary>
        public required string eventId { get; set; }

        /// <summary>
        /// Gets or sets the runtime of the rainfall event in hours.
        /// </summary>
        public required double runtime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the rainfall event should be used in analysis.
        /// </summary>
        public required bool useInAnalysis { get; set; }
    } 
}

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an overview of a rainfall set, including its label, ID, type, and associated events.
    /// </summary>
    public record class RainfallSetOverviewOutput
    {
        /// <summary>
        /// Gets or sets the label of the rainfall set.
        /// </summary>
        public required string rainfallLabel { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the rainfall set.
        /// </summary>
        public required string rainfallId { get; set; }

        /// <summary>
        /// Gets or sets the type of the rainfall set (e.g., Known or Distribution Based).
        /// </summary>
        public required string rainfallType { get; set; }

        /// <summary>
        /// Gets or sets the collection of overviews for the associated rainfall events.
        /// </summary>
        public required IEnumerable<RainfallEventOverviewOutput> eventsOverviews { get; set; } = [];

        /// <summary>
        /// Gets or sets the maximum runtime of the rainfall set in hours.
        /// </summary>
        public required double maxRuntime { get; set; }
    }
}

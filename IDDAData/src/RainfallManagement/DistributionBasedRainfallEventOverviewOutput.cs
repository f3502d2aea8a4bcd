namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an overview of a distribution-based rainfall event, including its reference, distribution type, and duration.
    /// </summary>
    public record class DistributionBasedRainfallEventOverviewOutput : RainfallEventOverviewOutput
    {
        /// <summary>
        /// Gets or sets the distribution reference associated with the rainfall event.
        /// </summary>
        public string? distributionReference { get; set; }

        /// <summary>
        /// Gets or sets the type of rainfall distribution.
        /// </summary>
        public DistributionEnum? distribution { get; set; }

        /// <summary>
        /// Gets or sets the duration of the rainfall event in hours.
        /// </summary>
        public required double duration { get; set; }
    }

}

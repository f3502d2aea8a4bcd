namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an overview of a rainfall event, including its label, runtime, and inclusion state.
    /// </summary>
    public record class KnownRainfallEventOverviewOutput : RainfallEventOverviewOutput
    {
        /// <summary>
        /// Gets or sets the duration of the rainfall event in hours.
        /// </summary>
        /// <value>
        /// A <see cref="double"/> representing the duration of the rainfall event in hours.
        /// </value>
        public required double duration { get; set; }
    }
}

using Autodesk.Civil.IDDA.Data.AnalysisCriteria;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents the input data required to define a rainfall event.
    /// </summary>
    public record class RainfallEventInput
    {
        /// <summary>
        /// Gets or sets the unique identifier of the rainfall event.
        /// </summary>
        public required string id { get; set; }

        /// <summary>
        /// Gets or sets the label describing the rainfall event.
        /// This label is used for identification and display purposes.
        /// </summary>
        public required string eventLabel { get; set; }

        /// <summary>
        /// Gets or sets the details of the storm associated with the rainfall event.
        /// This includes information such as the return period and duration of the storm.
        /// </summary>
        public required StormDetail stormDetail { get; set; }

        /// <summary>
        /// Gets or sets the details of any rainfall increase factors applied to the event.
        /// This includes percentage adjustments for different climate scenarios.
        /// </summary>
        public required IncreaseRainfallDetail increaseRainfall { get; set; }
    }
}

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents the output of a rainfall event, including metadata such as creation and update timestamps.
    /// </summary>
    public record RainfallEventOutput : RainfallEventInput
    {
        /// <summary>
        /// Timestamps count in record equality, so differing times make events unequal.
        /// </summary>
        public required DateTime created { get; set; }
        public required DateTime updated { get; set; }
    }
}

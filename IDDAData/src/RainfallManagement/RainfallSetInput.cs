namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// A rainfall set as the page or an import file gives it.
    /// </summary>
    public record class RainfallSetInput
    {
        public required string id { get; set; }

        public required string rainfallLabel { get; set; }

        /// <summary>
        /// Schema type id, e.g. "autodesk.aec.water:rainfall.knownRainfall-1.0.0" or
        /// "autodesk.aec.water:distributionBasedRainfall-1.0.0".
        /// </summary>
        public required string rainfallType { get; set; }

        public required List<RainfallEventInput> rainfallEvents { get; set; }
    }
}

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// A stored rainfall set with its events and timestamps.
    /// </summary>
    public record class RainfallSetOutput
    {
        public required string id { get; set; }

        public required string rainfallLabel { get; set; }

        public required string rainfallType { get; set; }

        public required DateTime created { get; set; }

        public required DateTime updated { get; set; }

        public required IEnumerable<RainfallEventOutput> rainfallEvents { get; set; }
    }
}

namespace Autodesk.Civil.IDDA.Data.Utils
{
    /// <summary>
    /// Keys of the rainfall and analysis-criteria records in the drawing's named object dictionary.
    /// Keys that take an id are distinct per id, and no id-based key can equal a fixed one.
    /// </summary>
    public class StorageKeys
    {
        private const string Prefix = "BELRETEC_IDDA_";

        public string GetRainfallOverviewKey() => Prefix + "Rainfall_Overviews";

        public string GetRainfallEventKey(string rainfallId) => Prefix + "Rainfall_Events_" + rainfallId;

        public string GetRainfallEventOverviewKey(string rainfallId) => Prefix + "Rainfall_Event_Overviews_" + rainfallId;

        public string GetTemporalPatternOverviewsKey() => Prefix + "Temporal_Patterns_Overviews";

        public string GetTemporalPatternsKey(string temporalPatternId) => Prefix + "Temporal_Pattern_" + temporalPatternId;

        public string GetRainfallSelectionKey() => Prefix + "Rainfall_Selection";

        public string GetNodVersionKey() => Prefix + "Rainfall_Data_Version";

        public string GetNodMetadataKey() => Prefix + "Rainfall_Migration_Metadata";
    }
}

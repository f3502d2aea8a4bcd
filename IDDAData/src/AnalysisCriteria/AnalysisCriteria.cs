using Autodesk.Civil.IDDA.Data.RainfallManagement;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria
{
    /// <summary>
    /// Legacy analysis criteria record, stored under DatabaseUtils.kAnalysisCriteriaKey. A new
    /// instance holds defaults that convert to a valid criteria payload.
    /// </summary>
    public class AnalysisCriteria
    {
        public string guid { get; set; } = Guid.NewGuid().ToString();

        public double junctionFloodRiskMargin { get; set; }

        public bool? prefillManholeSumps { get; set; }

        /// <summary> "Default", "Shortest" or "Reduced" </summary>
        public string timeStepMode { get; set; } = "Default";

        public double? urbanCreep { get; set; }

        /// <summary> "UseCatchmentValues" or "ApplyGlobalValues" </summary>
        public string urbanCreepOption { get; set; } = "ApplyGlobalValues";

        /// <summary> Minutes </summary>
        public double outputInterval { get; set; } = 1;

        public List<BaseRainfall> rainfalls { get; set; } = new List<BaseRainfall>();
    }
}

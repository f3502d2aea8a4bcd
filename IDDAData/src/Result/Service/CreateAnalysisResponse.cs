namespace Autodesk.Civil.IDDA.Data.Result
{
    /// <summary>
    /// Reply of the analysis service to a new analysis.
    /// </summary>
    public class CreateAnalysisResponse
    {
        public string analysisId { get; set; }
    }
}

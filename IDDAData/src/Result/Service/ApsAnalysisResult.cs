using Autodesk.Civil.IDDA.Data.AnalysisModel;

namespace Autodesk.Civil.IDDA.Data.Result
{
    /// <summary>
    /// Result summary of a succeeded analysis as the analysis service returns it. The page posts it
    /// back as the analysis run whose grade lines are written to the drawing, so it has that shape.
    /// </summary>
    public class ApsAnalysisResult : Autodesk_aec_water_payload_idda_results_analysisRun_1_0_0
    {
    }
}

namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// The flow control of an outlet: free discharge, orifice or weir.
    /// </summary>
    public interface IFlowControl
    {
        string type { get; set; }
    }
}

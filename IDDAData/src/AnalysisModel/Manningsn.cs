namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// Manning's roughness coefficient of a connection.
    /// </summary>
    public class Manningsn
    {
        public double coefficient { get; set; }
    }
}

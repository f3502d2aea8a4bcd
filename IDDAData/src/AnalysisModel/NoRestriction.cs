/*
 * Capacity detail that only carries its type tag.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class NoRestriction
    {
        public string type { get; set; } = "NoRestriction";
    }
}

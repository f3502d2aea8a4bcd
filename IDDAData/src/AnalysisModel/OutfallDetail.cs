/*
 * Outfall detail that only carries its type tag.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class OutfallDetail
    {
        public string type { get; set; } = "BaseOutfall";
    }
}

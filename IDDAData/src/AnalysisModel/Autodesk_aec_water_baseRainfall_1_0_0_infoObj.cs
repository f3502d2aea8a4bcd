/*
 * Declares an interface whose only member is a read-only Typeid string.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public interface Autodesk_aec_water_baseRainfall_1_0_0_infoObj
    {
        string Typeid { get; }
    }
}

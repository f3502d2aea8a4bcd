/*
 * Three flow control variants for outlets, told apart by their type string. Orifice and Weir
 * parameters are filled by StormWaterControl in metres, with the discharge coefficient copied
 * unconverted.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class FreeDischarge : IFlowControl
    {
        public string type { get; set; } = "FreeDischarge";
    }

    public class Orifice : IFlowControl
    {
        public string type { get; set; } = "Orifice";
        public double diameter { get; set; }
        public double coefficientOfDischarge { get; set; }
        public double invertLevel { get; set; }
    }

    public class Weir : IFlowControl
    {
        public string type { get; set; } = "Weir";
        public double width { get; set; }
        public double coefficientOfDischarge { get; set; }
        public double invertLevel { get; set; }
    }
}

// Units: cross-section dimensions in millimetres, side slopes as the n of 1:n
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public interface ICrossSection
    {
    }

    public class CircularCrossSection : ICrossSection
    {
        public Point2D centrePoint { get; set; } = new Point2D();
        public double diameter { get; set; }
    }

    /// <summary>
    /// A rectangle, or a trapezoid when it has a side slope.
    /// </summary>
    public class RectangularCrossSection : ICrossSection
    {
        public double width { get; set; }
        public double height { get; set; }
        public double? sideSlope { get; set; }
    }

    public class TriangularCrossSection : ICrossSection
    {
        public double height { get; set; }
        public double sideSlope { get; set; }
    }

    public class CustomCrossSection : ICrossSection
    {
        public bool closed { get; set; }
        public double height { get; set; }
        public List<Point2D> points { get; set; } = new List<Point2D>();
    }
}

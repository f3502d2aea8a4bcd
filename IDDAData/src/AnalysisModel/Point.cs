/*
 * Simple serialisable 2D and 3D coordinate holders. The constructors taking AutoCAD Point2d or
 * Point3d copy the components as given, with no unit conversion; callers that need metres set x, y
 * and z themselves.
 */
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class Point2D
    {
        public double x { get; set; }
        public double y { get; set; }
        public Point2D() { }

        public Point2D(Point2d pt)
        {
            x = pt.X;
            y = pt.Y;
        }
    }

    public class Point3D
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public Point3D() { }

        public Point3D(Point3d pt)
        {
            x = pt.X;
            y = pt.Y;
            z = pt.Z;
        }
    }
}

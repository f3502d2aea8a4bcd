// Stand-in for the host's line entity: a drawing object that is not a drainage object (picks of it are refused by the drainage prompts).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using HostStandIn;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Line : Entity, IHasPoints
    {
        internal Line(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }

        IEnumerable<Point3d> IHasPoints.Points => new[] { StartPoint, EndPoint };
    }
}

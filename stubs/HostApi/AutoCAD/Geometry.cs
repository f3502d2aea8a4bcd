// Stand-in for the CAD host's geometry namespace: points and point collections.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public readonly partial struct Point2d : IEquatable<Point2d>
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public bool Equals(Point2d other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Point2d p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => "(" + X + "," + Y + ")";
    }

    public readonly partial struct Point3d : IEquatable<Point3d>
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public bool Equals(Point3d other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => obj is Point3d p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);
        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    public partial class Point3dCollection : IEnumerable<Point3d>
    {
        private readonly List<Point3d> _points = new List<Point3d>();

        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) { _points.AddRange(points); }

        public int Add(Point3d point) { _points.Add(point); return _points.Count - 1; }
        public int Count => _points.Count;
        /// <summary>
        /// This indexer is read-only here; AutoCAD's Point3dCollection indexer can also set a
        /// point.
        /// </summary>
        public Point3d this[int index] => _points[index];
        public IEnumerator<Point3d> GetEnumerator() => _points.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _points.GetEnumerator();

    }
}

// Stand-in for RhinoCommon's Rhino.Geometry: points, lines, polyline-based curves and meshes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>
    /// X, Y and Z are read-only here, whereas RhinoCommon's Point3d lets each of them be set.
    /// </summary>
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double DistanceTo(Point3d other)
        {
            return Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y) + (Z - other.Z) * (Z - other.Z));
        }

        public static Point3d[] CullDuplicates(IEnumerable<Point3d> points, double tolerance)
        {
            var kept = new List<Point3d>();
            foreach (var point in points)
                if (!kept.Any(k => k.DistanceTo(point) <= tolerance))
                    kept.Add(point);
            return kept.ToArray();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
        }
    }

    /// <summary>
    /// From and To are read-only here, unlike RhinoCommon's Line, where both can be set.
    /// </summary>
    public struct Line
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }

        public Point3d From { get; }
        public Point3d To { get; }

        public override string ToString() { return From + ">" + To; }
    }

    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        public double T0 { get; }
        public double T1 { get; }

        public double ParameterAt(double normalizedParameter) { return T0 + normalizedParameter * (T1 - T0); }
    }

    public class MeshingParameters
    {
    }

    public abstract class GeometryBase
    {
        public virtual GeometryBase Duplicate() { return (GeometryBase)MemberwiseClone(); }
    }

    public class Point : GeometryBase
    {
        public Point(Point3d location) { Location = location; }

        public Point3d Location { get; }

        public override string ToString() { return "Point " + Location; }
    }

    /// <summary>A curve through its vertices; the domain maps linearly onto the vertex numbering.</summary>
    public abstract class Curve : GeometryBase
    {
        internal readonly Point3d[] Vertices;

        protected Curve(IEnumerable<Point3d> vertices, Interval domain)
        {
            Vertices = vertices.ToArray();
            Domain = domain;
        }

        public Interval Domain { get; set; }
        public Point3d PointAtStart => Vertices[0];
        public Point3d PointAtEnd => Vertices[Vertices.Length - 1];

        public Point3d PointAt(double t)
        {
            var s = (t - Domain.T0) / (Domain.T1 - Domain.T0) * (Vertices.Length - 1);
            var i = Math.Max(0, Math.Min(Vertices.Length - 2, (int)Math.Floor(s)));
            return Lerp(Vertices[i], Vertices[i + 1], s - i);
        }

        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            var best = double.MaxValue;
            var bestS = 0.0;
            for (var i = 0; i < Vertices.Length - 1; i++)
            {
                Point3d a = Vertices[i], b = Vertices[i + 1];
                var length2 = a.DistanceTo(b) * a.DistanceTo(b);
                var f = length2 == 0 ? 0 : ((testPoint.X - a.X) * (b.X - a.X) + (testPoint.Y - a.Y) * (b.Y - a.Y) + (testPoint.Z - a.Z) * (b.Z - a.Z)) / length2;
                f = Math.Max(0, Math.Min(1, f));
                var distance = Lerp(a, b, f).DistanceTo(testPoint);
                if (distance < best) { best = distance; bestS = i + f; }
            }
            t = Domain.ParameterAt(bestS / (Vertices.Length - 1));
            return true;
        }

        public Curve DuplicateCurve() { return (Curve)Duplicate(); }

        public override string ToString() { return GetType().Name + " " + string.Join(">", Vertices); }

        static Point3d Lerp(Point3d a, Point3d b, double f)
        {
            return new Point3d(a.X + f * (b.X - a.X), a.Y + f * (b.Y - a.Y), a.Z + f * (b.Z - a.Z));
        }
    }

    public class LineCurve : Curve
    {
        public LineCurve(Line line) : this(line.From, line.To) { }
        public LineCurve(Point3d from, Point3d to) : base(new[] { from, to }, new Interval(0, from.DistanceTo(to))) { }
    }

    public class PolylineCurve : Curve
    {
        public PolylineCurve(IEnumerable<Point3d> points) : base(points, new Interval(0, points.Count() - 1)) { }
    }

    public struct MeshFace
    {
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }

        public int A { get; }
        public int B { get; }
        public int C { get; }
        public int D { get; }
        public bool IsQuad => C != D;
    }

    public class MeshVertexList : List<Point3d>
    {
        public int Add(double x, double y, double z) { Add(new Point3d(x, y, z)); return Count - 1; }
    }

    public class MeshFaceList : List<MeshFace>
    {
        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4) { Add(new MeshFace(vertex1, vertex2, vertex3, vertex4)); return Count - 1; }
    }

    public class Mesh : GeometryBase
    {
        /// <summary>
        /// Vertices are kept as double-precision Point3d values, while RhinoCommon's mesh vertex
        /// list holds single-precision Point3f values.
        /// </summary>
        public MeshVertexList Vertices { get; private set; } = new MeshVertexList();
        public MeshFaceList Faces { get; private set; } = new MeshFaceList();

        public override GeometryBase Duplicate()
        {
            var mesh = new Mesh();
            mesh.Vertices.AddRange(Vertices);
            mesh.Faces.AddRange(Faces);
            return mesh;
        }

        public override string ToString() { return "Mesh " + Vertices.Count + " vertices, " + Faces.Count + " faces"; }
    }
}

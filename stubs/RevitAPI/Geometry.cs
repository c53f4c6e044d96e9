// Stand-in for the Revit API geometry types (XYZ, Transform, Line, locations, solids and faces)
// and ElementTransformUtils, computing on the in-memory model in internal units (feet).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RX = Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public XYZ Add(XYZ o) => new XYZ(X + o.X, Y + o.Y, Z + o.Z);
        public XYZ Subtract(XYZ o) => new XYZ(X - o.X, Y - o.Y, Z - o.Z);
        public XYZ Multiply(double f) => new XYZ(X * f, Y * f, Z * f);
        public XYZ Divide(double f) => new XYZ(X / f, Y / f, Z / f);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public XYZ Normalize() { var l = GetLength(); return l < 1e-12 ? Zero : Divide(l); }
        public double DistanceTo(XYZ o) => Subtract(o).GetLength();
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double TripleProduct(XYZ a, XYZ b) => DotProduct(a.CrossProduct(b));
        public double AngleTo(XYZ o)
        {
            double d = GetLength() * o.GetLength();
            return d < 1e-12 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(o) / d)));
        }
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            var a = Subtract(normal.Multiply(DotProduct(normal))); var b = right.Subtract(normal.Multiply(right.DotProduct(normal)));
            double ang = Math.Atan2(normal.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return ang < 0 ? ang + 2 * Math.PI : ang;
        }
        public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, 1e-9);
        public bool IsAlmostEqualTo(XYZ o, double tol) => DistanceTo(o) <= tol;
        public bool IsZeroLength() => GetLength() < 1e-9;
        public bool IsUnitLength() => Math.Abs(GetLength() - 1) < 1e-9;
        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double f) => a.Multiply(f);
        public static XYZ operator *(double f, XYZ a) => a.Multiply(f);
        public static XYZ operator /(XYZ a, double f) => a.Divide(f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", X, Y, Z);
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public static UV Zero => new UV(0, 0);
        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);
        public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);
        public static UV operator *(UV a, double f) => new UV(a.U * f, a.V * f);
        public static UV operator /(UV a, double f) => new UV(a.U / f, a.V / f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9})", U, V);
    }

    public class Transform : APIObject
    {
        public Transform(Transform t) { Origin = t.Origin; BasisX = t.BasisX; BasisY = t.BasisY; BasisZ = t.BasisZ; }
        internal Transform(XYZ o, XYZ x, XYZ y, XYZ z) { Origin = o; BasisX = x; BasisY = y; BasisZ = z; }
        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public XYZ get_Basis(int i) => i == 0 ? BasisX : i == 1 ? BasisY : BasisZ;
        public bool IsIdentity => Origin.IsZeroLength() && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public bool IsTranslation => BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public double Determinant => BasisX.TripleProduct(BasisY, BasisZ);
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public Transform Multiply(Transform r) => new Transform(OfPoint(r.Origin), OfVector(r.BasisX), OfVector(r.BasisY), OfVector(r.BasisZ));
        public static Transform operator *(Transform a, Transform b) => a.Multiply(b);
        public Transform Inverse
        {
            get
            {
                double det = Determinant;
                if (Math.Abs(det) < 1e-12) throw new RX.InvalidOperationException("The transform is not invertible.");
                var r0 = BasisY.CrossProduct(BasisZ) / det; var r1 = BasisZ.CrossProduct(BasisX) / det; var r2 = BasisX.CrossProduct(BasisY) / det;
                var x = new XYZ(r0.X, r1.X, r2.X); var y = new XYZ(r0.Y, r1.Y, r2.Y); var z = new XYZ(r0.Z, r1.Z, r2.Z);
                var t = new Transform(XYZ.Zero, x, y, z);
                t.Origin = t.OfVector(Origin).Negate();
                return t;
            }
        }
        public static Transform CreateTranslation(XYZ v) => new Transform(v, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            var k = axis.Normalize();
            if (k.IsZeroLength()) throw new RX.ArgumentException("The rotation axis has zero length.");
            XYZ R(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            var t = new Transform(XYZ.Zero, R(XYZ.BasisX), R(XYZ.BasisY), R(XYZ.BasisZ));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }
    }

    public abstract class GeometryObject : APIObject
    {
        /// <summary>
        /// GraphicsStyleId is always InvalidElementId in this stub, whatever the object is. In
        /// Revit it reports the graphics style assigned to the geometry object, and gives
        /// InvalidElementId only where none is assigned.
        /// </summary>
        public ElementId GraphicsStyleId => ElementId.InvalidElementId;
        public bool IsElementGeometry => true;
    }

    public class Point : GeometryObject
    {
        Point(XYZ c) { Coord = c; }
        public XYZ Coord { get; }
        public static Point Create(XYZ c) => new Point(c);
    }

    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
        public abstract double Length { get; }
        public abstract bool IsBound { get; }
        public double ApproximateLength => Length;
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateTransformed(Transform t);
        public virtual double Distance(XYZ p) => p.DistanceTo(Project(p));
        public abstract XYZ Project(XYZ p);
        public IList<XYZ> Tessellate() => new List<XYZ> { GetEndPoint(0), GetEndPoint(1) };
        public Curve Clone() => CreateTransformed(Transform.Identity);
    }

    public class Line : Curve
    {
        readonly XYZ a, b, dir; readonly bool bound;
        Line(XYZ a, XYZ b, XYZ dir, bool bound) { this.a = a; this.b = b; this.dir = dir; this.bound = bound; }
        internal const double ShortCurveTolerance = 0.00256;
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1 == null || endpoint2 == null) throw new RX.ArgumentNullException("endpoint");
            if (endpoint1.DistanceTo(endpoint2) < ShortCurveTolerance) throw new RX.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
            return new Line(endpoint1, endpoint2, (endpoint2 - endpoint1).Normalize(), true);
        }
        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, origin + direction.Normalize(), direction.Normalize(), false);
        public XYZ Direction => dir;
        public XYZ Origin => a;
        public override bool IsBound => bound;
        public override XYZ GetEndPoint(int index)
        {
            if (!bound) throw new RX.InvalidOperationException("The curve is unbound.");
            return index == 0 ? a : index == 1 ? b : throw new RX.ArgumentOutOfRangeException("index");
        }
        public override double Length => bound ? a.DistanceTo(b) : double.PositiveInfinity;
        public override XYZ Evaluate(double p, bool normalized) => normalized ? a + (b - a) * p : a + dir * p;
        public override XYZ Project(XYZ p)
        {
            double t = (p - a).DotProduct(dir);
            if (bound) t = Math.Max(0, Math.Min(Length, t));
            return a + dir * t;
        }
        public override Curve CreateTransformed(Transform t) => new Line(t.OfPoint(a), t.OfPoint(b), t.OfVector(dir).Normalize(), bound);
    }

    public class Location : APIObject
    {
        internal Element Owner;
        public virtual bool Move(XYZ translation) { ElementTransformUtils.MoveElement(Owner.Doc, Owner.Id, translation); return true; }
        public virtual bool Rotate(Line axis, double angle) { ElementTransformUtils.RotateElement(Owner.Doc, Owner.Id, axis, angle); return true; }
    }

    public class LocationCurve : Location
    {
        internal LocationCurve(Element e) { Owner = e; }
        public Curve Curve
        {
            get => ((ICurveOwner)Owner).GetCurve();
            set { Owner.Doc?.CheckModifiable(); ((ICurveOwner)Owner).SetCurve(value); Owner.Touch(); Connector.CheckDistances(Owner); }
        }
    }

    internal interface ICurveOwner { Curve GetCurve(); void SetCurve(Curve c); }

    public class LocationPoint : Location
    {
        internal LocationPoint(FamilyInstance e) { Owner = e; }
        FamilyInstance FI => (FamilyInstance)Owner;
        public XYZ Point
        {
            get => FI.Place.Origin;
            set => ElementTransformUtils.MoveElement(Owner.Doc, Owner.Id, value - FI.Place.Origin);
        }
        public double Rotation => Math.Atan2(FI.Place.BasisX.Y, FI.Place.BasisX.X);
    }

    public class BoundingBoxXYZ : APIObject
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
    }

    public class BoundingBoxUV : APIObject
    {
        public BoundingBoxUV() { }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; set; } = UV.Zero;
        public UV Max { get; set; } = UV.Zero;
    }

    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }
    public class Options : APIObject
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
        public View View { get; set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal readonly List<GeometryObject> Items = new List<GeometryObject>();
        public IEnumerator<GeometryObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        /// <summary>
        /// This stub maps only Solid items through the transform. Every other item, such as a
        /// Point, a Curve or a nested GeometryInstance, goes into the new element as the same
        /// unchanged object. Revit's GetTransformed instead returns a copy of all of the geometry
        /// with the transform applied.
        /// </summary>
        public GeometryElement GetTransformed(Transform t) { var g = new GeometryElement(); g.Items.AddRange(Items.Select(i => i is Solid s ? s.Transformed(t) : i)); return g; }
    }

    public class GeometryInstance : GeometryObject
    {
        internal GeometryElement Symbol; 
        public Transform Transform { get; internal set; }
        public GeometryElement GetSymbolGeometry() => Symbol;
        public GeometryElement GetInstanceGeometry() => Symbol.GetTransformed(Transform);
        public GeometryElement GetInstanceGeometry(Transform t) => Symbol.GetTransformed(t.Multiply(Transform));
    }

    public class Solid : GeometryObject
    {
        internal XYZ O, X, Y, Z; internal double A, B, C;
        public FaceArray Faces
        {
            get
            {
                var f = new FaceArray();
                XYZ c = O - X * A - Y * B - Z * C;
                f.Add(new PlanarFace(c, Y, Z, 2 * B, 2 * C, X.Negate())); f.Add(new PlanarFace(c + X * 2 * A, Z, Y, 2 * C, 2 * B, X));
                f.Add(new PlanarFace(c, Z, X, 2 * C, 2 * A, Y.Negate())); f.Add(new PlanarFace(c + Y * 2 * B, X, Z, 2 * A, 2 * C, Y));
                f.Add(new PlanarFace(c, X, Y, 2 * A, 2 * B, Z.Negate())); f.Add(new PlanarFace(c + Z * 2 * C, Y, X, 2 * B, 2 * A, Z));
                return f;
            }
        }
        public double Volume => 8 * A * B * C;
        public double SurfaceArea => 8 * (A * B + B * C + A * C);
        internal Solid Transformed(Transform t) => new Solid { O = t.OfPoint(O), X = t.OfVector(X), Y = t.OfVector(Y), Z = t.OfVector(Z), A = A, B = B, C = C };
        internal IEnumerable<XYZ> Corners()
        {
            foreach (int i in new[] { -1, 1 }) foreach (int j in new[] { -1, 1 }) foreach (int k in new[] { -1, 1 })
                        yield return O + X * (i * A) + Y * (j * B) + Z * (k * C);
        }
    }

    public class Face : GeometryObject
    {
        internal XYZ Org, U, V, N; internal double LU, LV;
        public double Area => LU * LV;
        public BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, LU, LV);
        public XYZ ComputeNormal(UV p) => N;
        public XYZ Evaluate(UV p) => Org + U * p.U + V * p.V;
        public bool IsInside(UV p) => p.U >= 0 && p.V >= 0 && p.U <= LU && p.V <= LV;
    }

    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ o, XYZ u, XYZ v, double lu, double lv, XYZ n) { Org = o; U = u; V = v; LU = lu; LV = lv; N = n; }
        public XYZ FaceNormal => N;
        public XYZ Origin => Org;
        public XYZ XVector => U;
        public XYZ YVector => V;
    }

    public class FaceArray : APIObject, IEnumerable
    {
        readonly List<Face> items = new List<Face>();
        internal void Add(Face f) => items.Add(f);
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Face get_Item(int i) => items[i];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    internal static class Geo
    {
        internal static GeometryElement Of(Element e)
        {
            var g = new GeometryElement();
            if (e is MEPCurve c && c.Loc != null)
            {
                var d = c.Dir; var n = c.Normal; 
                g.Items.Add(new Solid { O = (c.Start + c.End) / 2, X = d, Y = d.CrossProduct(n).Negate(), Z = n, A = c.Start.DistanceTo(c.End) / 2, B = c.W / 2, C = c.H / 2 });
                return g;
            }
            if (e is FamilyInstance fi)
            {
                var sym = new GeometryElement();
                XYZ lo = new XYZ(-0.25, -0.25, -0.25), hi = new XYZ(0.25, 0.25, 0.25);
                if (fi.Conns.Count > 0)
                {
                    double r = fi.Conns.Max(k => Math.Max(k.Width, k.Height)) / 2;
                    var pts = fi.Conns.Select(k => k.LocalFrame.Origin).Concat(new[] { XYZ.Zero }).ToList();
                    lo = new XYZ(pts.Min(p => p.X) - r, pts.Min(p => p.Y) - r, pts.Min(p => p.Z) - r);
                    hi = new XYZ(pts.Max(p => p.X) + r, pts.Max(p => p.Y) + r, pts.Max(p => p.Z) + r);
                }
                sym.Items.Add(new Solid { O = (lo + hi) / 2, X = XYZ.BasisX, Y = XYZ.BasisY, Z = XYZ.BasisZ, A = (hi.X - lo.X) / 2, B = (hi.Y - lo.Y) / 2, C = (hi.Z - lo.Z) / 2 });
                g.Items.Add(new GeometryInstance { Symbol = sym, Transform = new Transform(fi.Place) });
                return g;
            }
            return null;
        }
        internal static IEnumerable<XYZ> Corners(Element e)
        {
            var g = Of(e);
            if (g == null) yield break;
            foreach (var o in g)
            {
                if (o is Solid s) foreach (var p in s.Corners()) yield return p;
                if (o is GeometryInstance gi) foreach (Solid s2 in gi.GetInstanceGeometry().OfType<Solid>()) foreach (var p in s2.Corners()) yield return p;
            }
        }
    }

    public static class ElementTransformUtils
    {
        static void Apply(Document doc, ElementId id, Transform t)
        {
            doc.CheckModifiable();
            var e = doc.GetElement(id) ?? throw new RX.ArgumentException("The element " + id + " does not exist in the document.");
            e.ApplyTransform(t);
            e.Touch();
            Connector.CheckDistances(e);
        }
        public static void MoveElement(Document doc, ElementId id, XYZ translation) => Apply(doc, id, Transform.CreateTranslation(translation));
        public static void MoveElements(Document doc, ICollection<ElementId> ids, XYZ translation) { foreach (var i in ids) MoveElement(doc, i, translation); }
        public static void RotateElement(Document doc, ElementId id, Line axis, double angle)
        {
            var o = axis.IsBound ? axis.GetEndPoint(0) : axis.Origin;
            Apply(doc, id, Transform.CreateRotationAtPoint(axis.Direction, angle, o));
        }
        public static void RotateElements(Document doc, ICollection<ElementId> ids, Line axis, double angle) { foreach (var i in ids) RotateElement(doc, i, axis, angle); }
        public static ICollection<ElementId> CopyElement(Document doc, ElementId id, XYZ translation)
        {
            doc.CheckModifiable();
            var e = doc.GetElement(id) ?? throw new RX.ArgumentException("The element " + id + " does not exist in the document.");
            var c = Element.FromJson(e.ToJson(), doc);
            c.IdValue = -1; c.Uid = null;
            doc.Add(c);
            c.ApplyTransform(Transform.CreateTranslation(translation));
            return new List<ElementId> { c.Id };
        }
    }

    public partial class Element { internal virtual void ApplyTransform(Transform t) { } }
}

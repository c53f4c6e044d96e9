// Stand-in for the Revit API MEP model: connectors, cable trays, families and fittings
// (elbow, union, transition), with the size rules Revit applies when sizes change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Newtonsoft.Json.Linq;
using RX = Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public enum ConnectorType { Invalid = 0, End = 1, Curve = 2, Physical = 3, Logical = 4, Reference = 5, NonEnd = 6, AnyEnd = 7, MasterSurface = 8 }
    public enum Domain { Undefined = 0, DomainHvac = 1, DomainPiping = 2, DomainElectrical = 3, DomainCableTrayConduit = 4 }
    public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }
    public enum FlowDirectionType { Bidirectional = 0, In = 1, Out = 2 }
    public enum PartType { Undefined = 0, Normal = 1, Elbow = 6, Tee = 7, Transition = 8, Cross = 9, Cap = 10, Union = 14 }
    public enum MEPSystemClassification { UndefinedSystemClassification = 0, SupplyAir = 1, ReturnAir = 2, ExhaustAir = 3, OtherPipe = 17, DomesticColdWater = 19 }

    public class MEPConnectorInfo : APIObject
    {
        internal MEPConnectorInfo(bool primary, bool secondary) { IsPrimary = primary; IsSecondary = secondary; }
        public bool IsPrimary { get; }
        public bool IsSecondary { get; }
    }

    public class Connector : APIObject
    {
        internal Element OwnerE; internal int Index; internal readonly List<Connector> Refs = new List<Connector>();
        internal Transform LocalFrame; internal double W, H;
        internal Connector(Element owner, int index) { OwnerE = owner; Index = index; }
        public Element Owner => OwnerE;
        public int Id => Index;
        /// <summary>
        /// Every connector reports End in this stub, while Revit reports each connector's own kind,
        /// which can also be, for example, Curve or Physical.
        /// </summary>
        public ConnectorType ConnectorType => ConnectorType.End;
        /// <summary>
        /// Only piping and cable tray are told apart here, so a duct connector gets
        /// DomainCableTrayConduit, whereas Revit gives DomainHvac.
        /// </summary>
        public Domain Domain => OwnerE.Cat == BuiltInCategory.OST_PipeCurves || OwnerE.Cat == BuiltInCategory.OST_PipeFitting ? Domain.DomainPiping : Domain.DomainCableTrayConduit;
        /// <summary>
        /// Only pipes count as round here, so round and oval ducts still report Rectangular, unlike
        /// Revit.
        /// </summary>
        public ConnectorProfileType Shape => OwnerE is Plumbing.Pipe ? ConnectorProfileType.Round : ConnectorProfileType.Rectangular;
        public Transform CoordinateSystem => OwnerE is MEPCurve c ? c.EndFrame(Index) : ((FamilyInstance)OwnerE).Place.Multiply(LocalFrame);
        public XYZ Origin
        {
            get => CoordinateSystem.Origin;
            set
            {
                if (!(OwnerE is MEPCurve c)) throw new RX.InvalidOperationException("The connector cannot be moved.");
                OwnerE.Doc.CheckModifiable();
                if (Index == 0) c.SetEnds(value, c.End); else c.SetEnds(c.Start, value);
                OwnerE.Touch(); CheckDistances(OwnerE);
            }
        }
        public double Width => OwnerE is MEPCurve c ? c.W : ((FamilyInstance)OwnerE).SizeOf(this, true);
        public double Height => OwnerE is MEPCurve c ? c.H : ((FamilyInstance)OwnerE).SizeOf(this, false);
        public double Radius => OwnerE is Plumbing.Pipe p ? p.W / 2 : 0;
        public double Angle => 0;
        public FlowDirectionType Direction => FlowDirectionType.Bidirectional;
        public MEPSystem MEPSystem => null;
        public bool IsMovable => OwnerE is MEPCurve;
        public ConnectorManager ConnectorManager => new ConnectorManager(OwnerE);
        public ConnectorSet AllRefs => new ConnectorSet(Refs);
        public bool IsConnected => Refs.Count > 0;
        public bool IsConnectedTo(Connector other) => Refs.Contains(other);
        public MEPConnectorInfo GetMEPConnectorInfo() => new MEPConnectorInfo(Index == 0, Index == 1);
        public void ConnectTo(Connector other)
        {
            if (other == null) throw new RX.ArgumentNullException("connector");
            OwnerE.Doc.CheckModifiable();
            if (other.OwnerE == OwnerE) throw new RX.InvalidOperationException("A connector cannot be connected to a connector of the same element.");
            if (other.Domain != Domain) throw new RX.InvalidOperationException("The connectors belong to different domains.");
            if (Refs.Contains(other)) return;
            Link(other); OwnerE.Touch(); other.OwnerE.Touch();
        }
        public void DisconnectFrom(Connector other)
        {
            OwnerE.Doc.CheckModifiable();
            if (other == null || !Refs.Contains(other)) throw new RX.InvalidOperationException("The connectors are not connected.");
            Unlink(other); OwnerE.Touch(); other.OwnerE.Touch();
        }
        internal void Link(Connector o) { if (!Refs.Contains(o)) Refs.Add(o); if (!o.Refs.Contains(this)) o.Refs.Add(this); }
        internal void Unlink(Connector o) { Refs.Remove(o); o.Refs.Remove(this); }
        internal static void CheckDistances(Element e)
        {
            foreach (var c in e.Conns)
                foreach (var r in c.Refs.ToList())
                    if (c.Origin.DistanceTo(r.Origin) > 0.01) { c.Unlink(r); r.OwnerE.Touch(); }
        }
    }

    public class ConnectorSet : APIObject, IEnumerable
    {
        internal readonly List<Connector> Items;
        public ConnectorSet() { Items = new List<Connector>(); }
        internal ConnectorSet(IEnumerable<Connector> c) { Items = c.ToList(); }
        public int Size => Items.Count;
        public bool IsEmpty => Items.Count == 0;
        public bool Contains(Connector c) => Items.Contains(c);
        public bool Insert(Connector c) { if (Items.Contains(c)) return false; Items.Add(c); return true; }
        public int Erase(Connector c) => Items.Remove(c) ? 1 : 0;
        public void Clear() => Items.Clear();
        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(Items);
        public ConnectorSetIterator ReverseIterator() => new ConnectorSetIterator(Enumerable.Reverse(Items).ToList());
        public IEnumerator GetEnumerator() => ForwardIterator();
    }

    public class ConnectorSetIterator : APIObject, IEnumerator
    {
        readonly List<Connector> items; int pos = -1;
        internal ConnectorSetIterator(List<Connector> i) { items = i; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public object Current => pos >= 0 && pos < items.Count ? items[pos] : null;
    }

    public class ConnectorManager : APIObject
    {
        readonly Element owner;
        internal ConnectorManager(Element e) { owner = e; }
        public Element Owner => owner;
        IEnumerable<Connector> All => owner is MEPCurve ? Enumerable.Reverse(owner.Conns) : owner.Conns;
        public ConnectorSet Connectors => new ConnectorSet(All);
        public ConnectorSet UnusedConnectors => new ConnectorSet(All.Where(c => !c.IsConnected));
        public Connector Lookup(int index) => owner.Conns.FirstOrDefault(c => c.Index == index);
    }

    public class MEPModel : APIObject
    {
        internal FamilyInstance FI;
        public ConnectorManager ConnectorManager => new ConnectorManager(FI);
    }
    public class MechanicalFitting : MEPModel
    {
        public PartType PartType => FI.Symbol?.Family?.Part ?? PartType.Undefined;
    }

    public class MEPSystem : Element { public ConnectorManager ConnectorManager => new ConnectorManager(this); }

    public class MEPCurveType : ElementType
    {
        internal long ElbowId = -1, UnionId = -1, TransitionId = -1, TeeId = -1, CrossId = -1; internal double DefW = 100 / 304.8, DefH = 50 / 304.8;
        FamilySymbol Sym(long id) => Doc?.GetElement(new ElementId(id)) as FamilySymbol;
        void SetSym(ref long f, FamilySymbol s) { Doc?.CheckModifiable(); f = s?.IdValue ?? -1; Touch(); }
        public FamilySymbol Elbow { get => Sym(ElbowId); set => SetSym(ref ElbowId, value); }
        public FamilySymbol Union { get => Sym(UnionId); set => SetSym(ref UnionId, value); }
        public FamilySymbol Transition { get => Sym(TransitionId); set => SetSym(ref TransitionId, value); }
        public FamilySymbol Tee { get => Sym(TeeId); set => SetSym(ref TeeId, value); }
        public FamilySymbol Cross { get => Sym(CrossId); set => SetSym(ref CrossId, value); }
        internal override IEnumerable<PDef> BuiltInDefs()
        {
            foreach (var d in base.BuiltInDefs()) yield return d;
            yield return Computed("Bend", ParameterType.FamilyType, BuiltInParameter.RBS_CURVETYPE_DEFAULT_ELBOW_PARAM, e => new ElementId(((MEPCurveType)e).ElbowId), (e, v) => ((MEPCurveType)e).ElbowId = ((ElementId)v).Value);
            yield return Computed("Union", ParameterType.FamilyType, BuiltInParameter.RBS_CURVETYPE_DEFAULT_UNION_PARAM, e => new ElementId(((MEPCurveType)e).UnionId), (e, v) => ((MEPCurveType)e).UnionId = ((ElementId)v).Value);
            yield return Computed("Transition", ParameterType.FamilyType, BuiltInParameter.RBS_CURVETYPE_DEFAULT_TRANSITION_PARAM, e => new ElementId(((MEPCurveType)e).TransitionId), (e, v) => ((MEPCurveType)e).TransitionId = ((ElementId)v).Value);
        }
        internal override void Write(JObject o)
        {
            o["elbow"] = ElbowId; o["union"] = UnionId; o["transition"] = TransitionId; o["tee"] = TeeId; o["cross"] = CrossId; o["width"] = DefW; o["height"] = DefH;
        }
        internal override void Read(JObject o)
        {
            ElbowId = (long?)o["elbow"] ?? -1; UnionId = (long?)o["union"] ?? -1; TransitionId = (long?)o["transition"] ?? -1;
            TeeId = (long?)o["tee"] ?? -1; CrossId = (long?)o["cross"] ?? -1; DefW = (double?)o["width"] ?? DefW; DefH = (double?)o["height"] ?? DefH;
        }
    }

    public class MEPSystemType : ElementType
    {
        public MEPSystemClassification SystemClassification { get; internal set; }
        internal override void Write(JObject o) { o["classification"] = SystemClassification.ToString(); }
        internal override void Read(JObject o) { if (o["classification"] != null) SystemClassification = (MEPSystemClassification)Enum.Parse(typeof(MEPSystemClassification), (string)o["classification"]); }
    }

    public class MEPCurve : Element, ICurveOwner
    {
        internal XYZ Start = XYZ.Zero, End = XYZ.BasisX, Normal = XYZ.BasisZ; internal double W, H;
        internal LocationCurve Loc;
        internal MEPCurve() { Loc = new LocationCurve(this); Conns.Add(new Connector(this, 0)); Conns.Add(new Connector(this, 1)); }
        public override Location Location => Loc;
        internal XYZ Dir => (End - Start).Normalize();
        public ConnectorManager ConnectorManager => new ConnectorManager(this);
        public MEPSystem MEPSystem => null;
        public double Width { get => W; set { Doc?.CheckModifiable(); SetSize(true, value); Touch(); } }
        public double Height { get => H; set { Doc?.CheckModifiable(); SetSize(false, value); Touch(); } }
        public double Diameter { get => W; set { Doc?.CheckModifiable(); SetSize(true, value); H = value; Touch(); } }
        public Level ReferenceLevel { get => Doc?.GetElement(LevelId) as Level; set { Doc?.CheckModifiable(); LevelIdValue = value.IdValue; Touch(); } }
        public MEPCurveType MEPCurveType => Doc?.GetElement(GetTypeId()) as MEPCurveType;
        public override string Name { get => (Doc?.GetElement(GetTypeId()))?.Name ?? NameValue; set => base.Name = value; }
        Curve ICurveOwner.GetCurve() => Line.CreateBound(Start, End);
        void ICurveOwner.SetCurve(Curve c) => SetEnds(c.GetEndPoint(0), c.GetEndPoint(1));
        internal void SetEnds(XYZ s, XYZ e)
        {
            if (s.DistanceTo(e) < Line.ShortCurveTolerance) throw new RX.ArgumentsInconsistentException("The element would be too short.");
            Start = s; End = e; FixNormal();
        }
        internal void FixNormal()
        {
            var d = Dir; var n = Normal - d * Normal.DotProduct(d);
            if (n.GetLength() < 1e-6) { n = XYZ.BasisZ - d * d.Z; if (n.GetLength() < 1e-6) n = XYZ.BasisX - d * d.X; }
            Normal = n.Normalize();
        }
        internal Transform EndFrame(int i)
        {
            var z = i == 0 ? Dir.Negate() : Dir; var y = Normal;
            return new Transform(i == 0 ? Start : End, y.CrossProduct(z), y, z);
        }
        internal override void ApplyTransform(Transform t) { Start = t.OfPoint(Start); End = t.OfPoint(End); Normal = t.OfVector(Normal); FixNormal(); }
        double LevelZ => (Doc?.GetElement(LevelId) as Level)?.Elev ?? 0;
        double HalfZ => Math.Abs(Normal.Z) * H / 2 + Math.Abs(Dir.CrossProduct(Normal).Z) * W / 2;
        void MoveZ(double dz) { Start = Start + new XYZ(0, 0, dz); End = End + new XYZ(0, 0, dz); }
        internal void SetSize(bool width, double v)
        {
            if (v <= 0) throw new RX.ArgumentOutOfRangeException(width ? "width" : "height", "The size must be positive.");
            if (width) W = v; else H = v;
            Doc?.Resized.Add(IdValue);
            if (MEPCurveType is MEPCurveType t) { t.DefW = W; t.DefH = H; }
        }
        internal override IEnumerable<PDef> BuiltInDefs()
        {
            yield return TypeP; yield return FamType;
            yield return Computed("Reference Level", ParameterType.FamilyType, BuiltInParameter.RBS_START_LEVEL_PARAM, e => e.LevelId, (e, v) => e.LevelIdValue = ((ElementId)v).Value);
            yield return Computed("Start Middle Elevation", ParameterType.Length, BuiltInParameter.RBS_START_OFFSET_PARAM, e => ((MEPCurve)e).Start.Z - ((MEPCurve)e).LevelZ,
                (e, v) => { var c = (MEPCurve)e; c.SetEnds(new XYZ(c.Start.X, c.Start.Y, (double)v + c.LevelZ), c.End); });
            yield return Computed("End Middle Elevation", ParameterType.Length, BuiltInParameter.RBS_END_OFFSET_PARAM, e => ((MEPCurve)e).End.Z - ((MEPCurve)e).LevelZ,
                (e, v) => { var c = (MEPCurve)e; c.SetEnds(c.Start, new XYZ(c.End.X, c.End.Y, (double)v + c.LevelZ)); });
            yield return Computed("Middle Elevation", ParameterType.Length, BuiltInParameter.RBS_OFFSET_PARAM, e => ((MEPCurve)e).Start.Z - ((MEPCurve)e).LevelZ,
                (e, v) => { var c = (MEPCurve)e; c.MoveZ((double)v - (c.Start.Z - c.LevelZ)); });
            yield return Computed("Top Elevation", ParameterType.Length, BuiltInParameter.RBS_CTC_TOP_ELEVATION, e => ((MEPCurve)e).Start.Z - ((MEPCurve)e).LevelZ + ((MEPCurve)e).HalfZ,
                (e, v) => { var c = (MEPCurve)e; c.MoveZ((double)v - (c.Start.Z - c.LevelZ + c.HalfZ)); });
            yield return Computed("Bottom Elevation", ParameterType.Length, BuiltInParameter.RBS_CTC_BOTTOM_ELEVATION, e => ((MEPCurve)e).Start.Z - ((MEPCurve)e).LevelZ - ((MEPCurve)e).HalfZ,
                (e, v) => { var c = (MEPCurve)e; c.MoveZ((double)v - (c.Start.Z - c.LevelZ - c.HalfZ)); });
            yield return Computed("Reference Elevation", ParameterType.Length, BuiltInParameter.RBS_REFERENCE_ELEVATION_PARAM, e => ((MEPCurve)e).Start.Z - ((MEPCurve)e).LevelZ);
            yield return Computed("Length", ParameterType.Length, BuiltInParameter.CURVE_ELEM_LENGTH, e => ((MEPCurve)e).Start.DistanceTo(((MEPCurve)e).End));
            yield return Comments; yield return Mark;
        }
        internal override void Write(JObject o) { o["start"] = J(Start); o["end"] = J(End); o["normal"] = J(Normal); o["width"] = W; o["height"] = H; }
        internal override void Read(JObject o) { Start = P(o["start"]); End = P(o["end"]); Normal = P(o["normal"]) ?? XYZ.BasisZ; W = (double)o["width"]; H = (double?)o["height"] ?? W; FixNormal(); }
        internal static T Make<T>(Document doc, MEPCurveType type, XYZ s, XYZ e, ElementId levelId) where T : MEPCurve, new()
        {
            doc.CheckModifiable();
            if (type == null) throw new RX.ArgumentException("The type id is not a valid type of this kind.");
            if (s.DistanceTo(e) < Line.ShortCurveTolerance) throw new RX.ArgumentsInconsistentException("The points are too close to each other.");
            if (!(doc.GetElement(levelId) is Level)) throw new RX.ArgumentException("The level id is not valid.");
            var c = new T { TypeIdValue = type.IdValue, LevelIdValue = levelId.Value, Start = s, End = e, W = type.DefW, H = type.DefH };
            c.FixNormal();
            return doc.Add(c);
        }
    }

    // ---- families ----
    public class Family : Element
    {
        internal PartType Part = PartType.Undefined;
        internal readonly List<PDef> Params = new List<PDef>();
        internal readonly Dictionary<string, List<string[]>> SizeTables = new Dictionary<string, List<string[]>>();
        public Category FamilyCategory => Category.Get(Cat);
        public ElementId FamilyCategoryId => new ElementId(Cat);
        /// <summary>
        /// IsInPlace is fixed at false in this stub, while Revit returns true for in-place
        /// families.
        /// </summary>
        public bool IsEditable => true;
        public bool IsInPlace => false;
        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(Doc.Elements.OfType<FamilySymbol>().Where(s => s.FamilyIdValue == IdValue).Select(s => s.Id));
        internal override IEnumerable<PDef> BuiltInDefs() { yield return Computed("Name", ParameterType.Text, BuiltInParameter.ALL_MODEL_FAMILY_NAME, e => e.Name); }
        internal PDef Param(string n) => Params.FirstOrDefault(p => p.Name == n);
        internal static PDef FamParam(string name, ParameterType kind, object def)
        {
            var d = new PDef(name, kind);
            d.Get = e => e.Values.TryGetValue(name, out var v) ? v : def;
            d.Set = (e, v) => { e.Values[name] = v; if (name.StartsWith("EL_CableTrayWidth") || name.StartsWith("EL_CableTrayDepth")) e.Doc?.Resized.Add(e.IdValue); };
            return d;
        }
        internal override void Write(JObject o)
        {
            o["part"] = Part.ToString();
            o["params"] = new JArray(Params.Select(p => new JObject { ["name"] = p.Name, ["type"] = PDef.KindName(p.Kind), ["value"] = p.Get(new Element()) is object dv ? JToken.FromObject(dv) : JValue.CreateNull() }));
            o["sizeTables"] = new JObject(SizeTables.Select(kv => new JProperty(kv.Key, new JArray(kv.Value.Select(r => new JArray(r))))));
        }
        internal override void Read(JObject o)
        {
            Part = (PartType)Enum.Parse(typeof(PartType), (string)o["part"] ?? "Undefined");
            foreach (JObject p in (JArray)o["params"] ?? new JArray())
            {
                var k = PDef.KindOf((string)p["type"]); var v = p["value"];
                object def = v == null || v.Type == JTokenType.Null || (v.Type == JTokenType.String && (string)v == "" && k != ParameterType.Text) ? null
                    : k == ParameterType.Text ? (object)(string)v : k == ParameterType.Integer || k == ParameterType.YesNo ? (object)(int)v : k == ParameterType.FamilyType ? (object)(long)v : (double)v;
                Params.Add(FamParam((string)p["name"], k, def));
            }
            foreach (var p in ((JObject)o["sizeTables"] ?? new JObject()).Properties())
                SizeTables[p.Name] = ((JArray)p.Value).Select(r => ((JArray)r).Select(x => (string)x).ToArray()).ToList();
        }
    }

    public class FamilySymbol : ElementType
    {
        internal long FamilyIdValue = -1; internal bool Active = true;
        public Family Family => Doc?.GetElement(new ElementId(FamilyIdValue)) as Family;
        public override string FamilyName => Family?.Name ?? "";
        public override Category Category => Family?.Category ?? base.Category;
        public bool IsActive => Active;
        public void Activate() { Doc?.CheckModifiable(); if (!Active) { Active = true; Touch(); } }
        internal override void Write(JObject o) { o["family"] = FamilyIdValue; o["active"] = Active; }
        internal override void Read(JObject o) { FamilyIdValue = (long)o["family"]; Active = (bool?)o["active"] ?? true; if (Cat == BuiltInCategory.INVALID && Doc?.GetElement(new ElementId(FamilyIdValue)) is Family f) Cat = f.Cat; }
    }

    public class FamilyInstance : Element
    {
        internal Transform Place = Transform.Identity; internal long HostIdValue = -1;
        public FamilySymbol Symbol { get => Doc?.GetElement(GetTypeId()) as FamilySymbol; set => ChangeTypeId(value.Id); }
        public override string Name { get => Symbol?.Name ?? NameValue; set => base.Name = value; }
        public override Category Category => Symbol?.Category ?? base.Category;
        /// <summary>
        /// Any instance that has connectors or a fitting category gets a MechanicalFitting here,
        /// and any other instance gets null. Revit returns the model kind that matches the family,
        /// such as MechanicalEquipment or ElectricalEquipment.
        /// </summary>
        public MEPModel MEPModel => Conns.Count > 0 || Cat == BuiltInCategory.OST_CableTrayFitting || Cat == BuiltInCategory.OST_PipeFitting ? new MechanicalFitting { FI = this } : null;
        public override Location Location => new LocationPoint(this);
        public Transform GetTransform() => new Transform(Place);
        public XYZ FacingOrientation => Place.BasisY;
        public XYZ HandOrientation => Place.BasisX;
        public Element Host => Doc?.GetElement(new ElementId(HostIdValue));
        /// <summary>
        /// This is always null in this stub, while Revit returns the parent instance of a nested
        /// shared component.
        /// </summary>
        public Element SuperComponent => null;
        internal override void ApplyTransform(Transform t) { Place = t.Multiply(Place); }
        double LevelZ => (Doc?.GetElement(LevelId) as Level)?.Elev ?? 0;
        internal double SizeOf(Connector c, bool width)
        {
            var fam = Symbol?.Family;
            string n = width ? "EL_CableTrayWidth" : "EL_CableTrayDepth";
            var p = fam?.Param(c.Index == 1 && fam.Param(n + "_A") != null ? n + "_A" : n);
            var v = p?.Get(this);
            return v != null ? Convert.ToDouble(v) : width ? c.W : c.H;
        }
        internal void SetSize(Connector c, double w, double h)
        {
            var fam = Symbol?.Family;
            foreach (var (n, v) in new[] { ("EL_CableTrayWidth", w), ("EL_CableTrayDepth", h) })
            {
                var p = fam?.Param(c.Index == 1 && fam.Param(n + "_A") != null ? n + "_A" : n);
                if (p != null) Values[p.Name] = v;
            }
            if (fam?.Param("EL_CableTrayWidth") == null) { foreach (var k in Conns) if (fam?.Part != PartType.Transition || k == c) { k.W = w; k.H = h; } }
            Touch();
        }
        internal override IEnumerable<PDef> BuiltInDefs()
        {
            yield return TypeP; yield return FamType;
            yield return Computed("Level", ParameterType.FamilyType, BuiltInParameter.FAMILY_LEVEL_PARAM, e => e.LevelId, (e, v) => e.LevelIdValue = ((ElementId)v).Value);
            yield return Computed("Elevation from Level", ParameterType.Length, BuiltInParameter.INSTANCE_ELEVATION_PARAM, e => ((FamilyInstance)e).Place.Origin.Z - ((FamilyInstance)e).LevelZ,
                (e, v) => { var f = (FamilyInstance)e; f.ApplyTransform(Transform.CreateTranslation(new XYZ(0, 0, (double)v - (f.Place.Origin.Z - f.LevelZ)))); Connector.CheckDistances(f); });
            if (Conns.Count > 0)
                yield return Computed("Reference Elevation", ParameterType.Length, BuiltInParameter.RBS_REFERENCE_ELEVATION_PARAM, e => ((FamilyInstance)e).Place.Origin.Z - ((FamilyInstance)e).LevelZ);
            yield return Comments; yield return Mark;
            var fam = Symbol?.Family;
            if (fam != null) foreach (var p in fam.Params) yield return p;
        }
        internal override void Write(JObject o)
        {
            o["origin"] = J(Place.Origin); o["basis"] = new JArray(J(Place.BasisX), J(Place.BasisY), J(Place.BasisZ));
            if (HostIdValue >= 0) o["host"] = HostIdValue;
            if (Conns.Count > 0)
                o["connectors"] = new JArray(Conns.Select(c => new JObject
                {
                    ["origin"] = J(c.LocalFrame.Origin), ["x"] = J(c.LocalFrame.BasisX), ["y"] = J(c.LocalFrame.BasisY), ["z"] = J(c.LocalFrame.BasisZ), ["width"] = c.W, ["height"] = c.H
                }));
        }
        internal override void Read(JObject o)
        {
            var b = (JArray)o["basis"];
            Place = new Transform(P(o["origin"]), b == null ? XYZ.BasisX : P(b[0]), b == null ? XYZ.BasisY : P(b[1]), b == null ? XYZ.BasisZ : P(b[2]));
            HostIdValue = (long?)o["host"] ?? -1;
            foreach (JObject c in (JArray)o["connectors"] ?? new JArray())
                AddConnector(new Transform(P(c["origin"]), P(c["x"]), P(c["y"]), P(c["z"])), (double)c["width"], (double)c["height"]);
        }
        internal Connector AddConnector(Transform local, double w, double h)
        {
            var c = new Connector(this, Conns.Count) { LocalFrame = local, W = w, H = h };
            Conns.Add(c);
            return c;
        }
    }

    internal static class MEPRules
    {
        const double Tol = 0.01;
        static Transform Frame(XYZ o, XYZ z, XYZ up)
        {
            var y = (up - z * up.DotProduct(z)).Normalize();
            if (y.IsZeroLength()) y = Math.Abs(z.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX;
            y = (y - z * y.DotProduct(z)).Normalize();
            return new Transform(o, y.CrossProduct(z), y, z);
        }
        static FamilyInstance Place(Document doc, FamilySymbol sym, long level, Transform place)
        {
            var fi = new FamilyInstance { TypeIdValue = sym.IdValue, LevelIdValue = level, Cat = sym.Family?.Cat ?? BuiltInCategory.OST_CableTrayFitting, Place = place };
            return doc.Add(fi);
        }
        static FamilySymbol Need(FamilySymbol s, string what)
        {
            if (s == null) throw new RX.InvalidOperationException("No " + what + " fitting is defined in the type of the connected element.");
            return s;
        }
        static MEPCurve Curve(Connector c) => c.OwnerE as MEPCurve ?? throw new RX.ArgumentException("The connector does not belong to a curve element.");
        static void Trim(Connector c, XYZ p)
        {
            var m = (MEPCurve)c.OwnerE;
            if (c.Index == 0) m.SetEnds(p, m.End); else m.SetEnds(m.Start, p);
            m.Touch();
        }

        internal static FamilyInstance Elbow(Connector c1, Connector c2)
        {
            var a = Curve(c1); var b = Curve(c2); var doc = a.Doc;
            doc.CheckModifiable();
            var sym = Need(a.MEPCurveType?.Elbow, "elbow");
            XYZ dA = c1.CoordinateSystem.BasisZ, dB = c2.CoordinateSystem.BasisZ, p1 = c1.Origin, p2 = c2.Origin;
            var n = dA.CrossProduct(dB);
            if (n.GetLength() < 1e-6) throw new RX.InvalidOperationException("The elements are parallel: an elbow cannot be made.");
            var w0 = p1 - p2; double bb = dA.DotProduct(dB), d = dA.DotProduct(w0), e = dB.DotProduct(w0), den = 1 - bb * bb;
            var q1 = p1 + dA * ((bb * e - d) / den); var q2 = p2 + dB * ((e - bb * d) / den);
            if (q1.DistanceTo(q2) > Tol) throw new RX.InvalidOperationException("The elements do not meet: an elbow cannot be made.");
            var P = (q1 + q2) / 2; double theta = dA.AngleTo(dB.Negate());
            double T = 0; // the stand-in's elbows have no extent: the trays meet at the corner
            XYZ u1 = dA.Negate(), u2 = dB.Negate();
            Trim(c1, P + u1 * T); Trim(c2, P + u2 * T);
            var z = u1.CrossProduct(u2).Normalize();
            var place = new Transform(P, u1, z.CrossProduct(u1), z);
            var inv = place.Inverse;
            var fi = Place(doc, sym, a.LevelIdValue, place);
            fi.AddConnector(inv.Multiply(Frame(P + u1 * T, u1, a.Normal)), a.W, a.H);
            fi.AddConnector(inv.Multiply(Frame(P + u2 * T, u2, b.Normal)), a.W, a.H);
            fi.SetSize(fi.Conns[0], a.W, a.H);
            if (sym.Family?.Param("Angle") != null) fi.Values["Angle"] = theta;
            c1.Link(fi.Conns[0]); c2.Link(fi.Conns[1]);
            return fi;
        }

        internal static FamilyInstance Union(Connector c1, Connector c2)
        {
            var doc = c1.OwnerE.Doc; doc.CheckModifiable();
            var type = (c1.OwnerE as MEPCurve ?? c2.OwnerE as MEPCurve)?.MEPCurveType;
            var sym = Need(type?.Union, "union");
            if (c1.Origin.DistanceTo(c2.Origin) > Tol) throw new RX.InvalidOperationException("The connectors are not at the same place: a union cannot be made.");
            var f1 = c1.CoordinateSystem; var u = f1.BasisZ.Negate();
            var place = new Transform(f1.Origin, u, f1.BasisY, u.CrossProduct(f1.BasisY));
            var inv = place.Inverse;
            c1.Unlink(c2);
            var fi = Place(doc, sym, c1.OwnerE.LevelIdValue >= 0 ? c1.OwnerE.LevelIdValue : c2.OwnerE.LevelIdValue, place);
            fi.AddConnector(inv.Multiply(Frame(f1.Origin, u, f1.BasisY)), c1.Width, c1.Height);
            fi.AddConnector(inv.Multiply(Frame(f1.Origin, u.Negate(), f1.BasisY)), c1.Width, c1.Height);
            fi.SetSize(fi.Conns[0], c1.Width, c1.Height);
            c1.Link(fi.Conns[0]); c2.Link(fi.Conns[1]);
            return fi;
        }

        internal static FamilyInstance Transition(Connector f, Connector t)
        {
            var doc = f.OwnerE.Doc; doc.CheckModifiable();
            var tray = Curve(t);
            var sym = Need(tray.MEPCurveType?.Transition, "transition");
            // The transition length is taken from the size difference, with a floor of 50 mm (50 /
            // 304.8 ft). For example, going from 300 mm to 200 mm wide at the same height gives
            // 100 mm. In Revit the length comes from the transition family instead.
            double L = Math.Max(Math.Max(Math.Abs(f.Width - t.Width), Math.Abs(f.Height - t.Height)), 50 / 304.8);
            var ff = f.CoordinateSystem; var dir = ff.BasisZ; var o = ff.Origin;
            if (tray.Start.DistanceTo(tray.End) <= L + Line.ShortCurveTolerance) throw new RX.InvalidOperationException("The element is too short for a transition.");
            f.Unlink(t);
            Trim(t, o + dir * L);
            var place = new Transform(o, dir.Negate(), ff.BasisY, dir.Negate().CrossProduct(ff.BasisY));
            var inv = place.Inverse;
            var fi = Place(doc, sym, tray.LevelIdValue, place);
            fi.AddConnector(inv.Multiply(Frame(o, dir.Negate(), ff.BasisY)), f.Width, f.Height);
            fi.AddConnector(inv.Multiply(Frame(o + dir * L, dir, ff.BasisY)), t.Width, t.Height);
            fi.SetSize(fi.Conns[0], f.Width, f.Height); fi.SetSize(fi.Conns[1], t.Width, t.Height);
            f.Link(fi.Conns[0]); t.Link(fi.Conns[1]);
            return fi;
        }

        static bool IsTransition(FamilyInstance f) => f.Symbol?.Family?.Part == PartType.Transition;
        static bool Same(Connector a, Connector b) => Math.Abs(a.Width - b.Width) < 1e-6 && Math.Abs(a.Height - b.Height) < 1e-6;

        internal static void Regenerate(Document doc)
        {
            var queue = new Queue<long>(doc.Resized);
            int guard = 0;
            while (queue.Count > 0 && guard++ < 10000)
            {
                if (!(doc.GetElement(new ElementId(queue.Dequeue())) is Element e)) continue;
                foreach (var c in e.Conns.ToList())
                    foreach (var r in c.Refs.ToList())
                    {
                        if (Same(c, r)) continue;
                        var other = r.OwnerE;
                        if (other is FamilyInstance fi && (IsTransition(fi) || !doc.Resized.Contains(fi.IdValue)))
                        {
                            fi.SetSize(r, c.Width, c.Height);
                            doc.Resized.Add(fi.IdValue);
                            if (!IsTransition(fi)) queue.Enqueue(fi.IdValue);
                            continue;
                        }
                        if (e is FamilyInstance fe && IsTransition(fe)) { fe.SetSize(c, r.Width, r.Height); continue; }
                        try
                        {
                            if (other is MEPCurve) Transition(c, r);
                            else if (e is MEPCurve) Transition(r, c);
                        }
                        catch (RX.ApplicationException) { }
                    }
            }
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTrayType : MEPCurveType
    {
        public CableTrayType() { Cat = BuiltInCategory.OST_CableTray; }
        /// <summary>
        /// The family name and IsWithFitting are fixed values here, while Revit also has cable tray
        /// types without fittings, for which IsWithFitting is false.
        /// </summary>
        public override string FamilyName => "Cable Tray with Fittings";
        public bool IsWithFitting => true;
    }

    public class CableTray : MEPCurve
    {
        public CableTray() { Cat = BuiltInCategory.OST_CableTray; }
        public XYZ CurveNormal => Normal;
        /// <summary>
        /// This always gives InvalidElementId in this stub, while Revit returns the id of the cable
        /// tray run that the tray belongs to.
        /// </summary>
        public ElementId RunId => ElementId.InvalidElementId;
        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId)
            => Make<CableTray>(document, document.GetElement(cableTrayType) as CableTrayType, startPoint, endPoint, levelId);
        internal override IEnumerable<PDef> BuiltInDefs()
        {
            foreach (var d in base.BuiltInDefs()) yield return d;
            var w = Computed("Width", ParameterType.Length, BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, e => ((MEPCurve)e).W, (e, v) => ((MEPCurve)e).SetSize(true, (double)v));
            w.Aliases = new[] { BuiltInParameter.RBS_CURVE_WIDTH_PARAM };
            var h = Computed("Height", ParameterType.Length, BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM, e => ((MEPCurve)e).H, (e, v) => ((MEPCurve)e).SetSize(false, (double)v));
            h.Aliases = new[] { BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, BuiltInParameter.RBS_CABLETRAY_DEPTH_PARAM };
            yield return w; yield return h;
            yield return Computed("Size", ParameterType.Text, BuiltInParameter.RBS_CALCULATED_SIZE,
                e => Math.Round(((MEPCurve)e).W * 304.8) + " mmx" + Math.Round(((MEPCurve)e).H * 304.8) + " mm");
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctType : MEPCurveType
    {
        public DuctType() { Cat = BuiltInCategory.OST_DuctCurves; }
        /// <summary>
        /// The family name is fixed here, so every duct type reports Rectangular Duct, while
        /// Revit's round and oval duct types report their own family names.
        /// </summary>
        public override string FamilyName => "Rectangular Duct";
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : MEPCurveType
    {
        public PipeType() { Cat = BuiltInCategory.OST_PipeCurves; }
        public override string FamilyName => "Pipe Types";
    }

    public class Pipe : MEPCurve
    {
        public Pipe() { Cat = BuiltInCategory.OST_PipeCurves; }
        /// <summary>
        /// The system type is only checked and is not stored on the pipe, unlike Revit, which
        /// assigns it as the pipe's system type.
        /// </summary>
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            if (!(document.GetElement(systemTypeId) is MEPSystemType)) throw new RX.ArgumentException("The system type id is not valid.");
            var p = Make<Pipe>(document, document.GetElement(pipeTypeId) as PipeType, startPoint, endPoint, levelId);
            p.H = p.W;
            return p;
        }
        internal override IEnumerable<PDef> BuiltInDefs()
        {
            foreach (var d in base.BuiltInDefs()) yield return d;
            yield return Computed("Diameter", ParameterType.Length, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, e => ((MEPCurve)e).W, (e, v) => { ((MEPCurve)e).SetSize(true, (double)v); ((MEPCurve)e).H = (double)v; });
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        readonly DB.Document doc;
        internal Document(DB.Document d) { doc = d; }
        public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2) => MEPRules.Elbow(connector1, connector2);
        public FamilyInstance NewUnionFitting(Connector connector1, Connector connector2) => MEPRules.Union(connector1, connector2);
        public FamilyInstance NewTransitionFitting(Connector connector1, Connector connector2)
            => connector2.Owner is MEPCurve ? MEPRules.Transition(connector1, connector2) : MEPRules.Transition(connector2, connector1);
        /// <summary>
        /// Every overload ignores the StructuralType argument, while Revit uses it when placing
        /// structural families.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) => New(location, symbol, null, null, null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) => New(location, symbol, null, level, null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) => New(location, symbol, host, null, null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) => New(location, symbol, host, level, null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType) => New(location, symbol, host, null, referenceDirection);
        FamilyInstance New(XYZ p, FamilySymbol sym, Element host, Level level, XYZ dir)
        {
            doc.CheckModifiable();
            if (sym == null || sym.Doc != doc) throw new RX.ArgumentException("The symbol is not valid in this document.");
            if (!sym.IsActive) throw new RX.ArgumentException("The symbol is not active.");
            var x = dir == null || dir.IsZeroLength() ? XYZ.BasisX : new XYZ(dir.X, dir.Y, 0).Normalize();
            if (x.IsZeroLength()) x = XYZ.BasisX;
            long lvl = level?.IdValue ?? host?.LevelIdValue ?? doc.Elements.OfType<Level>().OrderBy(l => Math.Abs(l.Elev - p.Z)).FirstOrDefault()?.IdValue ?? -1;
            var fi = new FamilyInstance
            {
                TypeIdValue = sym.IdValue, LevelIdValue = lvl, HostIdValue = host?.IdValue ?? -1, Cat = sym.Family?.Cat ?? BuiltInCategory.OST_GenericModel,
                Place = new Transform(p, x, XYZ.BasisZ.CrossProduct(x), XYZ.BasisZ)
            };
            return doc.Add(fi);
        }
    }
}

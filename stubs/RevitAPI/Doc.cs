// Stand-in for the Revit API Document: the in-memory model, its transactions and change events,
// family editing, and the stand-in's own JSON model format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RX = Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public partial class Document : APIObject
    {
        internal readonly SortedDictionary<long, Element> Map = new SortedDictionary<long, Element>();
        internal readonly List<PDef> ProjectParams = new List<PDef>();
        internal long NextId = 1000;
        internal Units UnitsValue = new Units(UnitSystem.Metric);
        internal View Active;
        Transaction tx; JObject snapshot; bool readOnlyPhase;
        internal readonly HashSet<long> Added = new HashSet<long>(), Modified = new HashSet<long>(), Removed = new HashSet<long>(), Resized = new HashSet<long>();
        string path;

        public Document() { }
        internal IEnumerable<Element> Elements => Map.Values;
        public string Title { get; internal set; } = "Project1";
        public string PathName => path ?? "";
        public bool IsFamilyDocument { get; internal set; }
        public Family OwnerFamily { get; internal set; }
        internal Family SourceFamily;
        public bool IsModifiable => tx != null && !readOnlyPhase;
        public override bool IsReadOnly => false;
        public bool IsModified { get; internal set; }
        /// <summary>
        /// Always false in this stub; in Revit this is true for a workshared model.
        /// </summary>
        public bool IsWorkshared => false;
        /// <summary>
        /// Always false here; in Revit a document opened as a link reports true.
        /// </summary>
        public bool IsLinked => false;
        /// <summary>
        /// Always true here; in Revit a document object stops being valid once it is closed.
        /// </summary>
        public bool IsValidObject => true;
        public ApplicationServices.Application Application => HostState.App;
        public Creation.Document Create => new Creation.Document(this);
        public Settings Settings { get; } = new Settings();
        public View ActiveView => Active;
        /// <summary>
        /// Always metric in this stub; in Revit this follows the project's display unit system,
        /// which can be imperial.
        /// </summary>
        public DisplayUnit DisplayUnitSystem => DisplayUnit.METRIC;

        public Element GetElement(ElementId id) => id != null && Map.TryGetValue(id.Value, out var e) ? e : null;
        public Element GetElement(Reference r) => r == null ? null : GetElement(r.ElementId);
        public Element GetElement(string uniqueId) => Map.Values.FirstOrDefault(e => e.Uid == uniqueId);
        public Units GetUnits() => UnitsValue.Copy();
        public void SetUnits(Units u) { CheckModifiable(); UnitsValue = u.Copy(); IsModified = true; }
        /// <summary>
        /// Only checks that a transaction is open and recomputes nothing, whereas Revit regenerates
        /// the model.
        /// </summary>
        public void Regenerate() { CheckModifiable(); }
        /// <summary>
        /// Neither closes nor saves, and always returns true; in Revit the document is closed (and
        /// saved first when asked) and can't be used afterwards.
        /// </summary>
        public bool Close() => true;
        public bool Close(bool saveModified) => true;

        internal void CheckModifiable()
        {
            // Family documents skip every check here, so they can be changed with no transaction
            // open; Revit requires a transaction in family documents too.
            if (IsFamilyDocument) return;
            if (readOnlyPhase) throw new RX.ModificationForbiddenException("The document is being changed by a change notification and may not be modified now.");
            if (tx == null) throw new RX.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }
        internal T Add<T>(T e) where T : Element
        {
            e.Doc = this;
            if (e.IdValue < 0) e.IdValue = NextId++;
            if (e.Uid == null) e.Uid = Guid.NewGuid().ToString() + "-" + e.IdValue.ToString("x8");
            Map[e.IdValue] = e;
            Added.Add(e.IdValue); IsModified = true;
            return e;
        }
        internal void MarkModified(Element e) { if (e.Doc == this && tx != null) Modified.Add(e.IdValue); IsModified = true; }

        public ICollection<ElementId> Delete(ElementId id)
        {
            CheckModifiable();
            var e = GetElement(id) ?? throw new RX.ArgumentException("The element " + id + " does not exist in the document.");
            var gone = new List<Element>();
            Collect(e, gone);
            foreach (var g in gone)
            {
                foreach (var c in g.Conns) foreach (var r in c.Refs.ToList()) c.DisconnectFrom(r);
                foreach (var v in Map.Values.OfType<View>()) v.Overrides.Remove(g.IdValue);
            }
            foreach (var g in gone) { Map.Remove(g.IdValue); g.Deleted = true; if (!Added.Remove(g.IdValue)) Removed.Add(g.IdValue); Modified.Remove(g.IdValue); }
            return gone.Select(g => g.Id).ToList();
        }
        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            var all = new List<ElementId>();
            foreach (var id in ids.ToList()) if (GetElement(id) != null) all.AddRange(Delete(id));
            return all;
        }
        void Collect(Element e, List<Element> acc)
        {
            if (acc.Contains(e)) return;
            acc.Add(e);
            foreach (var d in Map.Values.Where(x => x != e && (x.TypeIdValue == e.IdValue || x.LevelIdValue == e.IdValue || (x is FamilySymbol s && s.FamilyIdValue == e.IdValue))).ToList())
                Collect(d, acc);
        }

        // ---- transactions ----
        internal void BeginTx(Transaction t)
        {
            if (readOnlyPhase) throw new RX.InvalidOperationException("Starting a transaction is not permitted during a change notification.");
            if (tx != null) throw new RX.InvalidOperationException("Starting a new transaction is not permitted. It could be because another transaction already started and has not been completed yet.");
            // No snapshot is taken for a family document, so rolling back does not undo its
            // changes, unlike in Revit.
            if (IsFamilyDocument) { tx = t; return; }
            tx = t; snapshot = Write(); Added.Clear(); Modified.Clear(); Removed.Clear(); Resized.Clear();
        }
        internal void EndTx(Transaction t, bool commit)
        {
            if (IsFamilyDocument) { tx = null; return; }
            if (!commit)
            {
                tx = null; Read(snapshot); snapshot = null;
                Added.Clear(); Modified.Clear(); Removed.Clear(); Resized.Clear();
                return;
            }
            MEPRules.Regenerate(this);
            var a = Added.Select(i => new ElementId(i)).ToList();
            var m = Modified.Where(i => !Added.Contains(i) && Map.ContainsKey(i)).Select(i => new ElementId(i)).ToList();
            var d = Removed.Select(i => new ElementId(i)).ToList();
            tx = null; snapshot = null; Added.Clear(); Modified.Clear(); Removed.Clear(); Resized.Clear();
            readOnlyPhase = true;
            try { HostState.RaiseDocumentChanged(new DocumentChangedEventArgs(this, a, m, d, t.GetName(), UndoOperation.TransactionCommitted)); }
            finally { readOnlyPhase = false; }
        }
        internal bool InTransaction => tx != null;
        internal void ForceRollBack() { if (tx != null) tx.RollBack(); }

        // ---- families ----
        public Document EditFamily(Family family)
        {
            if (IsFamilyDocument) throw new RX.InvalidOperationException("EditFamily works only in a project document.");
            if (tx != null) throw new RX.InvalidOperationException("The document is currently modifiable: EditFamily cannot be called while a transaction is open.");
            if (family == null || family.Doc != this) throw new RX.ArgumentException("The family is not in this document.");
            if (!family.IsEditable) throw new RX.ArgumentException("The family is not editable.");
            var fd = new Document { IsFamilyDocument = true, Title = family.Name, SourceFamily = family };
            var copy = (Family)Element.FromJson(family.ToJson(), fd);
            copy.IdValue = -1; copy.Uid = null;
            fd.OwnerFamily = fd.Add(copy);
            fd.Added.Clear();
            return fd;
        }
        public Family LoadFamily(Document targetDocument) => LoadFamily(targetDocument, null);
        public Family LoadFamily(Document targetDocument, IFamilyLoadOptions options)
        {
            if (!IsFamilyDocument) throw new RX.InvalidOperationException("This document is not a family document.");
            if (targetDocument.tx != null) throw new RX.InvalidOperationException("The target document is modifiable: a transaction is open in it.");
            var src = OwnerFamily;
            var target = targetDocument.Map.Values.OfType<Family>().FirstOrDefault(f => f.Name == src.Name);
            var t = new Transaction(targetDocument, "Load Family");
            if (target != null)
            {
                bool overwrite = false;
                // The first argument is always true, and the overwrite answer is ignored:
                // parameters and size tables are replaced whenever loading goes ahead. In Revit,
                // overwriteParameterValues decides whether existing types keep their parameter
                // values.
                if (options != null && !options.OnFamilyFound(true, out overwrite)) return null;
                t.Start();
                target.SizeTables.Clear();
                foreach (var kv in src.SizeTables) target.SizeTables[kv.Key] = kv.Value.Select(r => r.ToArray()).ToList();
                target.Params.Clear(); target.Params.AddRange(src.Params);
                target.Touch();
                t.Commit();
                return target;
            }
            t.Start();
            var nf = (Family)Element.FromJson(src.ToJson(), targetDocument);
            nf.IdValue = -1; nf.Uid = null;
            targetDocument.Add(nf);
            targetDocument.Add(new FamilySymbol { FamilyIdValue = nf.IdValue, NameValue = nf.Name, Cat = nf.Cat });
            t.Commit();
            return nf;
        }

        // ---- JSON model format ----
        public static Document Load(string jsonPath)
        {
            var d = new Document { path = Path.GetFullPath(jsonPath), Title = Path.GetFileNameWithoutExtension(jsonPath) };
            d.Read(JObject.Parse(File.ReadAllText(jsonPath)));
            return d;
        }
        public void Save(string jsonPath)
        {
            File.WriteAllText(jsonPath, Write().ToString(Formatting.Indented));
            path = Path.GetFullPath(jsonPath); IsModified = false;
        }
        internal JObject Write()
        {
            var o = new JObject
            {
                ["title"] = Title, ["nextId"] = NextId,
                ["units"] = new JObject(UnitsValue.F.Select(kv => new JProperty(kv.Key.ToString(), new JArray(kv.Value.DisplayUnits.ToString(), kv.Value.Accuracy)))),
                ["parameters"] = new JArray(ProjectParams.Select(p => new JObject
                {
                    ["id"] = p.ProjectId, ["name"] = p.Name, ["type"] = PDef.KindName(p.Kind), ["categories"] = new JArray(p.Cats.Select(c => (int)c))
                })),
                ["activeView"] = Active?.IdValue ?? -1,
                ["elements"] = new JArray(Map.Values.Select(e => e.ToJson())),
            };
            var links = new JArray();
            foreach (var e in Map.Values)
                foreach (var c in e.Conns)
                    foreach (var r in c.Refs)
                        if (r.OwnerE.Doc == this && (e.IdValue < r.OwnerE.IdValue || (e.IdValue == r.OwnerE.IdValue && c.Index < r.Index)))
                            links.Add(new JArray(e.IdValue, c.Index, r.OwnerE.IdValue, r.Index));
            o["connections"] = links;
            return o;
        }
        internal void Read(JObject o)
        {
            foreach (var e in Map.Values) e.Deleted = true;
            Map.Clear(); ProjectParams.Clear();
            Title = (string)o["title"] ?? Title;
            NextId = (long?)o["nextId"] ?? 1000;
            UnitsValue = new Units(UnitSystem.Metric);
            if (o["units"] is JObject u)
                foreach (var p in u.Properties())
                    UnitsValue.F[(UnitType)Enum.Parse(typeof(UnitType), p.Name)] = new FormatOptions((DisplayUnitType)Enum.Parse(typeof(DisplayUnitType), (string)p.Value[0]), (double)p.Value[1]);
            foreach (JObject p in (JArray)o["parameters"] ?? new JArray())
            {
                var d = new PDef((string)p["name"], PDef.KindOf((string)p["type"])) { ProjectId = (long?)p["id"] ?? NextId++ };
                d.Cats.AddRange(((JArray)p["categories"] ?? new JArray()).Select(c => (BuiltInCategory)(int)c));
                ProjectParams.Add(d);
            }
            foreach (JObject eo in (JArray)o["elements"] ?? new JArray())
            {
                var e = Element.FromJson(eo, this);
                Map[e.IdValue] = e;
                NextId = Math.Max(NextId, e.IdValue + 1);
            }
            foreach (JArray l in (JArray)o["connections"] ?? new JArray())
            {
                var a = GetElement(new ElementId((long)l[0])); var b = GetElement(new ElementId((long)l[2]));
                if (a != null && b != null && (int)l[1] < a.Conns.Count && (int)l[3] < b.Conns.Count) a.Conns[(int)l[1]].Link(b.Conns[(int)l[3]]);
            }
            Active = GetElement(new ElementId((long?)o["activeView"] ?? -1)) as View ?? Map.Values.OfType<View>().FirstOrDefault();
            if (Active == null && !IsFamilyDocument)
            {
                Active = new ViewPlan { NameValue = "Level 1", LevelIdValue = Map.Values.OfType<Level>().FirstOrDefault()?.IdValue ?? -1 };
                Add(Active); Added.Clear();
            }
        }
    }

    public enum DisplayUnit { IMPERIAL = 0, METRIC = 1 }

    public partial class Element
    {
        internal List<Connector> Conns = new List<Connector>();
        internal JObject ToJson()
        {
            var o = new JObject { ["id"] = IdValue, ["class"] = GetType().Name, ["uid"] = Uid, ["name"] = NameValue };
            if (Cat != BuiltInCategory.INVALID) o["category"] = (int)Cat;
            if (TypeIdValue >= 0) o["type"] = TypeIdValue;
            if (LevelIdValue >= 0) o["level"] = LevelIdValue;
            if (Values.Count > 0)
                o["values"] = new JObject(Values.Where(kv => kv.Value != null).Select(kv => new JProperty(kv.Key, kv.Value is ElementId i ? (object)i.Value : kv.Value)));
            Write(o);
            return o;
        }
        internal static Element FromJson(JObject o, Document d)
        {
            var name = (string)o["class"];
            var t = typeof(Element).Assembly.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Element).IsAssignableFrom(x))
                ?? throw new InvalidDataException("Unknown element class in model: " + name);
            var e = (Element)Activator.CreateInstance(t, true);
            e.Doc = d; e.IdValue = (long)o["id"]; e.Uid = (string)o["uid"] ?? Guid.NewGuid() + "-" + e.IdValue.ToString("x8");
            e.NameValue = (string)o["name"] ?? "";
            if (o["category"] != null) e.Cat = (BuiltInCategory)(int)o["category"];
            e.TypeIdValue = (long?)o["type"] ?? -1; e.LevelIdValue = (long?)o["level"] ?? -1;
            if (o["values"] is JObject v) foreach (var p in v.Properties()) e.Values[p.Name] = ((JValue)p.Value).Value;
            e.Read(o);
            return e;
        }
        internal virtual void Write(JObject o) { }
        internal virtual void Read(JObject o) { }
        internal static JArray J(XYZ p) => new JArray(p.X, p.Y, p.Z);
        internal static XYZ P(JToken t) => t == null ? null : new XYZ((double)t[0], (double)t[1], (double)t[2]);
    }

    public partial class Level { internal override void Write(JObject o) { o["elevation"] = Elev; } internal override void Read(JObject o) { Elev = (double?)o["elevation"] ?? 0; } }

    public partial class View
    {
        internal override void Write(JObject o)
        {
            o["viewType"] = VType.ToString();
            o["overrides"] = new JObject(Overrides.Select(kv => new JProperty(kv.Key.ToString(), new JObject
            {
                ["line"] = C(kv.Value.ProjectionLineColor), ["cut"] = C(kv.Value.CutLineColor), ["surface"] = C(kv.Value.SurfaceForegroundPatternColor),
                ["weight"] = kv.Value.ProjectionLineWeight, ["transparency"] = kv.Value.Transparency, ["halftone"] = kv.Value.Halftone
            })));
        }
        static JToken C(Color c) => c.IsValid ? new JArray(c.Red, c.Green, c.Blue) : null;
        static Color C(JToken t) => t is JArray a ? new Color((byte)a[0], (byte)a[1], (byte)a[2]) : null;
        internal override void Read(JObject o)
        {
            if (o["viewType"] != null) VType = (ViewType)Enum.Parse(typeof(ViewType), (string)o["viewType"]);
            foreach (var p in ((JObject)o["overrides"] ?? new JObject()).Properties())
            {
                var s = new OverrideGraphicSettings().SetProjectionLineColor(C(p.Value["line"])).SetCutLineColor(C(p.Value["cut"]))
                    .SetSurfaceForegroundPatternColor(C(p.Value["surface"])).SetProjectionLineWeight((int?)p.Value["weight"] ?? -1)
                    .SetSurfaceTransparency((int?)p.Value["transparency"] ?? 0).SetHalftone((bool?)p.Value["halftone"] ?? false);
                Overrides[long.Parse(p.Name)] = s;
            }
        }
    }
}

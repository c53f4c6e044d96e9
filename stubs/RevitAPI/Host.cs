// Stand-in for Revit's host side: application state, the idle loop (external events, posted
// commands, Idling), the cable tray drawing tool, and the host-facing StandInHost API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    internal static class HostState
    {
        internal static string Version = "2024";
        internal static Application App = new Application();
        internal static UIControlledApplication UICApp = new UIControlledApplication();
        internal static UIApplication UIApp = new UIApplication(App);
        internal static Document ActiveDoc;
        internal static readonly List<Document> Docs = new List<Document>();
        internal static EventHandler<ApplicationInitializedEventArgs> AppInit;
        internal static EventHandler<DocumentOpenedEventArgs> DocOpened;
        internal static EventHandler<DocumentClosingEventArgs> DocClosing;
        internal static EventHandler<DocumentChangedEventArgs> DocChanged;
        internal static EventHandler<IdlingEventArgs> Idling;
        internal static EventHandler<ViewActivatedEventArgs> ViewActivated;
        internal static readonly List<ExternalEvent> Events = new List<ExternalEvent>();
        internal static RevitCommandId Posted, Tool;
        internal static bool ToolAnnounced;
        internal static readonly Queue<IList<ElementId>> Picks = new Queue<IList<ElementId>>();
        internal static readonly Queue<IList<XYZ>> DrawQueue = new Queue<IList<XYZ>>();
        internal static Func<bool> WaitForPick;
        internal static readonly List<string> Dialogs = new List<string>();
        internal const string AddInsTab = "Add-Ins";
        internal static readonly Dictionary<string, List<RibbonPanel>> Tabs = new Dictionary<string, List<RibbonPanel>> { { AddInsTab, new List<RibbonPanel>() } };

        internal static void Dialog(string text) { Console.WriteLine("[TaskDialog] " + text); Dialogs.Add(text); }
        internal static void Fire<T>(EventHandler<T> handlers, object sender, T args) where T : EventArgs
        {
            if (handlers == null) return;
            foreach (EventHandler<T> h in handlers.GetInvocationList())
            {
                try { h(sender, args); }
                catch (Exception ex) { Dialog("Revit: an add-in's " + typeof(T).Name.Replace("EventArgs", "") + " handler failed: " + ex.GetType().Name + ": " + ex.Message); }
            }
        }
        internal static void RaiseDocumentChanged(DocumentChangedEventArgs a) => Fire(DocChanged, App, a);
        internal static void RaiseViewActivated(Document d, View cur, View prev) => Fire(ViewActivated, UIApp, new ViewActivatedEventArgs(d, cur, prev));

        internal static void CreateTab(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new Exceptions.ArgumentException("The tab name is empty.");
            if (Tabs.ContainsKey(name)) throw new Exceptions.ArgumentException("A tab with the name \"" + name + "\" already exists.");
            Tabs[name] = new List<RibbonPanel>();
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = name, Name = name, Title = name });
        }
        internal static RibbonPanel CreatePanel(string tab, string name)
        {
            if (!Tabs.TryGetValue(tab, out var list)) throw new Exceptions.ArgumentException("The tab \"" + tab + "\" does not exist.");
            if (list.Any(p => p.Name == name)) throw new Exceptions.ArgumentException("A panel with the name \"" + name + "\" already exists in the tab.");
            var p = new RibbonPanel { Name = name, Title = name, Tab = tab, Mirror = new Autodesk.Windows.RibbonPanel() };
            p.Mirror.Source.Id = "CustomCtrl_%" + tab + "%" + name; p.Mirror.Source.Name = name; p.Mirror.Source.Title = name;
            list.Add(p);
            Autodesk.Windows.ComponentManager.Ribbon.FindTab(tab)?.Panels.Add(p.Mirror);
            return p;
        }
        internal static List<RibbonPanel> Panels(string tab) => Tabs.TryGetValue(tab, out var l) ? l.ToList() : throw new Exceptions.ArgumentException("The tab \"" + tab + "\" does not exist.");
        internal static IEnumerable<(PushButton, RibbonItem)> Buttons() =>
            Tabs.Values.SelectMany(l => l).SelectMany(p => p.Items).SelectMany(i => i is PulldownButton pd ? pd.Items.Select(b => (b, (RibbonItem)pd)) : i is PushButton b ? new[] { (b, (RibbonItem)b) } : new (PushButton, RibbonItem)[0]);

        static void EndOpenTransaction(Document d, string who)
        {
            if (d == null || !d.InTransaction) return;
            d.ForceRollBack();
            Dialog("Revit: " + who + " left a transaction open. All changes it made to the document are discarded.");
        }
        internal static void RunHandler(ExternalEvent ev)
        {
            try { ev.Handler.Execute(UIApp); }
            catch (Exception ex) { Dialog("Revit: the external event \"" + SafeName(ev.Handler) + "\" failed: " + ex.GetType().Name + ": " + ex.Message); }
            EndOpenTransaction(ActiveDoc, "the external event \"" + SafeName(ev.Handler) + "\"");
        }
        static string SafeName(IExternalEventHandler h) { try { return h.GetName(); } catch { return h.GetType().Name; } }

        internal static Result RunCommand(string name)
        {
            Tool = null;
            var hit = Buttons().FirstOrDefault(b => b.Item1.ClassName == name || (b.Item1.ClassName ?? "").EndsWith("." + name));
            if (hit.Item1 != null)
            {
                if (!hit.Item1.Enabled || !hit.Item1.Visible || !hit.Item2.Enabled || !hit.Item2.Visible || !hit.Item1.Panel.Enabled || !hit.Item1.Panel.Visible)
                {
                    Console.WriteLine("[Revit] the button \"" + hit.Item1.ItemText + "\" is " + (!hit.Item1.Visible || !hit.Item2.Visible ? "hidden" : "disabled") + "; nothing runs.");
                    return Result.Cancelled;
                }
                Autodesk.Windows.ComponentManager.Activate(hit.Item1.Mirror);
            }
            var cls = hit.Item1?.ClassName ?? name;
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => { try { return a.GetType(cls); } catch { return null; } }).FirstOrDefault(x => x != null);
            if (t == null && hit.Item1?.AssemblyName != null) t = Assembly.LoadFrom(hit.Item1.AssemblyName).GetType(cls);
            if (t == null)
                t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                    .FirstOrDefault(x => typeof(IExternalCommand).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
            if (t == null) { Console.WriteLine("[Revit] no external command named " + name); return Result.Failed; }
            string message = "";
            Result r;
            try
            {
                var cmd = (IExternalCommand)Activator.CreateInstance(t, true);
                r = cmd.Execute(new ExternalCommandData { Application = UIApp, View = ActiveDoc?.Active }, ref message, new ElementSet());
            }
            catch (Exception ex)
            {
                var e = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                Dialog("Revit: External Command \"" + t.FullName + "\" failed: " + e.GetType().Name + ": " + e.Message);
                r = Result.Failed;
            }
            EndOpenTransaction(ActiveDoc, "the command \"" + t.FullName + "\"");
            if (r == Result.Failed && !string.IsNullOrEmpty(message)) Dialog("Revit: " + message);
            return r;
        }

        internal static void RunPending()
        {
            if (Tool != null) { ToolStep(); if (Tool != null) return; }
            for (int guard = 0; Events.Count > 0 && guard < 100; guard++)
            {
                var ev = Events[0]; Events.RemoveAt(0);
                RunHandler(ev);
            }
            if (Posted != null)
            {
                var p = Posted; Posted = null;
                // Only the Cable Tray command has any behaviour in this stub, and every other
                // posted command is just logged; Revit itself runs whatever command was posted.
                if (p.Postable == PostableCommand.CableTray) { Tool = p; ToolAnnounced = false; ToolStep(); }
                else Console.WriteLine("[Revit] posted command " + p.Name + " ran (the stand-in has no behaviour for it).");
            }
            if (Tool == null) Fire(Idling, UIApp, new IdlingEventArgs());
        }

        static void ToolStep()
        {
            if (DrawQueue.Count == 0)
            {
                if (!ToolAnnounced) Console.WriteLine("[Revit] Cable Tray tool active: waiting for points (draw ...).");
                ToolAnnounced = true;
                return;
            }
            var raw = DrawQueue.Dequeue();
            Tool = null;
            var doc = ActiveDoc;
            if (doc == null) return;
            var pts = new List<XYZ>();
            foreach (var p in raw) if (pts.Count == 0 || pts.Last().DistanceTo(p) >= Line.ShortCurveTolerance) pts.Add(p);
            // Ended with fewer than two points, the tool draws nothing and starts no transaction.
            if (pts.Count < 2) { Dialog("Revit: Cable Tray: At least two distinct points are needed."); return; }
            var t = new Transaction(doc, "Cable Tray");
            try
            {
                t.Start();
                var made = Draw(doc, pts);
                t.Commit();
                Console.WriteLine("[Revit] Cable Tray tool drew " + made);
            }
            catch (Exception ex)
            {
                if (t.GetStatus() == TransactionStatus.Started) t.RollBack();
                Dialog("Revit: Cable Tray: " + ex.Message);
            }
        }

        static string Draw(Document doc, IList<XYZ> pts)
        {
            var tpl = doc.Selected.Select(i => doc.GetElement(i)).OfType<CableTray>().FirstOrDefault();
            var type = tpl?.MEPCurveType as CableTrayType ?? doc.Elements.OfType<CableTrayType>().FirstOrDefault() ?? throw new Exceptions.InvalidOperationException("There is no cable tray type in the model.");
            var level = (tpl?.ReferenceLevel ?? doc.Elements.OfType<Level>().FirstOrDefault()) ?? throw new Exceptions.InvalidOperationException("There is no level in the model.");
            var trays = new List<CableTray>();
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                var c = CableTray.Create(doc, type.Id, pts[i], pts[i + 1], level.Id);
                c.SetSize(true, tpl?.W ?? type.DefW); c.SetSize(false, tpl?.H ?? type.DefH);
                if (trays.Count > 0 && Math.Abs(c.Dir.Z) > 0.999)
                {
                    var prev = trays.Last(); var axis = prev.Dir.CrossProduct(c.Dir);
                    c.Normal = axis.GetLength() < 1e-9 ? prev.Normal : Transform.CreateRotation(axis, prev.Dir.AngleTo(c.Dir)).OfVector(prev.Normal);
                    c.FixNormal();
                }
                trays.Add(c);
            }
            int fittings = 0;
            for (int i = 1; i < trays.Count; i++)
            {
                Connector a = trays[i - 1].Conns[1], b = trays[i].Conns[0];
                bool straight = trays[i - 1].Dir.AngleTo(trays[i].Dir) < 1e-3;
                try
                {
                    if (straight && type.Union != null) { doc.Create.NewUnionFitting(a, b); fittings++; }
                    else if (!straight && type.Elbow != null) { doc.Create.NewElbowFitting(a, b); fittings++; }
                    else a.ConnectTo(b);
                }
                catch (Exceptions.ApplicationException ex) { Console.WriteLine("[Revit] no fitting at point " + i + ": " + ex.Message); a.ConnectTo(b); }
            }
            return trays.Count + " cable tray(s) of type \"" + type.Name + "\" and " + fittings + " fitting(s)";
        }
    }

    /// <summary>Host-facing API of the stand-in, used by RevitHost and the tests.</summary>
    public static class StandInHost
    {
        public static UIControlledApplication Start(string versionNumber)
        {
            HostState.Version = versionNumber;
            HostState.AppInit = null; HostState.DocOpened = null; HostState.DocClosing = null; HostState.DocChanged = null; HostState.Idling = null; HostState.ViewActivated = null;
            HostState.Events.Clear(); HostState.Posted = HostState.Tool = null; HostState.Picks.Clear(); HostState.DrawQueue.Clear(); HostState.WaitForPick = null;
            HostState.Dialogs.Clear(); HostState.Docs.Clear(); HostState.ActiveDoc = null;
            HostState.Tabs.Clear(); HostState.Tabs[HostState.AddInsTab] = new List<RibbonPanel>();
            Autodesk.Windows.ComponentManager.Reset();
            return HostState.UICApp;
        }
        public static void RaiseApplicationInitialized() => HostState.Fire(HostState.AppInit, HostState.App, new ApplicationInitializedEventArgs());
        public static UIApplication UIApplication => HostState.UIApp;
        public static Document ActiveDocument => HostState.ActiveDoc;
        public static void Open(Document doc)
        {
            if (!HostState.Docs.Contains(doc)) HostState.Docs.Add(doc);
            HostState.ActiveDoc = doc;
            HostState.Fire(HostState.DocOpened, HostState.App, new DocumentOpenedEventArgs(doc));
            HostState.RaiseViewActivated(doc, doc.ActiveView, null);
        }
        public static Queue<IList<ElementId>> Picks => HostState.Picks;
        public static Func<bool> WaitForPick { get => HostState.WaitForPick; set => HostState.WaitForPick = value; }
        public static Queue<IList<XYZ>> DrawQueue => HostState.DrawQueue;
        public static List<string> Dialogs => HostState.Dialogs;
        public static bool ToolActive => HostState.Tool != null;
        public static void CancelTool() => HostState.Tool = null;
        public static Result RunCommand(string commandClass) => HostState.RunCommand(commandClass);
        public static void RunPending() => HostState.RunPending();
        public static List<RibbonPanel> GetRibbonPanels(string tabName) => HostState.Panels(tabName);
        public static IList<string> GetRibbonTabs() => HostState.Tabs.Keys.ToList();

        static string Mm(double ft) => (ft * 304.8).ToString("0.#", CultureInfo.InvariantCulture);
        static string Mm(XYZ p) => p == null ? "-" : "(" + Mm(p.X) + ", " + Mm(p.Y) + ", " + Mm(p.Z) + ")";
        static string Dir(XYZ p) => "(" + string.Join(", ", new[] { p.X, p.Y, p.Z }.Select(v => Math.Round(v, 4).ToString("0.####", CultureInfo.InvariantCulture))) + ")";

        public static string Describe(Document doc)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Model \"" + doc.Title + "\": " + doc.Elements.Count() + " elements; active view: " + (doc.ActiveView?.Name ?? "-"));
            foreach (var e in doc.Elements)
            {
                sb.Append("#" + e.IdValue + " " + e.GetType().Name + " \"" + e.Name + "\"" + (e.Category != null ? " [" + e.Category.Name + "]" : ""));
                switch (e)
                {
                    case Level l: sb.Append(" elevation " + Mm(l.Elev) + " mm"); break;
                    case Family f: sb.Append(" part " + f.Part + (f.SizeTables.Count > 0 ? " size tables: " + string.Join(", ", f.SizeTables.Keys) : "")); break;
                    case FamilySymbol s: sb.Append(" family \"" + s.FamilyName + "\"" + (s.IsActive ? "" : " (inactive)")); break;
                    case MEPCurveType mt: sb.Append(" elbow " + (mt.Elbow?.Id.ToString() ?? "-") + ", union " + (mt.Union?.Id.ToString() ?? "-") + ", transition " + (mt.Transition?.Id.ToString() ?? "-")); break;
                    case MEPCurve c:
                        sb.Append(" line " + Mm(c.Start) + "-" + Mm(c.End) + " mm, normal " + Dir(c.Normal) + ", size " + Mm(c.W) + "x" + Mm(c.H) + " mm, level #" + c.LevelIdValue); break;
                    case FamilyInstance fi:
                        sb.Append(" symbol #" + fi.TypeIdValue + " of \"" + fi.Symbol?.FamilyName + "\" at " + Mm(fi.Place.Origin) + " mm, level #" + fi.LevelIdValue); break;
                    case View v: sb.Append(" " + v.ViewType + ", " + v.Overrides.Count + " override(s)"); break;
                }
                sb.AppendLine();
                foreach (var c in e.Conns)
                    sb.AppendLine("    connector " + c.Index + " at " + Mm(c.Origin) + " dir " + Dir(c.CoordinateSystem.BasisZ) + " " + Mm(c.Width) + "x" + Mm(c.Height)
                        + " -> " + (c.Refs.Count == 0 ? "open" : string.Join(", ", c.Refs.Select(r => "#" + r.OwnerE.IdValue + "." + r.Index))));
                var ov = doc.ActiveView?.GetElementOverrides(e.Id);
                if (ov != null && ov.ProjectionLineColor.IsValid) sb.AppendLine("    line colour " + ov.ProjectionLineColor);
                if (e is ElementType || e is Family || e is View) continue;
                var ps = e.Parameters.Select(p => p.Definition.Name + "=" + (p.HasValue ? (p.StorageType == StorageType.String ? p.AsString() : p.AsValueString()) : "<none>")).ToList();
                if (ps.Count > 0) sb.AppendLine("    " + string.Join("; ", ps));
            }
            return sb.ToString();
        }
    }
}

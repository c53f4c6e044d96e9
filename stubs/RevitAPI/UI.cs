// Stand-in for the Revit UI API (Autodesk.Revit.UI, .Selection, .Events), the application
// services, attributes and exceptions, and the ribbon of Autodesk.Windows, backed by HostState.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException { public ApplicationException(string m) : base(m) { } public string FunctionId => ""; }
    public class OperationCanceledException : ApplicationException { public OperationCanceledException(string m) : base(m) { } }
    public class InvalidOperationException : ApplicationException { public InvalidOperationException(string m) : base(m) { } }
    public class ModificationOutsideTransactionException : InvalidOperationException { public ModificationOutsideTransactionException(string m) : base(m) { } }
    public class ModificationForbiddenException : InvalidOperationException { public ModificationForbiddenException(string m) : base(m) { } }
    public class InvalidObjectException : InvalidOperationException { public InvalidObjectException(string m) : base(m) { } }
    public class ArgumentException : ApplicationException { public ArgumentException(string m) : base(m) { } }
    public class ArgumentNullException : ArgumentException { public ArgumentNullException(string m) : base(m) { } }
    public class ArgumentOutOfRangeException : ArgumentException { public ArgumentOutOfRangeException(string p, string m = "The value is out of range.") : base(p + ": " + m) { } }
    public class ArgumentsInconsistentException : ArgumentException { public ArgumentsInconsistentException(string m) : base(m) { } }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic = 0, Manual = 1, ReadOnly = 2 }
    public enum RegenerationOption { Automatic = 0, Manual = 1 }
    public enum JournalingMode { UsingCommandData = 0, NoCommandData = 1 }
    [AttributeUsage(AttributeTargets.Class)] public class TransactionAttribute : Attribute { public TransactionAttribute(TransactionMode m) { Mode = m; } public TransactionMode Mode { get; } }
    [AttributeUsage(AttributeTargets.Class)] public class RegenerationAttribute : Attribute { public RegenerationAttribute(RegenerationOption o) { Option = o; } public RegenerationOption Option { get; } }
    [AttributeUsage(AttributeTargets.Class)] public class JournalingAttribute : Attribute { public JournalingAttribute(JournalingMode m) { Mode = m; } public JournalingMode Mode { get; } }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.UI;
    public enum LanguageType { Unknown = -1, English_USA = 0, German = 1, Spanish = 2, French = 3, Italian = 4, Dutch = 5, Chinese_Simplified = 6, Chinese_Traditional = 7, Japanese = 8, Korean = 9, Russian = 10, Czech = 11, Polish = 12, Hungarian = 13, Brazilian_Portuguese = 14, English_GB = 15 }
    public enum ProductType { Unknown = 0, Revit = 1, MEP = 4 }

    public class ControlledApplication
    {
        internal ControlledApplication() { }
        public string VersionNumber => HostState.Version;
        public string VersionName => "Autodesk Revit " + HostState.Version;
        public string VersionBuild => HostState.Version + "0000_0000(x64)";
        public string SubVersionNumber => HostState.Version + ".0";
        /// <summary>
        /// The language is fixed at English_USA in this stub, unlike Revit, which reports the
        /// language of the running session.
        /// </summary>
        public LanguageType Language => LanguageType.English_USA;
        public ProductType Product => ProductType.Revit;
        public string AllUsersAddinsLocation => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "Revit", "Addins", HostState.Version);
        public string CurrentUserAddinsLocation => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "Revit", "Addins", HostState.Version);
        public double ShortCurveTolerance => Line.ShortCurveTolerance;
        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized { add => HostState.AppInit += value; remove => HostState.AppInit -= value; }
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add => HostState.DocOpened += value; remove => HostState.DocOpened -= value; }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add => HostState.DocClosing += value; remove => HostState.DocClosing -= value; }
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add => HostState.DocChanged += value; remove => HostState.DocChanged -= value; }
    }

    public class Application : ControlledApplication
    {
        internal Application() { }
        public string Username => Environment.UserName;
        /// <summary>
        /// This always gives true in this stub, unlike Revit, where the object reports false once
        /// it is no longer valid.
        /// </summary>
        public bool IsValidObject => true;
        public string SharedParametersFilename { get; set; } = "";
        public IEnumerable<Document> Documents => HostState.Docs.ToList();
        public Document OpenDocumentFile(string path) { var d = Document.Load(path); HostState.Docs.Add(d); return d; }
    }
}

namespace Autodesk.Revit.DB
{
    public class Reference : APIObject
    {
        public Reference(Element e) { ElementId = e.Id; GlobalPoint = Mid(e); }
        internal static XYZ Mid(Element e) => e is MEPCurve c ? (c.Start + c.End) / 2 : e is FamilyInstance f ? f.Place.Origin : null;
        public ElementId ElementId { get; }
        public ElementId LinkedElementId => ElementId.InvalidElementId;
        public XYZ GlobalPoint { get; }
        public ElementReferenceType ElementReferenceType => ElementReferenceType.REFERENCE_TYPE_NONE;
        public string ConvertToStableRepresentation(Document doc) => doc.GetElement(ElementId)?.UniqueId ?? "";
    }
    public enum ElementReferenceType { REFERENCE_TYPE_NONE = 0, REFERENCE_TYPE_LINEAR = 1, REFERENCE_TYPE_SURFACE = 2 }
    public class CategorySet : APIObject, IEnumerable
    {
        readonly List<Category> items = new List<Category>();
        public bool Insert(Category c) { if (items.Contains(c)) return false; items.Add(c); return true; }
        public bool Contains(Category c) => items.Contains(c);
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
    public partial class Document { internal List<ElementId> Selected = new List<ElementId>(); }
}

namespace Autodesk.Revit.UI.Selection
{
    using Autodesk.Revit.UI;
    public enum ObjectType { Nothing = 0, Element = 1, PointOnElement = 2, Edge = 3, Face = 4, LinkedElement = 5, Subelement = 6 }
    public interface ISelectionFilter { bool AllowElement(Element elem); bool AllowReference(Reference reference, XYZ position); }

    public class Selection : APIObject
    {
        readonly Document doc;
        internal Selection(Document d) { doc = d; }
        public ICollection<ElementId> GetElementIds() => doc.Selected.Where(i => doc.GetElement(i) != null).ToList();
        public void SetElementIds(ICollection<ElementId> ids)
        {
            foreach (var i in ids) if (doc.GetElement(i) == null) throw new Exceptions.ArgumentException("The element " + i + " does not exist in the document.");
            doc.Selected = ids.ToList();
        }
        /// <summary>
        /// The ObjectType argument is ignored in this stub: picks are dequeued from HostState.Picks
        /// rather than made by a user, who in Revit is limited to the chosen object type. An empty
        /// queue, with no wait hook to refill it, throws OperationCanceledException, the same
        /// exception Revit throws when the user presses Escape.
        /// </summary>
        public Reference PickObject(ObjectType t) => PickObject(t, null, null);
        public Reference PickObject(ObjectType t, string prompt) => PickObject(t, null, prompt);
        public Reference PickObject(ObjectType t, ISelectionFilter f) => PickObject(t, f, null);
        public Reference PickObject(ObjectType t, ISelectionFilter f, string prompt) => Take(f, prompt, true).First();
        public IList<Reference> PickObjects(ObjectType t) => PickObjects(t, null, null);
        public IList<Reference> PickObjects(ObjectType t, string prompt) => PickObjects(t, null, prompt);
        public IList<Reference> PickObjects(ObjectType t, ISelectionFilter f) => PickObjects(t, f, null);
        public IList<Reference> PickObjects(ObjectType t, ISelectionFilter f, string prompt) => Take(f, prompt, false);
        /// <summary>
        /// The pre-selected references are ignored in this stub, unlike Revit, which starts the
        /// pick with them already selected.
        /// </summary>
        public IList<Reference> PickObjects(ObjectType t, ISelectionFilter f, string prompt, IList<Reference> pre) => Take(f, prompt, false);
        public IList<Element> PickElementsByRectangle() => Take(null, null, false).Select(r => doc.GetElement(r)).ToList();
        public IList<Element> PickElementsByRectangle(string prompt) => Take(null, prompt, false).Select(r => doc.GetElement(r)).ToList();
        public XYZ PickPoint() => PickPoint(null);
        /// <summary>
        /// The point comes from HostState.DrawQueue instead of a click in the view, and only the
        /// first point of each dequeued batch is used.
        /// </summary>
        public XYZ PickPoint(string prompt)
        {
            Console.WriteLine("[Revit] pick a point" + (prompt == null ? "" : ": " + prompt));
            if (HostState.DrawQueue.Count == 0 && (HostState.WaitForPick == null || !HostState.WaitForPick() || HostState.DrawQueue.Count == 0))
                throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            var pts = HostState.DrawQueue.Dequeue();
            if (pts.Count == 0) throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return pts[0];
        }
        /// <summary>
        /// Only ISelectionFilter.AllowElement is consulted in this stub, whereas Revit also calls
        /// AllowReference. A batch in which the filter rejects every element is skipped, and the
        /// next batch is tried.
        /// </summary>
        List<Reference> Take(ISelectionFilter f, string prompt, bool one)
        {
            Console.WriteLine("[Revit] " + (one ? "pick an element" : "pick elements") + (prompt == null ? "" : ": " + prompt));
            while (true)
            {
                if (HostState.Picks.Count == 0 && (HostState.WaitForPick == null || !HostState.WaitForPick() || HostState.Picks.Count == 0))
                    throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
                var got = HostState.Picks.Dequeue().Select(i => doc.GetElement(i)).Where(e => e != null && (f == null || f.AllowElement(e))).Select(e => new Reference(e)).ToList();
                if (got.Count == 0) continue;
                Console.WriteLine("[Revit] picked " + string.Join(", ", (one ? got.Take(1) : got).Select(r => r.ElementId)));
                return one ? got.Take(1).ToList() : got;
            }
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// This method has an empty body in this stub, unlike Revit, which raises the next Idling event
    /// without its usual delay.
    /// </summary>
    public class IdlingEventArgs : Autodesk.Revit.DB.Events.RevitAPIEventArgs { public void SetRaiseWithoutDelay() { } }
    public class ViewActivatedEventArgs : Autodesk.Revit.DB.Events.RevitAPIPostEventArgs
    {
        internal ViewActivatedEventArgs(Document d, View cur, View prev) { Document = d; CurrentActiveView = cur; PreviousActiveView = prev; }
        public Document Document { get; }
        public View CurrentActiveView { get; }
        public View PreviousActiveView { get; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }
    public interface IExternalCommand { Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements); }
    public interface IExternalApplication { Result OnStartup(UIControlledApplication application); Result OnShutdown(UIControlledApplication application); }
    public interface IExternalCommandAvailability { bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories); }
    public interface IExternalEventHandler { void Execute(UIApplication app); string GetName(); }
    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2, TimedOut = 3 }

    public class ExternalCommandData
    {
        internal ExternalCommandData() { }
        public UIApplication Application { get; set; } = HostState.UIApp;
        public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();
        public View View { get; set; }
    }

    public class ExternalEvent : IDisposable
    {
        internal readonly IExternalEventHandler Handler; bool disposed;
        ExternalEvent(IExternalEventHandler h) { Handler = h; }
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler ?? throw new Exceptions.ArgumentNullException("handler"));
        public bool IsPending => HostState.Events.Contains(this);
        public ExternalEventRequest Raise()
        {
            if (disposed) return ExternalEventRequest.Denied;
            if (IsPending) return ExternalEventRequest.Pending;
            HostState.Events.Add(this);
            return ExternalEventRequest.Accepted;
        }
        public void Dispose() { disposed = true; HostState.Events.Remove(this); }
    }

    public class UIDocument : APIObject
    {
        public UIDocument(Document doc) { Document = doc; }
        public Document Document { get; }
        public Selection.Selection Selection => new Selection.Selection(Document);
        public View ActiveView { get => Document.Active; set { var prev = Document.Active; Document.Active = value; HostState.RaiseViewActivated(Document, value, prev); } }
        public View ActiveGraphicalView => Document.Active;
        /// <summary>
        /// This method has an empty body in this stub, unlike Revit, which redraws the active view.
        /// </summary>
        public void RefreshActiveView() { }
        /// <summary>
        /// Both ShowElements overloads have empty bodies in this stub, unlike Revit, which zooms
        /// the view to show the given elements.
        /// </summary>
        public void ShowElements(ElementId id) { }
        public void ShowElements(ICollection<ElementId> ids) { }
        /// <summary>
        /// This always gives true in this stub, unlike Revit, where a UIDocument can become
        /// invalid.
        /// </summary>
        public bool IsValidObject => true;
    }

    public class UIControlledApplication
    {
        internal UIControlledApplication() { }
        public ControlledApplication ControlledApplication => HostState.App;
        /// <summary>
        /// The handle is always IntPtr.Zero in this stub, unlike Revit, which returns the handle of
        /// its main window.
        /// </summary>
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public bool IsLateAddinLoading => false;
        public void CreateRibbonTab(string tabName) => HostState.CreateTab(tabName);
        public RibbonPanel CreateRibbonPanel(string panelName) => HostState.CreatePanel(HostState.AddInsTab, panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => HostState.CreatePanel(tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels() => HostState.Panels(HostState.AddInsTab);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => HostState.Panels(tabName);
        public event EventHandler<IdlingEventArgs> Idling { add => HostState.Idling += value; remove => HostState.Idling -= value; }
        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => HostState.ViewActivated += value; remove => HostState.ViewActivated -= value; }
    }

    public class UIApplication : UIControlledApplication
    {
        /// <summary>
        /// The application argument is ignored in this stub; the Application property always
        /// returns HostState.App.
        /// </summary>
        public UIApplication(Application application) { }
        public Application Application => HostState.App;
        public UIDocument ActiveUIDocument => HostState.ActiveDoc == null ? null : new UIDocument(HostState.ActiveDoc);
        /// <summary>
        /// This returns true for any non-null id in this stub, unlike Revit, which also checks
        /// whether the command can be posted in the current state.
        /// </summary>
        public bool CanPostCommand(RevitCommandId id) => id != null;
        public void PostCommand(RevitCommandId id)
        {
            if (id == null) throw new Exceptions.ArgumentNullException("commandId");
            if (HostState.Posted != null) throw new Exceptions.InvalidOperationException("A command is already posted: only one command can be posted at a time.");
            HostState.Tool = null;
            HostState.Posted = id;
        }
        public UIDocument OpenAndActivateDocument(string path) { var d = Document.Load(path); StandInHost.Open(d); return ActiveUIDocument; }
    }

    public enum PostableCommand { Undo = 1, Redo, Delete, Move, Rotate, Copy, Mirror, Align, TypeProperties, Properties, CableTray, CableTrayFitting, Conduit, ConduitFitting, Duct, Pipe, Default3DView, Save, SelectAll }

    public class RevitCommandId
    {
        RevitCommandId(int id, string name, PostableCommand? pc) { Id = id; Name = name; Postable = pc; }
        public int Id { get; }
        public string Name { get; }
        internal PostableCommand? Postable;
        /// <summary>
        /// HasBinding and CanHaveBinding always give false in this stub, whatever the command.
        /// </summary>
        public bool HasBinding => false;
        public bool CanHaveBinding => false;
        public static RevitCommandId LookupPostableCommandId(PostableCommand c) => new RevitCommandId(32000 + (int)c, "ID_" + c.ToString().ToUpperInvariant(), c);
        public static RevitCommandId LookupCommandId(string name)
            => Enum.GetValues(typeof(PostableCommand)).Cast<PostableCommand>().Select(LookupPostableCommandId).FirstOrDefault(r => r.Name == name);
    }

    // ---- task dialog ----
    public enum TaskDialogIcon { TaskDialogIconNone = 0, TaskDialogIconWarning = 1, TaskDialogIconError = 2, TaskDialogIconInformation = 3, TaskDialogIconShield = 4 }
    [Flags] public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }
    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }
    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public class TaskDialog : APIObject
    {
        readonly List<(TaskDialogCommandLinkId, string)> links = new List<(TaskDialogCommandLinkId, string)>();
        public TaskDialog(string title) { Title = title; }
        public string Title { get; set; }
        public string Id { get; set; } = "";
        public string MainInstruction { get; set; } = "";
        public string MainContent { get; set; } = "";
        public string FooterText { get; set; } = "";
        public string ExpandedContent { get; set; } = "";
        public string VerificationText { get; set; } = "";
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogResult DefaultButton { get; set; }
        public bool TitleAutoPrefix { get; set; } = true;
        public bool AllowCancellation { get; set; } = true;
        public void AddCommandLink(TaskDialogCommandLinkId id, string text) => links.Add((id, text));
        public void AddCommandLink(TaskDialogCommandLinkId id, string text, string more) => links.Add((id, text + " " + more));
        /// <summary>
        /// This always gives false in this stub, unlike Revit, where it reports whether the user
        /// ticked the verification box.
        /// </summary>
        public bool WasVerificationChecked() => false;
        /// <summary>
        /// This does not wait for a user in this stub, unlike Revit, which shows a modal dialog and
        /// returns the button the user pressed. The result is the first common button set, checked
        /// in the order Ok, Yes, No, Cancel, Retry, Close; failing that, the first command link;
        /// otherwise Close. For example, Yes | No gives Yes. The text and the result are handed to
        /// HostState.Dialog.
        /// </summary>
        public TaskDialogResult Show()
        {
            var parts = new[] { MainInstruction, MainContent, ExpandedContent }.Concat(links.Select(l => l.Item2)).Concat(new[] { FooterText }).Where(s => !string.IsNullOrEmpty(s));
            var text = Title + ": " + string.Join(" | ", parts);
            TaskDialogResult r = TaskDialogResult.Close;
            foreach (var (b, res) in new[] { (TaskDialogCommonButtons.Ok, TaskDialogResult.Ok), (TaskDialogCommonButtons.Yes, TaskDialogResult.Yes), (TaskDialogCommonButtons.No, TaskDialogResult.No),
                (TaskDialogCommonButtons.Cancel, TaskDialogResult.Cancel), (TaskDialogCommonButtons.Retry, TaskDialogResult.Retry), (TaskDialogCommonButtons.Close, TaskDialogResult.Close) })
                if ((CommonButtons & b) != 0) { r = res; goto done; }
            if (links.Count > 0) r = (TaskDialogResult)(int)links[0].Item1;
            done:
            HostState.Dialog(text + " -> " + r);
            return r;
        }
        public static TaskDialogResult Show(string title, string mainInstruction) => new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();
    }

    // ---- ribbon ----
    public enum ContextualHelpType { None = 0, Url = 1, ChmFile = 2, ContextId = 3 }
    public class ContextualHelp { public ContextualHelp(ContextualHelpType t, string path) { HelpType = t; HelpPath = path; } public ContextualHelpType HelpType { get; } public string HelpPath { get; } }
    public enum RibbonItemType { PushButton = 0, PulldownButton = 1, SplitButton = 2, ToggleButton = 3, ComboBox = 4, TextBox = 5, RadioButtonGroup = 6, ComboBoxMember = 7, SearchBox = 8 }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; } = "";
        public string ToolTip { get; set; } = "";
        public string LongDescription { get; set; } = "";
        internal ContextualHelp Help;
        public void SetContextualHelp(ContextualHelp h) => Help = h;
    }
    public abstract class ButtonData : RibbonItemData
    {
        internal object image, largeImage;
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)image; set => image = value; }
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)largeImage; set => largeImage = value; }
    }
    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; } = "";
    }
    public class PulldownButtonData : ButtonData { public PulldownButtonData(string name, string text) : base(name, text) { } }
    public class ComboBoxData : RibbonItemData { public ComboBoxData(string name) : base(name) { } }
    public class TextBoxData : RibbonItemData { public TextBoxData(string name) : base(name) { } }
    public class ComboBoxMemberData : RibbonItemData
    {
        internal object image;
        public ComboBoxMemberData(string name, string text) : base(name) { Text = text; }
        public string GroupName { get; set; } = "";
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)image; set => image = value; }
    }

    public class RibbonItem
    {
        internal Autodesk.Windows.RibbonItem Mirror = new Autodesk.Windows.RibbonItem();
        internal RibbonPanel Panel; internal ContextualHelp Help; bool visible = true, enabled = true; string text = "";
        public string Name { get; internal set; }
        public string ItemText { get => text; set { text = value; Mirror.Text = value; } }
        public bool Visible { get => visible; set { visible = value; Mirror.IsVisible = value; } }
        public bool Enabled { get => enabled; set { enabled = value; Mirror.IsEnabled = value; } }
        public string ToolTip { get; set; } = "";
        public string LongDescription { get; set; } = "";
        public virtual RibbonItemType ItemType => RibbonItemType.PushButton;
        public void SetContextualHelp(ContextualHelp h) => Help = h;
        public ContextualHelp GetContextualHelp() => Help;
        internal void From(RibbonItemData d)
        {
            Name = d.Name; ItemText = d.Text; ToolTip = d.ToolTip; LongDescription = d.LongDescription; Help = d.Help;
            Mirror.Id = "CustomCtrl_%CustomCtrl_%" + Panel?.Tab + "%" + Panel?.Name + "%" + d.Name; Mirror.Name = d.Name;
            if (this is RibbonButton b && d is ButtonData bd) { b.image = bd.image; b.largeImage = bd.largeImage; }
        }
    }
    public class RibbonButton : RibbonItem
    {
        internal object image, largeImage;
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)image; set => image = value; }
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)largeImage; set => largeImage = value; }
    }
    public class PushButton : RibbonButton
    {
        public string ClassName { get; internal set; }
        public string AssemblyName { get; internal set; }
        public string AvailabilityClassName { get; set; } = "";
    }
    public class PulldownButton : RibbonButton
    {
        internal readonly List<PushButton> Items = new List<PushButton>();
        public override RibbonItemType ItemType => RibbonItemType.PulldownButton;
        public PushButton AddPushButton(PushButtonData d)
        {
            if (Items.Any(i => i.Name == d.Name)) throw new Exceptions.ArgumentException("An item with the name " + d.Name + " already exists.");
            var b = new PushButton { Panel = Panel, ClassName = d.ClassName, AssemblyName = d.AssemblyName };
            b.From(d); Items.Add(b);
            return b;
        }
        /// <summary>
        /// This method has an empty body in this stub, unlike Revit, which adds a separator line to
        /// the pulldown.
        /// </summary>
        public void AddSeparator() { }
        public IList<PushButton> GetItems() => Items.ToList();
    }
    public class ComboBoxMember : RibbonItem { public string GroupName { get; internal set; } public override RibbonItemType ItemType => RibbonItemType.ComboBoxMember; }
    public class ComboBox : RibbonItem
    {
        readonly List<ComboBoxMember> members = new List<ComboBoxMember>(); ComboBoxMember current;
        public override RibbonItemType ItemType => RibbonItemType.ComboBox;
        public IList<ComboBoxMember> GetItems() => members.ToList();
        public ComboBoxMember AddItem(ComboBoxMemberData d) { var m = new ComboBoxMember { Panel = Panel, GroupName = d.GroupName }; m.From(d); members.Add(m); if (current == null) current = m; return m; }
        public IList<ComboBoxMember> AddItems(IList<ComboBoxMemberData> ds) => ds.Select(AddItem).ToList();
        public ComboBoxMember Current { get => current; set => current = value; }
    }
    public class TextBox : RibbonItem
    {
        public override RibbonItemType ItemType => RibbonItemType.TextBox;
        public string PromptText { get; set; } = "";
        public object Value { get; set; }
        public double Width { get; set; } = 200;
        public bool SelectTextOnFocus { get; set; }
        public bool ShowImageAsButton { get; set; }
    }

    public class RibbonPanel
    {
        internal readonly List<RibbonItem> Items = new List<RibbonItem>(); internal string Tab; internal Autodesk.Windows.RibbonPanel Mirror;
        bool visible = true, enabled = true;
        public string Name { get; internal set; }
        public string Title { get; set; }
        public bool Visible { get => visible; set { visible = value; Mirror.IsVisible = value; } }
        public bool Enabled { get => enabled; set { enabled = value; Mirror.IsEnabled = value; } }
        public RibbonItem AddItem(RibbonItemData d)
        {
            if (d == null) throw new Exceptions.ArgumentNullException("itemData");
            if (Items.Any(i => i.Name == d.Name)) throw new Exceptions.ArgumentException("An item with the name " + d.Name + " already exists in the panel.");
            // Only push, pulldown, combo box and text box data are accepted in this stub; any
            // other kind, such as SplitButtonData, throws ArgumentException, whereas Revit accepts
            // split buttons and other kinds of items.
            RibbonItem item = d is PushButtonData p ? new PushButton { ClassName = p.ClassName, AssemblyName = p.AssemblyName }
                : d is PulldownButtonData ? new PulldownButton() : d is ComboBoxData ? new ComboBox() : d is TextBoxData ? (RibbonItem)new TextBox()
                : throw new Exceptions.ArgumentException("This kind of item cannot be added to a panel.");
            item.Panel = this; item.From(d);
            Items.Add(item); Mirror.Source.Items.Add(item.Mirror);
            return item;
        }
        /// <summary>
        /// The items are only appended one after another in this stub, unlike Revit, which stacks
        /// them vertically in a single column.
        /// </summary>
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b) => new List<RibbonItem> { AddItem(a), AddItem(b) };
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b, RibbonItemData c) => new List<RibbonItem> { AddItem(a), AddItem(b), AddItem(c) };
        /// <summary>
        /// AddSeparator and AddSlideOut have empty bodies in this stub, unlike Revit, where they
        /// add a separator or start the panel's slide-out area.
        /// </summary>
        public void AddSeparator() { }
        public void AddSlideOut() { }
        public IList<RibbonItem> GetItems() => Items.ToList();
    }
}

namespace Autodesk.Internal.Windows
{
    public enum RibbonPanelAnimationMode { Default = 0, None = 1, Fade = 2 }
}

namespace Autodesk.Windows
{
    using System.Collections.ObjectModel;

    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
        public static event EventHandler<UIElementActivatedEventArgs> UIElementActivated;
        internal static void Activate(RibbonItem item) => UIElementActivated?.Invoke(null, new UIElementActivatedEventArgs { Item = item });
        internal static void Reset() { UIElementActivated = null; Ribbon.Tabs.Clear(); }
    }
    public class UIElementActivatedEventArgs : EventArgs
    {
        public RibbonItem Item { get; internal set; }
        public RibbonPanel Panel { get; internal set; }
        public RibbonTab Tab { get; internal set; }
    }
    public class RibbonControl
    {
        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();
        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);
    }
    public class RibbonTab
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public bool IsVisible { get; set; } = true;
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();
    }
    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }
    public class RibbonPanel
    {
        object background;
        public RibbonPanelSource Source { get; set; } = new RibbonPanelSource();
        public System.Windows.Media.Brush CustomPanelTitleBarBackground { get => (System.Windows.Media.Brush)background; set => background = value; }
        public bool CanToggleOrientation { get; set; }
        public Autodesk.Internal.Windows.RibbonPanelAnimationMode AnimationMode { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
    }
    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public object ToolTip { get; set; }
    }
    public class RibbonButton : RibbonItem { }
}

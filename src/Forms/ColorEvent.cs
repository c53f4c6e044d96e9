using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ZalraRel.Commands;
using System.Linq;

namespace ZalraRel.Forms
{
    /// <summary>
    /// The user picks an element of a drawn run; every tray and fitting with its "kontrol" gets
    /// the colour of PROGRESS_OF_SELECTIONS in the active view, or its overrides cleared.
    /// </summary>
    public class ColorEvent : IExternalEventHandler
    {
        /// <summary>
        /// Set by ColorForm before Raise: true gives the run its default look back.
        /// </summary>
        public static bool setDefault { get; set; }

        public void Execute(UIApplication ap)
        {
            UIDocument uidoc = ap.ActiveUIDocument;
            Document doc = uidoc.Document;
            try
            {
                Element ele = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                if (Helper.ElementControl(ele))
                {
                    string kontrol = ele.LookupParameter("kontrol").AsString();
                    Color color = new Color((byte)PROGRESS_OF_SELECTIONS.R_DEGER, (byte)PROGRESS_OF_SELECTIONS.G_DEGER, (byte)PROGRESS_OF_SELECTIONS.B_DEGER);
                    using (Transaction tr = new Transaction(doc, "Line Color"))
                    {
                        tr.Start();
                        foreach (Element e in new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Concat(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)))
                            .Where(e => e.LookupParameter("kontrol")?.AsString() == kontrol))
                        {
                            LineProps.SetElementColor(doc, e, color, setDefault);
                        }
                        tr.Commit();
                    }
                }
                else { LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
            }
            // Esc during the pick ends the request without a change.
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) { }
        }

        public string GetName()
        {
            return "ColorForm";
        }
    }
}

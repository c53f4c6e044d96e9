/*
 * Resizes cable trays and their fittings in Revit when the external event runs, using the mode and
 * millimetre sizes held in ChangeSizeToll. Execute either takes several picked elements, or takes
 * one element and finds its whole line by matching "kontrol" parameter values. It then writes the
 * new depth, width and thickness inside one transaction. While that transaction runs, a
 * DocumentChanged subscription records each added family instance whose family name contains
 * REDUCTION. When the command-ended monitor fires, the subscription is removed and a second
 * transaction gives each recorded reducer a kontrol value, so later whole-line lookups find it
 * too.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ZalraRel.Commands;
using EAEbus.EAEall;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Holds the Revit handles and element lists between Execute and the two event handlers; the
    /// fields are read again in OnCommandEnded4Create, after Execute has returned.
    /// </summary>
    public class EditEvent : IExternalEventHandler
    {

        UIDocument uidoc;
        Document doc;
        Autodesk.Revit.ApplicationServices.Application app;
        /// <summary>
        /// 3000 mm in Revit's internal feet: threeMetresInFeet / 3000 equals 1/304.8, which turns
        /// millimetres into feet; for example, 100 becomes about 0.328.
        /// </summary>
        double threeMetresInFeet = 9.84251968503937;

        IList<Reference> eleList;

        /// <summary>
        /// The element picked in whole-line mode; OnCommandEnded4Create reads its kontrol value
        /// afterwards, so it has to stay set until then.
        /// </summary>
        Element ele;

        /// <summary>
        /// Reducer fittings added during the edit; cleared at the start of each Execute, filled by
        /// OnDocumentChanged4Create and read by OnCommandEnded4Create.
        /// </summary>
        List<FamilyInstance> news = new List<FamilyInstance>();
        List<Element> cableList = new List<Element>();
        List<FamilyInstance> instances = new List<FamilyInstance>();

        public void Execute(UIApplication ap)
        {
            app = ap.Application;
            uidoc = ap.ActiveUIDocument;
            doc = uidoc.Document;
            Transaction tr = new Transaction(doc, "Edit");

            news.Clear();
            // Subscribed before the transaction starts so that reducers Revit adds while the sizes
            // change are captured; it is removed only in OnCommandEnded4Create.
            app.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged4Create);
            tr.Start();

            try
            {
                if (ChangeSizeToll.flag)
                {
                    // Single Cable Tray Element
                    eleList = uidoc.Selection.PickObjects(ObjectType.Element);

                    // Ends true only when every picked element passes Helper.ElementControl; one
                    // failure stops the loop, and an empty pick leaves it false so the dialog
                    // shows.
                    bool kontrolJ = false;
                    for (int i = 0; i < eleList.Count(); i++)
                    {
                        if (Helper.ElementControl(doc.GetElement(eleList[i].ElementId)))
                        {
                            kontrolJ = true;
                        }
                        else { kontrolJ = false; break; }
                    }
                    if (kontrolJ)
                    {
                        foreach (Reference r in eleList)
                        {
                            Element e = doc.GetElement(r);
                            // Picked elements that are neither trays nor family instances are
                            // skipped without notice.
                            if (e is CableTray cable)
                            {
                                kontrol(doc, cable, ChangeSizeToll.height, ChangeSizeToll.width, ChangeSizeToll.tickhness);
                            }
                            else if (e is FamilyInstance instance1)
                            {
                                kontrol(doc, instance1, ChangeSizeToll.height, ChangeSizeToll.width, ChangeSizeToll.tickhness);
                            }
                        }
                    }
                    else { LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
                }
                else
                {
                    // Whole Cable Tray Line
                    ele = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                    if (Helper.ElementControl(ele))
                    {
                        cableList.Clear();
                        instances.Clear();
                        // Line membership is an equal kontrol string; for example, a picked tray
                        // with kontrol "A" pulls in every tray and fitting whose kontrol is also
                        // "A".
                        foreach (Element a in new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Where(a => a.LookupParameter("kontrol").AsString() == ele.LookupParameter("kontrol").AsString()))
                        {
                            cableList.Add(a);
                        }

                        // Instances go through CheckParameter, which returns false when the
                        // kontrol lookup fails instead of throwing.
                        foreach (Element a in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(a => CheckParameter(a, ele.LookupParameter("kontrol").AsString())))
                        {
                            instances.Add(a as FamilyInstance);
                        }
                        foreach (FamilyInstance a in instances)
                        {
                            kontrol(doc, a, ChangeSizeToll.height, ChangeSizeToll.width, ChangeSizeToll.tickhness);
                        }
                        foreach (Element a in cableList)
                        {
                            kontrol(doc, (CableTray)a, ChangeSizeToll.height, ChangeSizeToll.width, ChangeSizeToll.tickhness);
                        }
                    }
                    else { LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) { }
            catch (Exception ex)
            {
                // After the rollback the status is no longer Started, so the commit below is
                // skipped.
                tr.RollBack();
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Sizes could not be changed!") + " " + ex.Message, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            // A cancelled pick commits nothing changed; any other failure above has rolled back
            // every change and told the user.
            if (tr.GetStatus() == TransactionStatus.Started)
            {
                tr.Commit();
            }

   

            // A new monitor is attached on each run; its CommandEnded event drives the reducer
            // follow-up in OnCommandEnded4Create.
            new RevitCommandEndedMonitor(ap).CommandEnded += new EventHandler(OnCommandEnded4Create);
        }
        public string GetName()
        {
            // Name Revit uses to identify this external event handler.
            return "EditForm";
        }

        /// <summary>
        /// True only when the element's kontrol string equals parameter; an element without that
        /// parameter throws on the lookup, and the catch turns that into false.
        /// </summary>
        public bool CheckParameter(Element a, string parameter)
        {
            bool result = false;
            try
            {
                if (a.LookupParameter("kontrol").AsString() == parameter)
                {
                    result = true;
                    return true;
                }
            }
            catch { return false; }
            if (result)
            {
                return true;
            }
            return false;
        }





        private void OnDocumentChanged4Create(object sender, DocumentChangedEventArgs e)
        {
            try
            {
                foreach (ElementId a in e.GetAddedElementIds())
                {
                    // Only family instances whose family name contains REDUCTION are kept; an
                    // exception while reading an added element ends the scan for that change
                    // without rethrowing.
                    if (doc.GetElement(a) is FamilyInstance instance && instance.Symbol.FamilyName.Contains("REDUCTION"))
                    {
                        news.Add(instance);
                    }

                }


            }
            catch { }
        }

        private void OnCommandEnded4Create(object sender, EventArgs eventArgs)
        {
            // Removing with a new delegate works because delegates for the same method and target
            // compare equal; left subscribed, later document changes would keep adding to news.
            app.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged4Create);

            // A separate transaction is needed because the edit transaction has already been
            // committed or rolled back by now.
            using (Transaction tr = new Transaction(doc, "Finish Line"))
            {
                tr.Start();
                foreach (FamilyInstance fi in news)
                {
                    Parameter para = fi.LookupParameter("kontrol");
                    // In single mode the picks may span several lines, so each new reducer gets the
                    // value of an element it is connected to.
                    if (ChangeSizeToll.flag)
                    {
                        // The first non-empty value across the connected owners wins; for example,
                        // a reducer joined to a fitting with an empty value and a tray with "A"
                        // gets "A".
                        para.Set(Helper.GetConnectors(fi).Cast<Connector>().SelectMany(c => c.AllRefs.Cast<Connector>()).Select(c => c.Owner.LookupParameter("kontrol")?.AsString()).FirstOrDefault(k => !string.IsNullOrEmpty(k)));
                    }
                    else
                    {
                        // In whole-line mode every resized element shared the picked element's
                        // value, so each reducer takes that same value.
                        para.Set(ele.LookupParameter("kontrol").AsString());
                    }

                }
                tr.Commit();
            }

        }
        /// <summary>
        /// Height, width and thickness are in millimetres; height goes to the depth parameter.
        /// </summary>
        private void kontrol(Document doc, CableTray instance, double height, double width, double thickness)
        {
            // Depth and width come from built-in tray parameters, Thickness by name; with no try
            // here, a tray lacking Thickness throws into Execute's catch and the whole edit rolls
            // back.
            Parameter Depth_Size = instance.get_Parameter(BuiltInParameter.RBS_CABLETRAY_DEPTH_PARAM);
            Parameter Width_Size = instance.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM);
            Parameter Thickness = instance.LookupParameter("Thickness");

            // For example, a 200 mm height becomes 200 * 9.84251968503937 / 3000, about 0.656 ft.
            Depth_Size.Set(height * threeMetresInFeet / 3000);
            Width_Size.Set(width * threeMetresInFeet / 3000);
            Thickness.Set(thickness * threeMetresInFeet / 3000);
        }
        private void kontrol(Document doc, FamilyInstance instance, double height, double width, double thickness)
        {
            // Fittings get only the two named size parameters and thickness is ignored; failures
            // are swallowed, so a fitting missing EL_CableTrayWidth still keeps its newly set
            // depth.
            try
            {
                Parameter Depth_Size = instance.LookupParameter("EL_CableTrayDepth");
                Parameter Width_Size = instance.LookupParameter("EL_CableTrayWidth");

                Depth_Size.Set(height * threeMetresInFeet / 3000);
                Width_Size.Set(width * threeMetresInFeet / 3000);
            }
            catch (Exception)
            {

            }

        }
    }
}

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using EAEbus.EAEall;
using System;
using System.Collections.Generic;
using ZalraRel.Commands.App.UI;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Follows the cable tray drawing that draw_cabletray posts: collects the trays and fittings it
    /// adds and, once the command has ended, gives them one new line id ("kontrol"), the line
    /// name and the chosen thickness, and removes the reference tray.
    /// </summary>
    public static class DrawController
    {
        /// <summary>
        /// Id of the posted drawing command; 0 while no drawing runs.
        /// </summary>
        public static int drawId = 0;
        static readonly List<ElementId> drawn = new List<ElementId>();
        static RevitCommandEndedMonitor monitor;

        public static void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            if (drawId == 0 || Flag.splitHandler)
            {
                return;
            }
            drawn.AddRange(e.GetAddedElementIds());
            if (monitor == null)
            {
                monitor = new RevitCommandEndedMonitor(ZalraRel.App.uiapp2);
                monitor.CommandEnded += (s, a) => Tag(e.GetDocument());
            }
        }

        static void Tag(Document doc)
        {
            string lineId = Guid.NewGuid().ToString();
            using (Transaction tr = new Transaction(doc, "Tag Line"))
            {
                tr.Start();
                foreach (ElementId id in drawn)
                {
                    Element element = doc.GetElement(id);
                    if (element is CableTray || element is FamilyInstance)
                    {
                        element.LookupParameter("kontrol")?.Set(lineId);
                        element.LookupParameter("Line Name")?.Set(PROGRESS_OF_SELECTIONS.LineName);
                        element.LookupParameter("Thickness")?.Set(Convert.ToDouble(PROGRESS_OF_SELECTIONS.SelectedProduct_Thickness) * 9.84251968503937 / 3000);
                    }
                }
                if (RefElement.refEle != null && RefElement.refEle.IsValidObject)
                {
                    doc.Delete(RefElement.refEle.Id);
                }
                tr.Commit();
            }
            drawn.Clear();
            monitor = null;
            drawId = 0;
        }
    }
}

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using EAEbus.EAEall;
using System;
using System.Collections.Generic;
using System.Globalization;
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
        static int id = 0;
        static readonly List<ElementId> drawn = new List<ElementId>();

        /// <summary>
        /// Id of the posted drawing command; 0 while no drawing runs. Setting it waits for the
        /// command to end, with or without anything drawn.
        /// </summary>
        public static int drawId
        {
            get => id;
            set
            {
                id = value;
                if (value != 0)
                {
                    new RevitCommandEndedMonitor(ZalraRel.App.uiapp2).CommandEnded += (s, a) => Tag(ZalraRel.App.uiapp2.ActiveUIDocument.Document);
                }
            }
        }

        public static void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            if (drawId == 0 || Flag.splitHandler)
            {
                return;
            }
            drawn.AddRange(e.GetAddedElementIds());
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
                        element.LookupParameter("Thickness")?.Set(Convert.ToDouble(PROGRESS_OF_SELECTIONS.SelectedProduct_Thickness, CultureInfo.InvariantCulture) * 9.84251968503937 / 3000);
                    }
                }
                if (RefElement.refEle != null && RefElement.refEle.IsValidObject)
                {
                    doc.Delete(RefElement.refEle.Id);
                }
                tr.Commit();
            }
            drawn.Clear();
            drawId = 0;
        }
    }
}

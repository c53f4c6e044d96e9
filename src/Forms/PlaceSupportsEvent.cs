/*
 * Places support instances along cable trays inside one transaction, driven by the rows in
 * ChoosedSupportRows. It then clears those rows and shows the quantity window again.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Places the chosen support type along every tray of each row's line and width, one every
    /// supportDistance millimetres, centred so a tray gets length / distance supports.
    /// </summary>
    public class PlaceSupportsEvent : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            Document doc = app.ActiveUIDocument.Document;
            // Tray widths and lengths are multiplied by this factor before they are compared with,
            // or divided by, the row's numbers.
            double unitFactor = new Commands.UnitType(doc).UnitFactor;
            using (Transaction tr = new Transaction(doc, "Place Supports"))
            {
                tr.Start();
                // Cells: ctLineName|ctWidth|lineLength|recommendedSupport|supportType|sapCode|supportDistance|count
                foreach (string[] cells in ChoosedSupportRows.choosedRows.Select(row => row.Split('|')))
                {
                    FamilySymbol symbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().FirstOrDefault(s => s.Name == cells[4]);
                    // Rows with an unknown type name, unreadable numbers or a distance of zero or
                    // less are skipped; the distance check keeps the division below from dividing
                    // by zero.
                    if (symbol == null || !double.TryParse(cells[6], out double distance) || distance <= 0 || !double.TryParse(cells[1], out double width))
                    {
                        continue;
                    }
                    // A type that is not active has to be activated before Revit lets an instance
                    // of it be placed.
                    if (!symbol.IsActive)
                    {
                        symbol.Activate();
                    }
                    foreach (CableTray tray in new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Cast<CableTray>()
                        .Where(t => t.LookupParameter("Line Name")?.AsString() == cells[0] && Math.Round(t.Width * unitFactor) == width))
                    {
                        Curve curve = (tray.Location as LocationCurve).Curve;
                        double length = curve.Length * unitFactor;
                        // Example: a tray 2500 long with distance 1000 gets (int)2.5 = 2 supports,
                        // at normalized parameters 0.5·1000/2500 = 0.2 and 0.6, that is at 500 and
                        // 1500 along it; a tray shorter than the distance gets none.
                        for (int i = 0; i < (int)(length / distance); i++)
                        {
                            doc.Create.NewFamilyInstance(curve.Evaluate((i + 0.5) * distance / length, true), symbol, StructuralType.NonStructural);
                        }
                    }
                }
                tr.Commit();
            }
            // Clearing the rows keeps the next run from placing the same supports again.
            ChoosedSupportRows.choosedRows.Clear();
            QuantityForm.activeForm.Show();
        }

        public string GetName()
        {
            return "PlaceSupportsEvent";
        }
    }
}

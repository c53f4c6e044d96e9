/*
 * Drives the quantity window through Harness commands on a model with two drawn cable tray lines,
 * then reads its product and support grids, the model's trays and placed supports, the newest
 * spreadsheet the server wrote and the offers it recorded. Each test starts from TwoRuns or from
 * its own new model and sign-in, so no grid or model state carries over between tests. Helpers
 * turn grid rows into dictionaries keyed by column name and measure trays in millimetres, so
 * assertions can compare against lengths worked out from the model itself.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using MiniExcelLibs;
using RevitHost;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalraRel.Forms;

public class QuantityTests
{
    /// <summary>
    /// Draws L1 (7000 + 5000 mm, width 200, one elbow) and L2 (3500 mm, width 400) and opens the quantity window.
    /// </summary>
    static void TwoRuns()
    {
        Harness.NewModel();
        Harness.SignIn();
        Draw("L1", "200", "0,0,0 7000,0,0 7000,5000,0");
        Draw("L2", "400", "0,9000,0 3500,9000,0");
        Harness.Do("click List_Opener");
    }

    static void Draw(string line, string width, string points)
    {
        // Picks the product through the selection form with the given width and line name, then
        // draws through the points, given as space-separated x,y,z triples; every run gets the
        // same other settings.
        Harness.Do("click ProductSelection_Opener", "press ProductSelection.VELVEREN_UKS", "set ProductSelection.velverenCombobox4 60",
            "set ProductSelection.velverenCombobox5 " + width, "set ProductSelection.velverenCombobox6 1.5", "set ProductSelection.velverenRadioButton1 on",
            "set ProductSelection.textBox2 " + line, "press ProductSelection.materialButton1", "draw " + points);
    }

    /// <summary>
    /// Matches trays by their Line Name parameter, so every piece of a line is found however many
    /// there are.
    /// </summary>
    static List<CableTray> Trays(string line) => new FilteredElementCollector(Harness.Session.Document).OfClass(typeof(CableTray)).Cast<CableTray>()
        .Where(t => t.LookupParameter("Line Name").AsString() == line).ToList();

    /// <summary>
    /// Curve length is in feet; multiplying by 304.8 and rounding gives whole millimetres, e.g. a
    /// 7000 mm tray gives 7000.
    /// </summary>
    static double Length(CableTray tray) => Math.Round(((LocationCurve)tray.Location).Curve.Length * 304.8);

    /// <summary>
    /// Picks the first tray of the line by its integer element id; the summed length in PickedRun
    /// shows one picked tray brings in the whole line.
    /// </summary>
    static string Pick(string line) => "pick " + Trays(line)[0].Id.IntegerValue;

    /// <summary>
    /// Each row becomes a map from column name to cell text; an empty cell stays null rather than
    /// an empty string, which Spreadsheet_EmptyCell_KeepsItsColumn relies on.
    /// </summary>
    static List<Dictionary<string, string>> Rows(DataGridView grid) => grid.Rows.Cast<DataGridViewRow>()
        .Select(r => grid.Columns.Cast<DataGridViewColumn>().ToDictionary(c => c.Name, c => r.Cells[c.Index].Value?.ToString())).ToList();

    /// <summary>
    /// The Products sheet of the newest spreadsheet the stand-in server wrote.
    /// </summary>
    static List<IDictionary<string, object>> Products() => MiniExcel.Query(Directory.GetFiles(Path.Combine(Harness.Temp, "server", "files"), "*.xlsx")
        .OrderBy(File.GetLastWriteTimeUtc).Last(), sheetName: "Products").Cast<IDictionary<string, object>>().ToList();

    /// <summary>
    /// Joins eight support columns in a fixed order with '|', so a whole support row compares as
    /// one string.
    /// </summary>
    static string Support(Dictionary<string, string> row) => string.Join("|", new[] { "ctLineName", "ctWidth", "lineLength", "recommendedSupport", "supportType", "sapCode", "supportDistance", "count" }.Select(c => row[c]));

    [Fact]
    public void PickedRun_ListsItsProductsAndSupports()
    {
        TwoRuns();
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"));
        var products = Rows(QuantityListFormItems.datagridCableTray);
        Assert.All(products, r => Assert.Equal("L1", r["LineName"]));
        // The two trays are one row counted in 3000 mm pieces over their summed length, not piece counts added.
        double length = Trays("L1").Sum(Length);
        var tray = products.Single(r => r["ProductType"] == "Cable_Tray");
        // The count is Ceiling(12000 / 3000) = 4 pieces.
        Assert.Equal(new[] { length.ToString(), Math.Ceiling(length / 3000).ToString() }, new[] { tray["Length"], tray["Count"] });
        // Counting each tray separately would give Ceiling(7000/3000) + Ceiling(5000/3000) = 3 + 2
        // = 5, so this assertion tells the two ways of counting apart.
        Assert.NotEqual(Trays("L1").Sum(t => Math.Ceiling(Length(t) / 3000)), Math.Ceiling(length / 3000));
        Assert.Equal("1", products.Single(r => r["ProductType"] == "Cable_Tray_Module")["Count"]);
        // Width 200 + 100 reaches the first size of Wall Bracket 400, the end of Wall Bracket 200 being exclusive.
        Assert.Equal("L1|200|" + length + "|VELVEREN Wall Bracket 400|VELVEREN Wall Bracket 400|4100400|1000|" + Math.Floor(length / 1000), Support(Rows(QuantityListFormItems.datagridSupport).Single()));
        // The window stays open after the pick.
        Assert.True(QuantityForm.activeForm.Visible);
    }

    [Fact]
    public void SameLinePickedTwice_AddsNothing_AnotherLineIsAdded()
    {
        TwoRuns();
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"));
        // The rows L1 brought in form the baseline; picking L1 again must leave the count
        // unchanged.
        int l1 = QuantityListFormItems.datagridCableTray.Rows.Count;
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"));
        Assert.Equal(l1, QuantityListFormItems.datagridCableTray.Rows.Count);
        // L2 adds exactly one row.
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L2"));
        Assert.Equal(l1 + 1, QuantityListFormItems.datagridCableTray.Rows.Count);
    }

    [Fact]
    public void CancelledAndRefusedPicks_DoNotStopALaterPick()
    {
        TwoRuns();
        // The first press's pick is cancelled by the next action; 101, the plan view, is refused.
        Harness.Do("press QuantityForm.addPickedBtn", "press QuantityForm.addPickedBtn", "pick 101", "press QuantityForm.addPickedBtn", Pick("L1"));
        var products = Rows(QuantityListFormItems.datagridCableTray);
        // Only one set of L1 rows shows that the cancelled and refused presses added nothing;
        // 12000 mm gives 4 pieces, and the module row has length 0.
        Assert.Equal(new[] { "Cable_Tray|12000|4", "Cable_Tray_Module|0|1" }, products.Select(r => r["ProductType"] + "|" + r["Length"] + "|" + r["Count"]));
    }

    [Fact]
    public void AllRuns_ListsEveryLineOnce()
    {
        TwoRuns();
        // ADD ALL after a pick must not list L1 a second time.
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"), "press QuantityForm.addAllBtn");
        var products = Rows(QuantityListFormItems.datagridCableTray);
        // Two L1 rows, the tray and the module, as after the pick alone.
        Assert.Equal(2, products.Count(r => r["LineName"] == "L1"));
        // L2's 3500 mm needs Ceiling(3500 / 3000) = 2 pieces.
        Assert.Equal("2", products.Single(r => r["LineName"] == "L2")["Count"]);
        var supports = Rows(QuantityListFormItems.datagridSupport);
        Assert.Equal(new[] { "L1", "L2" }, supports.Select(r => r["ctLineName"]));
        // Width 400 selects Ceiling Hanger 600, and 3500 mm at 1000 mm spacing gives Floor(3.5) =
        // 3 supports.
        Assert.Equal("L2|400|3500|VELVEREN Ceiling Hanger 600|VELVEREN Ceiling Hanger 600|4100600|1000|3", Support(supports[1]));
    }

    [Fact]
    public void WidthBeyondEverySupport_GetsTheFirstType()
    {
        TwoRuns();
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"));
        DataGridViewRow tray = QuantityListFormItems.datagridCableTray.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["ProductType"].Value == "Cable_Tray");
        // Editing the grid cell and calling Generate directly sets a width that no bracket range
        // covers, without redrawing anything.
        tray.Cells["Width"].Value = "900";
        new GenerateDynamicSupport(QuantityListFormItems.datagridCableTray.Rows, Harness.Session.Document).Generate();
        Assert.Equal("VELVEREN Wall Bracket 200", QuantityListFormItems.datagridSupport.Rows[0].Cells["recommendedSupport"].Value);
    }

    [Fact]
    public void PlaceSupports_PutsOneEveryDistanceAlongTheLine()
    {
        TwoRuns();
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"), "press QuantityForm.placeSupportsBtn");
        // The L1 entry is the checkbox box_20_20, whose text starts with the line name and width.
        CheckBox box = (CheckBox)Session.FindControl("LineSelectionForm.box_20_20");
        Assert.StartsWith("L1|200|", box.Text);
        Harness.Do("set LineSelectionForm.box_20_20 on", "press LineSelectionForm.placeSupportsBtn");
        // Placement points of every Wall Bracket 400 instance, the type chosen for width 200.
        var supports = new FilteredElementCollector(Harness.Session.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
            .Where(f => f.Symbol.Name == "VELVEREN Wall Bracket 400").Select(f => ((LocationPoint)f.Location).Point).ToList();
        // Placement is per tray: Floor(7000/1000) + Floor(5000/1000) = 7 + 5 = 12.
        Assert.Equal(Trays("L1").Sum(t => Math.Floor(Length(t) / 1000)), supports.Count);
        foreach (CableTray tray in Trays("L1"))
        {
            Curve curve = ((LocationCurve)tray.Location).Curve;
            XYZ start = curve.GetEndPoint(0), direction = (curve.GetEndPoint(1) - start).Normalize();
            // A point lies on this tray's line when its offset from the start has a near-zero
            // cross product with the direction; the dot product gives its distance from the start,
            // converted to mm.
            var along = supports.Where(p => (p - start).CrossProduct(direction).GetLength() < 1e-6).Select(p => Math.Round((p - start).DotProduct(direction) * 304.8)).OrderBy(d => d);
            // Supports sit at 500, 1500, … from each tray's start, e.g. a 7000 mm tray gives seven
            // points ending at 6500.
            Assert.Equal(Enumerable.Range(0, (int)(Length(tray) / 1000)).Select(i => 500.0 + 1000 * i), along);
        }
        Assert.True(QuantityForm.activeForm.Visible);
    }

    [Fact]
    public void Spreadsheet_HoldsTheRows_OfferIsAnswered()
    {
        TwoRuns();
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"));
        Harness.Do("press QuantityForm.excelBtn");
        var sheet = Products();
        // Column A holds the line name; the two L1 data rows are the tray and the module.
        Assert.Equal(new[] { "L1", "L1" }, sheet.Skip(1).Select(r => r["A"]));
        // Do returns the output text, where the answer to the offer appears.
        string output = Harness.Do("press QuantityForm.offerBtn");
        Assert.Contains("Your offer request has been received.", output);
        // The server recorded the support row joined with '|', starting with the line name and
        // width.
        Assert.StartsWith("L1|200|", Harness.Server.Offers.Last()["supportRowContents"]);
    }

    [Fact]
    public void Spreadsheet_EmptyCell_KeepsItsColumn()
    {
        TwoRuns();
        // ADD ALL LINES after PLACE SUPPORTS lists the brackets too, with no line name.
        Harness.Do("press QuantityForm.addPickedBtn", Pick("L1"), "press QuantityForm.placeSupportsBtn", "set LineSelectionForm.box_20_20 on",
            "press LineSelectionForm.placeSupportsBtn", "press QuantityForm.addAllBtn", "press QuantityForm.excelBtn");
        // At least one grid row has no line name.
        Assert.Contains(Rows(QuantityListFormItems.datagridCableTray), r => r["LineName"] == null);
        var sheet = Products();
        // Column B of every data row still holds the product type, so the empty line-name cell did
        // not shift the later cells left.
        Assert.All(sheet.Skip(1), r => Assert.StartsWith("Cable_Tray", (string)r["B"]));
    }

    [Fact]
    public void QuantityWindow_InheritedFontIsScaledOnce()
    {
        Harness.NewModel();
        Harness.SignIn();
        Harness.Do("click List_Opener");
        Control grid = Session.FindControl("QuantityForm.productGrid");
        // Equal sizes show that the font the grid inherits from its parent was not scaled again.
        Assert.Equal(grid.Parent.Font.Size, grid.Font.Size);
    }
}

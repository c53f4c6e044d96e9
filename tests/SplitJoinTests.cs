/*
 * Checks the Split and Join commands on trays drawn through DrawTests helpers: Split cuts a drawn
 * tray into 3000 mm pieces chained together, Join merges them back, and both keep the line's
 * parameters and the elbow links. Connectivity is read from each element's connectors, and Walk
 * follows those links to list a run in order from one end.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SplitJoinTests
{
    /// <summary>
    /// Reads the Length parameter in feet and rounds it to whole millimetres.
    /// </summary>
    static double Mm(CableTray t) => Math.Round(t.LookupParameter("Length").AsDouble() * 304.8);
    /// <summary>
    /// Trays hold their connectors directly, while fittings reach them through MEPModel; any other
    /// element type fails the cast.
    /// </summary>
    static IEnumerable<Connector> Cons(Element e) => (e is CableTray t ? t.ConnectorManager : ((FamilyInstance)e).MEPModel.ConnectorManager).Connectors.Cast<Connector>();
    /// <summary>
    /// The owner ids of every connector joined to any of the element's connectors.
    /// </summary>
    static List<ElementId> Links(Element e) => Cons(e).SelectMany(c => c.AllRefs.Cast<Connector>()).Select(r => r.Owner.Id).ToList();

    /// <summary>
    /// The elements linked to the start, walked along the run.
    /// </summary>
    static List<Element> Walk(Element start)
    {
        var run = new List<Element> { start };
        // Each step takes the first linked element not yet visited and stops when none is left, so
        // a chain is walked once in one direction; at a branch only the first unvisited link is
        // followed.
        for (Element next = start; (next = Links(next).Select(Doc.GetElement).FirstOrDefault(n => !run.Contains(n))) != null;) run.Add(next);
        return run;
    }

    static Document Doc => DrawTests.Doc;

    /// <summary>
    /// A run of a 7000 mm and a 5000 mm tray with one elbow.
    /// </summary>
    static void DrawRun()
    {
        Harness.NewModel();
        Harness.SignIn();
        DrawTests.Draw("L1", "velverenRadioButton1", "0,0,0", "7000,0,0", "7000,5000,0");
    }

    [Fact]
    public void Split_ThenJoin_TheRun()
    {
        DrawRun();
        FamilyInstance elbow = DrawTests.Fittings().Single();
        string line = DrawTests.P(elbow, "kontrol");
        Harness.Do("click Split", "pick " + DrawTests.Trays()[0].Id);
        // Walking from the elbow reaches one end of the run; walking again from that end covers
        // the whole run in order, trays plus the elbow.
        List<Element> run = Walk(Walk(elbow).Last());
        Assert.Equal(DrawTests.Trays().Count + 1, run.Count);
        // The elbow maps to 0, which marks where one side of the run ends.
        List<double> lengths = run.Select(e => e is CableTray t ? Mm(t) : 0).ToList();
        // The 7000 mm tray becomes 3000, 3000 and a 1000 mm remainder; sorting hides the direction
        // of the walk.
        Assert.Equal(new double[] { 3000, 3000, 1000 }, lengths.TakeWhile(l => l > 0).OrderByDescending(l => l));
        // Skip(1) drops the elbow's 0; the 5000 mm tray gives 3000 and 2000.
        Assert.Equal(new double[] { 3000, 2000 }, lengths.SkipWhile(l => l > 0).Skip(1).OrderByDescending(l => l));
        Assert.All(DrawTests.Trays(), t => Assert.Equal(line, DrawTests.P(t, "kontrol")));
        Assert.All(DrawTests.Trays(), t => Assert.Equal("L1", DrawTests.P(t, "Line Name")));
        Assert.All(DrawTests.Trays(), t => Assert.Equal(1, t.LookupParameter("Sp").AsInteger()));

        Harness.Do("click Join", "pick " + DrawTests.Trays()[0].Id);
        List<CableTray> trays = DrawTests.Trays();
        // Join restores a single tray on each side of the elbow, 5000 and 7000 mm.
        Assert.Equal(new double[] { 5000, 7000 }, trays.Select(Mm).OrderBy(l => l));
        Assert.All(trays, t => Assert.Contains(elbow.Id, Links(t)));
        // Width is compared in mm to six decimal places.
        Assert.All(trays, t => Assert.Equal(200, t.Width * 304.8, 6));
        Assert.All(trays, t => Assert.Equal(line, DrawTests.P(t, "kontrol")));
    }

    [Fact]
    public void Split_ShortTray_KeepsOnePiece()
    {
        Harness.NewModel();
        Harness.SignIn();
        DrawTests.Draw("L1", "velverenRadioButton1", "0,0,0", "2000,0,0");
        Harness.Do("click Split", "pick " + DrawTests.Trays()[0].Id);
        CableTray piece = DrawTests.Trays().Single();
        // 2000 mm is shorter than one 3000 mm piece, so Split keeps it whole but still sets Sp to
        // 1.
        Assert.Equal(2000, Mm(piece));
        Assert.Equal(1, piece.LookupParameter("Sp").AsInteger());
        Assert.Equal("L1", DrawTests.P(piece, "Line Name"));
    }

    /// <summary>
    /// A 6000 mm tray, two pieces long but a hair over in feet, split after a wider run was drawn.
    /// </summary>
    [Fact]
    public void Split_WholeNumberOfPieces_AfterAWiderRun_GivesThosePiecesInTheTraysSize()
    {
        Harness.NewModel();
        Harness.SignIn();
        DrawTests.Draw("L1", "velverenRadioButton1", "9000,0,0", "15000,0,0");
        CableTray tray = DrawTests.Trays().Single();
        // Draws L2 at width 400 after L1, so the split must take its width from the picked tray
        // and not from this later form selection.
        Harness.Do("click ProductSelection_Opener", "press ProductSelection.VELVEREN_UKS", "set ProductSelection.velverenCombobox5 400",
            "set ProductSelection.velverenRadioButton1 on", "set ProductSelection.textBox2 L2", "press ProductSelection.CREATE", "draw 0,5000,0 3000,5000,0");
        Harness.Do("click Split", "pick " + tray.Id);
        List<CableTray> pieces = DrawTests.Trays().Where(t => DrawTests.P(t, "Line Name") == "L1").ToList();
        // 6000 mm gives exactly two 3000 mm pieces, with no leftover sliver from the rounding in
        // feet.
        Assert.Equal(new double[] { 3000, 3000 }, pieces.Select(Mm));
        // The two pieces are connected to each other.
        Assert.Contains(pieces[1].Id, Links(pieces[0]));
        Assert.All(pieces, t => Assert.Equal(200, t.Width * 304.8, 6));
    }

    [Fact]
    public void Split_RefusesElementsNotDrawnByTheAddIn()
    {
        DrawRun();
        // Picking element 100 is refused with a dialog.
        Harness.Do("click Split", "pick 100");
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"));
        CableTray drawn = DrawTests.Trays()[0];
        using (Transaction tr = new Transaction(Doc, "plain tray"))
        {
            tr.Start();
            // A tray created directly through the API, with coordinates in feet and the drawn
            // tray's type and level, but none of the parameters the drawn trays carry.
            CableTray.Create(Doc, drawn.GetTypeId(), new XYZ(0, 30, 0), new XYZ(10, 30, 0), drawn.LevelId);
            tr.Commit();
        }
        Harness.Do("click Split", "pick " + DrawTests.Trays().Last().Id);
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("Please try to split lines which created with VELVEREN Cable Tray Plug-In!"));
        // Two drawn trays plus the plain one: neither refused pick split anything.
        Assert.Equal(3, DrawTests.Trays().Count);
    }
}

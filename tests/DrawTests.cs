/*
 * Drives the product selection form through the host's scripted actions to draw cable tray runs,
 * then reads trays and cable tray fittings back from the document to check sizes, connections and
 * the "kontrol" and "Line Name" tags. The static helpers are shared with the other test classes.
 * Draw plays a full selection and drawing, Trays and Fittings collect elements again on each call,
 * and P reads a text parameter. Each test begins with NewModel and SignIn so that no elements,
 * picks or dialogs carry over from an earlier test.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using RevitHost;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalraRel.Commands.App.UI;
using ZalraRel.Forms;

public class DrawTests
{
    public static Document Doc => Harness.Session.Document;
    public static List<CableTray> Trays() => new FilteredElementCollector(Doc).OfClass(typeof(CableTray)).Cast<CableTray>().ToList();
    /// <summary>
    /// Fittings are filtered by category because OfClass(FamilyInstance) also returns family
    /// instances of every other category.
    /// </summary>
    public static List<FamilyInstance> Fittings() => new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(f => f.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTrayFitting).ToList();
    /// <summary>
    /// A missing parameter makes LookupParameter give null, so P throws in that case.
    /// Tagging_FollowsEachDrawingOnly relies on a present but unset text parameter giving null
    /// here.
    /// </summary>
    public static string P(Element e, string name) => e.LookupParameter(name).AsString();

    /// <summary>
    /// Chooses the card, sizes, cover and line name on ProductSelection and presses CREATE, then draws.
    /// </summary>
    public static string Draw(string lineName, string cover, params string[] points)
    {
        // Combos 4, 5 and 6 take depth 60, width 200 and thickness 1.5, the millimetre values
        // Draw_RunIsTaggedWithOneLine checks. The cover argument names the radio button to switch
        // on.
        return Harness.Do("click ProductSelection_Opener", "press ProductSelection.VELVEREN_UKS", "set ProductSelection.velverenCombobox4 60",
            "set ProductSelection.velverenCombobox5 200", "set ProductSelection.velverenCombobox6 1.5", "set ProductSelection." + cover + " on",
            "set ProductSelection.textBox2 " + lineName, "press ProductSelection.CREATE", "draw " + string.Join(" ", points));
    }

    [Fact]
    public void Draw_RunIsTaggedWithOneLine()
    {
        Harness.NewModel();
        Harness.SignIn();
        Draw("L1", "velverenRadioButton1", "0,0,0", "7000,0,0", "7000,5000,0");
        List<CableTray> trays = Trays();
        FamilyInstance elbow = Fittings().Single();
        Assert.Equal(2, trays.Count);
        Assert.All(trays, t => Assert.Contains("VELVEREN_UKS", t.Name));
        // Revit keeps lengths in feet, so multiplying by 304.8 gives millimetres. For example,
        // 0.65617 ft x 304.8 is 200 to six decimals.
        Assert.All(trays, t => Assert.Equal(200, t.Width * 304.8, 6));
        Assert.All(trays, t => Assert.Equal(60, t.Height * 304.8, 6));
        // Each tray must have a connected connector that refers to the single elbow, which shows
        // that both segments of the bent run join through it.
        Assert.All(trays, t => Assert.Contains(t.ConnectorManager.Connectors.Cast<Connector>(), c => c.IsConnected && c.AllRefs.Cast<Connector>().Any(r => r.Owner.Id == elbow.Id)));
        // One non-empty kontrol value shared by the elbow and both trays marks them as one
        // drawing.
        string line = P(elbow, "kontrol");
        Assert.False(string.IsNullOrEmpty(line));
        Assert.All(trays, t => Assert.Equal(line, P(t, "kontrol")));
        Assert.All(trays.Cast<Element>().Append(elbow), e => Assert.Equal("L1", P(e, "Line Name")));
        Assert.Equal(1.5, trays[0].LookupParameter("Thickness").AsDouble() * 304.8, 6);
    }

    [Fact]
    public void Draw_EndedWithNothingDrawn_RemovesTheReferenceTrayAndTagsNoLaterChange()
    {
        Harness.NewModel();
        Harness.SignIn();
        Draw("L1", "velverenRadioButton1", "0,0,0", "7000,0,0", "7000,5000,0");
        // A draw with a single point makes no segment, so only the two L1 trays are expected to
        // remain.
        Draw("L2", "velverenRadioButton1", "0,0,0");
        Assert.Equal(new[] { "L1", "L1" }, Trays().Select(t => P(t, "Line Name")));
        // The size edit on an L1 tray brings in reductions. None of them may take the L2 name left
        // by the empty drawing.
        Harness.Do("click EditForm_Opener", "set EditForm.velverenRadioButton1 on", "set EditForm.velverenCombobox1 100",
            "set EditForm.velverenCombobox2 400", "press EditForm.materialButton1", "pick " + Trays()[0].Id.IntegerValue);
        List<FamilyInstance> reductions = Fittings().Where(f => f.Symbol.FamilyName.Contains("REDUCTION")).ToList();
        Assert.NotEmpty(reductions);
        Assert.All(reductions, r => Assert.NotEqual("L2", P(r, "Line Name")));
    }

    [Fact]
    public void Create_WithoutCover_DrawsNothing()
    {
        Harness.NewModel();
        Harness.SignIn();
        // No cover option is switched on here, unlike in Draw. The queued draw action must
        // therefore produce no tray.
        string output = Harness.Do("click ProductSelection_Opener", "press ProductSelection.VELVEREN_UKS", "press ProductSelection.CREATE", "draw 0,0,0 3000,0,0");
        Assert.Contains("Please Select a Cover Option!", output);
        Assert.NotNull(Session.FindForm("ProductSelection"));
        Assert.Empty(Trays());
    }

    [Fact]
    public void Create_ProductTypeMissingInProject_SaysSo_NextDrawWorks()
    {
        Harness.NewModel();
        Harness.SignIn();
        // The KKS tray type is deleted in its own committed transaction, so the chosen product is
        // absent before the form opens.
        using (Transaction tr = new Transaction(Doc, "remove KKS"))
        {
            tr.Start();
            Doc.Delete(new FilteredElementCollector(Doc).OfClass(typeof(CableTrayType)).First(t => t.Name.Contains("VELVEREN_KKS")).Id);
            tr.Commit();
        }
        Harness.Do("click ProductSelection_Opener", "press ProductSelection.VELVEREN_KKS", "set ProductSelection.velverenRadioButton1 on",
            "set ProductSelection.textBox2 K1", "press ProductSelection.CREATE", "draw 0,0,0 3000,0,0");
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("Cable tray could not be created!"));
        Assert.Empty(Trays());
        // A normal draw straight after the failure checks that the failed create leaves nothing
        // that blocks the next one.
        Draw("L1", "velverenRadioButton1", "0,2000,0", "3000,2000,0");
        Assert.Equal("L1", P(Trays().Single(), "Line Name"));
    }

    [Fact]
    public void Create_ServerUnreachable_DrawsWithTheLocalTables()
    {
        Harness.NewModel();
        Harness.SignIn();
        // Server_Url and Helper.flag are static, so they are saved here and restored in finally.
        // Otherwise every later test in the shared host would keep the dead address.
        string url = ZalraRel.Commands.PlugIn_Info.Server_Url;
        bool flag = ZalraRel.Commands.Helper.flag;
        // FreePort gives a loopback port with no listener, so requests from CREATE fail to
        // connect.
        int port = Harness.FreePort();
        try
        {
            // The form is opened and filled before the address changes, so only CREATE and the
            // draw meet the unreachable server.
            Harness.Do("click ProductSelection_Opener", "press ProductSelection.VELVEREN_UKS", "set ProductSelection.velverenRadioButton1 on", "set ProductSelection.textBox2 L1");
            ZalraRel.Commands.PlugIn_Info.Server_Url = "http://127.0.0.1:" + port;
            ZalraRel.Commands.Helper.flag = false;
            Harness.Do("press ProductSelection.CREATE", "draw 0,0,0 3000,0,0 3000,3000,0");
        }
        finally { ZalraRel.Commands.PlugIn_Info.Server_Url = url; ZalraRel.Commands.Helper.flag = flag; }
        Assert.Equal(2, Trays().Count);
        Assert.All(Trays(), t => Assert.Equal("L1", P(t, "Line Name")));
    }

    [Fact]
    public void Filters_EnableOnlyMatchingCards()
    {
        Harness.NewModel();
        Harness.SignIn();
        Harness.Do("click ProductSelection_Opener");
        Assert.True(Session.FindControl("ProductSelection.VELVEREN_UKS").Enabled);
        Assert.False(Session.FindControl("ProductSelection.VELVEREN_LADDER").Enabled);
        // The cable ladder and heavy duty filter values swap which of the two product cards is
        // enabled.
        Harness.Do("set ProductSelection.velverenCombobox2 Cable Ladder", "set ProductSelection.velverenCombobox3 Heavy Duty");
        Assert.False(Session.FindControl("ProductSelection.VELVEREN_UKS").Enabled);
        Assert.True(Session.FindControl("ProductSelection.VELVEREN_LADDER").Enabled);
    }

    [Fact]
    public void Tagging_FollowsEachDrawingOnly()
    {
        Harness.NewModel();
        Harness.SignIn();
        Draw("L1", "velverenRadioButton1", "0,0,0", "3000,0,0");
        Draw("L2", "velverenRadioButton2", "0,2000,0", "3000,2000,0");
        Assert.Equal(2, Trays().Select(t => P(t, "kontrol")).Distinct().Count());
        // With these static flags set as they would be during a drawing, a tray created straight
        // through the API must still stay untagged. Both flags are reset before the list action so
        // later tests start clean.
        Flag.splitHandler = true;
        DrawController.drawId = 1;
        using (Transaction tr = new Transaction(Doc, "other"))
        {
            tr.Start();
            // The end point is 5 ft, about 1524 mm, and the type and level come from the first
            // existing tray.
            CableTray.Create(Doc, Trays()[0].GetTypeId(), XYZ.Zero, new XYZ(5, 0, 0), Trays()[0].LevelId);
            tr.Commit();
        }
        Flag.splitHandler = false;
        DrawController.drawId = 0;
        Harness.Do("list");
        // Only the tray made here may lack kontrol; the two drawn trays keep their own tags.
        Assert.Single(Trays(), t => P(t, "kontrol") == null);
    }
}

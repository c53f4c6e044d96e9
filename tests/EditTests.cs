/*
 * Tests the size and line edit commands on runs drawn through the product selection form, reading
 * sizes in millimetres from tray parameters (Width, Height, Thickness) and fitting parameters
 * (EL_CableTrayWidth, EL_CableTrayDepth). Run gathers a run's trays and family instances by Line
 * Name at the moment of the call, so later elements are not in the list it returns. Several tests
 * draw a second run to show that an edit stays inside the picked line. Reductions that appear
 * between different sizes are checked for the kontrol tag of the line they join.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalraRel.Commands;

public class EditTests
{
    /// <summary>
    /// Draws a run of the product at 200 x 60 x 1.5 through ProductSelection and returns its trays and fittings.
    /// </summary>
    public static List<Element> Run(string line, string product, params string[] points)
    {
        // Unlike DrawTests.Draw, this starts the draw with materialButton1 instead of CREATE, and
        // it always uses the first cover radio button.
        Harness.Do("click ProductSelection_Opener", "press ProductSelection." + product, "set ProductSelection.velverenCombobox4 60",
            "set ProductSelection.velverenCombobox5 200", "set ProductSelection.velverenCombobox6 1.5", "set ProductSelection.velverenRadioButton1 on",
            "set ProductSelection.textBox2 " + line, "press ProductSelection.materialButton1", "draw " + string.Join(" ", points));
        Document doc = Harness.Session.Document;
        // Trays and family instances are collected by class and then filtered on Line Name. The
        // null-conditional skips elements that lack that parameter.
        return new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Concat(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)))
            .Where(e => e.LookupParameter("Line Name")?.AsString() == line).ToList();
    }

    public static int Id(Element e) => e.Id.IntegerValue;

    /// <summary>
    /// Rounding to one decimal hides floating error, so 0.65617 ft x 304.8 compares as 200 and Size
    /// can build text such as "200x60". Size formats with the current culture.
    /// </summary>
    static double Mm(Element e, string name) => System.Math.Round(e.LookupParameter(name).AsDouble() * 304.8, 1);

    /// <summary>
    /// Width x depth (x thickness) in millimetres, of a tray or of a fitting.
    /// </summary>
    static string Size(Element e, bool thickness = false) => e is CableTray
        ? Mm(e, "Width") + "x" + Mm(e, "Height") + (thickness ? "x" + Mm(e, "Thickness") : "")
        : Mm(e, "EL_CableTrayWidth") + "x" + Mm(e, "EL_CableTrayDepth");

    [Fact]
    public void EditSize_ChosenSizes_GoToEveryTrayAndFittingOfTheRun()
    {
        Harness.NewModel();
        Harness.SignIn();
        List<Element> run = Run("L1", "VELVEREN_UKS", "0,0,0", "7000,0,0", "7000,5000,0");
        List<Element> other = Run("L2", "VELVEREN_UKS", "0,9000,0", "3500,9000,0");
        // The column's three combos share the product's name: height is the first, width and thickness are found by their text.
        Harness.Do("click EditLineSelection", "pick " + Id(run[0]), "set EditSize.VELVEREN_UKS 100", "set EditSize.200 400", "set EditSize.1.5 2", "press EditSize.materialButton1");
        // Trays are checked with thickness and fittings by width and depth only. The other run
        // must keep 200x60.
        Assert.All(run.OfType<CableTray>(), e => Assert.Equal("400x100x2", Size(e, true)));
        Assert.All(run.OfType<FamilyInstance>(), e => Assert.Equal("400x100", Size(e)));
        Assert.Equal("200x60", Size(other[0]));
    }

    [Fact]
    public void EditSize_ElementNotDrawnByTheAddIn_IsRefused()
    {
        Harness.NewModel();
        Harness.SignIn();
        // Id 100 is expected to belong to no run the add-in drew, so the command must stop before
        // the EditSize window opens.
        Harness.Do("click EditLineSelection", "pick 100");
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"));
        Assert.Null(RevitHost.Session.FindForm("EditSize"));
    }

    [Fact]
    public void EditForm_WholeRun_ChangesEveryTrayAndFitting()
    {
        Harness.NewModel();
        Harness.SignIn();
        List<Element> run = Run("L1", "VELVEREN_UKS", "0,0,0", "7000,0,0", "7000,5000,0");
        // Radio button 2 makes one pick reach the whole run. As the expected "400x75" shows, combo
        // 1 is depth and combo 2 is width.
        Harness.Do("click EditForm_Opener", "set EditForm.velverenRadioButton2 on", "set EditForm.velverenCombobox1 75",
            "set EditForm.velverenCombobox2 400", "press EditForm.materialButton1", "pick " + Id(run[0]));
        Assert.All(run, e => Assert.Equal("400x75", Size(e)));
    }

    [Fact]
    public void EditForm_SingleOption_ChangesOnlyThePickedElements()
    {
        Harness.NewModel();
        Harness.SignIn();
        // Four points give three trays. The middle one is left out of the pick to show that option
        // 1 changes only the picked trays.
        List<CableTray> trays = Run("L1", "VELVEREN_UKS", "0,0,0", "7000,0,0", "7000,5000,0", "0,5000,0").OfType<CableTray>().ToList();
        Harness.Do("click EditForm_Opener", "set EditForm.velverenRadioButton1 on", "set EditForm.velverenCombobox1 75",
            "set EditForm.velverenCombobox2 400", "press EditForm.materialButton1", "pick " + Id(trays[0]) + " " + Id(trays[2]));
        Assert.Equal(new[] { "400x75", "200x60", "400x75" }, trays.Select(t => Size(t)));
        // The reductions Revit adds between the sizes join the run once the command ends.
        List<Element> reductions = new FilteredElementCollector(Harness.Session.Document).OfClass(typeof(FamilyInstance))
            .Where(e => ((FamilyInstance)e).Symbol.FamilyName.Contains("REDUCTION")).ToList();
        Assert.NotEmpty(reductions);
        // Each reduction is expected to carry the picked run's kontrol value, so it counts as part
        // of that line.
        Assert.All(reductions, e => Assert.Equal(trays[0].LookupParameter("kontrol").AsString(), e.LookupParameter("kontrol").AsString()));
    }

    [Fact]
    public void EditForm_SingleOption_PicksOnTwoLines_ReductionsJoinTheirOwnLine()
    {
        Harness.NewModel();
        Harness.SignIn();
        CableTray one = Run("L1", "VELVEREN_UKS", "0,0,0", "7000,0,0", "7000,5000,0").OfType<CableTray>().First();
        // Both runs bend, and one tray of each is picked, so reductions appear on both lines.
        CableTray two = Run("L2", "VELVEREN_UKS", "0,9000,0", "7000,9000,0", "7000,14000,0").OfType<CableTray>().First();
        Harness.Do("click EditForm_Opener", "set EditForm.velverenRadioButton1 on", "set EditForm.velverenCombobox1 75",
            "set EditForm.velverenCombobox2 400", "press EditForm.materialButton1", "pick " + Id(one) + " " + Id(two));
        List<string> lines = new FilteredElementCollector(Harness.Session.Document).OfClass(typeof(FamilyInstance))
            .Where(e => ((FamilyInstance)e).Symbol.FamilyName.Contains("REDUCTION")).Select(e => e.LookupParameter("kontrol").AsString()).Distinct().ToList();
        // The distinct kontrol values on reductions must equal exactly the two lines' values once
        // sorted. So each reduction took its own line's tag, and no third value appears.
        Assert.Equal(new[] { one, two }.Select(t => t.LookupParameter("kontrol").AsString()).OrderBy(k => k), lines.OrderBy(k => k));
    }

    [Fact]
    public void DrawAndEdit_CommaCulture_KeepFractionalThickness()
    {
        Harness.NewModel();
        Harness.SignIn();
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // Under a German culture 1.5 is written "1,5". The test checks that drawing and editing
        // still store fractional thicknesses, and finally restores the thread's culture for later
        // tests.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            List<CableTray> trays = Run("L1", "VELVEREN_UKS", "0,0,0", "7000,0,0").OfType<CableTray>().ToList();
            Assert.Equal(1.5, Mm(trays.Single(), "Thickness"));
            Harness.Do("click EditForm_Opener", "set EditForm.velverenRadioButton1 on", "set EditForm.velverenCombobox2 400",
                "set EditForm.velverenCombobox3 1.2", "press EditForm.materialButton1", "pick " + Id(trays[0]));
            // Only width and thickness are set in this edit, yet depth is expected to read 40
            // rather than the drawn 60.
            Assert.Equal(new[] { 400, 40, 1.2 }, new[] { "Width", "Height", "Thickness" }.Select(p => Mm(trays[0], p)));
        }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
    }

    [Fact]
    public void FindName_GivesEachProductOfTheElementsOnce()
    {
        Harness.NewModel();
        Harness.SignIn();
        List<Element> elements = Run("L1", "VELVEREN_KKS", "0,0,0", "7000,0,0", "7000,5000,0").Concat(Run("L2", "VELVEREN_UKS", "0,9000,0", "3500,9000,0")).ToList();
        // The expected order follows the elements, with the KKS run first, not the order of the
        // name list. Each product present is given once and the unused LADDER not at all.
        var names = new NameController(new List<string> { "VELVEREN_UKS", "VELVEREN_KKS", "VELVEREN_LADDER" }, Harness.Session.Document);
        Assert.Equal(new[] { "VELVEREN_KKS", "VELVEREN_UKS" }, names.FindName(elements));
    }
}

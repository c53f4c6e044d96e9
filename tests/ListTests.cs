/*
 * Tests the list window, which fills GetPanel.listview with rows for the picked run or for every
 * run, and also tests the theme switch and the help links. Rows turns the list view into arrays of
 * cell text. The tests read cell 0 as the line name, cell 1 as the code and cell 2 as the product
 * text. Run draws through DrawTests.Draw with the first cover option.
 */
using Autodesk.Revit.DB;
using MaterialSkin;
using RevitHost;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalraRel.Forms;

public class ListTests
{
    static int Run(string line, params string[] points)
    {
        DrawTests.Draw(line, "velverenRadioButton1", points);
        // The id returned is that of the line's first tray in collector order, which the tests
        // then pick.
        return DrawTests.Trays().First(t => DrawTests.P(t, "Line Name") == line).Id.IntegerValue;
    }

    static string[][] Rows() => GetPanel.listview.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();

    [Fact]
    public void ListWindow_PickedRun_ListsItsRowsWithSapCodes()
    {
        Harness.NewModel();
        Harness.SignIn();
        int tray = Run("L1", "0,0,0", "7000,0,0", "7000,5000,0");
        Run("L2", "0,9000,0", "3500,9000,0");
        using (var t = new Transaction(DrawTests.Doc, "Thickness off the table"))
        {
            t.Start();
            // 3 / 304.8 sets a 3 mm thickness, in feet, on the other L1 tray. That tray is
            // expected to list as "Special", while a 1.5 mm tray lists code 4210001.
            DrawTests.Trays().First(e => e.Id.IntegerValue != tray && DrawTests.P(e, "Line Name") == "L1").LookupParameter("Thickness").Set(3 / 304.8);
            t.Commit();
        }
        Harness.Do("click ListForm_Opener", "press List_Form.selectedLineButton", "pick " + tray);
        string[][] rows = Rows();
        Assert.All(rows, r => Assert.Equal("L1", r[0]));
        Assert.Contains(rows, r => r[1] == "4210001" && r[2].Contains("VELVEREN_UKS"));
        Assert.Contains(rows, r => r[1] == "Special");
    }

    [Fact]
    public void ListWindow_AllRuns_AddsTheOthers_NothingTwice()
    {
        Harness.NewModel();
        Harness.SignIn();
        int tray = Run("L1", "0,0,0", "7000,0,0", "7000,5000,0");
        Run("L2", "0,9000,0", "3500,9000,0", "3500,12000,0");
        Harness.Do("click ListForm_Opener", "press List_Form.selectedLineButton", "pick " + tray);
        int l1 = Rows().Length;
        Harness.Do("press List_Form.allLinesButton");
        string[][] rows = Rows();
        Assert.Equal(l1, rows.Count(r => r[0] == "L1"));
        Assert.Contains(rows, r => r[0] == "L2");
        // Pressing all lines twice and then picking the line again must leave the row count
        // unchanged, so no row is added twice.
        Harness.Do("press List_Form.allLinesButton", "press List_Form.selectedLineButton", "pick " + tray);
        Assert.Equal(rows.Length, Rows().Length);
    }

    [Fact]
    public void ListWindow_AllRuns_StraightRunFirst_ListsTheLaterRuns()
    {
        Harness.NewModel();
        Harness.SignIn();
        // L2 is drawn first and is straight, so it has no fitting. The rows must still list L1
        // after it.
        Run("L2", "0,9000,0", "3500,9000,0");
        Run("L1", "0,0,0", "7000,0,0", "7000,5000,0");
        Harness.Do("click ListForm_Opener", "press List_Form.allLinesButton");
        Assert.Equal(new[] { "L2", "L1" }, Rows().Select(r => r[0]).Distinct());
    }

    [Fact]
    public void ListWindow_AllRuns_LookupTableMissing_ShowsTheError()
    {
        Harness.NewModel();
        Harness.SignIn();
        Run("L1", "0,0,0", "7000,0,0", "7000,5000,0");
        string modules = Path.Combine(ZalraRel.Commands.App.UI.Files.Addin_path + "Excel", "modules.txt");
        // modules.txt is moved aside and put back in finally, so a failed assertion never leaves
        // later tests without it.
        File.Move(modules, modules + ".off");
        string output;
        // No pick action follows selectedLineButton, so that pick is left unmade.
        try { output = Harness.Do("click ListForm_Opener", "press List_Form.allLinesButton", "press List_Form.selectedLineButton"); }
        finally { File.Move(modules + ".off", modules); }
        // The error is shown once; the pick the user does not make (Esc) shows nothing.
        Assert.Single(output.Split('\n'), l => l.StartsWith("[MessageBox]") && l.Contains("modules.txt"));
        Assert.DoesNotContain("OperationCanceledException", output);
    }

    [Fact]
    public void ThemeSwitch_IsKeptForTheNextForm()
    {
        Harness.NewModel();
        Harness.SignIn();
        // Switching materialSwitch1 off gives the dark theme. The check after NewModel shows the
        // theme lives in the MaterialSkinManager instance rather than in the closed form.
        Harness.Do("click ListForm_Opener", "set List_Form.materialSwitch1 off");
        Assert.Equal(MaterialSkinManager.Themes.DARK, MaterialSkinManager.Instance.Theme);
        Harness.NewModel();
        Harness.Do("click Account_Form_Opener");
        Assert.False(((CheckBox)Session.FindControl("LoginForm.materialSwitch1")).Checked);
        Assert.Equal(MaterialSkinManager.Themes.DARK, MaterialSkinManager.Instance.Theme);
        // Switching back on returns the theme to the state later tests start from.
        Harness.Do("set LoginForm.materialSwitch1 on");
    }

    [Fact]
    public void VideoAndGuide_OpenTheirPages()
    {
        string video = ZalraRel.App.Video, guide = ZalraRel.App.Guide;
        // Video and Guide are static, so they are replaced with the values from StartTests.Browser
        // here and restored in finally. The test then waits until both out files exist.
        ZalraRel.App.Video = StartTests.Browser(out string watched);
        ZalraRel.App.Guide = StartTests.Browser(out string read);
        try
        {
            Harness.NewModel();
            Harness.Do("click Video", "click Guide");
            Assert.True(StartTests.Waited(() => File.Exists(watched) && File.Exists(read)));
        }
        finally { ZalraRel.App.Video = video; ZalraRel.App.Guide = guide; }
    }
}

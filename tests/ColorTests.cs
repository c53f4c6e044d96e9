/*
 * Tests the colour command by drawing two runs, painting the first one red through the colour
 * form, and reading each element's colour back as text. An element with no colour set is expected
 * to read "<invalid>".
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalraRel.Commands;

public class ColorTests
{
    static string Colour(Element e) => LineProps.GetElementColor(Harness.Session.Document, e).ToString();

    /// <summary>
    /// Draws two runs and colours the first red through PickColor; returns both runs.
    /// </summary>
    static List<Element>[] ColourFirstOfTwoRuns()
    {
        Harness.NewModel();
        Harness.SignIn();
        List<Element> run = EditTests.Run("L1", "VELVEREN_UKS", "0,0,0", "7000,0,0", "7000,5000,0");
        List<Element> other = EditTests.Run("L2", "VELVEREN_UKS", "0,9000,0", "3500,9000,0");
        // The colour form takes red, green and blue as 255, 0 and 0 before its colour button is
        // pressed. The pick names only the first tray, yet the first test expects every element of
        // that run to turn red.
        Harness.Do("click PickColor", "set ColorForm.rTextBox 255", "set ColorForm.gTextBox 0", "set ColorForm.bTextBox 0",
            "press ColorForm.colorButton", "pick " + EditTests.Id(run[0]));
        return new[] { run, other };
    }

    [Fact]
    public void Colour_GoesToEveryElementOfThePickedRunOnly()
    {
        List<Element>[] runs = ColourFirstOfTwoRuns();
        Assert.All(runs[0], e => Assert.Equal("RGB 255-0-0", Colour(e)));
        Assert.All(runs[1], e => Assert.Equal("<invalid>", Colour(e)));
    }

    [Fact]
    public void Default_ClearsTheRun_AndAForeignElementIsRefused()
    {
        List<Element>[] runs = ColourFirstOfTwoRuns();
        // Default is picked on the run's second element, so the clearing has to reach the first
        // element too. Id 100 is expected to be an element the add-in did not draw, so it is
        // refused with a dialog.
        Harness.Do("press ColorForm.defaultButton", "pick " + EditTests.Id(runs[0][1]), "press ColorForm.colorButton", "pick 100");
        Assert.All(runs[0], e => Assert.Equal("<invalid>", Colour(e)));
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"));
    }
}

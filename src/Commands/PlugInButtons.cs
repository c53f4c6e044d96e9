/*
 * Holds the add-in's ribbon controls and the product choice they show, all as static state shared
 * by every caller. Each PlugInButtons entry in AllButtons records one control, and Constructer
 * tells which of its typed properties is set. Close_or_Open_Buttons toggles the controls marked as
 * switchable. The first RefreshTextBoxes records the current combination and reloads the combo box
 * for the selected product. The second filters that combo box; when the selected product matches
 * no rectangular duct type in the document, it resets the text box prompts, clears the product
 * fields and disables the switchable buttons.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace ZalraRel.Commands
{
    /// <summary>
    /// Constructer holds the name of the data class the control was built from, such as
    /// "PulldownButtonData", "ComboBoxData" or "TextBoxData". It decides which control property the
    /// other code reads.
    /// </summary>
    class PlugInButtons
    {
        public string Constructer { get; set; }
        public string name { get; set; }
        public string text { get; set; }
        /// <summary>
        /// Kept as a string; only the value "0" marks a control that Close_or_Open_Buttons enables
        /// and disables.
        /// </summary>
        public string is_enabled { get; set; }
        public bool currentstatus { get; set; }
        public PushButton PushButton { get; set; }
        public PulldownButton pulldownButton { get; set; }
        public Autodesk.Revit.UI.ComboBox ComboBox { get; set; }
        public Autodesk.Revit.UI.TextBox TextBox { get; set; }
    }
    class Buttons
    {
        /// <summary>
        /// Product fields for the current choice; the second RefreshTextBoxes resets them to empty
        /// when the product is not found.
        /// </summary>
        public static string MaingGroupName = string.Empty;
        public static string ProductCode = string.Empty;
        public static string ProductMaterial = string.Empty;
        public static string ProductIPRate = string.Empty;
        public static string ProductAmpere = string.Empty;
        public static string ProductConductor = string.Empty;
        public static string ProductLineName = string.Empty;
        public static List<PlugInButtons> AllButtons = new List<PlugInButtons>();
        /// <summary>
        /// Entries whose is_enabled is anything other than "0" are left as they are. A
        /// "PulldownButtonData" entry is switched through pulldownButton; every other Constructer
        /// value goes through PushButton.
        /// </summary>
        public static void Close_or_Open_Buttons(bool status)
        {
            for (int i = 0; i < AllButtons.Count(); i++)
            {
                if (AllButtons[i].Constructer.Equals("PulldownButtonData"))
                {
                    if (AllButtons[i].is_enabled.Equals("0"))
                    {
                        AllButtons[i].pulldownButton.Enabled = status;
                    }
                }
                else
                {
                    if (AllButtons[i].is_enabled.Equals("0"))
                    {
                        AllButtons[i].PushButton.Enabled = status;
                    }
                }
            }
        }
        /// <summary>
        /// Each combination is a '|'-separated string whose first segment is the product name it
        /// belongs to.
        /// </summary>
        public static List<string> Combinations = new List<string>();
        public static string CurrentCombination = string.Empty;
        /// <summary>
        /// Adds CurrentCombination to Combinations once, then rebuilds the first combo box in
        /// AllButtons from the combinations of App.selectedproduct. With no combinations, the combo
        /// box is left alone.
        /// </summary>
        public static void RefreshTextBoxes()
        {
            try
            {
                if (!Combinations.Contains(CurrentCombination))
                {
                    Combinations.Add(CurrentCombination);
                }

            }
            catch (System.Exception)
            {
            }
            // Only the first "ComboBoxData" entry is handled; the break at the end of its block
            // stops the search.
            for (int i = 0; i < AllButtons.Count(); i++)
            {
                if (AllButtons[i].Constructer.Equals("ComboBoxData"))
                {
                    if (Combinations.Count() <= 0)
                    {
                        break;
                    }
                    try
                    {
                        // Errors while clearing are ignored, and the items are still added.
                        AllButtons[i].ComboBox.GetItems().Clear();
                    }
                    catch
                    {
                    }
                    for (int c = 0; c < Combinations.Count(); c++)
                    {
                        // A combination "P|x|y" is added only when App.selectedproduct is "P".
                        if (Combinations[c].Split('|')[0].Equals(ZalraRel.App.selectedproduct))
                        {
                            try
                            {
                                // The item name is "A" plus the combination's index in
                                // Combinations, so the third entry gets "A2" even if earlier ones
                                // were skipped. Errors while adding an item are ignored.
                                ComboBoxMemberData data = new ComboBoxMemberData("A" + c.ToString(), Combinations[c]);
                                data.GroupName = "Combinations";
                                AllButtons[i].ComboBox.AddItem(data);
                            }
                            catch
                            {
                            }

                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Works on the items already in the combo box rather than rebuilding it.
        /// </summary>
        public static void RefreshTextBoxes(bool Enteringtheemptyform)
        {
            for (int i = 0; i < AllButtons.Count(); i++)
            {
                if (AllButtons[i].Constructer.Equals("ComboBoxData"))
                {
                    if (Combinations.Count() <= 0)
                    {
                        break;
                    }
                    bool isFirstTime = true;
                    int firstIndex = 0;
                    // Items whose first '|' segment is not App.selectedproduct are hidden and the
                    // rest are shown. firstIndex keeps the position of the first shown item.
                    for (int c = 0; c < AllButtons[i].ComboBox.GetItems().Count(); c++)
                    {
                        if (!AllButtons[i].ComboBox.GetItems()[c].ItemText.Split('|').First().Equals(ZalraRel.App.selectedproduct))
                        {
                            AllButtons[i].ComboBox.GetItems()[c].Visible = false;
                        }
                        else
                        {
                            AllButtons[i].ComboBox.GetItems()[c].Visible = true;
                            if (isFirstTime)
                            {
                                firstIndex = c;
                                isFirstTime = false;
                            }
                        }
                    }
                    // isFirstTime is still true only when no item matched, and in that case the
                    // current selection is left unchanged.
                    if (!isFirstTime)
                    {
                        AllButtons[i].ComboBox.Current = AllButtons[i].ComboBox.GetItems()[firstIndex];
                    }
                    break;
                }
            }

            // A product counts as known when a duct type from a family whose name contains
            // "Rectangular" has exactly the selected product's name.
            List<Autodesk.Revit.DB.Mechanical.DuctType> rectangularDuctTypeFamilys = new FilteredElementCollector(ZalraRel.App.doc)
                                        .OfClass(typeof(Autodesk.Revit.DB.Mechanical.DuctType))
                                        .Cast<Autodesk.Revit.DB.Mechanical.DuctType>()
                                        .Where(a => a.FamilyName.Contains("Rectangular"))
                                        .ToList();
            bool anyproductstatus = false;
            for (int i = 0; i < rectangularDuctTypeFamilys.Count(); i++)
            {
                if (rectangularDuctTypeFamilys[i].Name.Equals(ZalraRel.App.selectedproduct))
                {
                    anyproductstatus = true;
                }
            }
            // With no match, every text box gets its label prompt back and the related product
            // field is cleared; the switchable buttons are then disabled.
            if (!anyproductstatus)
            {
                for (int i = 0; i < AllButtons.Count(); i++)
                {
                    if (AllButtons[i].Constructer.Equals("TextBoxData"))
                    {
                        if (AllButtons[i].name.Equals("TextBox1"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Main Product") + " : ";
                            MaingGroupName = string.Empty;
                        }
                        else if (AllButtons[i].name.Equals("TextBox2"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Material") + " : ";
                            ProductMaterial = string.Empty;
                        }
                        else if (AllButtons[i].name.Equals("TextBox3"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Ampere") + " : ";
                            ProductAmpere = string.Empty;
                        }
                        else if (AllButtons[i].name.Equals("TextBox4"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Busbar Code") + " : ";
                            ProductCode = string.Empty;
                        }
                        else
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("IP Rate") + " : ";
                            ProductIPRate = string.Empty;
                            ProductConductor = string.Empty;
                            ProductLineName = string.Empty;
                        }
                    }
                }
                Close_or_Open_Buttons(false);
            }
        }
    }

}

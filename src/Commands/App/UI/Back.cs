/*
 * Revit external command that puts the plug-in's ribbon panel back to its starting state: on the
 * panel named PlugIn_Info.Panel_Name under tab PlugIn_Info.Tab_Name, it shows only the item with a
 * fixed two-line label and hides all other items, then logs the click.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZalraRel.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class Back : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
      
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // Panels come from the static uiapp2 handle, not from commandData.
                List<RibbonPanel> ribbonPanels = ZalraRel.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name);
                foreach (var panel in ribbonPanels)
                {
                    if (panel.Name == PlugIn_Info.Panel_Name)
                    {
                        var items = panel.GetItems();
                        foreach (var item in items)
                        {
                            // The match is exact, including the CRLF between the two label lines,
                            // so text that differs in any character stays hidden.
                            if (item.ItemText == "VELVEREN Cable Tray\r\nPlug-In")
                            {
                                item.Visible = true;
                            }
                            else
                            {
                                item.Visible = false;
                            }
                        }
                    }
                }

                // The click is logged only for project documents, after visibility has been set.
                click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " ")), "", PlugIn_Info.Panel_Name);
            }
            return Result.Succeeded;
        }
    }
}

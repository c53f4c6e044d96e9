/*
 * Restores the plug-in's ribbon layout on its tab. Every item on the panel named
 * PlugIn_Info.Panel_Name is made visible, while each other panel on the tab shows only its first
 * item and hides the rest. No model data is read or changed, so no transaction is opened.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalraRel.Commands.App.UI
{
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    internal class Open_Interface : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            if (Helper.DocumentIsRevitProject(commandData))
            {

                // Uses the application handle kept by ZalraRel.App, not the one in commandData.
                List<RibbonPanel> panels = ZalraRel.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name);
                List<RibbonItem> ribbonItems = new List<RibbonItem>();

                foreach (RibbonPanel ribbonPanel in panels)
                {

                    // The continue skips the collapse logic below, so the main panel never has any
                    // of its items hidden.
                    if (ribbonPanel.Name == PlugIn_Info.Panel_Name)
                    {
                        ribbonItems = (List<RibbonItem>)ribbonPanel.GetItems();
                        foreach (RibbonItem ribbonItem in ribbonItems)
                        {
                            ribbonItem.Visible = true;
                        }
                        continue;
                    }

                    List<RibbonItem> ribbonItems1 = (List<RibbonItem>)ribbonPanel.GetItems();
                    {
                        // The flag becomes true after the first item is shown. For example, items
                        // A, B and C end with A visible and B and C hidden, and an empty panel is
                        // left unchanged.
                        bool first = false;  
                        foreach (RibbonItem ribbonItem in ribbonItems1)
                        {
                            if (!first)
                            {
                                ribbonItem.Visible = true;
                                first = true;
                            }
                            else
                            {
                                ribbonItem.Visible = false;
                            }
                        }
                    }
                }

            }
            return Result.Succeeded;

        }
    }
}

/*
 * Revit external-event handler that records a plug-in button click. Execute stores the clicked
 * button's name in App.selectedproduct, looks it up through Language.Query and passes the result
 * to UsageCalculater.ClickLog.
 */
using MaterialSkin;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using Autodesk.Revit.DB.Structure.StructuralSections;
using System.Windows.Forms;
using Autodesk.Revit.DB.Plumbing;
using ZalraRel.Commands.App.UI;
using Autodesk.Revit.UI.Selection;
using MaterialSkin.Animations;
using static ZalraRel.Commands.PlugIn_Info;
using ZalraRel.Commands;

namespace ZalraRel.Forms
{
    public class ExHandlerGenericForm : IExternalEventHandler
    {
        private UsageCalculater click_calculator = new UsageCalculater();

        public void Execute(Autodesk.Revit.UI.UIApplication ap)
        { 
            App.selectedproduct = InterfaceItems.ClickedButtonsName;
            // Newlines in a button caption become spaces before the lookup.
            var product_name = Commands.Language.Query(App.selectedproduct.Replace(Environment.NewLine, " "), 0);

            click_calculator.ClickLog(App.Client_Name, product_name, "", PlugIn_Info.Panel_Name);
        }

        public string GetName()
        {
            // Revit identifies the handler by this string.
            return "Form1";
        }
    }
}

/*
 * Opens the ColorForm from a ribbon command inside a Revit project, and allows only one instance
 * at a time. The form receives an ExternalEvent that wraps ColorEvent, together with the
 * UIApplication, so that while modeless it can raise model work later. A click is logged only when
 * a new form is created. When the user query does not return "1", a login prompt is shown, and an
 * existing LoginForm is raised or a new one is opened.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using System.Collections.Generic;
using System.Linq;
using ZalraRel.Forms;
using System.Windows.Forms;

namespace ZalraRel.Commands.App.UI
{
    [TransactionAttribute(TransactionMode.Manual)]
    internal class PickColor : IExternalCommand
    {
        UIDocument uiDoc;
        Document doc;
        double threeMetresInFeet = 9.84251968503937;

        List<Element> newducts = new List<Element>();
        List<FamilyInstance> newfittings;


        Autodesk.Revit.ApplicationServices.Application app;
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The active document and application are read before the project check, so these
            // fields are set even when the command does nothing else.
            uiDoc = commandData.Application.ActiveUIDocument;
            app = commandData.Application.Application;
            UIApplication uiapp = commandData.Application;

            doc = uiDoc.Document;


            if (Helper.DocumentIsRevitProject(commandData))
            {
                int openFormsCount = System.Windows.Forms.Application.OpenForms.OfType<ColorForm>().Count();
                if (Helper.Query_of_User() == "1")
                {
                    if (openFormsCount == 0)
                    {
                        click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);
                        new ColorForm(ExternalEvent.Create(new ColorEvent()), uiapp).Show();
                    }
                    else
                    {
                        // The existing form is only brought to the front, with no Show call, and
                        // no click is logged on this path.
                        System.Windows.Forms.Application.OpenForms.OfType<ColorForm>().First().BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    // Helper.IsFormOpen looks up the login form by the name "LoginForm". A null
                    // result means none is open, so a new one is created.
                    System.Windows.Forms.Form form = Helper.IsFormOpen("LoginForm");
                    if (form == null)
                    {
                        LoginForm log = new LoginForm();
                        log.Show();
                    }
                    else
                    {
                        form.BringToFront();
                    }

                }
            }
            return Result.Succeeded;
        }
    }
}

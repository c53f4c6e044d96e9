/*
 * Opens the QuantityForm from a ribbon command inside a Revit project, and allows only one
 * instance at a time. The Revit application, UI document and document are stored in fields. They
 * are passed to the form together with an ExternalEvent that wraps CableTrayQuantityEvent, so the
 * modeless form can ask for model work later. A usage click is logged only when a new form is
 * created. When the user query does not return "1", a login prompt is shown and a LoginForm is
 * opened or raised instead.
 */
#region Namespaces
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZalraRel.Forms;
#endregion Namespaces

namespace ZalraRel.Commands.App.UI
{
    [TransactionAttribute(TransactionMode.Manual)]
    internal class List_Opener : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
              
                // The open QuantityForm instances are counted before the login check: zero means a
                // new form is created, and one or more means the first existing one is reused.
                int openFormsCount = System.Windows.Forms.Application.OpenForms.OfType<QuantityForm>().Count();
                if (Helper.Query_of_User() == "1")
                {
                    if (openFormsCount == 0)
                    {

                        click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);

                        // The event is created here, inside the command's API context, and handed
                        // to the form, because a modeless form runs outside that context.
                        ExternalEvent QuantityExternalEvent = ExternalEvent.Create(new CableTrayQuantityEvent());
                        QuantityForm form = new QuantityForm(QuantityExternalEvent, commandData.Application, uidoc, doc);
                        form.Show();
                    }
                    else
                    {
                        System.Windows.Forms.Control control = System.Windows.Forms.Application.OpenForms.OfType<QuantityForm>().First();
                        control.Show();
                        control.BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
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

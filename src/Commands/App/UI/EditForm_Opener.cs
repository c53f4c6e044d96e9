#region Namespaces
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZalraRel.Forms;
#endregion Namespaces

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Ribbon command that opens a single EditForm (sizes of picked elements or of a whole run),
    /// or sends the user to log in when Helper.Query_of_User does not return "1".
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    internal class EditForm_Opener : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                int openFormsCount = System.Windows.Forms.Application.OpenForms.OfType<EditForm>().Count();
                if (Helper.Query_of_User() == "1")
                {
                    if (openFormsCount == 0)
                    {
                        click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);
                        // The form changes the model only through EditEvent, which Revit runs when idle.
                        new EditForm(ExternalEvent.Create(new EditEvent()), commandData.Application).Show();
                    }
                    else
                    {
                        System.Windows.Forms.Control control = System.Windows.Forms.Application.OpenForms.OfType<EditForm>().First();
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

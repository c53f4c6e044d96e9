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
    /// Ribbon command that opens a single list window ("List_Form") filled by CT_List_EVENT, or
    /// sends the user to log in when Helper.Query_of_User does not return "1".
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    internal class ListForm_Opener : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (Helper.Query_of_User() == "1")
                {
                    System.Windows.Forms.Form openForm = Helper.IsFormOpen("List_Form");
                    if (openForm == null)
                    {
                        click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);
                        ListForm form = new ListForm(ExternalEvent.Create(new CT_List_EVENT()));
                        form.Show();
                    }
                    else
                    {
                        openForm.Show();
                        openForm.BringToFront();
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

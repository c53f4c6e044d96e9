/*
 * Revit external command that keeps a single login window: for a document that passes
 * Helper.DocumentIsRevitProject, it logs the click and opens a new LoginForm, or, if one is
 * already among the open WinForms forms, brings that one forward and shows an information dialog.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Controls;

namespace ZalraRel.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    class Account_Form_Opener : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // Counting open LoginForm instances stops this command from creating a second one,
                // and the click is logged only when a new form is made.
                if (System.Windows.Forms.Application.OpenForms.OfType<Forms.LoginForm>().Count() == 0)
                {
                    click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " ")), "", PlugIn_Info.Panel_Name);

                    Forms.LoginForm Form = new Forms.LoginForm();
                    Form.Show();
                }
                else
                {
                    System.Windows.Forms.Application.OpenForms.OfType<Forms.LoginForm>().First().BringToFront();
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), (Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")));
                }
            }
            // Succeeded is returned even when the document check fails, so Revit shows no error.
            return Result.Succeeded;
        }
    }
}

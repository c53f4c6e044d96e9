/*
 * Logs the user out of the plug-in after a confirmation. A click is recorded and a dialog asks for
 * confirmation. On Ok, the stored user, password and login files are emptied, the in-memory user
 * status is cleared and the plug-in's ribbon buttons are switched off.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;


namespace ZalraRel.Commands.App.UI
{
    [TransactionAttribute(TransactionMode.Manual)]
    internal class Log_Out : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // The click is logged before the dialog, so it is counted even when the dialog is
                // closed without confirming.
                click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);

                Autodesk.Revit.UI.TaskDialogResult result = new Autodesk.Revit.UI.TaskDialog("LogOut")
                {
                    MainContent = "Are you sure you want to LogOut?",
                    CommonButtons = TaskDialogCommonButtons.Ok,
                    MainIcon = TaskDialogIcon.TaskDialogIconInformation
                }.Show();

                if (result == TaskDialogResult.Ok || result == TaskDialogResult.Yes)
                {
                    // The files are truncated rather than deleted, so afterwards they still exist
                    // but hold no text.
                    File.WriteAllText(Files.User_path, String.Empty);
                    File.WriteAllText(Files.Pass_path, String.Empty);
                    File.WriteAllText(Files.Login_path, String.Empty);
                    UserStatus.SetEmptyAllValues();
                    Buttons.Close_or_Open_Buttons(false);
                }
            }
            return Result.Succeeded;
        }
    }
}

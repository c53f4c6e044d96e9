/*
 * Runs the plug-in update from the ribbon. If Version.isupdatenessesary is false, only an
 * up-to-date message is shown. Otherwise the click is logged, Version.zip is downloaded and the
 * add-in is updated, in that order, and the user is told to restart Revit. Any exception from
 * these steps is caught and its full text is shown in a dialog instead of reaching Revit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO.Compression;

namespace ZalraRel.Commands.App.UI
{
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    internal class PVers : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (!Version.isupdatenessesary)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("You have the latest version. No need to update!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
                else
                {
                    try
                    {
                        // Logging sits inside the try, so a failure there also stops the download
                        // and is reported through the same error dialog.
                        click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);
                        Version.DownloadNewVersionFiles("Version.zip");
                        Version.AddinUpdate();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("New version of plugin downloaded, plase restart Revit."), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("!Error\n" + ex.ToString()), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }


                }

            }
            return Result.Succeeded;
        }
    }
}

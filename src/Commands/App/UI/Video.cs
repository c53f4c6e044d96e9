using System.Diagnostics;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Opens the video page that CreateInterface.GetUrls kept in App.Video.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class Video : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Process.Start(new ProcessStartInfo { FileName = ZalraRel.App.Video, UseShellExecute = true });
            return Result.Succeeded;
        }
    }
}

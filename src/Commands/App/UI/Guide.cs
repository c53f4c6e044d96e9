using System.Diagnostics;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Opens the guide that CreateInterface.GetUrls kept in App.Guide.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class Guide : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Process.Start(new ProcessStartInfo { FileName = ZalraRel.App.Guide, UseShellExecute = true });
            return Result.Succeeded;
        }
    }
}

using Autodesk.Revit.UI;
using Autodesk.Windows;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// A second interface with this name exists in namespace ZalraRel; the two are separate types
    /// and cannot stand in for each other.
    /// </summary>
    interface IUIRevitItemConverter
    {
        //  Converts a Revit RibbonItem into a WPF RibbonItem.
        Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item);
    }
}

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;

namespace EAEbus.EAEall
{
    /// <summary>
    /// Raises CommandEnded once, on the first Idling after it was made, which Revit raises only
    /// when the running command has ended.
    /// </summary>
    public class RevitCommandEndedMonitor
    {
        private readonly UIApplication uiapp;
        public event EventHandler CommandEnded;

        public RevitCommandEndedMonitor(UIApplication uiapp)
        {
            this.uiapp = uiapp;
            uiapp.Idling += OnIdling;
        }

        private void OnIdling(object sender, IdlingEventArgs e)
        {
            uiapp.Idling -= OnIdling;
            CommandEnded?.Invoke(this, EventArgs.Empty);
        }
    }
}

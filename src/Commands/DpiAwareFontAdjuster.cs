/*
 * Rescales the font of each control on a WinForms or MaterialSkin form by a factor taken from the
 * form's horizontal DPI. Construct it with one form, then call AdjustFontsToSystemDpi. That method
 * measures DpiX through a Graphics of the form and walks the control tree depth-first, giving each
 * control a new Font with the same family and style. The factor is 80 divided by DpiX, so at 96
 * DPI a size of 12 becomes 10, and at 120 DPI it becomes 8.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using ZalraRel.Forms;
using Line = Autodesk.Revit.DB.Line;
using Point = Autodesk.Revit.DB.Point;

namespace ZalraRel.Commands
{
    public class DpiAwareFontAdjuster
    {
        /// <summary>
        /// Only one of the two form fields is set, depending on which constructor ran; the
        /// MaterialForm one wins whenever it is non-null.
        /// </summary>
        private MaterialSkin.Controls.MaterialForm materialForm;
        private System.Windows.Forms.Form windowsForm;
        public DpiAwareFontAdjuster(System.Windows.Forms.Form form)
        {
            this.windowsForm = form;
        }
        public DpiAwareFontAdjuster(MaterialSkin.Controls.MaterialForm form)
        {
            this.materialForm = form;
        }
        public void AdjustFontsToSystemDpi()
        {
            if(this.materialForm != null)
            {
                float scaleFactor = CalculateDynamicScaleFactor(this.materialForm);
                AdjustControlFonts(this.materialForm.Controls, scaleFactor);
            }
            else
            {
                float scaleFactor = CalculateDynamicScaleFactor(this.windowsForm);
                AdjustControlFonts(this.windowsForm.Controls, scaleFactor);
            }
        }

        private float CalculateDynamicScaleFactor(System.Windows.Forms.Control form)
        {
            // The Graphics is disposed as soon as DpiX has been read.
            using (var g = form.CreateGraphics())
            {
                var dpi = g.DpiX;
                return 80f / dpi;
            }
        }
        private void AdjustControlFonts(System.Windows.Forms.Control.ControlCollection controls, float scaleFactor)
        {
            foreach (System.Windows.Forms.Control control in controls)
            {
                // Children go first, while a font they inherit is still the unscaled one, so each
                // is scaled once.
                if (control.HasChildren)
                {
                    AdjustControlFonts(control.Controls, scaleFactor);
                }
                // The size is multiplied, not set, so a second call scales again: at 96 DPI, 12
                // becomes 10 and then about 8.33.
                control.Font = new System.Drawing.Font(control.Font.FontFamily,
                                                        control.Font.Size * scaleFactor,
                                                        control.Font.Style);
            }
        }
    }
}

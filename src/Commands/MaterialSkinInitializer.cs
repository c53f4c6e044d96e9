/*
 * Applies the MaterialSkin look to one form and keeps a light/dark switch and the skin manager's
 * theme in step. The constructor sets window placement, style, icon and DPI scaling, and
 * subscribes to the switch. Initialize must then run, because it is what assigns
 * materialSkinManager, and the switch handler writes to that field. FormTheme holds the chosen
 * theme between the two paths.
 */
using MaterialSkin;
using MaterialSkin.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraRel.Commands 
{
    public class MaterialSkinInitializer
    {
        /// <summary>
        /// Null until Initialize runs. If the switch is toggled before then, the handler throws
        /// inside its try and the error appears as a snack bar.
        /// </summary>
        public  MaterialSkinManager materialSkinManager;
        private MaterialForm materialForm;
        private MaterialSwitch materialSwitch;
        private MaterialLabel materialLabel;
        private Size formSize;
        public MaterialSkinInitializer(MaterialForm form, MaterialSwitch materialSwitch, MaterialLabel materialLabel, Size formSize)
        {
            this.materialForm = form;
            this.materialSwitch = materialSwitch;
            this.materialLabel = materialLabel;
            this.formSize = formSize;
            this.materialSwitch.CheckedChanged += MaterialSwitch_CheckedChanged;
            materialForm.StartPosition = FormStartPosition.CenterScreen;
            materialForm.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            materialForm.Icon = Properties.Resources.plugInLogo;
            materialForm.AutoScaleMode = AutoScaleMode.Dpi;
        }
        /// <summary>
        /// A checked switch means light. The theme is stored through FormTheme first and then read
        /// back, so the manager gets whatever FormTheme reports, not the switch state directly.
        /// </summary>
        private void MaterialSwitch_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (materialSwitch.Checked)
                {
                    FormTheme.SetLightFormTheme();
                }
                else
                {
                    FormTheme.SetDarkFormTheme();
                }
                materialSkinManager.Theme = FormTheme.GetTheme();
            }
            catch (Exception ex)
            {
                // The full exception text is shown briefly as a snack bar on the form.
                MaterialSnackBar snckbr = new MaterialSnackBar(ex.ToString(), 750);
                snckbr.Show(materialForm);
            }
        }

        public void Initialize()
        {
            try
            {
                // The manager is a single shared instance, so the colour scheme and theme set here
                // apply to every form it manages.
                materialSkinManager = MaterialSkinManager.Instance;
                materialSkinManager.EnforceBackcolorOnAllComponents = true;
                materialSkinManager.AddFormToManage(materialForm);
                materialSkinManager.ColorScheme = new ColorScheme(Primary.Red600,
                                                                    Primary.Red900,
                                                                    Primary.Indigo100,
                                                                    Accent.Red200,
                                                                    TextShade.WHITE);
                materialForm.Size = formSize;
                DpiAwareFontAdjuster dpiAwareFontAdjuster = new DpiAwareFontAdjuster(materialForm);
                dpiAwareFontAdjuster.AdjustFontsToSystemDpi();

                // The label is optional; a null one is skipped.
                if (materialLabel != null)
                {
                    materialLabel.Text = string.Empty;
                    materialLabel.Text = Helper.VersionLabel();
                }

                materialSkinManager.Theme = FormTheme.GetTheme();
                // Setting Checked raises CheckedChanged when the value changes, and the handler
                // writes the same theme back through FormTheme. materialSkinManager is already
                // assigned at this point, so the handler does not fail.
                if (materialSkinManager.Theme == MaterialSkinManager.Themes.LIGHT)
                {
                    materialSwitch.Checked = true;
                }
                else
                {
                    materialSwitch.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is reported in a message box, and the remaining setup
                // steps are skipped.
                MessageBox.Show(ex.ToString());
            }

        }
    }
}

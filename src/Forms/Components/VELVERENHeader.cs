/*
 * A header user control with a clickable logo panel, a title shown either as text or as an image,
 * a version label and a theme switch. The constructor re-anchors the designer's controls and
 * exposes the switch, the version label and the picture box through public fields for code outside
 * the control. SetHeaderImage swaps between the picture box and the title label. The
 * FormHeaderName and PluginVersion setters push new text into their labels. Clicking the logo
 * panel opens the WebPage value through the shell.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZalraRel.Properties;

namespace ZalraRel.Forms.Components
{
    public partial class VELVERENHeader : UserControl
    {
        public VELVERENHeader()
        {
            InitializeComponent();
            this.materialSwitch = this.materialSwitch1;
            materialSwitch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            versionLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            HeaderName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            materialSwitch.Text = "Light Theme"; ;
            this.materialLabel = this.versionLabel;
            materialLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // The version label's X is put 20 pixels right of the switch's X; its Y is kept.
            materialLabel.Location = new System.Drawing.Point(materialSwitch.Location.X + 20, materialLabel.Location.Y);

            headerFormNamePictureBox = pictureBox1;
            // The picture box starts hidden, so the text title shows until SetHeaderImage receives
            // an image.
            headerFormNamePictureBox.Visible = false;
        }
        public MaterialSkin.Controls.MaterialSwitch materialSwitch;
        public MaterialSkin.Controls.MaterialLabel materialLabel;
        public PictureBox headerFormNamePictureBox;
        public bool UsePictureForHeaderName = false;
        /// <summary>
        /// A non-null image hides the text title and a null one restores it, so after each call
        /// exactly one of the two is visible.
        /// </summary>
        public void SetHeaderImage(Image image)
        {
            if (image != null)
            {
                headerFormNamePictureBox.Image = image; 
                headerFormNamePictureBox.Visible = true;
                HeaderName.Visible = false;
            }
            else
            {
                headerFormNamePictureBox.Image = null;
                headerFormNamePictureBox.Visible = false;
                HeaderName.Visible = true;
            }
        }

        private string webpageLink = "https://www.vendor.example/";
        private string formheadername = "Form Name";
        private string pluginverison = "VELVEREN Cable Tray Plug-In 1.0.1.4";

        public string WebPage

        {

            get => webpageLink;

            set

            {

                webpageLink = value;

                // Only the field changes here; the link is read when the logo panel is clicked.
                this.Invalidate();

            }

        }

        public string FormHeaderName

        {

            get => formheadername;

            set

            {

                // Assigning the value already stored does nothing, so the label keeps whatever
                // text it had, including its designer text.
                if (formheadername != value)

                {

                    formheadername = value;

                    HeaderName.Text = value; // Update the label text

                    this.Invalidate();

                }

            }

        }

        public string PluginVersion

        {

            get => pluginverison;

            set
            {
                // As with FormHeaderName, only a changed value reaches versionLabel.
                if (pluginverison != value)
                {
                    pluginverison = value;
                    versionLabel.Text = value; // Update the label text
                    this.Invalidate();
                }
            }
        }
        private void panel1_Click_1(object sender, EventArgs e)
        {
            // UseShellExecute lets the operating system open the link with its default handler;
            // any failure is shown in a message box instead of being thrown.
            try
            {
                // Opens the web page
                Process.Start(new ProcessStartInfo
                {
                    FileName = webpageLink,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("There is a problem when opening url : " + ex.Message);
            }

        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using MaterialSkin.Controls;
using ZalraRel.Commands;
using ZalraRel.Forms.Components;

namespace ZalraRel.Forms
{
    /// <summary>
    /// The user types a colour (red, green, blue from 0 to 255), kept in PROGRESS_OF_SELECTIONS,
    /// then colours a run or gives it its default look back; both raise ColorEvent.
    /// </summary>
    public class ColorForm : MaterialForm
    {
        private ExternalEvent externalEvent;
        private UIApplication uiapp;
        private System.ComponentModel.IContainer components;
        private VELVERENHeader velverenHeader1;
        private MaterialCard materialCard1;
        private MaterialLabel materialLabel1;
        private MaterialTextBox2 rTextBox;
        private MaterialTextBox2 gTextBox;
        private MaterialTextBox2 bTextBox;
        private Panel colorPanel;
        private MaterialButton colorButton;
        private MaterialButton defaultButton;

        public ColorForm(ExternalEvent externalEvent, UIApplication uiapp)
        {
            this.externalEvent = externalEvent;
            this.uiapp = uiapp;
            InitializeComponent();
            MaterialSkinInitialize();
            rTextBox.Text = PROGRESS_OF_SELECTIONS.R_DEGER.ToString();
            gTextBox.Text = PROGRESS_OF_SELECTIONS.G_DEGER.ToString();
            bTextBox.Text = PROGRESS_OF_SELECTIONS.B_DEGER.ToString();
        }

        private void MaterialSkinInitialize()
        {
            var initializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(550, 400));
            initializer.Initialize();
        }

        /// <summary>
        /// False, with the colour left as it was, unless all three values are whole numbers 0-255.
        /// </summary>
        private bool ReadColor()
        {
            byte r, g, b;
            if (!byte.TryParse(rTextBox.Text, out r) || !byte.TryParse(gTextBox.Text, out g) || !byte.TryParse(bTextBox.Text, out b))
            {
                return false;
            }
            PROGRESS_OF_SELECTIONS.R_DEGER = r;
            PROGRESS_OF_SELECTIONS.G_DEGER = g;
            PROGRESS_OF_SELECTIONS.B_DEGER = b;
            return true;
        }

        private void Color_TextChanged(object sender, EventArgs e)
        {
            if (ReadColor()) colorPanel.BackColor = System.Drawing.Color.FromArgb(PROGRESS_OF_SELECTIONS.R_DEGER, PROGRESS_OF_SELECTIONS.G_DEGER, PROGRESS_OF_SELECTIONS.B_DEGER);
        }

        private void colorButton_Click(object sender, EventArgs e)
        {
            if (!ReadColor())
            {
                new MaterialSnackBar(Language.Query("Please enter values between 0 and 255"), 2000).Show(this);
                return;
            }
            // Raise only queues the handler, so the choice is stored before it.
            ColorEvent.setDefault = false;
            externalEvent.Raise();
        }

        private void defaultButton_Click(object sender, EventArgs e)
        {
            ColorEvent.setDefault = true;
            externalEvent.Raise();
        }

        private void ColorForm_Shown(object sender, EventArgs e)
        {
            this.CenterToScreen();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private MaterialTextBox2 CrtTextBox(string name, string hint, int locaY)
        {
            var textBox = new MaterialTextBox2();
            textBox.Name = name;
            textBox.Hint = hint;
            textBox.Location = new Point(15, locaY);
            textBox.Size = new Size(230, 36);
            textBox.TextChanged += new EventHandler(Color_TextChanged);
            materialCard1.Controls.Add(textBox);
            return textBox;
        }

        private MaterialButton CrtButton(string name, string text, int locaY, EventHandler click)
        {
            var button = new MaterialButton();
            button.AutoSize = false;
            button.Name = name;
            button.Text = text;
            button.Type = MaterialButton.MaterialButtonType.Contained;
            button.Location = new Point(290, locaY);
            button.Size = new Size(230, 36);
            button.Click += click;
            materialCard1.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.velverenHeader1 = new VELVERENHeader();
            this.materialCard1 = new MaterialCard();
            this.materialLabel1 = new MaterialLabel();
            this.colorPanel = new Panel();
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Line Color";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 21);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Cable Tray Plug-In 1.0.1.4";
            this.velverenHeader1.Size = new System.Drawing.Size(544, 110);
            this.velverenHeader1.TabIndex = 2;
            this.velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard1.Controls.Add(this.materialLabel1);
            this.materialCard1.Controls.Add(this.colorPanel);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(12);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(12);
            this.materialCard1.TabIndex = 3;
            // 
            // materialLabel1
            // 
            this.materialLabel1.AutoSize = true;
            this.materialLabel1.Depth = 0;
            this.materialLabel1.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel1.FontType = MaterialSkin.MaterialSkinManager.fontType.H5;
            this.materialLabel1.Location = new System.Drawing.Point(15, 12);
            this.materialLabel1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel1.Name = "materialLabel1";
            this.materialLabel1.Text = "Color (R, G, B)";
            // 
            // colorPanel
            // 
            this.colorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPanel.Location = new System.Drawing.Point(290, 60);
            this.colorPanel.Name = "colorPanel";
            this.colorPanel.Size = new System.Drawing.Size(230, 80);
            this.rTextBox = CrtTextBox("rTextBox", "Red (0-255)", 60);
            this.gTextBox = CrtTextBox("gTextBox", "Green (0-255)", 110);
            this.bTextBox = CrtTextBox("bTextBox", "Blue (0-255)", 160);
            this.colorButton = CrtButton("colorButton", "COLOR LINE", 160, this.colorButton_Click);
            this.defaultButton = CrtButton("defaultButton", "DEFAULT", 210, this.defaultButton_Click);
            // 
            // ColorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 400);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Name = "ColorForm";
            this.Padding = new System.Windows.Forms.Padding(3, 21, 3, 3);
            this.Shown += new System.EventHandler(this.ColorForm_Shown);
            this.materialCard1.ResumeLayout(false);
            this.materialCard1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

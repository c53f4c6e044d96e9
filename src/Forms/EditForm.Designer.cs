namespace ZalraRel.Forms
{
    partial class EditForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.velverenHeader1 = new ZalraRel.Forms.Components.VELVERENHeader();
            this.materialCard1 = new MaterialSkin.Controls.MaterialCard();
            this.materialButton1 = new MaterialSkin.Controls.MaterialButton();
            this.velverenCombobox3 = new MaterialSkin.Controls.MaterialComboBox();
            this.velverenCombobox2 = new MaterialSkin.Controls.MaterialComboBox();
            this.velverenCombobox1 = new MaterialSkin.Controls.MaterialComboBox();
            this.materialLabel2 = new MaterialSkin.Controls.MaterialLabel();
            this.velverenRadioButton2 = new MaterialSkin.Controls.MaterialRadioButton();
            this.velverenRadioButton1 = new MaterialSkin.Controls.MaterialRadioButton();
            this.materialLabel1 = new MaterialSkin.Controls.MaterialLabel();
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Edit Form";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 21);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Cable Tray Plug-In 1.0.1.4";
            this.velverenHeader1.Size = new System.Drawing.Size(544, 110);
            this.velverenHeader1.TabIndex = 2;
            this.velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.materialCard1.Controls.Add(this.materialButton1);
            this.materialCard1.Controls.Add(this.velverenCombobox3);
            this.materialCard1.Controls.Add(this.velverenCombobox2);
            this.materialCard1.Controls.Add(this.velverenCombobox1);
            this.materialCard1.Controls.Add(this.materialLabel2);
            this.materialCard1.Controls.Add(this.velverenRadioButton2);
            this.materialCard1.Controls.Add(this.velverenRadioButton1);
            this.materialCard1.Controls.Add(this.materialLabel1);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCard1.Location = new System.Drawing.Point(3, 131);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(12);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(12);
            this.materialCard1.Size = new System.Drawing.Size(544, 316);
            this.materialCard1.TabIndex = 3;
            // 
            // materialButton1
            // 
            this.materialButton1.AutoSize = false;
            this.materialButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.materialButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.materialButton1.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.materialButton1.Depth = 0;
            this.materialButton1.HighEmphasis = true;
            this.materialButton1.Icon = null;
            this.materialButton1.Location = new System.Drawing.Point(286, 251);
            this.materialButton1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.materialButton1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialButton1.Name = "materialButton1";
            this.materialButton1.NoAccentTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(81)))), ((int)(((byte)(181)))));
            this.materialButton1.Size = new System.Drawing.Size(231, 36);
            this.materialButton1.TabIndex = 7;
            this.materialButton1.Text = "EDIT";
            this.materialButton1.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.materialButton1.UseAccentColor = false;
            this.materialButton1.UseVisualStyleBackColor = true;
            this.materialButton1.Click += new System.EventHandler(this.materialButton1_Click);
            // 
            // velverenCombobox3
            // 
            this.velverenCombobox3.AutoResize = false;
            this.velverenCombobox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.velverenCombobox3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenCombobox3.Depth = 0;
            this.velverenCombobox3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.velverenCombobox3.DropDownHeight = 174;
            this.velverenCombobox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.velverenCombobox3.DropDownWidth = 121;
            this.velverenCombobox3.Font = new System.Drawing.Font("Roboto Medium", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.velverenCombobox3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.velverenCombobox3.FormattingEnabled = true;
            this.velverenCombobox3.Hint = "Thickness (mm)";
            this.velverenCombobox3.IntegralHeight = false;
            this.velverenCombobox3.ItemHeight = 43;
            this.velverenCombobox3.Location = new System.Drawing.Point(286, 178);
            this.velverenCombobox3.MaxDropDownItems = 4;
            this.velverenCombobox3.MouseState = MaterialSkin.MouseState.OUT;
            this.velverenCombobox3.Name = "velverenCombobox3";
            this.velverenCombobox3.Size = new System.Drawing.Size(231, 49);
            this.velverenCombobox3.StartIndex = 0;
            this.velverenCombobox3.TabIndex = 6;
            // 
            // velverenCombobox2
            // 
            this.velverenCombobox2.AutoResize = false;
            this.velverenCombobox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.velverenCombobox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenCombobox2.Depth = 0;
            this.velverenCombobox2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.velverenCombobox2.DropDownHeight = 174;
            this.velverenCombobox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.velverenCombobox2.DropDownWidth = 121;
            this.velverenCombobox2.Font = new System.Drawing.Font("Roboto Medium", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.velverenCombobox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.velverenCombobox2.FormattingEnabled = true;
            this.velverenCombobox2.Hint = "Width (mm)";
            this.velverenCombobox2.IntegralHeight = false;
            this.velverenCombobox2.ItemHeight = 43;
            this.velverenCombobox2.Location = new System.Drawing.Point(286, 123);
            this.velverenCombobox2.MaxDropDownItems = 4;
            this.velverenCombobox2.MouseState = MaterialSkin.MouseState.OUT;
            this.velverenCombobox2.Name = "velverenCombobox2";
            this.velverenCombobox2.Size = new System.Drawing.Size(231, 49);
            this.velverenCombobox2.StartIndex = 0;
            this.velverenCombobox2.TabIndex = 5;
            // 
            // velverenCombobox1
            // 
            this.velverenCombobox1.AutoResize = false;
            this.velverenCombobox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.velverenCombobox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenCombobox1.Depth = 0;
            this.velverenCombobox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.velverenCombobox1.DropDownHeight = 174;
            this.velverenCombobox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.velverenCombobox1.DropDownWidth = 121;
            this.velverenCombobox1.Font = new System.Drawing.Font("Roboto Medium", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.velverenCombobox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.velverenCombobox1.FormattingEnabled = true;
            this.velverenCombobox1.Hint = "Height (mm)";
            this.velverenCombobox1.IntegralHeight = false;
            this.velverenCombobox1.ItemHeight = 43;
            this.velverenCombobox1.Location = new System.Drawing.Point(286, 68);
            this.velverenCombobox1.MaxDropDownItems = 4;
            this.velverenCombobox1.MouseState = MaterialSkin.MouseState.OUT;
            this.velverenCombobox1.Name = "velverenCombobox1";
            this.velverenCombobox1.Size = new System.Drawing.Size(231, 49);
            this.velverenCombobox1.StartIndex = 0;
            this.velverenCombobox1.TabIndex = 4;
            // 
            // materialLabel2
            // 
            this.materialLabel2.AutoSize = true;
            this.materialLabel2.Depth = 0;
            this.materialLabel2.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel2.FontType = MaterialSkin.MaterialSkinManager.fontType.H5;
            this.materialLabel2.Location = new System.Drawing.Point(281, 27);
            this.materialLabel2.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel2.Name = "materialLabel2";
            this.materialLabel2.Size = new System.Drawing.Size(165, 29);
            this.materialLabel2.TabIndex = 3;
            this.materialLabel2.Text = "New Properties";
            // 
            // velverenRadioButton2
            // 
            this.velverenRadioButton2.AutoSize = true;
            this.velverenRadioButton2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenRadioButton2.Depth = 0;
            this.velverenRadioButton2.Location = new System.Drawing.Point(15, 109);
            this.velverenRadioButton2.Margin = new System.Windows.Forms.Padding(0);
            this.velverenRadioButton2.MouseLocation = new System.Drawing.Point(-1, -1);
            this.velverenRadioButton2.MouseState = MaterialSkin.MouseState.HOVER;
            this.velverenRadioButton2.Name = "velverenRadioButton2";
            this.velverenRadioButton2.Ripple = true;
            this.velverenRadioButton2.Size = new System.Drawing.Size(193, 37);
            this.velverenRadioButton2.TabIndex = 2;
            this.velverenRadioButton2.TabStop = true;
            this.velverenRadioButton2.Text = "Whole Cable Tray Line";
            this.velverenRadioButton2.UseVisualStyleBackColor = true;
            // 
            // velverenRadioButton1
            // 
            this.velverenRadioButton1.AutoSize = true;
            this.velverenRadioButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenRadioButton1.Depth = 0;
            this.velverenRadioButton1.Location = new System.Drawing.Point(15, 68);
            this.velverenRadioButton1.Margin = new System.Windows.Forms.Padding(0);
            this.velverenRadioButton1.MouseLocation = new System.Drawing.Point(-1, -1);
            this.velverenRadioButton1.MouseState = MaterialSkin.MouseState.HOVER;
            this.velverenRadioButton1.Name = "velverenRadioButton1";
            this.velverenRadioButton1.Ripple = true;
            this.velverenRadioButton1.Size = new System.Drawing.Size(220, 37);
            this.velverenRadioButton1.TabIndex = 1;
            this.velverenRadioButton1.TabStop = true;
            this.velverenRadioButton1.Text = "Single Cable Tray Element";
            this.velverenRadioButton1.UseVisualStyleBackColor = true;
            // 
            // materialLabel1
            // 
            this.materialLabel1.AutoSize = true;
            this.materialLabel1.Depth = 0;
            this.materialLabel1.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel1.FontType = MaterialSkin.MaterialSkinManager.fontType.H5;
            this.materialLabel1.Location = new System.Drawing.Point(15, 27);
            this.materialLabel1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel1.Name = "materialLabel1";
            this.materialLabel1.Size = new System.Drawing.Size(120, 29);
            this.materialLabel1.TabIndex = 0;
            this.materialLabel1.Text = "Edit Option";
            // 
            // EditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 450);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialSkin.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Name = "EditForm";
            this.Padding = new System.Windows.Forms.Padding(3, 21, 3, 3);
            this.Shown += new System.EventHandler(this.EditForm_Shown);
            this.materialCard1.ResumeLayout(false);
            this.materialCard1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private Components.VELVERENHeader velverenHeader1;
        private MaterialSkin.Controls.MaterialCard materialCard1;
        private MaterialSkin.Controls.MaterialButton materialButton1;
        private MaterialSkin.Controls.MaterialComboBox velverenCombobox3;
        private MaterialSkin.Controls.MaterialComboBox velverenCombobox2;
        private MaterialSkin.Controls.MaterialComboBox velverenCombobox1;
        private MaterialSkin.Controls.MaterialLabel materialLabel2;
        private MaterialSkin.Controls.MaterialRadioButton velverenRadioButton2;
        private MaterialSkin.Controls.MaterialRadioButton velverenRadioButton1;
        private MaterialSkin.Controls.MaterialLabel materialLabel1;
    }
}

/*
 * Lets the user pick rows of a DataGridView owned by another form. Each filled row becomes a
 * checkbox whose text is its cells joined with "|", and checking or clearing one adds or removes
 * that text in the shared ChoosedSupportRows.choosedRows list. The Place button raises the
 * external event and hides the form, leaving the list for the event's handler. The constructor
 * must create the controls and store the grid before GenerateCheckBoxes adds checkboxes to panel1.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MaterialSkin;
using MaterialSkin.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalraRel.Commands;
using static ZalraRel.Commands.PlugIn_Info;
using ZalraRel.Forms.Components;
using System.Net.NetworkInformation;

namespace ZalraRel.Forms
{
    public class LineSelectionForm : MaterialForm
    {

        /// <summary>
        /// Set to the newest instance in InitialzeItems; the Place button hides whichever form this
        /// holds.
        /// </summary>
        public static MaterialForm activeForm;
        private System.Windows.Forms.DataGridView referenceDataGridView;
        private System.Windows.Forms.Form ownerForm;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private MaterialLabel materialLabel2;
        private MaterialButton placeSupportsBtn;

        private ExternalEvent externalEvent;
        private UIApplication uiapp;
        private UIDocument uidoc = null;
        private Document doc = null;

        /// <summary>
        /// Used both as the window size and by MaterialSkinInitializer.
        /// </summary>
        private Size formSize = new Size(700, 400);

        private List<MaterialCheckbox> materialCheckboxes = new List<MaterialCheckbox>() { };
        public LineSelectionForm(ExternalEvent externalEvent, UIApplication uiapp, UIDocument UIdocument, Document _doc, System.Windows.Forms.Form OwnerForm, DataGridView dataGridView)
        {
            this.externalEvent = externalEvent;
            this.uiapp = uiapp;
            uidoc = UIdocument;
            doc = _doc;
            ownerForm = OwnerForm;
            InitializeComponent();
            InitialzeItems();
            referenceDataGridView = dataGridView;
            GenerateCheckBoxes();
            MaterialSkinInitialize();
        }
        private void MaterialSkinInitialize()
        {
            try
            {
                // Any exception is swallowed and the form opens without this step.
                var initializer = new MaterialSkinInitializer(this, null, null, formSize);
                initializer.Initialize();
            }
            catch { }
        }
        public void InitialzeItems()
        {
            StartPosition = FormStartPosition.Manual;
            // Offsets from the owner by a quarter of the size difference, using Width before Size
            // is set below: an owner at X=100 that is 400 px wider gives X=200.
            int locationX = ownerForm.Location.X + (ownerForm.Width - Width) / 4;
            int locationY = ownerForm.Location.Y + (ownerForm.Height - Height) / 4;
            this.Location = new System.Drawing.Point(locationX, locationY);
            this.TopMost = true;
            this.Size = formSize;
            activeForm = this;
            this.Refresh();
        }

        private void GenerateCheckBoxes()
        {
            // A null value or an exception while reading gives "-", so every cell contributes a
            // field.
            string GetCellValue(DataGridViewCell cell)
            {
                string result = string.Empty;
                try
                {
                    result = cell.Value?.ToString() ?? "-";
                }
                catch
                {
                    result = "-";
                }
                return result;
            }
            int locationX = 20;
            int locationY = 20;
            foreach (DataGridViewRow row in referenceDataGridView.Rows)
            {
                // The grid's blank new-row placeholder gets no checkbox.
                if (row.IsNewRow == false)
                {
                    string rowContents = string.Empty;
                    // Cells "Tray1", null, "300" give the text "Tray1|-|300".
                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        rowContents += GetCellValue(row.Cells[i]);
                        if (i != row.Cells.Count - 1)
                        {
                            rowContents += "|";
                        }
                    }
                    var checkbox = CreateCheckBox(rowContents, locationX, locationY);
                    materialCheckboxes.Add(checkbox);
                    panel1.Controls.Add(checkbox);
                    // Checkboxes stack 50 px apart; panel1 scrolls when they overflow.
                    locationY = locationY + 50;
                }
            }

            panel1.Refresh();
        }
        private MaterialCheckbox CreateCheckBox(string rowContents, int locX, int locY)
        {
            // The name combines the coordinates, which differ for each checkbox in this form since
            // Y grows.
            var cb = new MaterialCheckbox()
            {
                Name = "box_" + locX.ToString() + "_" + locY.ToString(),
                Text = rowContents,
                AutoSize = true,
                Location = new System.Drawing.Point(locX, locY)
            };
            cb.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
            cb.BringToFront();
            return cb;
        }

        /// <summary>
        /// The checkbox text is the key, so two rows with identical text share one entry:
        /// unchecking either removes it while the other may still be checked, and a repeated check
        /// adds nothing.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            MaterialCheckbox cbox = sender as MaterialCheckbox;
            if (cbox != null)
            {
                if (cbox.Checked)
                {
                    if (!(ChoosedSupportRows.choosedRows.Contains(cbox.Text)))
                    {
                        ChoosedSupportRows.choosedRows.Add(cbox.Text);
                    }
                }
                else
                {
                    if (ChoosedSupportRows.choosedRows.Contains(cbox.Text))
                        ChoosedSupportRows.choosedRows.Remove(cbox.Text);
                }
            }
        }

        /// <summary>
        /// Raise only queues the request; the form is hidden, not closed, so it and its checkboxes
        /// stay alive.
        /// </summary>
        private void placeSupportsBtn_Click_1(object sender, EventArgs e)
        {
            externalEvent.Raise();
            activeForm.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the title label, the scrolling panel1 that holds the checkboxes, and the Place
        /// button wired to placeSupportsBtn_Click_1.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.materialLabel2 = new MaterialLabel();
            this.placeSupportsBtn = new MaterialButton();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(13, 90);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(678, 255);
            this.panel1.TabIndex = 15;
            // 
            // materialLabel2
            // 
            this.materialLabel2.AutoSize = true;
            this.materialLabel2.Depth = 0;
            this.materialLabel2.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel2.FontType = MaterialSkin.MaterialSkinManager.fontType.H5;
            this.materialLabel2.Location = new System.Drawing.Point(17, 41);
            this.materialLabel2.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel2.Name = "materialLabel2";
            this.materialLabel2.Size = new System.Drawing.Size(353, 29);
            this.materialLabel2.TabIndex = 14;
            this.materialLabel2.Text = "Select Lines for Placing Supports";
            // 
            // placeSupportsBtn
            // 
            this.placeSupportsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right));
            this.placeSupportsBtn.AutoSize = false;
            this.placeSupportsBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.placeSupportsBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.placeSupportsBtn.Density = MaterialButton.MaterialButtonDensity.Default;
            this.placeSupportsBtn.Depth = 0;
            this.placeSupportsBtn.HighEmphasis = true;
            this.placeSupportsBtn.Icon = null;
            this.placeSupportsBtn.Location = new System.Drawing.Point(541, 353);
            this.placeSupportsBtn.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.placeSupportsBtn.MouseState = MaterialSkin.MouseState.HOVER;
            this.placeSupportsBtn.Name = "placeSupportsBtn";
            this.placeSupportsBtn.NoAccentTextColor = System.Drawing.Color.FromArgb(63, 81, 181);
            this.placeSupportsBtn.Size = new System.Drawing.Size(150, 39);
            this.placeSupportsBtn.TabIndex = 13;
            this.placeSupportsBtn.Text = "Place";
            this.placeSupportsBtn.Type = MaterialButton.MaterialButtonType.Contained;
            this.placeSupportsBtn.UseAccentColor = false;
            this.placeSupportsBtn.UseVisualStyleBackColor = true;
            this.placeSupportsBtn.Click += new System.EventHandler(this.placeSupportsBtn_Click_1);
            // 
            // LineSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(700, 400);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.materialLabel2);
            this.Controls.Add(this.placeSupportsBtn);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Name = "LineSelectionForm";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "LineSelectionForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

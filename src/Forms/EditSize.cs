/*
 * Shows one column of three combo boxes per product name passed in and hands the chosen sizes to
 * an external event. For each product, Product_Dimensions fills the first two boxes from
 * ImportantJsons.dimensions and stores the matching "H|A|T" rows in DatabaseDatas.values at the
 * product's index. ThicknessValues then fills the third box from those rows, and it runs again
 * whenever either of the first two boxes changes. The EDIT button copies each product's name and
 * box texts into SelectedSizes.values, raises the event and closes the form.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using MaterialSkin;
using MaterialSkin.Controls;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Drawing;
using ZalraRel.Commands;
using ZalraRel.Forms.Components;
using Autodesk.Revit.DB.Plumbing;


namespace ZalraRel.Forms
{
    public class EditSize : MaterialForm
    {
        private ExternalEvent externalEvent;
        private UIApplication uiapp;
        private System.ComponentModel.IContainer components;
        private VELVERENHeader velverenHeader1;
        private MaterialCard materialCard1;
        private MaterialButton materialButton1;
        private MaterialLabel materialLabel1;
        private MaterialCard velverenPanel1;

        public EditSize(ExternalEvent externalEvent, UIApplication uiapp, List<string> list)
        {
            // The field keeps the product list for materialButton1_Click; the loop declares a
            // local of the same name for label texts.
            productNames = list;
            this.externalEvent = externalEvent;
            this.uiapp = uiapp;
            InitializeComponent();
            MaterialSkinInitialize();


            Commands.App.UI.ImportantJsons.GetInformations();
            // Cleared so that list index i lines up with product i, since Product_Dimensions
            // appends one list per product.
            DatabaseDatas.values.Clear();
            CreateEditPage crt_ed_pg = new CreateEditPage();
            
            for (int i = 0; i < list.Count; i++)
            {
                // Label/box pairs stack 50 px apart from y=30, each box 30 px below its label.
                int towardDown = 30;
                string product_name = list[i];
                List<string> productNames = new List<string>() { "Thickness", "Width", "Height", product_name };
                List<MaterialComboBox> productComboBoxes = new List<MaterialComboBox>() { };

                for (int j = 0; j < 4; j++)
                {
                    // Label texts run back to front (product name, Height, Width, Thickness); j=0
                    // gets no box, so boxes [0], [1], [2] sit under Height, Width, Thickness.
                    crt_ed_pg.CrtLabel(productNames[productNames.Count - j - 1], artis, towardDown, velverenPanel1);
                    if (j != 0)
                    {
                        productComboBoxes.Add(crt_ed_pg.CrtComboBox(artis, towardDown + 30, velverenPanel1, product_name));
                        // Only the first two boxes reload thicknesses on change; the thickness box
                        // has no handler.
                        if (j != 3) productComboBoxes.Last().SelectedIndexChanged += new EventHandler(Form1_SelectedIndexChanged);
                    }

                    towardDown += 50;
                }

                // Must precede ThicknessValues, which reads the list this call adds at index i. If
                // selecting index 0 raises the handler here, it matches nothing, since these boxes
                // join comboBoxes only at the end of the iteration.
                Product_Dimensions(product_name, productComboBoxes[0], productComboBoxes[1], i);
                ThicknessValues(productComboBoxes[0], productComboBoxes[1], productComboBoxes[2], i);

                artis += 170;

                comboBoxes.Add(productComboBoxes);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the first column sits at x=30 and
        /// each later one 170 px further right.
        /// </summary>
        int artis = 30;

        List<List<MaterialComboBox>> comboBoxes = new List<List<MaterialComboBox>>() { };
        List<string> productNames = new List<string>() { };

        private void MaterialSkinInitialize()
        {
            var initializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(800, 600));
            initializer.Initialize();
        }

        private void Form1_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            bool oneProduct = false;
            var selectedComboBox = (MaterialComboBox)sender;
            int cnt = 0;

            foreach (var productList in comboBoxes)
            {
                foreach (var a in productList)
                {
                    if (a == selectedComboBox)
                    {
                        ThicknessValues(productList[0], productList[1], productList[2], cnt);
                        oneProduct = true;
                        break;
                    }
                }

                // The sender is matched by reference; cnt, the product's index, grows only after
                // ThicknessValues has used it, and the flag then ends the outer loop.
                cnt++;
                
                if(oneProduct) break;
            }
        }

        /// <summary>
        /// Takes the rows of "CableTray_PlugIn_Dimensions" whose name matches exactly, stores them
        /// as "H|A|T" in DatabaseDatas.values, and fills comboWidth with the distinct H values and
        /// comboHeight with the distinct A values.
        /// </summary>
        public void Product_Dimensions(string name, MaterialComboBox comboWidth, MaterialComboBox comboHeight, int location)
        {
            var widthValues = new List<string> { };
            var heightValues = new List<string> { };
            var dimensions = new List<string> { };

            foreach (var dimensionRow in Commands.App.UI.ImportantJsons.dimensions["CableTray_PlugIn_Dimensions"])
            {
                if (dimensionRow["name"].ToString().Equals(name)) {
                    var tempDimension = dimensionRow["H"].ToString() + "|" + dimensionRow["A"].ToString() + "|" + dimensionRow["T"].ToString();
                    dimensions.Add(tempDimension);
                    if(!widthValues.Contains(dimensionRow["H"].ToString())) widthValues.Add(dimensionRow["H"].ToString());
                    if (!heightValues.Contains(dimensionRow["A"].ToString())) heightValues.Add(dimensionRow["A"].ToString());
                }
            }

            DatabaseDatas.values.Add(dimensions);

            comboWidth.Items.Clear();
            comboHeight.Items.Clear();

            var tempVar = "";
            // Exchange sort by integer value: "300","100","200" becomes "100","200","300", whereas
            // string order would put "1000" before "200". A non-integer value throws
            // FormatException, which this method does not catch.
            for (int i = 0; i < widthValues.Count; i++)
            {
                for (int j = i + 1; j < widthValues.Count; j++)
                {
                    if (Convert.ToInt32(widthValues[j]) < Convert.ToInt32(widthValues[i]))
                    {
                        tempVar = widthValues[i];
                        widthValues[i] = widthValues[j];
                        widthValues[j] = tempVar;
                    }
                }
            }
            for (int i = 0; i < heightValues.Count; i++)
            {
                for (int j = i + 1; j < heightValues.Count; j++)
                {
                    if (Convert.ToInt32(heightValues[j]) < Convert.ToInt32(heightValues[i]))
                    {
                        tempVar = heightValues[i];
                        heightValues[i] = heightValues[j];
                        heightValues[j] = tempVar;
                    }
                }
            }

            comboWidth.Items.AddRange(widthValues.ToArray());
            comboHeight.Items.AddRange(heightValues.ToArray());
            // On an empty list SelectedIndex = 0 throws and is swallowed, leaving the boxes
            // unselected; if the first assignment throws, the second is skipped.
            try { comboWidth.SelectedIndex = 0; comboHeight.SelectedIndex = 0; } catch { }
        }

        /// <summary>
        /// Fills Thickness with the distinct T values of stored rows at index location whose H and
        /// A equal the texts of height and width, sorted by value, and selects the smallest; any
        /// exception leaves the box cleared and empty.
        /// </summary>
        public void ThicknessValues(MaterialComboBox height, MaterialComboBox width, MaterialComboBox Thickness, int location)
        {
            Thickness.Items.Clear();
            var t = new List<string> { };
            
            try
            {
                string allv = "";
                for (int d = 0; d < DatabaseDatas.values[location].Count; d++)
                {
                    allv += DatabaseDatas.values[location][d] + '\n';
                    if (DatabaseDatas.values[location][d].Split('|')[0] == height.Text &&
                        DatabaseDatas.values[location][d].Split('|')[1] == width.Text)
                    {
                        t.Add(DatabaseDatas.values[location][d].Split('|')[2]);
                    }
                }

                // Grouping yields each distinct T once; the value sort below reorders them, so
                // "1.5","1.0","1.5" ends as "1.0","1.5".
                var kazanan = t.GroupBy(x => x)
                                    .Select(g => new { g.Key, count = g.Count() })
                                    .OrderByDescending(a => a.count)
                                    .Select(a => new { sayı = a.Key, count = a.count });
                var thicknesses = new List<string> { };
                foreach (var w in kazanan)
                {
                    thicknesses.Add(w.sayı);
                }

                var tempVar = "";
                for (int i = 0; i < thicknesses.Count; i++)
                {
                    for (int j = i + 1; j < thicknesses.Count; j++)
                    {
                        if (Convert.ToDouble(thicknesses[j]) < Convert.ToDouble(thicknesses[i]))
                        {
                            tempVar = thicknesses[i];
                            thicknesses[i] = thicknesses[j];
                            thicknesses[j] = tempVar;
                        }
                    }
                }

                Thickness.Items.AddRange(thicknesses.ToArray());
                Thickness.SelectedIndex = 0;
            }
            catch { }
         }

        /// <summary>
        /// Each entry in SelectedSizes.values is [name, box 0 text, box 1 text, box 2 text], that
        /// is H, A and T for that product.
        /// </summary>
        private void materialButton1_Click(object sender, EventArgs e)
        {
            SelectedSizes.values.Clear();

            for (int i = 0; i < productNames.Count; i++)
            {
                var tempList = new List<string> { };
                tempList.Add(productNames[i]);
                for (int j = 1; j < 4; j++)
                {
                    tempList.Add(comboBoxes[i][j - 1].Text);
                }

                SelectedSizes.values.Add(tempList);
            }

            // Raise only queues the request and the handler runs later, so the static list is
            // filled first and outlives the closed form.
            externalEvent.Raise();
            Close();
        }

        private void EditSize_Shown(object sender, EventArgs e)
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

        /// <summary>
        /// Lays out the header, the title, velverenPanel1 and the EDIT button wired to
        /// materialButton1_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.velverenHeader1 = new VELVERENHeader();
            this.materialCard1 = new MaterialCard();
            this.materialButton1 = new MaterialButton();
            this.materialLabel1 = new MaterialLabel();
            this.velverenPanel1 = new MaterialCard();
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Edit Size";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 21);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Cable Tray Plug-In 1.0.1.4";
            this.velverenHeader1.Size = new System.Drawing.Size(794, 110);
            this.velverenHeader1.TabIndex = 2;
            this.velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard1.Controls.Add(this.materialButton1);
            this.materialCard1.Controls.Add(this.materialLabel1);
            this.materialCard1.Controls.Add(this.velverenPanel1);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new System.Drawing.Point(3, 131);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(12);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(12);
            this.materialCard1.Size = new System.Drawing.Size(794, 466);
            this.materialCard1.TabIndex = 3;
            // 
            // materialButton1
            // 
            this.materialButton1.AutoSize = false;
            this.materialButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.materialButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            this.materialButton1.Depth = 0;
            this.materialButton1.HighEmphasis = true;
            this.materialButton1.Icon = null;
            this.materialButton1.Location = new System.Drawing.Point(579, 420);
            this.materialButton1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.materialButton1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialButton1.Name = "materialButton1";
            this.materialButton1.NoAccentTextColor = System.Drawing.Color.FromArgb(63, 81, 181);
            this.materialButton1.Size = new System.Drawing.Size(200, 36);
            this.materialButton1.TabIndex = 2;
            this.materialButton1.Text = "EDIT";
            this.materialButton1.Type = MaterialButton.MaterialButtonType.Contained;
            this.materialButton1.UseAccentColor = false;
            this.materialButton1.UseVisualStyleBackColor = true;
            this.materialButton1.Click += new System.EventHandler(this.materialButton1_Click);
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
            this.materialLabel1.Size = new System.Drawing.Size(177, 29);
            this.materialLabel1.TabIndex = 1;
            this.materialLabel1.Text = "Cable Tray Lines";
            // 
            // velverenPanel1
            // 
            this.velverenPanel1.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.velverenPanel1.Depth = 0;
            this.velverenPanel1.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.velverenPanel1.Location = new System.Drawing.Point(19, 53);
            this.velverenPanel1.Margin = new System.Windows.Forms.Padding(12);
            this.velverenPanel1.MouseState = MaterialSkin.MouseState.HOVER;
            this.velverenPanel1.Name = "velverenPanel1";
            this.velverenPanel1.Padding = new System.Windows.Forms.Padding(12);
            this.velverenPanel1.Size = new System.Drawing.Size(763, 350);
            this.velverenPanel1.TabIndex = 0;
            // 
            // EditSize
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Name = "EditSize";
            this.Padding = new System.Windows.Forms.Padding(3, 21, 3, 3);
            this.Shown += new System.EventHandler(this.EditSize_Shown);
            this.materialCard1.ResumeLayout(false);
            this.materialCard1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

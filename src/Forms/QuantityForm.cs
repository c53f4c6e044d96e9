/*
 * Builds the quantity window, with a product grid whose columns come from the product-list-form
 * settings and a supports grid with fixed columns. The constructor loads those settings, builds
 * the columns and publishes the window and both grids through static fields, so the event handlers
 * can fill the grids and show the window again. The first three buttons store a case number in
 * QuantityListFormItems.InsertCase, hide the window and raise the one external event. The last two
 * send both grids to QuantityManager.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MaterialSkin.Controls;
using Newtonsoft.Json.Linq;
using ZalraRel.Commands;
using ZalraRel.Commands.App.UI;
using ZalraRel.Forms.Components;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Quantity window: the product grid (columns from the product-list-form table) and the
    /// supports grid, filled by CableTrayQuantityEvent; sends both to the server for a
    /// spreadsheet or an offer.
    /// </summary>
    public class QuantityForm : MaterialForm
    {
        public static QuantityForm activeForm;
        private ExternalEvent externalEvent;
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        private System.ComponentModel.IContainer components;
        private VELVERENHeader velverenHeader1;
        private MaterialCard materialCard1;
        private DataGridView productGrid;
        /// <summary>
        /// Its columns are in the same order as the cells PlaceSupportsEvent splits from each
        /// chosen row: line name, width, length, recommended support, type, code, distance, count.
        /// </summary>
        private DataGridView supportGrid;
        private MaterialButton addPickedBtn;
        private MaterialButton addAllBtn;
        private MaterialButton placeSupportsBtn;
        private MaterialButton excelBtn;
        private MaterialButton offerBtn;

        public QuantityForm(ExternalEvent externalEvent, UIApplication uiapp, UIDocument UIdocument, Document _doc)
        {
            this.externalEvent = externalEvent;
            this.uiapp = uiapp;
            uidoc = UIdocument;
            doc = _doc;
            InitializeComponent();
            var initializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(1200, 800));
            initializer.Initialize();
            // The settings have to be loaded before CreateProductColumns reads productListForm
            // from them.
            ImportantJsons.GetInformations();
            CreateProductColumns();
            // PlaceSupportsEvent calls Show on activeForm once the supports are placed.
            activeForm = this;
            QuantityListFormItems.datagridCableTray = productGrid;
            QuantityListFormItems.datagridSupport = supportGrid;
        }

        /// <summary>
        /// One column per table entry in columnIndex order; Name is the product property it shows.
        /// </summary>
        private void CreateProductColumns()
        {
            foreach (JToken setting in ImportantJsons.productListForm["CableTray_PlugIn_Product_List_Form"].OrderBy(obj => (int)obj["columnIndex"]))
            {
                // Columns.Add returns the new column's index, which is used to set its visibility.
                // A column is shown only when both status and visible are 1, and hidden columns
                // still exist in the grid.
                int column = productGrid.Columns.Add(setting["propName"].ToString(), setting["text"].ToString());
                productGrid.Columns[column].Visible = (int)setting["status"] == 1 && (int)setting["visible"] == 1;
            }
        }

        private void RunCase(int insertCase)
        {
            // The case is stored before Raise because the handler reads it only when Revit runs
            // it; the window stays hidden until something shows it again.
            QuantityListFormItems.InsertCase = insertCase;
            Hide();
            externalEvent.Raise();
        }

        private void addPickedBtn_Click(object sender, EventArgs e)
        {
            RunCase(1);
        }

        private void addAllBtn_Click(object sender, EventArgs e)
        {
            RunCase(2);
        }

        private void placeSupportsBtn_Click(object sender, EventArgs e)
        {
            RunCase(3);
        }

        private void excelBtn_Click(object sender, EventArgs e)
        {
            new QuantityManager(this, productGrid, supportGrid, PlugIn_Info.Panel_Name, PlugIn_Info.Server_Url + "/cabletray/structures/plugin/quantity.php", false).CreateQuantityFile();
        }

        private void offerBtn_Click(object sender, EventArgs e)
        {
            // This is the same call as the Excel button, except that its last argument is true.
            new QuantityManager(this, productGrid, supportGrid, PlugIn_Info.Panel_Name, PlugIn_Info.Server_Url + "/cabletray/structures/plugin/quantity.php", true).CreateQuantityFile();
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
        /// The buttons sit in one row at y 590 and are 210 wide. The x value steps by 232, so the
        /// last button, starting at 943, ends at 1153, inside the grids' right edge at 1155.
        /// </summary>
        private MaterialButton NewButton(string name, string text, int x, EventHandler click)
        {
            MaterialButton button = new MaterialButton();
            button.AutoSize = false;
            button.Cursor = Cursors.Hand;
            button.Depth = 0;
            button.HighEmphasis = true;
            button.Location = new Point(x, 590);
            button.Name = name;
            button.Size = new Size(210, 36);
            button.Text = text;
            button.Type = MaterialButton.MaterialButtonType.Contained;
            button.Click += click;
            return button;
        }

        private DataGridView NewGrid(string name, int y, int height)
        {
            DataGridView grid = new DataGridView();
            // With adding and deleting rows turned off, rows can come only from code.
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = Color.White;
            grid.Location = new Point(15, y);
            grid.Name = name;
            grid.Size = new Size(1140, height);
            return grid;
        }

        private void InitializeComponent()
        {
            this.velverenHeader1 = new VELVERENHeader();
            this.materialCard1 = new MaterialCard();
            this.productGrid = NewGrid("productGrid", 15, 330);
            this.supportGrid = NewGrid("supportGrid", 360, 215);
            this.addPickedBtn = NewButton("addPickedBtn", "ADD SELECTED LINE", 15, this.addPickedBtn_Click);
            this.addAllBtn = NewButton("addAllBtn", "ADD ALL LINES", 247, this.addAllBtn_Click);
            this.placeSupportsBtn = NewButton("placeSupportsBtn", "PLACE SUPPORTS", 479, this.placeSupportsBtn_Click);
            this.excelBtn = NewButton("excelBtn", "EXCEL", 711, this.excelBtn_Click);
            this.offerBtn = NewButton("offerBtn", "GET OFFER", 943, this.offerBtn_Click);
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Quantity List";
            this.velverenHeader1.Location = new Point(3, 21);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Cable Tray Plug-In 1.0.1.4";
            this.velverenHeader1.Size = new Size(1194, 110);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // supportGrid
            // 
            this.supportGrid.Columns.Add("ctLineName", "Line Name");
            this.supportGrid.Columns.Add("ctWidth", "Width");
            this.supportGrid.Columns.Add("lineLength", "Line Length");
            this.supportGrid.Columns.Add("recommendedSupport", "Recommended Support");
            this.supportGrid.Columns.Add("supportType", "Support Type");
            this.supportGrid.Columns.Add("sapCode", "Sap Code");
            this.supportGrid.Columns.Add("supportDistance", "Support Distance");
            this.supportGrid.Columns.Add("count", "Count");
            // 
            // materialCard1
            // 
            this.materialCard1.Controls.Add(this.productGrid);
            this.materialCard1.Controls.Add(this.supportGrid);
            this.materialCard1.Controls.Add(this.addPickedBtn);
            this.materialCard1.Controls.Add(this.addAllBtn);
            this.materialCard1.Controls.Add(this.placeSupportsBtn);
            this.materialCard1.Controls.Add(this.excelBtn);
            this.materialCard1.Controls.Add(this.offerBtn);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = DockStyle.Fill;
            this.materialCard1.Margin = new Padding(12);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(12);
            this.materialCard1.TabIndex = 1;
            // 
            // QuantityForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1200, 800);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Name = "QuantityForm";
            this.Padding = new Padding(3, 21, 3, 3);
            this.materialCard1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

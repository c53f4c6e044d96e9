/*
 * Shows the quantity list window and hands its ListView to CT_List_EVENT through GetPanel, so the
 * rows that handler adds appear here. The two add buttons only set GetPanel.flag and raise the
 * external event, which leaves the model work to the handler. The two sending buttons pass the
 * list to QuantityManager and differ only in its last argument.
 */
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
    /// List window ("List_Form") that CT_List_EVENT fills with the rows of the chosen runs; its rows
    /// go to the server for a spreadsheet or an offer.
    /// </summary>
    public class ListForm : MaterialForm
    {
        private ExternalEvent listEvent;
        private System.ComponentModel.IContainer components;
        private VELVERENHeader velverenHeader1;
        private MaterialCard materialCard1;
        private ListView listView1;
        private MaterialButton selectedLineButton;
        private MaterialButton allLinesButton;
        private MaterialButton excelButton;
        private MaterialButton offerButton;

        public ListForm(ExternalEvent listEvent)
        {
            this.listEvent = listEvent;
            InitializeComponent();
            var initializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(900, 600));
            initializer.Initialize();
            // Pointing GetPanel at this list and clearing its run ids makes each new window start
            // empty, so runs listed in an earlier window are not skipped as already listed.
            GetPanel.listview = listView1;
            GetPanel.guids.Clear();
        }

        private void selectedLineButton_Click(object sender, EventArgs e)
        {
            // The flag has to be set before Raise, since the handler reads it later, when Revit
            // runs it.
            GetPanel.flag = true;
            listEvent.Raise();
        }

        private void allLinesButton_Click(object sender, EventArgs e)
        {
            GetPanel.flag = false;
            listEvent.Raise();
        }

        private void excelButton_Click(object sender, EventArgs e)
        {
            new QuantityManager(this, listView1, PlugIn_Info.Panel_Name, PlugIn_Info.Server_Url + "/cabletray/structures/plugin/quantity.php", false).CreateQuantityFile();
        }

        private void offerButton_Click(object sender, EventArgs e)
        {
            new QuantityManager(this, listView1, PlugIn_Info.Panel_Name, PlugIn_Info.Server_Url + "/cabletray/structures/plugin/quantity.php", true).CreateQuantityFile();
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
        /// All four buttons sit in one row at y 400 and are 200 wide. The x values 15, 230, 445 and
        /// 660 step by 215, so the last button ends at 860, inside the list's right edge at 865.
        /// </summary>
        private MaterialButton NewButton(string name, string text, int x, EventHandler click)
        {
            MaterialButton button = new MaterialButton();
            button.AutoSize = false;
            button.Cursor = Cursors.Hand;
            button.Depth = 0;
            button.HighEmphasis = true;
            button.Location = new Point(x, 400);
            button.Name = name;
            button.Size = new Size(200, 36);
            button.Text = text;
            button.Type = MaterialButton.MaterialButtonType.Contained;
            button.Click += click;
            return button;
        }

        private void InitializeComponent()
        {
            this.velverenHeader1 = new VELVERENHeader();
            this.materialCard1 = new MaterialCard();
            this.listView1 = new ListView();
            this.selectedLineButton = NewButton("selectedLineButton", "ADD SELECTED LINE", 15, this.selectedLineButton_Click);
            this.allLinesButton = NewButton("allLinesButton", "ADD ALL LINES", 230, this.allLinesButton_Click);
            this.excelButton = NewButton("excelButton", "EXCEL", 445, this.excelButton_Click);
            this.offerButton = NewButton("offerButton", "GET OFFER", 660, this.offerButton_Click);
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
            this.velverenHeader1.Size = new Size(894, 110);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // listView1
            // 
            this.listView1.Columns.Add("Line Name", 150);
            this.listView1.Columns.Add("SAP Code", 100);
            this.listView1.Columns.Add("Description", 360);
            this.listView1.Columns.Add("Length", 100);
            this.listView1.Columns.Add("Count", 80);
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new Point(15, 15);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(850, 370);
            this.listView1.View = View.Details;
            // 
            // materialCard1
            // 
            this.materialCard1.Controls.Add(this.listView1);
            this.materialCard1.Controls.Add(this.selectedLineButton);
            this.materialCard1.Controls.Add(this.allLinesButton);
            this.materialCard1.Controls.Add(this.excelButton);
            this.materialCard1.Controls.Add(this.offerButton);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = DockStyle.Fill;
            this.materialCard1.Margin = new Padding(12);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(12);
            this.materialCard1.TabIndex = 1;
            // 
            // List_Form
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(900, 600);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Name = "List_Form";
            this.Padding = new Padding(3, 21, 3, 3);
            this.materialCard1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Stores the given command data in CombData.commandData_2 and, during Load, raises the external
 * event and closes itself, so its only effect is to publish that data and queue the event.
 */
using Autodesk.Revit.UI;
using System.Windows.Forms;
using ZalraRel.Commands.App.UI;
using Autodesk.Revit.DB;
using static ZalraRel.Commands.PlugIn_Info;
using System;
using System.Windows.Forms.VisualStyles;
using System.Security.Policy;

namespace ZalraRel.Forms
{
    public class empty_form : System.Windows.Forms.Form
    {
        private ExternalEvent externalEvent;
        private UIApplication uiapp;
        private System.ComponentModel.IContainer components;

        public empty_form(ExternalEvent externalEvent, UIApplication uiapp, ExternalCommandData commandData)
        {
            this.externalEvent = externalEvent; this.uiapp = uiapp;
            // Stored in the constructor, before Load raises the event, so the data is set by the
            // time the handler can run.
            CombData.commandData_2 = commandData;
            InitializeComponent();
        }

        private void empty_form_Load_1(object sender, System.EventArgs e)
        {
            externalEvent.Raise();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // empty_form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(195, 107);
            this.Name = "empty_form";
            this.Text = "empty_form";
            this.Load += new System.EventHandler(this.empty_form_Load_1);
            this.ResumeLayout(false);
        }
    }
}

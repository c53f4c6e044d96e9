/*
 * A MaterialSkin form where the user chooses an edit mode and picks height, width and thickness
 * from fixed millimetre lists. The button stores these choices in the static ChangeSizeToll
 * properties, raises the external event it was given and closes. The Revit-side handler then reads
 * the values from those properties, not from the form.
 */
using Autodesk.Revit.UI;
using ZalraRel.Commands;
using ZalraRel.Forms.Components;
using MaterialSkin.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ZalraRel.Forms
{
    public partial class EditForm : MaterialForm
    {
        ExternalEvent externalEvent;
        UIApplication uiapp;

        /// <summary>
        /// InitializeComponent must come first, since the skin setup and the list loading use the
        /// controls it creates.
        /// </summary>
        public EditForm(ExternalEvent externalEvent, UIApplication uiapp)
        {
            this.externalEvent = externalEvent;
            this.uiapp = uiapp;

            InitializeComponent();
            MaterialSkinInitialize();
            LoadCBValues();
            
        }

        /// <summary>
        /// Millimetre values kept as text; they are parsed with the invariant culture, so the dot
        /// in "0.8" is always read as the decimal point.
        /// </summary>
        string[] Hight_values = { "40", "50", "60", "75", "100", "125", "150" };
        string[] Width_values = { "50", "100", "150", "200", "250", "300", "400", "500", "600" };

        string[] Thickness_values = { "0.8", "1", "1.2", "1.5", "2" };

        void MaterialSkinInitialize()
        {
            MaterialSkinInitializer msi = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new System.Drawing.Size(550, 450));
            msi.Initialize();
        }
        void LoadCBValues()
        {

            velverenCombobox1.Items.AddRange(Hight_values);
            velverenCombobox2.Items.AddRange(Width_values);
            velverenCombobox3.Items.AddRange(Thickness_values);

            // Selecting the first items means the button never reads empty text; the defaults are
            // 40, 50 and 0.8.
            velverenCombobox1.SelectedIndex = 0;
            velverenCombobox2.SelectedIndex = 0;
            velverenCombobox3.SelectedIndex = 0;


        }

        private void materialButton1_Click(object sender, EventArgs e)
        {
            // Single-element mode is used only when the first radio button is checked; otherwise,
            // including when neither is checked, whole-line mode is used.
            if (velverenRadioButton1.Checked.Equals(true))
            {
                ChangeSizeToll.flag = true;
            }
            else { ChangeSizeToll.flag = false; }
            ChangeSizeToll.height = Convert.ToDouble(velverenCombobox1.Text, CultureInfo.InvariantCulture);
            ChangeSizeToll.width = Convert.ToDouble(velverenCombobox2.Text, CultureInfo.InvariantCulture);
            ChangeSizeToll.tickhness = Convert.ToDouble(velverenCombobox3.Text, CultureInfo.InvariantCulture);
            // Raise only queues the request, and the handler runs later in Revit's API context,
            // which is why the values travel through static properties.
            externalEvent.Raise();

            this.Close();
        }

        private void EditForm_Shown(object sender, EventArgs e)
        {
            this.CenterToScreen();
        }
    }
}

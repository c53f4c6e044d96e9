/*
 * Shows the product groups from ImportantJsons as clickable cards and filters them with three
 * combo boxes. It fills height, width and thickness lists for the chosen group, and on CREATE
 * writes the choices into PROGRESS_OF_SELECTIONS and App.selectedproduct, raises the external
 * event and closes. Each card and each of its child controls carry the card's data in their
 * accessibility strings: material id and group name in AccessibleName, cable tray id in
 * AccessibleDescription, service id and card index in AccessibleDefaultActionDescription. Each
 * also holds the long description in Tag. The constructor's order matters, because filling the
 * filter boxes already runs the filtering over the cards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using ZalraRel.Commands;
using ZalraRel.Commands.App.UI;
using ZalraRel.Forms.Components;
using MaterialSkin;
using MaterialSkin.Controls;
using Newtonsoft.Json.Linq;

namespace ZalraRel.Forms
{
	public class ProductSelection : MaterialForm
	{
		/// <summary>
		/// Raised only from materialButton1_Click, after every selection has been stored.
		/// </summary>
		private ExternalEvent externalEvent;

		private UIApplication uiapp;

		private Autodesk.Revit.DB.Document doc;

		/// <summary>
		/// The cards of this window only, in the order they were created.
		/// </summary>
		private List<Panel> cards = new List<Panel>();

		private IContainer components;

		private VELVERENHeader velverenHeader1;

		private MaterialCard materialCard1;

		private MaterialLabel materialLabel2;

		private MaterialCard velverenPanel2;

		private MaterialLabel materialLabel3;

		private MaterialComboBox velverenCombobox6;

		private MaterialComboBox velverenCombobox5;

		private MaterialComboBox velverenCombobox4;

		private MaterialTextBox2 textBox2;

		private MaterialCard velverenPanel1;

		private MaterialComboBox velverenCombobox3;

		private MaterialComboBox velverenCombobox2;

		private MaterialComboBox velverenCombobox1;

		private MaterialLabel materialLabel1;

		private MaterialMultiLineTextBox2 textBox1;

		private PictureBox pictureBox1;

		private MaterialLabel velverenLabel5;

		private MaterialButton materialButton1;

		private MaterialRadioButton velverenRadioButton2;

		private MaterialRadioButton velverenRadioButton1;

		/// <summary>
		/// InitializeComponent must run first so the controls and event wiring exist, and
		/// ImportantJsons.GetInformations must run before anything reads its JSON members.
		/// </summary>
		public ProductSelection(ExternalEvent externalEvent, UIApplication uiapp)
		{
			this.externalEvent = externalEvent;
			this.uiapp = uiapp;
			doc = uiapp.ActiveUIDocument.Document;
			InitializeComponent();
			MaterialSkinInitialize();
			ImportantJsons.GetInformations();
			getandCreateCards();
			// Setting SelectedIndex to 0 in InsertValuesIntoComboBoxes fires FilterByComboBoxes,
			// so the cards must already exist. Boxes not yet filled still have index -1, which
			// becomes id 0 in the filter, so only the third call filters on all three real ids.
			InsertValuesIntoComboBoxes(velverenCombobox1, ImportantJsons.material_types, "CableTray_PlugIn_MaterialTypes");
			InsertValuesIntoComboBoxes(velverenCombobox2, ImportantJsons.cable_tray_types, "CableTray_PlugIn_CableTrayTypes");
			InsertValuesIntoComboBoxes(velverenCombobox3, ImportantJsons.service_types, "CableTray_PlugIn_Service_Types");
		}

		private void MaterialSkinInitialize()
		{
			// Hands the form, the header's switch and label, and the 1200x800 size to the skin
			// setup.
			MaterialSkinInitializer materialSkinInitializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(1200, 800));
			materialSkinInitializer.Initialize();
		}

		/// <summary>
		/// Builds one 570x150 card with a picture and two labels. Clicks on a child control do not
		/// reach the panel's MouseClick, so every child subscribes to SelectCard and carries the
		/// same accessible strings and Tag as the panel, letting SelectCard resolve any clicked
		/// part to its card.
		/// </summary>
		private void CreateCard(int locx, int locy, string picture_url, string productName, string small_desscription, string long_Description, string material_type_id, string cabletray_type_id, string service_Type_id)
		{
			Panel panel = new Panel();
			panel.BackColor = Color.White;
			panel.Size = new Size(970 - 400, 150);
			panel.BorderStyle = BorderStyle.FixedSingle;
			panel.Location = new Point(locx, locy);
			panel.Dock = DockStyle.None;
			panel.Cursor = Cursors.Hand;
			panel.AccessibleName = material_type_id + "|" + productName;
			panel.AccessibleDescription = cabletray_type_id;
			// The text after '|' is the card's position in the cards list at creation time.
			// SelectCard matches it against indexes into cards, so cards must only ever be
			// appended in this order.
			panel.AccessibleDefaultActionDescription = service_Type_id + "|" + cards.Count().ToString();
			panel.Tag = long_Description;
			panel.MouseClick += SelectCard;
			PictureBox pictureBox = new PictureBox();
			pictureBox.BackColor = Color.White;
			pictureBox.AccessibleName = material_type_id + "|" + productName;
			pictureBox.AccessibleDescription = cabletray_type_id;
			pictureBox.AccessibleDefaultActionDescription = service_Type_id + "|" + cards.Count().ToString();
			pictureBox.Tag = long_Description;
			pictureBox.Size = new Size(200, 120);
			pictureBox.Location = new Point(15, 15);
			pictureBox.BackgroundImageLayout = ImageLayout.Zoom;
			pictureBox.BorderStyle = BorderStyle.FixedSingle;
			// The preview pane later shows this same Image object rather than loading it again.
			pictureBox.BackgroundImage = InterfacePictures.InterfaceWebRequest(picture_url);
			pictureBox.BringToFront();
			pictureBox.MouseClick += SelectCard;
			panel.Controls.Add(pictureBox);
			panel.Refresh();
			MaterialLabel groupNameLabel = new MaterialLabel();
			// SelectCard finds the product name label by this Name, so the description label must
			// not use it.
			groupNameLabel.Name = "GroupName";
			groupNameLabel.AccessibleName = material_type_id + "|" + productName;
			groupNameLabel.AccessibleDescription = cabletray_type_id;
			groupNameLabel.AccessibleDefaultActionDescription = service_Type_id + "|" + cards.Count().ToString();
			groupNameLabel.Tag = long_Description;
			groupNameLabel.Text = productName;
			groupNameLabel.ForeColor = Color.Gray;
			groupNameLabel.Location = new Point(235, 20);
			groupNameLabel.Font = new Font("Roboto Light", 25f, FontStyle.Bold);
			groupNameLabel.Size = new Size(300, 50);
			groupNameLabel.MouseClick += SelectCard;
			MaterialLabel smallDescriptionLabel = new MaterialLabel();
			smallDescriptionLabel.Name = "SmallDescription";
			smallDescriptionLabel.AccessibleName = material_type_id + "|" + productName;
			smallDescriptionLabel.AccessibleDescription = cabletray_type_id;
			smallDescriptionLabel.AccessibleDefaultActionDescription = service_Type_id + "|" + cards.Count().ToString();
			smallDescriptionLabel.Tag = long_Description;
			smallDescriptionLabel.Text = small_desscription;
			smallDescriptionLabel.ForeColor = Color.Gray;
			smallDescriptionLabel.Location = new Point(244, 80);
			smallDescriptionLabel.Font = new Font("Roboto Light", 12f);
			smallDescriptionLabel.Size = new Size(300, 35);
			smallDescriptionLabel.MouseClick += SelectCard;
			panel.Controls.Add(groupNameLabel);
			panel.Controls.Add(smallDescriptionLabel);
			panel.Refresh();
			// velverenPanel1 scrolls automatically, so cards stacked past its 526 px height stay
			// reachable.
			velverenPanel1.Controls.Add(panel);
			velverenPanel1.Refresh();
			// Appended only after the index strings were built from cards.Count, so the card
			// labelled n sits at cards[n].
			cards.Add(panel);
		}

		/// <summary>
		/// Handles clicks on a card panel, its picture or its labels; the three branches differ
		/// only in how they find the card. Each branch puts the previous pink card back to light
		/// green, marks this one pink, copies its image, name and long description into the
		/// right-hand pane, reloads the dimension lists and stores the panel as the selection.
		/// </summary>
		private void SelectCard(object sender, MouseEventArgs e)
		{
			int found = 0;
			if (sender is Panel)
			{
				Panel panel = sender as Panel;
				foreach (Panel card in cards)
				{
					// Only the pink card is reset, so cards greyed out by the filter keep their
					// WhiteSmoke colour.
					if (card.BackColor.Equals(Color.Pink))
					{
						card.BackColor = Color.FromArgb(192, 255, 192);
					}
				}
				panel.BackColor = Color.Pink;
				foreach (Control control in panel.Controls)
				{
					PictureBox pictureBox = control as PictureBox;
					if (pictureBox != null)
					{
						pictureBox1.BackgroundImage = pictureBox.BackgroundImage;
						found++;
					}
					MaterialLabel materialLabel = control as MaterialLabel;
					if (materialLabel != null && materialLabel.Name.Equals("GroupName"))
					{
						velverenLabel5.Text = materialLabel.Text;
						found++;
					}
					// found reaches 2 once both the picture and the name label have been copied,
					// ending the scan early.
					if (found.Equals(2))
					{
						break;
					}
				}
				textBox1.Text = panel.Tag.ToString();
				// The group name is the text after the last '|', e.g. "3|E-LINE UKS" gives "E-LINE
				// UKS".
				SetDimesionProperties(panel.AccessibleName.Split('|').Last());
				PROGRESS_OF_SELECTIONS.selected_panel = panel;
			}
			else if (sender is PictureBox)
			{
				foreach (Panel card in cards)
				{
					if (card.BackColor.Equals(Color.Pink))
					{
						card.BackColor = Color.FromArgb(192, 255, 192);
					}
				}
				// For "2|4" this yields "4"; the loop below compares each index's string with it
				// and stops at cards[4].
				string cardIndex = ((PictureBox)sender).AccessibleDefaultActionDescription.Split('|').Last().ToString();
				Panel panel = null;
				int index = 0;
				while (index < cards.Count())
				{
					if (!index.ToString().Equals(cardIndex))
					{
						index++;
						continue;
					}
					panel = cards[index];
					break;
				}
				panel.BackColor = Color.Pink;
				foreach (Control control in panel.Controls)
				{
					PictureBox pictureBox = control as PictureBox;
					if (pictureBox != null)
					{
						pictureBox1.BackgroundImage = pictureBox.BackgroundImage;
						found++;
					}
					MaterialLabel materialLabel = control as MaterialLabel;
					if (materialLabel != null && materialLabel.Name.Equals("GroupName"))
					{
						velverenLabel5.Text = materialLabel.Text;
						found++;
					}
					if (found.Equals(2))
					{
						break;
					}
				}
				textBox1.Text = panel.Tag.ToString();
				SetDimesionProperties(panel.AccessibleName.Split('|').Last());
				PROGRESS_OF_SELECTIONS.selected_panel = panel;
			}
			else if (sender is MaterialLabel)
			{
				foreach (Panel card in cards)
				{
					if (card.BackColor.Equals(Color.Pink))
					{
						card.BackColor = Color.FromArgb(192, 255, 192);
					}
				}
				string cardIndex = ((MaterialLabel)sender).AccessibleDefaultActionDescription.Split('|').Last().ToString();
				Panel panel = null;
				int index = 0;
				while (index < cards.Count())
				{
					if (!index.ToString().Equals(cardIndex))
					{
						index++;
						continue;
					}
					panel = cards[index];
					break;
				}
				panel.BackColor = Color.Pink;
				foreach (Control control in panel.Controls)
				{
					PictureBox pictureBox = control as PictureBox;
					if (pictureBox != null)
					{
						pictureBox1.BackgroundImage = pictureBox.BackgroundImage;
						found++;
					}
					MaterialLabel materialLabel = control as MaterialLabel;
					if (materialLabel != null && materialLabel.Name.Equals("GroupName"))
					{
						velverenLabel5.Text = materialLabel.Text;
						found++;
					}
					if (found.Equals(2))
					{
						break;
					}
				}
				textBox1.Text = panel.Tag.ToString();
				SetDimesionProperties(panel.AccessibleName.Split('|').Last());
				PROGRESS_OF_SELECTIONS.selected_panel = panel;
			}
			// SetDimesionProperties has just refilled these boxes, so each starts on its smallest
			// value.
			velverenCombobox4.SelectedIndex = 0;
			velverenCombobox5.SelectedIndex = 0;
			velverenCombobox6.SelectedIndex = 0;
		}

		/// <summary>
		/// Adds each entry's "name" in JSON order and selects the first. FilterByComboBoxes treats
		/// position plus one as the id, so the list order must match the ids used in the product
		/// groups.
		/// </summary>
		private void InsertValuesIntoComboBoxes(MaterialComboBox velveRenCombobox, JObject jobject, string key)
		{
			foreach (JToken item in jobject[key])
			{
				velveRenCombobox.Items.Add(item["name"].ToString());
			}
			velveRenCombobox.SelectedIndex = 0;
		}

		/// <summary>
		/// Matches dimension rows by a shortened group name, e.g. "E-LINE UKS" becomes "UKS".
		/// Distinct H, A and T strings are then sorted numerically into the height, width and
		/// thickness boxes.
		/// </summary>
		private void SetDimesionProperties(string product_group_name)
		{
			velverenCombobox4.Items.Clear();
			velverenCombobox5.Items.Clear();
			velverenCombobox6.Items.Clear();
			string groupname = product_group_name.Replace("E-LINE ", "").Replace("-", "");
			List<string> heights = new List<string>();
			List<string> widths = new List<string>();
			List<string> thicknesses = new List<string>();
			foreach (JToken item in ImportantJsons.dimensions["CableTray_PlugIn_Dimensions"])
			{
				if (item["name"].ToString().Equals(groupname))
				{
					if (!heights.Contains(item["H"].ToString()))
					{
						heights.Add(item["H"].ToString());
					}
					if (!widths.Contains(item["A"].ToString()))
					{
						widths.Add(item["A"].ToString());
					}
					if (!thicknesses.Contains(item["T"].ToString()))
					{
						thicknesses.Add(item["T"].ToString());
					}
				}
			}
			// Numeric sorting puts "60" before "100", which string sorting would reverse.
			// int.Parse here uses the current culture and throws FormatException on non-integer
			// values.
			IOrderedEnumerable<int> sortedHeights = from n in heights.Select((string n) => int.Parse(n))
				orderby n
				select n;
			IOrderedEnumerable<int> sortedWidths = from n in widths.Select((string n) => int.Parse(n))
				orderby n
				select n;
			// The tables write thickness with a dot, so parsing and the later ToString use the
			// invariant culture.
			IOrderedEnumerable<double> sortedThicknesses = from n in thicknesses.Select((string n) => double.Parse(n, CultureInfo.InvariantCulture))
				orderby n
				select n;
			foreach (int height in sortedHeights)
			{
				velverenCombobox4.Items.Add(height.ToString());
			}
			foreach (int width in sortedWidths)
			{
				velverenCombobox5.Items.Add(width.ToString());
			}
			foreach (double thickness in sortedThicknesses)
			{
				velverenCombobox6.Items.Add(thickness.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// One card per product group row, stacked 155 px apart (150 px card plus a 5 px gap), so
		/// the third card sits at y = 310.
		/// </summary>
		private void getandCreateCards()
		{
			int locationY = 0;
			foreach (JToken item in ImportantJsons.product_groups["CableTray_PlugIn_Product_Groups"])
			{
				CreateCard(0, locationY, item["picture_Url"].ToString(), item["product_group_name"].ToString(), item["small_Description"].ToString(), item["long_Description"].ToString(), item["material_type_id"].ToString(), item["cabletray_type_id"].ToString(), item["service_type_id"].ToString());
				locationY += 155;
			}
		}

		/// <summary>
		/// Turns each zero-based filter index into a one-based id, e.g. the second material type
		/// becomes "2", and keeps the group names whose three ids all match. Matching cards are
		/// enabled in light green and the rest disabled in WhiteSmoke, and the preview is cleared.
		/// </summary>
		private void FilterByComboBoxes(object sender, EventArgs e)
		{
			int[] selectedIndices = new int[3]
			{
				velverenCombobox1.SelectedIndex + 1,
				velverenCombobox2.SelectedIndex + 1,
				velverenCombobox3.SelectedIndex + 1
			};
			List<string> groupNames = ImportantJsons.product_groups["CableTray_PlugIn_Product_Groups"].Where((JToken item) => item["material_type_id"].ToString() == selectedIndices[0].ToString() && item["cabletray_type_id"].ToString() == selectedIndices[1].ToString() && item["service_type_id"].ToString() == selectedIndices[2].ToString()).Select((JToken item) => item["product_group_name"].ToString())
				.ToList();
			foreach (Panel card in cards)
			{
				// The assignment both sets Enabled and keeps the result for the colour choice
				// below. Cards are matched by group name only.
				bool enabled = (card.Enabled = groupNames.Contains(card.AccessibleName.Split('|').Last()));
				card.BackColor = (enabled ? Color.FromArgb(192, 255, 192) : Color.WhiteSmoke);
			}
			// selected_panel keeps its old value here, but the emptied name label makes
			// SelectionControl refuse CREATE until a card is clicked again.
			ClearSelection();
		}

		private void ClearSelection()
		{
			velverenLabel5.Text = string.Empty;
			textBox1.Clear();
			pictureBox1.BackgroundImage = null;
			Refresh();
		}

		/// <summary>
		/// Requires one cover option and a non-empty product name label; otherwise it shows a
		/// three-second snackbar and returns false.
		/// </summary>
		public bool SelectionControl()
		{
			if (velverenRadioButton1.Checked.Equals(false) && velverenRadioButton2.Checked.Equals(false))
			{
				new MaterialSnackBar("Please Select a Cover Option!", 3000).Show(this);
				return false;
			}
			// The designer gives velverenLabel5 sample text, but the constructor's filtering ends
			// in ClearSelection, so the label starts empty.
			if (velverenLabel5.Text.Length.Equals(0))
			{
				new MaterialSnackBar("Please Select a Product Group First!", 3000).Show(this);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Values are stored in PROGRESS_OF_SELECTIONS and App.selectedproduct before Raise, so
		/// they are in place when Revit later runs the event's handler. The form closes right after
		/// raising.
		/// </summary>
		private void materialButton1_Click(object sender, EventArgs e)
		{
			if (SelectionControl())
			{
				PROGRESS_OF_SELECTIONS.SelectedProduct_Hight = velverenCombobox4.Text;
				PROGRESS_OF_SELECTIONS.SelectedProduct_Width = velverenCombobox5.Text;
				PROGRESS_OF_SELECTIONS.SelectedProduct_Thickness = velverenCombobox6.Text;
				PROGRESS_OF_SELECTIONS.LineName = textBox2.Text;
				App.selectedproduct = PROGRESS_OF_SELECTIONS.selected_panel.AccessibleName.Split('|').Last();
				externalEvent.Raise();
				Close();
			}
		}

		/// <summary>
		/// Disabling textBox1 leaves the description as display-only text, which SelectCard and
		/// ClearSelection still set from code.
		/// </summary>
		private void ProductSelection_Shown(object sender, EventArgs e)
		{
			CenterToScreen();
			textBox1.Enabled = false;
			textBox1.Font = new Font("Roboto", 10f);
		}

		/// <summary>
		/// Disposes the designer container before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the left filter card, holding the three filter boxes and the scrolling card
		/// area velverenPanel1. It also lays out the right pane velverenPanel2 with the preview,
		/// line name, dimension boxes, cover options and CREATE button. It wires the filter boxes'
		/// SelectedIndexChanged to FilterByComboBoxes, the button to materialButton1_Click and
		/// Shown to ProductSelection_Shown.
		/// </summary>
		private void InitializeComponent()
		{
			velverenHeader1 = new VELVERENHeader();
			materialCard1 = new MaterialCard();
			materialLabel2 = new MaterialLabel();
			velverenPanel2 = new MaterialCard();
			textBox1 = new MaterialMultiLineTextBox2();
			pictureBox1 = new PictureBox();
			velverenLabel5 = new MaterialLabel();
			materialButton1 = new MaterialButton();
			velverenRadioButton2 = new MaterialRadioButton();
			velverenRadioButton1 = new MaterialRadioButton();
			materialLabel3 = new MaterialLabel();
			velverenCombobox6 = new MaterialComboBox();
			velverenCombobox5 = new MaterialComboBox();
			velverenCombobox4 = new MaterialComboBox();
			textBox2 = new MaterialTextBox2();
			velverenPanel1 = new MaterialCard();
			velverenCombobox3 = new MaterialComboBox();
			velverenCombobox2 = new MaterialComboBox();
			velverenCombobox1 = new MaterialComboBox();
			materialLabel1 = new MaterialLabel();
			materialCard1.SuspendLayout();
			velverenPanel2.SuspendLayout();
			((ISupportInitialize)pictureBox1).BeginInit();
			SuspendLayout();
			velverenHeader1.Dock = DockStyle.Top;
			velverenHeader1.FormHeaderName = "Cable Tray Selection Form";
			velverenHeader1.Location = new Point(3, 21);
			velverenHeader1.Name = "velverenHeader1";
			velverenHeader1.PluginVersion = "VELVEREN Cable Tray Plug-In 1.0.1.4";
			velverenHeader1.Size = new Size(1194, 110);
			velverenHeader1.TabIndex = 2;
			velverenHeader1.WebPage = "https://www.vendor.example/";
			materialCard1.BackColor = Color.FromArgb(255, 255, 255);
			materialCard1.Controls.Add(materialLabel2);
			materialCard1.Controls.Add(velverenPanel2);
			materialCard1.Controls.Add(velverenPanel1);
			materialCard1.Controls.Add(velverenCombobox3);
			materialCard1.Controls.Add(velverenCombobox2);
			materialCard1.Controls.Add(velverenCombobox1);
			materialCard1.Controls.Add(materialLabel1);
			materialCard1.Depth = 0;
			materialCard1.Dock = DockStyle.Fill;
			materialCard1.ForeColor = Color.FromArgb(222, 0, 0, 0);
			materialCard1.Location = new Point(3, 131);
			materialCard1.Margin = new Padding(12);
			materialCard1.MouseState = MouseState.HOVER;
			materialCard1.Name = "materialCard1";
			materialCard1.Padding = new Padding(12);
			materialCard1.Size = new Size(1194, 666);
			materialCard1.TabIndex = 3;
			materialLabel2.AutoSize = true;
			materialLabel2.Depth = 0;
			materialLabel2.Font = new Font("Roboto", 24f, FontStyle.Bold, GraphicsUnit.Pixel);
			materialLabel2.FontType = MaterialSkinManager.fontType.H5;
			materialLabel2.Location = new Point(636, 12);
			materialLabel2.MouseState = MouseState.HOVER;
			materialLabel2.Name = "materialLabel2";
			materialLabel2.Size = new Size(188, 29);
			materialLabel2.TabIndex = 6;
			materialLabel2.Text = "Create Properties";
			velverenPanel2.BackColor = Color.FromArgb(255, 255, 255);
			velverenPanel2.Controls.Add(textBox1);
			velverenPanel2.Controls.Add(pictureBox1);
			velverenPanel2.Controls.Add(velverenLabel5);
			velverenPanel2.Controls.Add(materialButton1);
			velverenPanel2.Controls.Add(velverenRadioButton2);
			velverenPanel2.Controls.Add(velverenRadioButton1);
			velverenPanel2.Controls.Add(materialLabel3);
			velverenPanel2.Controls.Add(velverenCombobox6);
			velverenPanel2.Controls.Add(velverenCombobox5);
			velverenPanel2.Controls.Add(velverenCombobox4);
			velverenPanel2.Controls.Add(textBox2);
			velverenPanel2.Depth = 0;
			velverenPanel2.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenPanel2.Location = new Point(641, 63);
			velverenPanel2.Margin = new Padding(12);
			velverenPanel2.MouseState = MouseState.HOVER;
			velverenPanel2.Name = "velverenPanel2";
			velverenPanel2.Padding = new Padding(12);
			velverenPanel2.Size = new Size(539, 589);
			velverenPanel2.TabIndex = 5;
			textBox1.AnimateReadOnly = false;
			textBox1.BackgroundImageLayout = ImageLayout.None;
			textBox1.CharacterCasing = CharacterCasing.Normal;
			textBox1.Cursor = Cursors.IBeam;
			textBox1.Depth = 0;
			textBox1.HideSelection = true;
			textBox1.Hint = "Description";
			textBox1.Location = new Point(296, 261);
			textBox1.MaxLength = 32767;
			textBox1.MouseState = MouseState.OUT;
			textBox1.Name = "textBox1";
			textBox1.PasswordChar = '\0';
			textBox1.ReadOnly = false;
			textBox1.ScrollBars = ScrollBars.None;
			textBox1.SelectedText = "";
			textBox1.SelectionLength = 0;
			textBox1.SelectionStart = 0;
			textBox1.ShortcutsEnabled = true;
			textBox1.Size = new Size(223, 213);
			textBox1.TabIndex = 13;
			textBox1.TabStop = false;
			textBox1.TextAlign = HorizontalAlignment.Left;
			textBox1.UseSystemPasswordChar = false;
			pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
			pictureBox1.BorderStyle = BorderStyle.FixedSingle;
			pictureBox1.Location = new Point(15, 53);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(504, 196);
			pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBox1.TabIndex = 12;
			pictureBox1.TabStop = false;
			velverenLabel5.AutoSize = true;
			velverenLabel5.Depth = 0;
			velverenLabel5.Font = new Font("Roboto", 24f, FontStyle.Bold, GraphicsUnit.Pixel);
			velverenLabel5.FontType = MaterialSkinManager.fontType.H5;
			velverenLabel5.Location = new Point(15, 13);
			velverenLabel5.MouseState = MouseState.HOVER;
			velverenLabel5.Name = "velverenLabel5";
			velverenLabel5.Size = new Size(124, 29);
			velverenLabel5.TabIndex = 11;
			velverenLabel5.Text = "E-LINE UKS";
			materialButton1.AutoSize = false;
			materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			materialButton1.Cursor = Cursors.Hand;
			materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
			materialButton1.Depth = 0;
			materialButton1.HighEmphasis = true;
			materialButton1.Icon = null;
			materialButton1.Location = new Point(296, 523);
			materialButton1.Margin = new Padding(3, 5, 3, 5);
			materialButton1.MouseState = MouseState.HOVER;
			materialButton1.Name = "materialButton1";
			materialButton1.NoAccentTextColor = Color.FromArgb(63, 81, 181);
			materialButton1.Size = new Size(223, 36);
			materialButton1.TabIndex = 10;
			materialButton1.Text = "CREATE";
			materialButton1.Type = MaterialButton.MaterialButtonType.Contained;
			materialButton1.UseAccentColor = false;
			materialButton1.UseVisualStyleBackColor = true;
			materialButton1.Click += materialButton1_Click;
			velverenRadioButton2.AutoSize = true;
			velverenRadioButton2.Cursor = Cursors.Hand;
			velverenRadioButton2.Depth = 0;
			velverenRadioButton2.Location = new Point(143, 522);
			velverenRadioButton2.Margin = new Padding(0);
			velverenRadioButton2.MouseLocation = new Point(-1, -1);
			velverenRadioButton2.MouseState = MouseState.HOVER;
			velverenRadioButton2.Name = "velverenRadioButton2";
			velverenRadioButton2.Ripple = true;
			velverenRadioButton2.Size = new Size(134, 37);
			velverenRadioButton2.TabIndex = 9;
			velverenRadioButton2.TabStop = true;
			velverenRadioButton2.Text = "Without Cover";
			velverenRadioButton2.UseVisualStyleBackColor = true;
			velverenRadioButton1.AutoSize = true;
			velverenRadioButton1.Cursor = Cursors.Hand;
			velverenRadioButton1.Depth = 0;
			velverenRadioButton1.Location = new Point(16, 522);
			velverenRadioButton1.Margin = new Padding(0);
			velverenRadioButton1.MouseLocation = new Point(-1, -1);
			velverenRadioButton1.MouseState = MouseState.HOVER;
			velverenRadioButton1.Name = "velverenRadioButton1";
			velverenRadioButton1.Ripple = true;
			velverenRadioButton1.Size = new Size(111, 37);
			velverenRadioButton1.TabIndex = 8;
			velverenRadioButton1.TabStop = true;
			velverenRadioButton1.Text = "With Cover";
			velverenRadioButton1.UseVisualStyleBackColor = true;
			materialLabel3.AutoSize = true;
			materialLabel3.Depth = 0;
			materialLabel3.Font = new Font("Roboto", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
			materialLabel3.FontType = MaterialSkinManager.fontType.Subtitle1;
			materialLabel3.Location = new Point(16, 494);
			materialLabel3.MouseState = MouseState.HOVER;
			materialLabel3.Name = "materialLabel3";
			materialLabel3.Size = new Size(92, 19);
			materialLabel3.TabIndex = 7;
			materialLabel3.Text = "Cover Option";
			velverenCombobox6.AutoResize = false;
			velverenCombobox6.BackColor = Color.FromArgb(255, 255, 255);
			velverenCombobox6.Cursor = Cursors.Hand;
			velverenCombobox6.Depth = 0;
			velverenCombobox6.DrawMode = DrawMode.OwnerDrawVariable;
			velverenCombobox6.DropDownHeight = 174;
			velverenCombobox6.DropDownStyle = ComboBoxStyle.DropDownList;
			velverenCombobox6.DropDownWidth = 121;
			velverenCombobox6.Font = new Font("Roboto Medium", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			velverenCombobox6.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenCombobox6.FormattingEnabled = true;
			velverenCombobox6.Hint = "Thickness (mm)";
			velverenCombobox6.IntegralHeight = false;
			velverenCombobox6.ItemHeight = 43;
			velverenCombobox6.Location = new Point(15, 425);
			velverenCombobox6.MaxDropDownItems = 4;
			velverenCombobox6.MouseState = MouseState.OUT;
			velverenCombobox6.Name = "velverenCombobox6";
			velverenCombobox6.Size = new Size(261, 49);
			velverenCombobox6.StartIndex = 0;
			velverenCombobox6.TabIndex = 3;
			velverenCombobox5.AutoResize = false;
			velverenCombobox5.BackColor = Color.FromArgb(255, 255, 255);
			velverenCombobox5.Cursor = Cursors.Hand;
			velverenCombobox5.Depth = 0;
			velverenCombobox5.DrawMode = DrawMode.OwnerDrawVariable;
			velverenCombobox5.DropDownHeight = 174;
			velverenCombobox5.DropDownStyle = ComboBoxStyle.DropDownList;
			velverenCombobox5.DropDownWidth = 121;
			velverenCombobox5.Font = new Font("Roboto Medium", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			velverenCombobox5.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenCombobox5.FormattingEnabled = true;
			velverenCombobox5.Hint = "Width (mm)";
			velverenCombobox5.IntegralHeight = false;
			velverenCombobox5.ItemHeight = 43;
			velverenCombobox5.Location = new Point(15, 370);
			velverenCombobox5.MaxDropDownItems = 4;
			velverenCombobox5.MouseState = MouseState.OUT;
			velverenCombobox5.Name = "velverenCombobox5";
			velverenCombobox5.Size = new Size(261, 49);
			velverenCombobox5.StartIndex = 0;
			velverenCombobox5.TabIndex = 2;
			velverenCombobox4.AutoResize = false;
			velverenCombobox4.BackColor = Color.FromArgb(255, 255, 255);
			velverenCombobox4.Cursor = Cursors.Hand;
			velverenCombobox4.Depth = 0;
			velverenCombobox4.DrawMode = DrawMode.OwnerDrawVariable;
			velverenCombobox4.DropDownHeight = 174;
			velverenCombobox4.DropDownStyle = ComboBoxStyle.DropDownList;
			velverenCombobox4.DropDownWidth = 121;
			velverenCombobox4.Font = new Font("Roboto Medium", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			velverenCombobox4.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenCombobox4.FormattingEnabled = true;
			velverenCombobox4.Hint = "Height (mm)";
			velverenCombobox4.IntegralHeight = false;
			velverenCombobox4.ItemHeight = 43;
			velverenCombobox4.Location = new Point(16, 315);
			velverenCombobox4.MaxDropDownItems = 4;
			velverenCombobox4.MouseState = MouseState.OUT;
			velverenCombobox4.Name = "velverenCombobox4";
			velverenCombobox4.Size = new Size(261, 49);
			velverenCombobox4.StartIndex = 0;
			velverenCombobox4.TabIndex = 1;
			textBox2.AnimateReadOnly = false;
			textBox2.BackgroundImageLayout = ImageLayout.None;
			textBox2.CharacterCasing = CharacterCasing.Normal;
			textBox2.Depth = 0;
			textBox2.Font = new Font("Roboto", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
			textBox2.HideSelection = true;
			textBox2.Hint = "Line Name";
			textBox2.LeadingIcon = null;
			textBox2.Location = new Point(15, 261);
			textBox2.MaxLength = 32767;
			textBox2.MouseState = MouseState.OUT;
			textBox2.Name = "textBox2";
			textBox2.PasswordChar = '\0';
			textBox2.PrefixSuffixText = null;
			textBox2.ReadOnly = false;
			textBox2.RightToLeft = RightToLeft.No;
			textBox2.SelectedText = "";
			textBox2.SelectionLength = 0;
			textBox2.SelectionStart = 0;
			textBox2.ShortcutsEnabled = true;
			textBox2.Size = new Size(261, 48);
			textBox2.TabIndex = 0;
			textBox2.TabStop = false;
			textBox2.TextAlign = HorizontalAlignment.Left;
			textBox2.TrailingIcon = null;
			textBox2.UseSystemPasswordChar = false;
			velverenPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			velverenPanel1.AutoScroll = true;
			velverenPanel1.BackColor = Color.FromArgb(255, 255, 255);
			velverenPanel1.Depth = 0;
			velverenPanel1.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenPanel1.Location = new Point(15, 128);
			velverenPanel1.Margin = new Padding(12);
			velverenPanel1.MouseState = MouseState.HOVER;
			velverenPanel1.Name = "velverenPanel1";
			velverenPanel1.Padding = new Padding(12);
			velverenPanel1.Size = new Size(612, 526);
			velverenPanel1.TabIndex = 4;
			velverenCombobox3.AutoResize = false;
			velverenCombobox3.BackColor = Color.FromArgb(255, 255, 255);
			velverenCombobox3.Cursor = Cursors.Hand;
			velverenCombobox3.Depth = 0;
			velverenCombobox3.DrawMode = DrawMode.OwnerDrawVariable;
			velverenCombobox3.DropDownHeight = 174;
			velverenCombobox3.DropDownStyle = ComboBoxStyle.DropDownList;
			velverenCombobox3.DropDownWidth = 121;
			velverenCombobox3.Font = new Font("Roboto Medium", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			velverenCombobox3.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenCombobox3.FormattingEnabled = true;
			velverenCombobox3.Hint = "Service Type";
			velverenCombobox3.IntegralHeight = false;
			velverenCombobox3.ItemHeight = 43;
			velverenCombobox3.Location = new Point(427, 64);
			velverenCombobox3.MaxDropDownItems = 4;
			velverenCombobox3.MouseState = MouseState.OUT;
			velverenCombobox3.Name = "velverenCombobox3";
			velverenCombobox3.Size = new Size(200, 49);
			velverenCombobox3.StartIndex = 0;
			velverenCombobox3.TabIndex = 3;
			velverenCombobox3.SelectedIndexChanged += FilterByComboBoxes;
			velverenCombobox2.AutoResize = false;
			velverenCombobox2.BackColor = Color.FromArgb(255, 255, 255);
			velverenCombobox2.Cursor = Cursors.Hand;
			velverenCombobox2.Depth = 0;
			velverenCombobox2.DrawMode = DrawMode.OwnerDrawVariable;
			velverenCombobox2.DropDownHeight = 174;
			velverenCombobox2.DropDownStyle = ComboBoxStyle.DropDownList;
			velverenCombobox2.DropDownWidth = 121;
			velverenCombobox2.Font = new Font("Roboto Medium", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			velverenCombobox2.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenCombobox2.FormattingEnabled = true;
			velverenCombobox2.Hint = "Cable Tray Type";
			velverenCombobox2.IntegralHeight = false;
			velverenCombobox2.ItemHeight = 43;
			velverenCombobox2.Location = new Point(221, 64);
			velverenCombobox2.MaxDropDownItems = 4;
			velverenCombobox2.MouseState = MouseState.OUT;
			velverenCombobox2.Name = "velverenCombobox2";
			velverenCombobox2.Size = new Size(200, 49);
			velverenCombobox2.StartIndex = 0;
			velverenCombobox2.TabIndex = 2;
			velverenCombobox2.SelectedIndexChanged += FilterByComboBoxes;
			velverenCombobox1.AutoResize = false;
			velverenCombobox1.BackColor = Color.FromArgb(255, 255, 255);
			velverenCombobox1.Cursor = Cursors.Hand;
			velverenCombobox1.Depth = 0;
			velverenCombobox1.DrawMode = DrawMode.OwnerDrawVariable;
			velverenCombobox1.DropDownHeight = 174;
			velverenCombobox1.DropDownStyle = ComboBoxStyle.DropDownList;
			velverenCombobox1.DropDownWidth = 121;
			velverenCombobox1.Font = new Font("Roboto Medium", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			velverenCombobox1.ForeColor = Color.FromArgb(222, 0, 0, 0);
			velverenCombobox1.FormattingEnabled = true;
			velverenCombobox1.Hint = "Material Type";
			velverenCombobox1.IntegralHeight = false;
			velverenCombobox1.ItemHeight = 43;
			velverenCombobox1.Location = new Point(15, 64);
			velverenCombobox1.MaxDropDownItems = 4;
			velverenCombobox1.MouseState = MouseState.OUT;
			velverenCombobox1.Name = "velverenCombobox1";
			velverenCombobox1.Size = new Size(200, 49);
			velverenCombobox1.StartIndex = 0;
			velverenCombobox1.TabIndex = 1;
			velverenCombobox1.SelectedIndexChanged += FilterByComboBoxes;
			materialLabel1.AutoSize = true;
			materialLabel1.Depth = 0;
			materialLabel1.Font = new Font("Roboto", 24f, FontStyle.Bold, GraphicsUnit.Pixel);
			materialLabel1.FontType = MaterialSkinManager.fontType.H5;
			materialLabel1.Location = new Point(15, 12);
			materialLabel1.MouseState = MouseState.HOVER;
			materialLabel1.Name = "materialLabel1";
			materialLabel1.Size = new Size(228, 29);
			materialLabel1.TabIndex = 0;
			materialLabel1.Text = "Filter Product Groups";
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(1200, 800);
			Controls.Add(materialCard1);
			Controls.Add(velverenHeader1);
			FormStyle = FormStyles.ActionBar_None;
			Name = "ProductSelection";
			Padding = new Padding(3, 21, 3, 3);
			Shown += ProductSelection_Shown;
			materialCard1.ResumeLayout(false);
			materialCard1.PerformLayout();
			velverenPanel2.ResumeLayout(false);
			velverenPanel2.PerformLayout();
			((ISupportInitialize)pictureBox1).EndInit();
			ResumeLayout(false);
		}
	}
}

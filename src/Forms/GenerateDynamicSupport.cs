/*
 * Builds the support quantity grid from product rows and a Revit document. Generate filters the
 * rows, resolves each '|'-separated element id to an element, and measures the element from its
 * midpoint to its connectors. It then merges the elements by line name, width and height into
 * summed lengths. Each merged line becomes a row of the shared
 * QuantityListFormItems.datagridSupport grid, with a support type picked by width and a count of
 * length over distance. Handlers on that grid keep sapCode and count in step when the user edits
 * the combos.
 */
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ZalraRel.Forms.Components;
using MaterialSkin;
using MaterialSkin.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ZalraRel.Commands;
using System.Drawing.Drawing2D;
using System.Diagnostics.Eventing.Reader;
using Color = System.Drawing.Color;
using ComboBox = System.Windows.Forms.ComboBox;
using DataGridView = System.Windows.Forms.DataGridView;
using Point = System.Drawing.Point;
using ZalraRel.Commands.App.UI;
using System.Runtime.InteropServices.ComTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Generate must run before the grid handlers fire, because they read supportTypes, which
    /// Generate fills.
    /// </summary>
    public class GenerateDynamicSupport
    {
        private DataGridViewRowCollection productRows { get; set; }
        private Autodesk.Revit.DB.Document document { get; set; }
        /// <summary>
        /// One entry per resolved element, before merging.
        /// </summary>
        List<SupportLineReferanceElement> VELVERENSupportLines { get; set; }
        /// <summary>
        /// Merged lines keyed by line name, width and height.
        /// </summary>
        List<VELVERENSupportLine> SupportRows { get; set; }
        string heightOfRate;
        Commands.UnitType unitType;
        List<SupportType> supportTypes;
        /// <summary>
        /// Fixed distances from 100 to 2500 in steps of 100, 25 values.
        /// </summary>
        List<int> SupportDistances;

        public GenerateDynamicSupport(DataGridViewRowCollection dataGridViewRowCollection, Autodesk.Revit.DB.Document document)
        {
            productRows = dataGridViewRowCollection;
            this.document = document;
        }

        /// <summary>
        /// Order matters: the support types and distances must be loaded before any combo cell is
        /// built, and the grid must have the named columns, or the lookups throw. An error in one
        /// product row or one element is shown in a message box, and only that row or element is
        /// skipped.
        /// </summary>
        public void Generate()
        {
            VELVERENSupportLines = new List<SupportLineReferanceElement>();
            SupportRows = new List<VELVERENSupportLine>();
            unitType = new Commands.UnitType(document);
            supportTypes = GetSupportTypes();
            SupportDistances = GetSupportDistanceList();

            RefreshDataGridView();
            SetReadOnlyToColumns();
            CreateRowComboBoxFunctions();

            foreach (DataGridViewRow productRow in productRows)
            {
                try
                {
                    if (ControlForUsingTheRow(productRow))
                    {
                        List<string> unicElementIdList = null;
                        if (productRow.Cells["UnicId"].Value.ToString() != null)
                        {
                            // UnicId holds several element ids joined by '|'; empty pieces, for
                            // example from a trailing '|', are skipped below.
                            unicElementIdList = productRow.Cells["UnicId"].Value.ToString()
                                .Split('|')
                                .ToList();
                        }

                        foreach (var id in unicElementIdList)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(id))
                                {
                                    Autodesk.Revit.DB.Element element = document.GetElement(id);
                                    // Height and Width come from the product row, not the element,
                                    // so every element of one row shares them; only the length is
                                    // measured.
                                    var support = new SupportLineReferanceElement
                                    {
                                        LineName = productRow.Cells["LineName"].Value.ToString(),
                                        Element_Height = Convert.ToDouble(productRow.Cells["Height"].Value.ToString()),
                                        Element_Width = Convert.ToDouble(productRow.Cells["Width"].Value.ToString())
                                    };

                                    support.Element_Length = ElementLegLength(element);
                                    VELVERENSupportLines.Add(support);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            foreach (var supportLine in VELVERENSupportLines)
            {
                // Width and height are compared with exact double equality. For example, two
                // elements on line L1, 300 wide and 100 high, measuring 1200 and 800, merge into
                // one line of 2000.
                var existingSupport = SupportRows.FirstOrDefault(
                    x => x.LineName == supportLine.LineName &&
                    x.Line_Width == supportLine.Element_Width &&
                    x.Line_Height == supportLine.Element_Height
                    );

                if (existingSupport != null)
                    existingSupport.Line_Length += supportLine.Element_Length;
                else
                {
                    SupportRows.Add(new VELVERENSupportLine
                    {
                        LineName = supportLine.LineName,
                        Line_Height = supportLine.Element_Height,
                        Line_Width = supportLine.Element_Width,
                        Line_Length = supportLine.Element_Length
                    });
                }
            }

            // Existing rows are cleared, so running Generate again replaces the grid content
            // instead of appending to it.
            QuantityListFormItems.datagridSupport.Rows.Clear();
            QuantityListFormItems.datagridSupport.Refresh();
            List<DataGridViewRow> allRowsToAdd = new List<DataGridViewRow>();

            foreach (var item in SupportRows)
            {
                try
                {
                    var row = new DataGridViewRow();
                    // CreateCells gives one cell per grid column from that column's template, so
                    // cells can be addressed by column index.
                    row.CreateCells(QuantityListFormItems.datagridSupport);

                    row.Cells[QuantityListFormItems.datagridSupport.Columns["ctLineName"].Index].Value = item.LineName;
                    row.Cells[QuantityListFormItems.datagridSupport.Columns["ctWidth"].Index].Value = item.Line_Width.ToString();
                    row.Cells[QuantityListFormItems.datagridSupport.Columns["lineLength"].Index].Value = item.Line_Length.ToString();

                    SupportType recomendedType = GetBestSupportType(item.Line_Width.ToString());
                    row.Cells[QuantityListFormItems.datagridSupport.Columns["recommendedSupport"].Index].Value = recomendedType.name;

                    row.Cells[QuantityListFormItems.datagridSupport.Columns["recommendedSupport"].Index].Style.ForeColor = Color.Green;

                    // The cell at supportType is removed and a combo cell is inserted at the same
                    // index, which keeps every later cell under its column. The combo's default
                    // first item is then overwritten with the recommended name.
                    row.Cells.RemoveAt(QuantityListFormItems.datagridSupport.Columns["supportType"].Index);
                    row.Cells.Insert(QuantityListFormItems.datagridSupport.Columns["supportType"].Index, SupportTypeComboBoxCell());
                    row.Cells[QuantityListFormItems.datagridSupport.Columns["supportType"].Index].Value = recomendedType.name;

                    row.Cells[QuantityListFormItems.datagridSupport.Columns["sapCode"].Index].Value = recomendedType.sap_code;
                    row.Cells.RemoveAt(QuantityListFormItems.datagridSupport.Columns["supportDistance"].Index);
                    // The same swap is done for the distance column; the new combo defaults to
                    // 1000, so a line of 2000 starts with a count of 2.
                    row.Cells.Insert(QuantityListFormItems.datagridSupport.Columns["supportDistance"].Index, SupportDistancesComboBoxCell());
                    string support_distance = row.Cells[QuantityListFormItems.datagridSupport.Columns["supportDistance"].Index].Value?.ToString();
                    row.Cells[QuantityListFormItems.datagridSupport.Columns["count"].Index].Value = CalculateSupportCount(support_distance, item.Line_Length.ToString());

                    allRowsToAdd.Add(row);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }

            // Rows are sorted by line name as text, so "L10" sorts before "L2".
            allRowsToAdd = allRowsToAdd.OrderBy(r => r.Cells[QuantityListFormItems.datagridSupport.Columns["ctLineName"].Index].Value.ToString())
                                     .ToList();
            QuantityListFormItems.datagridSupport.Rows.AddRange(allRowsToAdd.ToArray());

            RefreshDataGridView();
        }
        /// <summary>
        /// The width string is parsed as an int and padded by 100, then matched against each type's
        /// half-open range [min, max). For example, width 300 gives 400, which fits a type from 300
        /// to 500 but not one from 200 to 400. Types with unparseable bounds are skipped, and the
        /// first type is returned when none fits. A non-integer width string or an empty type list
        /// throws, and Generate's per-row catch reports it.
        /// </summary>
        private SupportType GetBestSupportType(string busbarWidth)
        {
            int busbar_width = int.Parse(busbarWidth) + 100;

            foreach (var supportType in supportTypes)
            {
                if (int.TryParse(supportType.min_length, out int min_length) &&
                int.TryParse(supportType.max_length, out int max_length))
                {

                    if (busbar_width >= min_length && busbar_width < max_length)
                    {
                        return supportType;
                    }
                }
            }
            return supportTypes.First();
        }
        private void SetReadOnlyToColumns()
        {
            // These columns are filled only by code; the two combo columns are left off the list
            // so the user can edit them.
            string[] readonlyColumns = { "sapCode", "ctLineName", "ctWidth", "lineLength", "recommendedSupport", "count" };

            foreach (string column in readonlyColumns)
            {
                QuantityListFormItems.datagridSupport.Columns[column].ReadOnly = true;
            }
            QuantityListFormItems.datagridSupport.Refresh();
        }
        private void RefreshDataGridView()
        {
            QuantityListFormItems.datagridSupport.Refresh();
            QuantityListFormItems.datagridSupport.ForeColor = Color.Black;
            QuantityListFormItems.datagridSupport.BackgroundColor = Color.White;
            QuantityListFormItems.datagridSupport.DefaultCellStyle.BackColor = Color.White;
            QuantityListFormItems.datagridSupport.DefaultCellStyle.ForeColor = Color.Black;
            QuantityListFormItems.datagridSupport.Refresh();
        }
        private DataGridViewCheckBoxCell CreateDataGridViewCheckBoxCell(bool defaultValue)
        {
            return new DataGridViewCheckBoxCell()
            {
                Value = defaultValue
            };
        }
        /// <summary>
        /// The result is truncated, not rounded: 2500 over 1000 gives 2. An unparseable string such
        /// as "Undefined", or a distance of zero or less, gives 0, which also avoids dividing by
        /// zero.
        /// </summary>
        private int CalculateSupportCount(string supportDistance, string lineLength)
        {
            if (double.TryParse(supportDistance, out double distance) &&
                double.TryParse(lineLength, out double length) &&
                distance > 0)
            {
                return (int)(length / distance);
            }
            return 0;
        }
        /// <summary>
        /// Items are the type names. With no types the cell holds a single "Undefined" item, so its
        /// Value is always one of its Items.
        /// </summary>
        private DataGridViewComboBoxCell SupportTypeComboBoxCell()
        {
            DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();

            if (supportTypes.Count > 0)
            {
                foreach (SupportType type in supportTypes)
                {
                    comboBoxCell.Items.Add(type.name);
                }
                comboBoxCell.Value = comboBoxCell.Items[0];
            }
            else
            {
                comboBoxCell.Items.Add("Undefined");
                comboBoxCell.Value = "Undefined";
            }

            return comboBoxCell;
        }
        private DataGridViewComboBoxCell SupportDistancesComboBoxCell()
        {
            DataGridViewComboBoxCell comboBox = new DataGridViewComboBoxCell();

            if (SupportDistances.Count > 0)
            {
                foreach (int distance in SupportDistances)
                {
                    comboBox.Items.Add(distance.ToString());
                }
                // 1000 is preferred, and GetSupportDistanceList puts it at index 9; a list without
                // it falls back to the first item.
                int index = SupportDistances.IndexOf(1000);

                if (index == -1)
                {
                    index = 0;
                }
                comboBox.Value = comboBox.Items[index];
            }
            else
            {
                comboBox.Items.Add("Undefined");
                comboBox.Value = "Undefined";
            }
            return comboBox;
        }
        private List<int> GetSupportDistanceList()
        {
            List<int> supportDistances = new List<int>();

            for (int i = 100; i <= 2500; i += 100)
            {
                supportDistances.Add(i);
            }

            return supportDistances;
        }
        private List<SupportType> GetSupportTypes()
        {
            // GetInformations is called before the static token is read.
            ImportantJsons.GetInformations();

            List<SupportType> supportTypesForForm = new List<SupportType>();

            foreach (JToken type in ImportantJsons.cabletray_plugin_supportTypes["Busbar_CableTray_SupportTypes"])
            {
                // The bounds stay strings here and are parsed later in GetBestSupportType.
                var model = new SupportType()
                {
                    id = type["id"].ToString(),
                    sap_code = type["sap_code"].ToString(),
                    name = type["name"].ToString(),
                    min_length = type["minLength"].ToString(),
                    max_length = type["maxLength"].ToString(),
                    capacity = type["capacity"].ToString(),
                    pictureUrl = type["picture_Url"].ToString(),
                };

                supportTypesForForm.Add(model);
            }

            return supportTypesForForm;
        }
        /// <summary>
        /// Sums the distances from the element's midpoint to each connector origin. A straight
        /// piece with two end connectors gives its full length, and a fitting with three connectors
        /// gives the sum of its three legs. An element with no connectors gives 0. The total is
        /// multiplied by unitType.UnitFactor and rounded to a whole number, with halves going to
        /// the even neighbor.
        /// </summary>
        private double ElementLegLength(Autodesk.Revit.DB.Element element)
        {
            var length = 0d;
            List<Connector> Connectors = LineProps.ElementConnectors(element);
            XYZ midpoint = LineProps.MidPoint(element);

            foreach (Connector c in Connectors)
            {
                length = length + midpoint.DistanceTo(c.Origin);
            }

            return Math.Round((length * unitType.UnitFactor));
        }
        /// <summary>
        /// A row is used only when all six columns have non-empty text and ProductType is not
        /// "Cable_Tray_Module". A missing column throws inside the check and yields false.
        /// </summary>
        private bool ControlForUsingTheRow(DataGridViewRow row)
        {
            try
            {
                // Checks whether the required fields have a value or not
                bool requiredFields = new[] { "LineName", "ProductType", "ProductName", "Width", "Height", "Thickness" }
                                       .All(field => CellHasValue(row.Cells[field]));

                // Checks whether the ProductType is not "Cable_Tray_Module"
                bool isNotModule = CellHasValue(row.Cells["ProductType"]) && row.Cells["ProductType"].Value.ToString() != "Cable_Tray_Module";

                return requiredFields && isNotModule;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// A null Value throws on ToString and is caught, so null and empty both count as having no
        /// value.
        /// </summary>
        private bool CellHasValue(DataGridViewCell dataGridViewCell)
        {
            try
            {
                if (string.IsNullOrEmpty(dataGridViewCell.Value.ToString()))
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// All three editing handlers hang off EditingControlShowing, which fires on each cell
        /// edit. The grid reuses one editing combo across cells, so each handler unsubscribes its
        /// method before subscribing it again, which leaves one subscription per method on that
        /// control.
        /// </summary>
        private void CreateRowComboBoxFunctions()
        {
            // supportDistance Changed
            QuantityListFormItems.datagridSupport.EditingControlShowing += (s, e) =>
            {
                if (QuantityListFormItems.datagridSupport.CurrentCell != null &&
                    QuantityListFormItems.datagridSupport.CurrentCell.ColumnIndex == QuantityListFormItems.datagridSupport.Columns["supportDistance"].Index)
                {
                    // ComboBox değiştiğinde SupportDistance_Changed çağrılacak
                    if (e.Control is DataGridViewComboBoxEditingControl comboBox)
                    {
                        comboBox.SelectedIndexChanged -= SupportDistance_Changed; // Önceki bağlanmış eventi kaldır
                        comboBox.SelectedIndexChanged += SupportDistance_Changed;
                    }
                }
            };

            // supportType Changed
            QuantityListFormItems.datagridSupport.EditingControlShowing += (s, e) =>
            {
                if (QuantityListFormItems.datagridSupport.CurrentCell != null &&
                    QuantityListFormItems.datagridSupport.CurrentCell.ColumnIndex == QuantityListFormItems.datagridSupport.Columns["supportType"].Index)
                {
                    // ComboBox değiştiğinde SupportName_Changed çağrılacak
                    if (e.Control is DataGridViewComboBoxEditingControl comboBox)
                    {
                        comboBox.SelectedIndexChanged -= SupportName_Changed; // Önceki bağlanmış eventi kaldır
                        comboBox.SelectedIndexChanged += SupportName_Changed;
                    }
                }
            };

            // ComboBox Item Drawing
            // Owner-draw the combobox items
            QuantityListFormItems.datagridSupport.EditingControlShowing += (s, e) =>
            {
                // This one applies to every combo column, not only supportType and
                // supportDistance.
                DataGridViewComboBoxEditingControl comboBox = e.Control as DataGridViewComboBoxEditingControl;

                if (comboBox != null)
                {
                    comboBox.DrawMode = DrawMode.OwnerDrawFixed;
                    comboBox.DrawItem -= ComboBox_DrawItemFix; // Önceki bağlanmış eventi kaldır
                    comboBox.DrawItem += ComboBox_DrawItemFix;
                }
            };

            // support image Changed
            QuantityListFormItems.datagridSupport.SelectionChanged += (s, e) =>
            {
                ChoosedSupportInformation(s, e);
            };
        }
        private void ComboBox_DrawItemFix(object sender, DrawItemEventArgs e)
        {
            // A negative index means there is no item to draw, for example in an empty combo.
            if (e.Index < 0) return;

            string itemText = (sender as DataGridViewComboBoxEditingControl).Items[e.Index].ToString();

            // Selected items are drawn white on blue, the others black on white.
            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            Brush backgroundBrush = isSelected ? Brushes.Blue : Brushes.White;
            Brush textBrush = isSelected ? Brushes.White : Brushes.Black;

            e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
            e.Graphics.DrawString(itemText, e.Font, textBrush, e.Bounds);
            e.DrawFocusRectangle();
        }
        private void ChoosedSupportInformation(object sender, EventArgs e)
        {
            if (QuantityListFormItems.datagridSupport.CurrentRow != null)
            {
                string selectedType = QuantityListFormItems.datagridSupport.CurrentRow.Cells[QuantityListFormItems.datagridSupport.Columns["supportType"].Index].Value?.ToString();

                if (!string.IsNullOrEmpty(selectedType))
                {
                    foreach (SupportType type in supportTypes)
                    {
                        if (type.name.Equals(selectedType))
                        {
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The editing control is not bound to a row, so the row comes from CurrentCell. The
        /// combo's SelectedItem is read because the cell Value is not committed until editing ends.
        /// The grid reuses that control for the type cells too, so it acts only on a distance cell.
        /// </summary>
        private void SupportDistance_Changed(object sender, EventArgs e)
        {
            if (QuantityListFormItems.datagridSupport.CurrentCell == null || QuantityListFormItems.datagridSupport.CurrentCell.ColumnIndex != QuantityListFormItems.datagridSupport.Columns["supportDistance"].Index) return;

            if (sender is DataGridViewComboBoxEditingControl comboBox)
            {
                DataGridView gridView = QuantityListFormItems.datagridSupport;
                int row_index = gridView.CurrentCell.RowIndex;

                // Combobox'taki seçilen değer
                string selectedSupportDistance = comboBox.SelectedItem?.ToString();

                // Aynı satırdaki lineLength değerini al
                string lineLengthValue = gridView.Rows[row_index].Cells["lineLength"].Value?.ToString();

                // Selecting 500 on a line of 2000 writes 4 to count.
                if (!string.IsNullOrEmpty(selectedSupportDistance) && !string.IsNullOrEmpty(lineLengthValue))
                {
                    // Aynı satırdaki "count" hücresine hesaplanan değeri yaz
                    gridView.Rows[row_index].Cells["count"].Value = CalculateSupportCount(selectedSupportDistance, lineLengthValue);
                }
            }
        }
        /// <summary>
        /// The new type comes from the combo, while the distance comes from the committed cell.
        /// sapCode is overwritten only when a type with that name exists. The grid reuses the editing
        /// control for the distance cells too, so it acts only on a type cell.
        /// </summary>
        private void SupportName_Changed(object sender, EventArgs e)
        {
            if (QuantityListFormItems.datagridSupport.CurrentCell == null || QuantityListFormItems.datagridSupport.CurrentCell.ColumnIndex != QuantityListFormItems.datagridSupport.Columns["supportType"].Index) return;

            DataGridView gridView = QuantityListFormItems.datagridSupport;
            int row_index = gridView.CurrentCell.RowIndex;
            DataGridViewRow row = gridView.Rows[row_index];

            // Count is recomputed from the committed distance and length, so changing only the
            // type leaves its value as it was.
            string support_distance = row.Cells[QuantityListFormItems.datagridSupport.Columns["supportDistance"].Index].Value?.ToString();
            string line_length = row.Cells[QuantityListFormItems.datagridSupport.Columns["lineLength"].Index].Value?.ToString();

            if (sender is DataGridViewComboBoxEditingControl comboBox)
            {
                string selectedSupport = comboBox.SelectedItem?.ToString();
                string sapCode = string.Empty;

                foreach (SupportType type in supportTypes)
                {
                    // string.Equals returns false for a null selection instead of throwing, and
                    // the first match wins if names repeat.
                    if (string.Equals(selectedSupport, type.name))
                    {
                        sapCode = type.sap_code;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(selectedSupport) && !string.IsNullOrEmpty(sapCode))
                {
                    row.Cells[QuantityListFormItems.datagridSupport.Columns["sapCode"].Index].Value = sapCode;
                }

                if (!string.IsNullOrEmpty(support_distance) && !string.IsNullOrEmpty(line_length))
                {
                    row.Cells[QuantityListFormItems.datagridSupport.Columns["count"].Index].Value = CalculateSupportCount(support_distance, line_length);
                }
            }
        }
    }
    /// <summary>
    /// One entry of the support type JSON. Each field keeps the raw text of its key, and min_length
    /// and max_length bound the padded width in GetBestSupportType.
    /// </summary>
    public class SupportType
    {
        public string id { get; set; }
        public string sap_code { get; set; }
        public string name { get; set; }
        public string min_length { get; set; }
        public string max_length { get; set; }
        public string capacity { get; set; }
        public string pictureUrl { get; set; }
    }
    /// <summary>
    /// A merged line whose length is the sum of its elements' lengths.
    /// </summary>
    public class VELVERENSupportLine
    {
        public string LineName { get; set; }
        public double Line_Width { get; set; }
        public double Line_Height { get; set; }
        public double Line_Length { get; set; }
    }
    /// <summary>
    /// One measured element before merging; its width and height are copied from its product row.
    /// </summary>
    public class SupportLineReferanceElement
    {
        public string LineName { get; set; }
        public double Element_Width { get; set; }
        public double Element_Height { get; set; }
        public double Element_Length { get; set; }
    }
}

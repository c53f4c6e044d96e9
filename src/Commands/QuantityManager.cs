/*
 * Sends the contents of a table to a server and acts on the reply. A constructor fixes the source:
 * a ListView, a DataGridView with an optional second support grid, or plain string lists.
 * CreateQuantityFile then flattens column headers and rows into strings, with '|' between cells
 * and "**" between rows. It posts them through Helper.Sorgu along with the user's name and the
 * plug-in name and version, and either shows the reply or opens it through the shell. The content
 * fields only ever grow, so a second call on the same instance appends to what the first one
 * built.
 */
using MaterialSkin.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Windows.Forms;

namespace ZalraRel.Commands
{
    public class QuantityManager
    {
        /// <summary>
        /// Selects which source the content builders read.
        /// </summary>
        public enum QuantityManagerType
        {
            ListView,
            DataGridView,
            StringList
        }
        private MaterialForm materialForm;
        private ListView ListView;
        private DataGridView dataGridView;
        private DataGridView supportView;
        /// <summary>
        /// columnNames and Rows are read only for the StringList source.
        /// </summary>
        List<string> columnNames = new List<string>();
        List<List<string>> Rows = new List<List<string>>();
        /// <summary>
        /// Built pieces of the request; the support pair stay empty unless a support grid was
        /// given.
        /// </summary>
        string columnContent = string.Empty;
        string supportColumnContent = string.Empty;
        string supportRowContent = string.Empty;
        string rowContent = string.Empty;
        private string host;
        private string plugInName = string.Empty;
        /// <summary>
        /// When true, the server's reply is shown as a message; when false, it is opened as a file
        /// location.
        /// </summary>
        private bool forOffer = false;

        QuantityManagerType ManagerType;
        public QuantityManager(MaterialForm materialForm, ListView listView, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            ListView = listView;
            this.host = host;
            ManagerType = QuantityManagerType.ListView;
            this.plugInName = plugInName;
            this.forOffer = forOffer;
        }
        public QuantityManager(MaterialForm materialForm, DataGridView dataGridView, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            this.dataGridView = dataGridView;
            this.host = host;
            ManagerType = QuantityManagerType.DataGridView;
            this.plugInName = plugInName;
            this.forOffer = forOffer;
        }
        public QuantityManager(MaterialForm materialForm, List<string> columnNames, List<List<string>> rows, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            this.columnNames = columnNames;
            this.Rows = rows;
            this.host = host;
            ManagerType = QuantityManagerType.StringList;
            this.plugInName = plugInName;
            this.forOffer = forOffer;
        }
        /// <summary>
        /// Also a DataGridView source. The builders take their support branch because supportView
        /// is non-null, not because of a separate type.
        /// </summary>
        public QuantityManager(MaterialForm materialForm, DataGridView dataGridView, DataGridView supportView, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            this.dataGridView = dataGridView;
            this.supportView = supportView;
            this.host = host;
            ManagerType = QuantityManagerType.DataGridView;
            this.plugInName = plugInName;
            this.forOffer = forOffer;
        }

        /// <summary>
        /// Joins header texts with '|' into columnContent, and for a support grid also into
        /// supportColumnContent. The support branch must stay ahead of the plain DataGridView
        /// branch, since both match the DataGridView type.
        /// </summary>
        private void CreateColumnContent()
        {
            if (ManagerType.Equals(QuantityManagerType.ListView))
            {
                for (int i = 0; i < ListView.Columns.Count; i++)
                {
                    // The separator is left off only at the last index, so ListView headers "Code"
                    // and "Qty" give "Code|Qty".
                    if (!i.Equals(ListView.Columns.Count - 1))
                    {
                        columnContent = columnContent + ListView.Columns[i].Text + "|";
                    }
                    else
                    {
                        columnContent = columnContent + ListView.Columns[i].Text;
                    }
                }
            }
            else if (ManagerType.Equals(QuantityManagerType.DataGridView) && supportView != null)
            {

                for (int i = 0; i < dataGridView.Columns.Count; i++)
                {
                    // Hidden grid columns are skipped, but the separator test still uses the last
                    // column index. With columns A and B visible and C hidden, the result is
                    // "A|B|".
                    if (dataGridView.Columns[i].Visible)
                    {
                        if (!i.Equals(dataGridView.Columns.Count - 1))
                        {
                            columnContent = columnContent + dataGridView.Columns[i].HeaderText + "|";
                        }
                        else
                        {
                            columnContent = columnContent + dataGridView.Columns[i].HeaderText;
                        }
                    }
                }
                for (int i = 0; i < supportView.Columns.Count; i++)
                {
                    if (supportView.Columns[i].Visible)
                    {
                        if (!i.Equals(supportView.Columns.Count - 1))
                        {
                            supportColumnContent = supportColumnContent + supportView.Columns[i].HeaderText + "|";
                        }
                        else
                        {
                            supportColumnContent = supportColumnContent + supportView.Columns[i].HeaderText;
                        }
                    }
                }
            }
            else if (ManagerType.Equals(QuantityManagerType.DataGridView))
            {
                for (int i = 0; i < dataGridView.Columns.Count; i++)
                {
                    if (dataGridView.Columns[i].Visible)
                    {
                        if (!i.Equals(dataGridView.Columns.Count - 1))
                        {
                            columnContent = columnContent + dataGridView.Columns[i].HeaderText + "|";
                        }
                        else
                        {
                            columnContent = columnContent + dataGridView.Columns[i].HeaderText;
                        }
                    }
                }
            }
            else if (ManagerType.Equals(QuantityManagerType.StringList))
            {
                for (int i = 0; i < columnNames.Count; i++)
                {
                    if (!i.Equals(columnNames.Count - 1))
                    {
                        columnContent = columnContent + columnNames[i] + "|";
                    }
                    else
                    {
                        columnContent = columnContent + columnNames[i];
                    }
                }
            }
        }
        /// <summary>
        /// Flattens every row into rowContent, and the support grid into supportRowContent, with
        /// cells joined by '|' and rows by "**".
        /// </summary>
        private void CreateRowContent()
        {
            if (ManagerType.Equals(QuantityManagerType.ListView))
            {
                for (int i = 0; i < ListView.Items.Count; i++)
                {
                    for (int j = 0; j < ListView.Items[i].SubItems.Count; j++)
                    {

                        // Two items with sub-items "a","b" and "c","d" give "a|b**c|d".
                        if (!j.Equals(ListView.Items[i].SubItems.Count - 1))
                        {
                            rowContent = rowContent + ListView.Items[i].SubItems[j].Text + "|";
                        }
                        else
                        {
                            rowContent = rowContent + ListView.Items[i].SubItems[j].Text;
                        }
                    }
                    if (!i.Equals(ListView.Items.Count - 1))
                    {
                        rowContent = rowContent + "**";
                    }
                }
            }
            else if (ManagerType.Equals(QuantityManagerType.DataGridView) && supportView != null)
            {
                for (int i = 0; i < dataGridView.Rows.Count; i++)
                {
                    // Reads visible cells only, with the same last-index rule as the headers.
                    for (int j = 0; j < dataGridView.Columns.Count; j++)
                    {
                        if (dataGridView.Columns[j].Visible)
                        {
                            //If column isn't last
                            if (!j.Equals(dataGridView.Columns.Count - 1))
                            {
                                try
                                {
                                    // A null cell value becomes empty text, so the separator is
                                    // still written. A cell whose read throws is skipped together
                                    // with its separator.
                                    rowContent = rowContent + dataGridView.Rows[i].Cells[j].Value?.ToString() + "|";
                                }
                                catch
                                {
                                }
                            }
                            //If column is last
                            else
                            {
                                try
                                {
                                    rowContent = rowContent + dataGridView.Rows[i].Cells[j].Value?.ToString();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // Rows are separated with "**", and none follows the last one.
                    if (!i.Equals(dataGridView.Rows.Count - 1))
                    {
                        rowContent = rowContent + "**";
                    }
                }


                // Same flattening for the support grid, kept in its own pair of fields.
                for (int i = 0; i < supportView.Rows.Count; i++)
                {
                    for (int j = 0; j < supportView.Columns.Count; j++)
                    {
                        if (supportView.Columns[j].Visible)
                        {
                            //If column isn't last
                            if (!j.Equals(supportView.Columns.Count - 1))
                            {
                                try
                                {
                                    supportRowContent = supportRowContent + supportView.Rows[i].Cells[j].Value?.ToString() + "|";
                                }
                                catch
                                {
                                }
                            }
                            //If column is last
                            else
                            {
                                try
                                {
                                    supportRowContent = supportRowContent + supportView.Rows[i].Cells[j].Value?.ToString();
                                }
                                catch
                                {
                                }

                            }
                        }

                    }
                    if (!i.Equals(supportView.Rows.Count - 1))
                    {
                        supportRowContent = supportRowContent + "**";
                    }
                }

            }
            else if (ManagerType.Equals(QuantityManagerType.DataGridView))
            {
                for (int i = 0; i < dataGridView.Rows.Count; i++)
                {
                    for (int j = 0; j < dataGridView.Columns.Count; j++)
                    {
                        if (dataGridView.Columns[j].Visible)
                        {
                            //If column isn't last
                            if (!j.Equals(dataGridView.Columns.Count - 1))
                            {
                                // Unlike the support branch, cell reads here are not guarded, so
                                // an exception leaves CreateQuantityFile before any request is
                                // sent.
                                rowContent = rowContent + dataGridView.Rows[i].Cells[j].Value?.ToString() + "|";
                            }
                            //If column is last
                            else
                            {
                                rowContent = rowContent + dataGridView.Rows[i].Cells[j].Value?.ToString();
                            }
                        }
                    }
                    if (!i.Equals(dataGridView.Rows.Count - 1))
                    {
                        rowContent = rowContent + "**";
                    }
                }
            }
            else if (ManagerType.Equals(QuantityManagerType.StringList))
            {
                // Each inner list is one row; rows of different lengths are joined as they are.
                for (int i = 0; i < Rows.Count; i++)
                {
                    for (int j = 0; j < Rows[i].Count; j++)
                    {
                        if (!j.Equals(Rows[i].Count - 1))
                        {
                            rowContent = rowContent + Rows[i][j] + "|";
                        }
                        else
                        {
                            rowContent = rowContent + Rows[i][j];
                        }
                    }
                    if (!i.Equals(Rows.Count - 1))
                    {
                        rowContent = rowContent + "**";
                    }
                }
            }

        }


        /// <summary>
        /// Shows the built header and row strings in two message boxes.
        /// </summary>
        private void LogOfValues()
        {
            MessageBox.Show("Column Names : \n" + columnContent);
            MessageBox.Show("Rows : \n" + rowContent);
        }
        /// <summary>
        /// Reads the product version of the running assembly file and removes every dot, so the
        /// dotted parts are sent joined together.
        /// </summary>
        private string GetAssemblyVersion()
        {
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string str = fv.ProductVersion.Replace(".", "");
            return str;
        }
        /// <summary>
        /// All free-text values are URL-encoded, and forOffer is sent as "True" or "False". This
        /// must run after both content builders, because it only reads the fields they fill.
        /// </summary>
        private void SentRequest()
        {
            string parameters = "key=API_KEY_PLACEHOLDER" +
                "&email=" + WebUtility.UrlEncode(ZalraRel.App.Client_Name) +
                "&columnContents=" + WebUtility.UrlEncode(columnContent) +
                "&rowContents=" + WebUtility.UrlEncode(rowContent) +
                "&plugIn=" + WebUtility.UrlEncode(plugInName + "|" + GetAssemblyVersion()) +
                "&forOffer=" + forOffer.ToString() +
                "&supportColumnContent=" + WebUtility.UrlEncode(supportColumnContent) +
                "&supportRowContents=" + WebUtility.UrlEncode(supportRowContent);

            // The reply text is shown as a message when forOffer is true, and otherwise treated as
            // a file location.
            string answer = Helper.Sorgu(host, parameters);
            if (forOffer)
            {
                MaterialSnackBar snackbar = new MaterialSnackBar(answer, 3000);
                snackbar.Show(materialForm);

                return;
            }
            RedirectFile(answer);
        }
        /// <summary>
        /// UseShellExecute hands fileUrl to the shell, so a web address opens with its default
        /// handler. On failure, the error is shown both as a snack bar and in a message box.
        /// </summary>
        private void RedirectFile(string fileUrl)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo
                {
                    FileName = fileUrl,
                    UseShellExecute = true
                };
                Process.Start(info);
                MaterialSnackBar snackbar = new MaterialSnackBar("Excel file downloaded to your pc", 3000);
                snackbar.Show(materialForm);
                // Returns the form to the front after the shell launch.
                materialForm.BringToFront();
            }
            catch (Exception ex)
            {
                MaterialSnackBar snackbar = new MaterialSnackBar(ex.ToString(), 3000);
                snackbar.Show(materialForm);
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// The order is required: headers, then rows, then the request that reads both.
        /// </summary>
        public void CreateQuantityFile()
        {
            CreateColumnContent();
            CreateRowContent();
            SentRequest();
        }
    }
}

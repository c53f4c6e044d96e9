/*
 * Places gray 12-pt Roboto labels and 150×26 combo boxes at caller-given coordinates on a
 * MaterialCard; EditSize uses it to build one column per product.
 */
using MaterialSkin.Controls;
using System.Drawing;

namespace ZalraRel.Forms
{
    class CreateEditPage
    {
        public void CrtLabel(string text, int locaX, int locaY, MaterialCard frm)
        {
            var lbl_name = new MaterialLabel();
            lbl_name.Text = text;
            lbl_name.Location = new Point(locaX, locaY);
            lbl_name.AutoSize = true;
            lbl_name.Font = new Font("Roboto", 12);
            lbl_name.ForeColor = Color.Gray;
            frm.Controls.Add(lbl_name);
        }

        /// <summary>
        /// Returned so the caller can fill and wire it; EditSize passes the product name for all
        /// three boxes of a product, so names repeat.
        /// </summary>
        public MaterialComboBox CrtComboBox(int locaX, int locaY, MaterialCard frm, string name)
        {
            var cmb_name = new MaterialComboBox();
            cmb_name.Location = new Point(locaX, locaY);
            cmb_name.Size = new Size(150, 26);
            cmb_name.Name = name;
            cmb_name.BackColor = Color.WhiteSmoke;
            cmb_name.BringToFront();
            frm.Controls.Add(cmb_name);

            return cmb_name;
        }
    }
}

/*
 * Holds the selections and UI references that the add-in's forms share through static properties,
 * so every value lasts for the whole process and is seen by all readers. In this document,
 * draw_cabletray reads the selected panel's AccessibleName and the selected width and height, and
 * writes SelectedProductName. Sizes are stored as text and are parsed only where they are used.
 */
using System;

namespace ZalraRel.Forms
{
    public static class PROGRESS_OF_SELECTIONS
    {
       public static String LineName { get; set; }
        public static String Template_Download_Path { get; set; }
        public static String Template_Url { get; set; }

        public static int R_DEGER { get; set; }
        public static int G_DEGER { get; set; }
        public static int B_DEGER { get; set; }

        public static String PDF_Link { get; set; }

        public static String PDF { get; set; }
        public static String Link { get; set; }

        public static string material_Type { get; set; }
        public static string ProductTag { get; set; }
        public static string cable_Tray_Type { get; set; }
        public static string service_Type { get; set; }
        public static string Cover { get; set; }
        /// <summary>
        /// draw_cabletray writes the name of the matched tray type here. A name with exactly one
        /// hyphen has that hyphen removed, so "ABC-100" is stored as "ABC100".
        /// </summary>
        public static string SelectedProductName { get; set; }
        public static string SelectedProduct_Hight { get; set; }
        public static string SelectedProduct_Width { get; set; }

        public static string SelectedProduct_Thickness { get; set; }

        public static string Selected_CTMODULE_PRODUCT_NAME { get; set; }
        public static string Selected_CTMODULE_NAME { get; set; }
        public static string RevitVersion { get; set; }

        public static System.Windows.Forms.CheckBox Check1 { get; set; }
        public static System.Windows.Forms.CheckBox Check2 { get; set; }
        public static System.Windows.Forms.CheckBox Check3 { get; set; }
        public static System.Windows.Forms.CheckBox Check4 { get; set; }
        public static System.Windows.Forms.CheckBox Check5 { get; set; }
        public static System.Windows.Forms.CheckBox Check6 { get; set; }
        /// <summary>
        /// The last '|' segment of AccessibleName, with "E-LINE " removed, is the key matched
        /// against tray type names. A null panel ends the type search without a match.
        /// </summary>
        public static System.Windows.Forms.Panel selected_panel { get; set; }
        public static System.Windows.Forms.Panel anapanel{ get; set; }
        public static System.Windows.Forms.ToolTip toolTip { get; set; }
        public static System.Drawing.Image ProductImage { get; set; }
    }
}

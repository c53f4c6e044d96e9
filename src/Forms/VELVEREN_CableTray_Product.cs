using Autodesk.Revit.DB;
using ZalraRel.Commands;

namespace ZalraRel.Forms
{
    /// <summary>
    /// One row of the quantity list; CableTrayInformationCollector fills it by property name from
    /// the product-list-form table.
    /// </summary>
    public class VELVEREN_CableTray_Product
    {
        public string LineId { get; set; }
        public string LineName { get; set; }
        public VELVEREN_CableTray_Type ProductType { get; set; }
        public string ProductName { get; set; }
        public string SapCode { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Thickness { get; set; }
        public double Length { get; set; }
        public int Count { get; set; }
        public string UnicId { get; set; }
        public Element Element { get; set; }
    }
}

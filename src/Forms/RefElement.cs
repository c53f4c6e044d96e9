/*
 * Holds one static Revit element for the whole process; draw_cabletray stores its new reference
 * tray here.
 */
using Autodesk.Revit.DB;

namespace ZalraRel.Forms
{
    public class RefElement
    {

        public static Element refEle { get; set; }


    }
}

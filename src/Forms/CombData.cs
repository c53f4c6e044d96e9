/*
 * Holds one shared ExternalCommandData, which the empty_form constructor stores here.
 */
using Autodesk.Revit.UI;

namespace ZalraRel.Forms
{
    public class CombData
    {
        public static ExternalCommandData commandData_2;
    }
}

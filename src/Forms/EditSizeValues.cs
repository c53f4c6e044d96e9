using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Trays and fittings of the run picked by EditLineSelection, kept for EditEventLine.
    /// </summary>
    class EditSizeValues
    {
        public static List<Element> cableList = new List<Element>() { };
        public static List<FamilyInstance> instances = new List<FamilyInstance>() { };
    }
}

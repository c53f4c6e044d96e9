/*
 * Holds one element's id and type code, its own and opposite connectors, other owner, and origin.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZalraRel.Commands.App.UI
{
   public class C2CElemId
    {
        public ElementId elem_my;
        public int elem_my_type;
        public Connector con_my;
        public Connector con_other;
        public ElementId owner_other;
        public XYZ orig_my;
    }
}

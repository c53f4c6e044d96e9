using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using ZalraRel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Gives the trays and fittings of each product of the run (EditSizeValues) the height, width
    /// and thickness chosen in EditSize (SelectedSizes), in millimetres.
    /// </summary>
    public class EditEventLine : IExternalEventHandler
    {
        /// <summary>
        /// 3000 mm in feet, as in EditEvent: value * threeMetresInFeet / 3000 turns millimetres
        /// into feet.
        /// </summary>
        double threeMetresInFeet = 9.84251968503937;

        public void Execute(UIApplication ap)
        {
            Document doc = ap.ActiveUIDocument.Document;
            List<string> names = SelectedSizes.values.Select(v => v[0]).ToList();
            NameController nameController = new NameController(names, doc);

            using (Transaction tr = new Transaction(doc, "Edit Size"))
            {
                tr.Start();
                foreach (Element element in EditSizeValues.cableList.Concat(EditSizeValues.instances))
                {
                    // The product of an element is found as NameController finds the run's products.
                    string product = nameController.FindName(new List<Element> { element }).FirstOrDefault();
                    if (product == null) continue;
                    List<string> sizes = SelectedSizes.values.First(v => v[0] == product);
                    if (element is CableTray)
                    {
                        SetSize(element.get_Parameter(BuiltInParameter.RBS_CABLETRAY_DEPTH_PARAM), sizes[1]);
                        SetSize(element.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM), sizes[2]);
                    }
                    else
                    {
                        SetSize(element.LookupParameter("EL_CableTrayDepth"), sizes[1]);
                        SetSize(element.LookupParameter("EL_CableTrayWidth"), sizes[2]);
                    }
                    SetSize(element.LookupParameter("Thickness"), sizes[3]);
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// An empty choice or a missing parameter leaves the element as it is.
        /// </summary>
        void SetSize(Parameter parameter, string millimetres)
        {
            if (parameter != null && millimetres != "")
            {
                parameter.Set(Convert.ToDouble(millimetres) * threeMetresInFeet / 3000);
            }
        }

        public string GetName()
        {
            return "EditSize";
        }
    }
}

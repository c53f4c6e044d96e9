/*
 * Turns a Revit selection into the list of known product names it contains. Each overload walks
 * the elements and matches them against ProductNames as substrings: cable trays by their name,
 * family instances by their family name. Each matched product name is gathered once, in the order
 * it is first found. Elements of any other kind add nothing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System.Collections.Generic;

namespace ZalraRel.Commands
{
    public class NameController
    {
        private List<string> ProductNames { get; }
        private Document doc { get; }

        public NameController(List<string> ProductNames, Document doc)
        {
            this.doc = doc;
            this.ProductNames = ProductNames;
        }
        /// <summary>
        /// References içindeki Elementlerden belirtilen ProductNames listesi içindeki 
        /// verilere bakarak sadece o belirtilenleri liste olarak döndürür.
        /// </summary>
        /// <param name="references"></param>
        /// <returns>string family bilgileri geri döndürülür. Hali hazırda ProductNames ile aranan familyler </returns>
        public List<string> FindName(IList<Reference> references)
        {
            List<string> familys = new List<string>();

            foreach (Reference r in references)
            {
                Element element = doc.GetElement(r);

                if (element is CableTray)
                {
                    foreach (string c in ProductNames)
                    {
                        // Matching is a case-sensitive substring test. The break limits each
                        // element to adding one new name.
                        if (element.Name.Contains(c) && !familys.Contains(c))
                        {
                            familys.Add(c);
                            break;
                        }
                    }
                }
                else if (element is FamilyInstance)
                {
                    foreach (string c in ProductNames)
                    {

                        if (((FamilyInstance)element).Symbol.FamilyName.Contains(c) && !familys.Contains(c))
                        {
                            familys.Add(c);
                            break;
                        }
                    }
                }

            }
            return familys;
        }

        /// <summary>
        /// REVİT üzerinde seçilen kablo merdiveni veya fitting elementlerini alır.
        /// </summary>
        /// <param name="elements">REVİT üzerindeki ilgili elementler</param>
        /// <returns>Elementlerde bulunan ProductNames kayıtlarını döndürür</returns>
        public List<string> FindName(List<Element> elements)
        {
            List<string> familys = new List<string>();

            foreach (Element element in elements)
            {
                if (element is CableTray)
                {
                    foreach (string c in ProductNames)
                    {
                        if (element.Name.Contains(c) && !familys.Contains(c))
                        {
                            familys.Add(c);
                            break;
                        }
                    }
                }
                else if (element is FamilyInstance)
                {
                    foreach (string c in ProductNames)
                    {

                        if (((FamilyInstance)element).Symbol.FamilyName.Contains(c) && !familys.Contains(c))
                        {
                            familys.Add(c);
                            break;
                        }
                    }
                }
            }

            return familys;
        }

    }
}

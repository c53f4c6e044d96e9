/*
 * Builds cable-tray product records from Revit elements, using the column settings stored under
 * the "CableTray_PlugIn_Product_List_Form" key of a shared JSON object. GetDetailInformations
 * walks the element list. For each element, ConvertElement copies parameter values into product
 * properties by reflection, and ParameterCorrectionOfElement then fills in a fallback name and
 * SapCode. An element whose conversion or correction throws is left out of the result without any
 * message. Double values are scaled by the unit factor of a Commands.UnitType created from the
 * document in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using ZalraRel.Commands;
using Newtonsoft.Json.Linq;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Turns Revit elements into VELVEREN_CableTray_Product records driven by the column settings
    /// JSON.
    /// </summary>
    public class CableTrayInformationCollector
    {
        /// <summary>
        /// Created once per collector; its UnitFactor multiplies every value read through a
        /// "double" setting.
        /// </summary>
        Commands.UnitType unitType;
        List<Element> Products = new List<Element>();
        Document doc;
        public CableTrayInformationCollector(List<Element> products, Document document)
        {
            Products = products;
            doc = document;
            unitType = new Commands.UnitType(doc);

        }
        /// <summary>
        /// Fetches precise and detailed information from the products in the list.
        /// </summary>
        /// <returns>List of detailed Products</returns>
        public List<VELVEREN_CableTray_Product> GetDetailInformations()
        {
            var settingsList = Commands.App.UI.ImportantJsons.productListForm["CableTray_PlugIn_Product_List_Form"].OrderBy(obj => (int)obj["columnIndex"]);
            List<VELVEREN_CableTray_Product> velveRen_CableTray_Products = new List<VELVEREN_CableTray_Product>();



            foreach (var element in Products)
            {
                // An exception from conversion or correction drops only this element and the loop
                // moves on, so the result can be shorter than Products.
                try
                {
                    var product = ConvertElement(element);
                    product = ParameterCorrectionOfElement(product);
                    velveRen_CableTray_Products.Add(product);
                }
                catch { }
            }


            return velveRen_CableTray_Products;
        }

        private VELVEREN_CableTray_Product ParameterCorrectionOfElement(VELVEREN_CableTray_Product inputElement)
        {
            VELVEREN_CableTray_Product outputElement = inputElement;


            // Only CableTray elements get the Revit element name as a fallback; a FamilyInstance
            // keeps a null ProductName if no setting filled it.
            if ((outputElement.Element as CableTray) != null && outputElement.ProductName == null)
            {
                outputElement.ProductName = (outputElement.Element as CableTray).Name;
            }
            if (outputElement.SapCode == null)
            {
                outputElement.SapCode = "-";
            }
            // SapCode must parse as a 32-bit integer. Anything else, such as "A-100" or a number
            // too large for Int32, becomes "-", and "-" itself fails the parse and stays "-".
            try
            {
                Int32.Parse(outputElement.SapCode);
            }
            catch
            {
                outputElement.SapCode = "-";
            }


            return outputElement;
        }
        /// <summary>
        /// Converts the element into a VELVEREN product data type.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private VELVEREN_CableTray_Product ConvertElement(Element element)
        {
            VELVEREN_CableTray_Product product = new VELVEREN_CableTray_Product();

            var settingsList = Commands.App.UI.ImportantJsons.productListForm["CableTray_PlugIn_Product_List_Form"].OrderBy(obj => (int)obj["columnIndex"]);

            product.Element = element;
            product.UnicId = product.Element.UniqueId.ToString();

            // Settings are applied in ascending columnIndex order, so a later setting with the
            // same propName overwrites an earlier one.
            foreach (JToken setting in settingsList)
            {

                // A missing or non-numeric status throws here, outside the inner try, and
                // GetDetailInformations then drops the whole element.
                if (int.Parse(setting["status"].ToString()) == 1)
                {
                    string propName = setting["propName"].ToString(); //object <==> Product 
                    // parameterName may hold alternatives separated by '|'. For "A|B", B is tried
                    // only when no parameter named A has a value.
                    var parameterNameList = setting["parameterName"].ToString().Split('|').ToList();
                    string parameterType = setting["parameterUnitType"].ToString().ToLower(); //Object <==> Element
                    Parameter parameter = null;
                    foreach (var parameterName in parameterNameList)
                    {
                        bool parameterFound = false;


                        // GetParameters can return several parameters with the same name; the
                        // first one with HasValue is used and the search stops.
                        foreach (Parameter param in element.GetParameters(parameterName))
                        {
                            if (param.HasValue)
                            {
                                parameter = param;
                                parameterFound = true;
                                break; // İlk bulunan parametre yeterli olduğu için döngüyü kır
                            }
                        }

                        // Eğer parametre bulunduysa, alt döngüden de çık
                        if (parameterFound)
                        {
                            break;
                        }
                    }




                    // Enum settings run even without a parameter, because the product type is
                    // derived from the element's class and name rather than from a parameter
                    // value.
                    if (parameter != null || parameterType.Equals("enum"))
                    {
                        // A failure such as a type mismatch in SetValue shows a dialog naming the
                        // first alternative parameter name. The remaining settings of the element
                        // are still applied.
                        try
                        {

                            switch (parameterType)
                            {
                                case "string":

                                    // GetProperty returns null for a propName the product type
                                    // lacks, so such settings are skipped silently.
                                    var propForString = typeof(VELVEREN_CableTray_Product).GetProperty(propName);

                                    if (propForString != null)
                                    {

                                        propForString.SetValue(product, parameter.AsString());
                                    }
                                    break;
                                case "double":

                                    var propForDouble = typeof(VELVEREN_CableTray_Product).GetProperty(propName);
                                    if (propForDouble != null)
                                    {
                                        // The Revit internal value is scaled and rounded. For
                                        // example, with a UnitFactor of 304.8, 9.8425 becomes
                                        // Math.Round(2999.99), which is 3000.
                                        propForDouble.SetValue(product, ModifyDoubleValueForQuantity(parameter.AsDouble()));
                                    }
                                    break;
                                case "int":

                                    var propForInt = typeof(VELVEREN_CableTray_Product).GetProperty(propName);
                                    if (propForInt != null)
                                    {

                                        propForInt.SetValue(product, parameter.AsInteger());
                                    }
                                    break;
                                case "enum":
                                    // Only ProductType is filled by enum settings; enum settings
                                    // with any other propName do nothing.
                                    if (propName == "ProductType")
                                    {
                                        // The type travels as an enum name string and is parsed
                                        // back, so GetCableTrayTypeAsString must return exact
                                        // VELVEREN_CableTray_Type member names.
                                        if (Enum.TryParse(GetCableTrayTypeAsString(element), out VELVEREN_CableTray_Type resultCableTypeEnum))
                                        {
                                            var propForEnum = typeof(VELVEREN_CableTray_Product).GetProperty(propName);
                                            if (propForEnum != null)
                                            {

                                                propForEnum.SetValue(product, resultCableTypeEnum);
                                            }
                                        }
                                    }
                                    break;

                                default:

                                    var propForNormal = typeof(VELVEREN_CableTray_Product).GetProperty(propName);
                                    if (propForNormal != null)
                                    {

                                        // Any other parameterUnitType stores Revit's formatted
                                        // display string, units included, rather than the raw
                                        // value.
                                        propForNormal.SetValue(product, parameter.AsValueString());
                                    }
                                    break;

                            }

                        }
                        catch (Exception ex)
                        {
                            TaskDialog.Show("Hata", $"Parametre: {parameterNameList.FirstOrDefault()} -> {ex.Message}");
                        }

                    }
                }
            }
            return product;
        }
        /// <summary>
        /// Math.Round uses round-half-to-even by default, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        private double ModifyDoubleValueForQuantity(double input)
        {
            double output = input;
            double currentFactor = unitType.UnitFactor;

            try
            {
                output = Math.Round(output * currentFactor);
            }
            catch
            {

            }
            return output;
        }

        /// <summary>
        /// Lists every public property with its value in a message box, printing "null" where a
        /// value is null.
        /// </summary>
        private void ShowProductLog(VELVEREN_CableTray_Product product)
        {
            string log = "--- VELVEREN_CableTray_Product Log ---\n";

            foreach (PropertyInfo prop in typeof(VELVEREN_CableTray_Product).GetProperties())
            {
                var value = prop.GetValue(product);
                log += $"{prop.Name} = {value ?? "null"}\n";
            }

            System.Windows.Forms.MessageBox.Show(log, "Ürün Detayı", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// A CableTray whose name contains "ladder" in any letter case maps to Cable_Ladder, any
        /// other CableTray to Cable_Tray, any FamilyInstance to Cable_Tray_Module, and everything
        /// else to Cable_Tray.
        /// </summary>
        private string GetCableTrayTypeAsString(Element element)
        {

            if (element is CableTray cableTray)
            {
                if (cableTray.Name.ToLower().Contains("ladder"))
                {
                    return VELVEREN_CableTray_Type.Cable_Ladder.ToString();

                }
                else
                {
                    return VELVEREN_CableTray_Type.Cable_Tray.ToString();

                }
            }
            else if (element is FamilyInstance)
            {
                return VELVEREN_CableTray_Type.Cable_Tray_Module.ToString();
            }
            else
            {
                return VELVEREN_CableTray_Type.Cable_Tray.ToString();
            }
        }
    }


}

/*
 * A Revit external event handler that fills the cable-tray quantity grid and then shows the
 * quantity form. QuantityListFormItems.InsertCase selects the mode. Mode 1 has the user pick one
 * element and gathers its connected network. Mode 2 gathers every matching tray and family
 * instance in the document. Any other value opens LineSelectionForm. In modes 1 and 2 the elements
 * pass through CableTrayInformationCollector and are merged into rows sharing line, code, type,
 * name and size. The batch is appended to the shared grid unless one of its LineIds is already
 * present. GenerateDynamicSupport then runs over the grid rows before the form is shown.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ZalraRel.Commands;
using ZalraRel.Properties;
using MaterialSkin.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ZalraRel.Forms
{
    public class CableTrayQuantityEvent : IExternalEventHandler
    {
        UIApplication uiapp;
        Document doc;
        UIDocument uidoc;
        Form quantityForm;
        /// <summary>
        /// Kept between runs. A failed pick leaves the previous element here, and ContinueProcess
        /// then keeps it from being used.
        /// </summary>
        Element choosedElement;
        /// <summary>
        /// Set back to true at the start of each pick run; a cancelled or refused pick sets it to false.
        /// </summary>
        bool ContinueProcess = true;
        /// <summary>
        /// Returned by GetName as the handler's name.
        /// </summary>
        string FormName = "QuantityForm";
        string lineIdParameterName = "kontrol";
        /// <summary>
        /// Event Execute kısmı
        /// </summary>
        /// <param name="ap"></param>
        public void Execute(UIApplication ap)
        {
            try
            {
                // Application, document and selection are read again from the passed-in
                // application on every run.
                uiapp = ap;
                uidoc = ap.ActiveUIDocument;
                doc = uidoc.Document;

                // Any exception in the three branches is shown by the outer catch, and the
                // support generation and form display below still run for cases 1 and 2.
                if (QuantityListFormItems.InsertCase.Equals(1))
                {
                    ContinueProcess = true;
                    try
                    {
                        // Cancelling the pick makes PickObject throw, which becomes
                        // ContinueProcess = false instead of an error dialog.
                        choosedElement = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                    }
                    catch
                    {
                        ContinueProcess = false;
                    }

                    if (choosedElement != null && ContinueProcess)
                    {
                        // Only elements accepted by Helper.ElementControl are explored; a refused
                        // pick leaves the grid as it was.
                        if (Helper.ElementControl(choosedElement))
                        {
                            CableTrayNetworkExplorer cableTrayNetworkExplorer = new CableTrayNetworkExplorer(doc);
                            List<Element> linetrayList = cableTrayNetworkExplorer.GetConnectedCableTrays(choosedElement);
                            // Mode 1 appends to the rows already in the grid and does not clear
                            // them.
                            GeneratingListProcess(linetrayList, QuantityListFormItems.InsertCase);
                        }
                        else
                        {
                            ContinueProcess = false;
                        }
                    }
                }
                else if (QuantityListFormItems.InsertCase.Equals(2))
                {
                    // Collects element instances only, not types; the multiclass filter matches
                    // either CableTray or FamilyInstance.
                    List<Element> trayList = new FilteredElementCollector(doc)
                        .WhereElementIsNotElementType()
                        .WherePasses(new ElementMulticlassFilter(new List<Type>() { typeof(CableTray), typeof(FamilyInstance) }))
                        .Cast<Element>()
                        .ToList();

                    // Keeps elements that either carry a non-empty "kontrol" text parameter or
                    // whose name contains "velveren" in any letter case; null names are skipped
                    // instead of throwing.
                    List<Element> filteredTrayList = trayList
                        .Where(tray =>
                        {
                            var kontrolParam = tray.LookupParameter("kontrol")?.AsString();
                            var name = tray.Name?.ToLower();
                            return (!string.IsNullOrEmpty(kontrolParam) || (name != null && name.Contains("velveren")));
                        })
                        .Cast<Element>()
                        .ToList();

                    GeneratingListProcess(filteredTrayList, QuantityListFormItems.InsertCase);
                }
                else
                {
                    // For other modes, a new external event wrapping PlaceSupportsEvent goes to
                    // the line selection form, and no grid work happens here.
                    LineSelectionForm lineSelectionForm = new LineSelectionForm(ExternalEvent.Create(new PlaceSupportsEvent()), uiapp, uidoc, doc, QuantityForm.activeForm, QuantityListFormItems.datagridSupport);
                    lineSelectionForm.Show();
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            if (QuantityListFormItems.InsertCase.Equals(1) || QuantityListFormItems.InsertCase.Equals(2))
            {
                // Reads every grid row, including rows added by earlier runs, and not just this
                // run's batch.
                GenerateDynamicSupport generateDynamicSupport = new GenerateDynamicSupport(QuantityListFormItems.datagridCableTray.Rows, doc);
                generateDynamicSupport.Generate();
                InvokingTheForm();
            }

        }
        /// <summary>
        /// Üretim listesi olusturma kısmı
        /// </summary>
        /// <param name="productList"></param>
        /// <param name="insertCase"></param>
        private void GeneratingListProcess(List<Element> productList, int insertCase)
        {
            // Mode 2 rebuilds the grid from scratch, while mode 1 only adds rows.
            if (insertCase.Equals(2))
            {
                QuantityListFormItems.datagridCableTray.Rows.Clear();
                QuantityListFormItems.datagridCableTray.Refresh();
            }

            try
            {
                // A null list leaves the grid untouched.
                if (productList != null)
                {
                    QuantityListFormItems.datagridCableTray.Refresh();
                    CableTrayInformationCollector productInformationCollector =
                        new CableTrayInformationCollector(productList, doc);

                    var productListForSupports = productInformationCollector.GetDetailInformations();

                    try
                    {
                        List<VELVEREN_CableTray_Product> formattedList = new List<VELVEREN_CableTray_Product>();

                        foreach (var item in productListForSupports)
                        {
                            // Seven fields form the grouping key; Length and Count are not part of
                            // it. Width, Height and Thickness are compared as exact doubles.
                            var existItem = formattedList.FirstOrDefault(x =>
                                x.LineName == item.LineName &&
                                x.SapCode == item.SapCode &&
                                x.ProductType == item.ProductType &&
                                x.ProductName == item.ProductName &&
                                x.Width == item.Width &&
                                x.Height == item.Height &&
                                x.Thickness == item.Thickness);

                            if (existItem != null)
                            {
                                // Straight runs add up their lengths, and Count is recomputed from
                                // the total. For example, 1000 + 1000 gives ceil(2000 / 3000) = 1,
                                // not 2.
                                if ((item.ProductType == VELVEREN_CableTray_Type.Cable_Tray) || (item.ProductType == VELVEREN_CableTray_Type.Cable_Ladder))
                                {
                                    existItem.Length += item.Length;
                                    existItem.Count = Convert.ToInt32(Math.Ceiling(existItem.Length / 3000));
                                    // UnicId collects the unique ids of all merged elements,
                                    // joined by '|'.
                                    existItem.UnicId = existItem.UnicId + "|" + item.UnicId;
                                }
                                else
                                {
                                    // Every other product type counts as one per element.
                                    existItem.Count += 1;
                                    existItem.UnicId = existItem.UnicId + "|" + item.UnicId;
                                }
                            }

                            // The first item of a group gets a Count from its own length, for
                            // example 7000 / 3000 rounded up to 3.
                            if (existItem == null)
                            {
                                if (item.ProductType == VELVEREN_CableTray_Type.Cable_Tray || item.ProductType == VELVEREN_CableTray_Type.Cable_Ladder)
                                {
                                    item.Count = Convert.ToInt32(Math.Ceiling(item.Length / 3000));
                                    formattedList.Add(item);
                                }
                                else
                                {
                                    item.Count = 1;
                                    formattedList.Add(item);
                                }
                            }
                        }

                        // If any new product's LineId is already in the grid, the whole batch is
                        // dropped and no rows are added. Products with an empty LineId never
                        // match.
                        bool isSameProduct = DoesLineExistInsideTheDatagrid(formattedList);

                        if (!isSameProduct)
                        {
                            // Rows are filled by reflection: each grid column name must match a
                            // VELVEREN_CableTray_Product property name, other columns stay empty.
                            foreach (VELVEREN_CableTray_Product product in formattedList.OrderBy(x => x.LineName).ThenBy(x => x.ProductType).ToList())
                            {
                                int rowIndex = QuantityListFormItems.datagridCableTray.Rows.Add();
                                foreach (DataGridViewColumn column in QuantityListFormItems.datagridCableTray.Columns)
                                {
                                    string propName = column.Name;
                                    PropertyInfo prop = typeof(VELVEREN_CableTray_Product).GetProperty(propName);
                                    if (prop != null)
                                    {
                                        var value = prop.GetValue(product);
                                        QuantityListFormItems.datagridCableTray.Rows[rowIndex].Cells[propName].Value = value?.ToString();
                                    }
                                }
                            }
                            QuantityListFormItems.datagridCableTray.Refresh();
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the inner try reach here and set ContinueProcess to false;
                // the inner catch reports the error without changing it.
                ContinueProcess = false;
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// Controller
        /// </summary>
        /// <param name="product"></param>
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
        /// Gelen ürünlerin datagrid de tekrarlanma olup olmadFıgını kontrol ediyor
        /// </summary>
        /// <param name="newProducts"></param>
        /// <returns></returns>
        private bool DoesLineExistInsideTheDatagrid(List<VELVEREN_CableTray_Product> newProducts)
        {
            var existLineIds = new HashSet<string>(
                newProducts.Where(p => !string.IsNullOrEmpty(p.LineId)).Select(p => p.LineId)
            );

            foreach (DataGridViewRow row in QuantityListFormItems.datagridCableTray.Rows)
            {
                string lineIdCell = row.Cells["LineId"].Value?.ToString();
                if (!string.IsNullOrEmpty(lineIdCell) && existLineIds.Contains(lineIdCell))
                {
                    return true; // Bir LineId eşleşti
                }
            }

            return false;
        }
        /// <summary>
        /// Çağırılan formu gösteriyor
        /// </summary>
        private void InvokingTheForm()
        {
            // Invoke runs Show synchronously on the thread that owns the form's handle. activeForm
            // must already have a created handle for Invoke to succeed.
            QuantityForm.activeForm.Invoke(new MethodInvoker(() =>
            {
                QuantityForm.activeForm.Show();
            }));
        }
        /// <summary>
        /// Averages all connector origins plus one location point. For a straight tray with end
        /// connectors at x = 0 and x = 10 and a curve midpoint at x = 5, the result is (0 + 10 + 5)
        /// / 3 = 5. When no point is found it returns XYZ.Zero, which cannot be told apart from a
        /// real point at the origin.
        /// </summary>
        private XYZ MidPoint(Element element)
        {
            Document doc = element.Document;
            var points = new List<XYZ>();

            // 1️⃣ MEP Curve / FamilyInstance Connectors
            var connectors = GetConnectors(element);
            if (connectors != null)
            {
                foreach (Connector conn in connectors)
                    points.Add(conn.Origin);
            }

            // 2️⃣ Location göre ekle
            if (element.Location is LocationPoint pointLoc)
            {
                points.Add(pointLoc.Point);
            }
            else if (element.Location is LocationCurve curveLoc)
            {
                Curve c = curveLoc.Curve;
                // With normalized set to true, 0.5 is half of the curve's parameter range.
                points.Add(c.Evaluate(0.5, true)); // Eğrinin tam ortası
            }
            else
            {
                // fallback: BoundingBox
                BoundingBoxXYZ bb = element.get_BoundingBox(null);
                if (bb != null)
                {
                    XYZ center = (bb.Min + bb.Max) / 2.0;
                    points.Add(center);
                }
            }

            // Eğer hiç nokta bulunamadıysa sıfır noktası dön
            if (points.Count == 0)
                return XYZ.Zero;

            // 3️⃣ Ortalama = Orta Nokta
            XYZ middle = XYZ.Zero;
            foreach (XYZ p in points)
                middle += p;

            return middle / points.Count;
        }


        /// <summary>
        /// Unlike the explorer's version, this accepts any MEPCurve, which includes CableTray as
        /// well as ducts and pipes.
        /// </summary>
        private ConnectorSet GetConnectors(Element elementt)
        {
            // Mekanik/Boru/Kanal (MEPCurve)
            if (elementt is MEPCurve mep)
            {
                return mep.ConnectorManager?.Connectors;
            }

            // FamilyInstance içindeki MEPModel
            if (elementt is FamilyInstance fi)
            {
                return fi.MEPModel?.ConnectorManager?.Connectors;
            }

            return null;
        }

        /// <summary>
        /// Event ismini geri dönüyor
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return FormName;
        }
    }
}

/*
 * Builds grouped quantity rows for cable tray runs in a shared list view, running as a Revit
 * external event handler. A run is the set of cable trays and fitting family instances that share
 * one "kontrol" parameter value. GetPanel.flag decides the mode: either the user picks one element
 * and its run is listed, or every run in the document is listed. ListAdd (trays) and
 * ListAddInstance (fittings) each build one space-joined key string per element, group identical
 * keys and add one row per group with its count. GetPanel.guids records every run already listed
 * so repeat requests skip it, and the form named List_Form is brought back to the front
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ZalraRel.Commands;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Revit calls Execute on its own API thread when the matching ExternalEvent is raised, which
    /// is why document reads and the pick happen here rather than in the form.
    /// </summary>
    public class CT_List_EVENT : IExternalEventHandler
    {
        UIApplication uiapp;
        // One font serves every row of the list.
        static readonly Font itemFont = new Font("Roboto Light", 8, FontStyle.Regular);
        /// <summary>
        /// Reads the document and appends rows to GetPanel.listview; only the pick cancel is
        /// swallowed, and any other error is shown in a message box.
        /// </summary>
        public void Execute(UIApplication ap)
        {
            try
            {
                uiapp = ap;
                UIDocument uidoc = ap.ActiveUIDocument;
                Document doc = uidoc.Document;

                // When the flag is set, one picked element selects the run; otherwise every tray
                // run with a kontrol value is listed.
                if (GetPanel.flag)
                {
                    List<Element> cableTrays = new List<Element>();
                    List<FamilyInstance> fittings = new List<FamilyInstance>();

                    var objectReference1 = uidoc.Selection.PickObject(ObjectType.Element);

                    Element element1 = doc.GetElement(objectReference1);
                    try
                    {
                        // Helper.ElementControl filters the pick first, and anything it rejects
                        // only gets the information dialog.
                        if (Helper.ElementControl(element1))
                        {
                            // A null kontrol value means the element belongs to no run, so the
                            // user is told and the list form regains focus without any rows being
                            // added.
                            if (element1.LookupParameter(Language.Query("kontrol")).AsString() == null)
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please try to add lines which created with VELVEREN Cable Tray Plug-In!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                foreach (System.Windows.Forms.Form f in Application.OpenForms)
                                {
                                    if (f.Name == "List_Form")
                                    {
                                        f.Activate();
                                    }
                                }
                                return;
                            }
                            else
                            {
                                // A run already recorded in GetPanel.guids was listed earlier, so
                                // returning here keeps its rows from being duplicated.
                                if (GetPanel.guids.Contains(element1.LookupParameter(Language.Query("kontrol")).AsString()))
                                {
                                    foreach (System.Windows.Forms.Form f in Application.OpenForms)
                                    {
                                        if (f.Name == "List_Form")
                                        {
                                            f.Activate();
                                        }
                                    }
                                    return;
                                }

                                // The whole run is collected from the document by matching kontrol
                                // values, so the picked element itself only supplies the key.
                                foreach (Element element in new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Where(a => a.LookupParameter(Language.Query("kontrol")).AsString() == element1.LookupParameter(Language.Query("kontrol")).AsString()))
                                {
                                    cableTrays.Add(element);
                                }

                                ListAdd(cableTrays);

                                // Fittings go through CheckParameter, so instances that lack the
                                // kontrol parameter are dropped instead of throwing.
                                foreach (var item in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(a => CheckParameter(a, element1.LookupParameter(Language.Query("kontrol")).AsString())))
                                {
                                    fittings.Add(item as FamilyInstance);
                                }

                                ListAddInstance(fittings);
                            }
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }

                }
                else
                {

                    List<string> guids = new List<string>();

                    // Gathers the distinct kontrol values of all trays; for example, five trays
                    // tagged A, A, B, B, B yield the keys A and B.
                    foreach (Element element in new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Where(a => a.LookupParameter(Language.Query("kontrol")).AsString() != null))
                    {
                        if (!guids.Contains(element.LookupParameter(Language.Query("kontrol")).AsString()))
                        {
                            guids.Add(element.LookupParameter(Language.Query("kontrol")).AsString());
                        }
                    }

                    foreach (var guid in guids)
                    {
                        bool contains = false;
                        // Runs already in GetPanel.guids are skipped, so raising the event twice
                        // lists each run once.
                        if (GetPanel.guids.Contains(guid))
                        {
                            contains = true;
                            continue;
                        }

                        if (!contains)
                        {
                            List<Element> cableTrays = new List<Element>();
                            foreach (Element element in new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Where(a => a.LookupParameter(Language.Query("kontrol")).AsString() == guid))
                            {
                                cableTrays.Add(element);
                            }

                            ListAdd(cableTrays);

                            {
                                List<FamilyInstance> fittings = new List<FamilyInstance>();
                                foreach (Element element in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(a => CheckParameter(a, guid)))
                                {
                                    fittings.Add(element as FamilyInstance);
                                }
                                ListAddInstance(fittings);
                            }
                        }



                    }
                }
                // Refocuses the list form after Revit has handled the event, so the newly added
                // rows are visible to the user.
                foreach (System.Windows.Forms.Form f in Application.OpenForms)
                {
                    if (f.Name == "List_Form")
                    {
                        f.Activate();
                    }
                }
            }
            // Esc during the pick ends the request without a message.
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) { }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Expects every tray to belong to one run, because the run key and the line name both come
        /// from the first element.
        /// </summary>
        private void ListAdd(List<Element> elements)
        {
            NameController2 nameController2 = new NameController2();
            List<string> names = nameController2.CableNames();
            // Records the run as listed, which the checks in Execute rely on.
            GetPanel.guids.Add(elements.First().LookupParameter(Language.Query("kontrol")).AsString());
            string[] vs = new string[elements.Count];
            for (int i = 0; i < elements.Count(); i++)
            {
                // Takes the first cable name found in the tray name followed by a space, and
                // leaves it empty when none match.
                string name = "";
                foreach (string s in names)
                {
                    if (elements[i].Name.Contains(s + " "))
                    {
                        name = s;
                        break;
                    }
                }
                vs[i] += name;
                // Each length is scaled by 3000 / 9.842518237394; a value of 0.5 gives about
                // 152.4, which Convert.ToInt32 rounds to 152.
                vs[i] += " " + Convert.ToInt32(elements[i].get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM).AsDouble() * 3000 / 9.842518237394);
                vs[i] += " " + Convert.ToInt32(elements[i].get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM).AsDouble() * 3000 / 9.842518237394);
                // Key fields are name, width, height, thickness and length, joined by single
                // spaces. An empty name still leaves a leading empty field, so the split indices
                // stay aligned.
                vs[i] += " " + Convert.ToDouble(Convert.ToDouble(LineProps.ParameterControlledValue(elements[i], "Thickness", 3)) * 3000 / 9.842518237394).ToString("0.#");
                vs[i] += " " + Convert.ToDouble(elements[i].LookupParameter(Language.Query(Language.Query("Length"))).AsDouble() * 3000 / 9.842518237394).ToString("0.#");

            }

            // Identical keys collapse into one row whose count is the group size, and the most
            // frequent keys come first.
            foreach (var group1 in vs.GroupBy(x => x).Select(g => new { g, count = g.Count() }).OrderByDescending(a => a.count).Select(a => new { Value = a.g.Key, Count = a.count }))
            {
                var items = group1.Value.Split(' ');

                // The last field, length, is left out of the code lookup, so trays differing only
                // in length share a code but still form separate rows.
                string sapCode = SapCodeCheck(items);
                if (sapCode == "")
                {
                    sapCode = "Special";
                }
                // Remove keeps the last seven characters of the code; "Special" has exactly seven,
                // so Remove(0, 0) returns it unchanged. The third column shows height, name and
                // width.
                ListViewItem item1 = new ListViewItem(new[] {
                    elements.First().LookupParameter(Language.Query("Line Name")).AsString(),
                    sapCode.Remove(0, sapCode.Length - 7) ,
                    items[2] + "     " + items[0] + "     " + items[1]  + "     " + "Kanal",
                    items[4],
                    group1.Count.ToString()
                });

                item1.Font = itemFont;
                GetPanel.listview.Items.Add(item1);
            }
        }


        /// <summary>
        /// Mirrors ListAdd for fittings but builds a different key, and it marks the run as listed
        /// only when at least one fitting exists.
        /// </summary>
        private void ListAddInstance(List<FamilyInstance> elements)
        {
            NameController2 nameController2 = new NameController2();
            List<string> names = nameController2.CableNames();
            List<string> modules = new List<string>();

            // modules.txt is read line by line into the list of module tokens on every call.
            using (TextReader tr = File.OpenText(Path.Combine(Commands.App.UI.Files.Addin_path + "Excel", "modules.txt")))
            {
                string s = tr.ReadLine();
                while (s != null)
                {
                    modules.Add(s);
                    s = tr.ReadLine();
                }
            }

            // A run without fittings adds no rows here.
            if (elements.Count == 0) return;
            GetPanel.guids.Add(elements.First().LookupParameter(Language.Query("kontrol")).AsString());
            string[] vs = new string[elements.Count];
            for (int i = 0; i < elements.Count(); i++)
            {
                string name = "";
                string name1 = "";
                string productname = "";
                // Every module token found in the family name, followed by "_" or a space,
                // overwrites name, so the last match in file order wins. name1 takes the first
                // matching cable name.
                foreach (string s in modules)
                {
                    if (elements[i].Symbol.FamilyName.Contains(s + "_") || elements[i].Symbol.FamilyName.Contains(s + " "))
                    {
                        name = s;
                        foreach (string s1 in names)
                        {
                            if (elements[i].Symbol.FamilyName.Contains(s1 + "_") || elements[i].Symbol.FamilyName.Contains(s1 + " "))
                            {
                                name1 = s1;
                                break;
                            }
                        }
                    }

                }
                try
                {
                    // Angles of 90 and 0 add nothing to the name and 135 is shown as 45. For
                    // example, module X with angle 135 becomes X45, and a missing parameter leaves
                    // the name unchanged.
                    string angle = elements[i].LookupParameter(Language.Query("Angle")).AsValueString();
                    if (angle != "90" && angle != "0")
                    {
                        if (angle == "135")
                            name += "45";
                        else
                            name += angle;
                    }

                }
                catch { }

                // int.Parse only validates the code; the text is kept. A missing, null or
                // non-numeric code becomes "Special".
                try
                {
                    productname = elements[i].LookupParameter(Language.Query("G_ProductCode")).AsString();
                    int.Parse(productname);
                }
                catch
                {
                    productname = "Special";
                }

                try
                {
                    // The elevation text is cut at the first dot, so "1250.5" becomes the field
                    // "01250". If that lookup throws, the key is built without an elevation.
                    string val1 = elements[i].get_Parameter(BuiltInParameter.RBS_REFERENCE_ELEVATION_PARAM).AsValueString().Split('.').First();
                    // Key fields are product code, cable name, module name, width, depth,
                    // thickness and elevation, in that order.
                    vs[i] = productname + " " + name1 + " " + name + " " + ReductionKontrol(name, elements[i]) + " " + Convert.ToInt32(elements[i].LookupParameter(Language.Query("EL_CableTrayDepth")).AsDouble() * 3000 / 9.842518237394) + " " + Convert.ToDouble(Convert.ToDouble(LineProps.ParameterControlledValue(elements[i], "Thickness", 2)) * 3000 / 9.842518237394).ToString("0.#") + " 0" + val1;
                }
                catch
                {
                    vs[i] = productname + " " + name1 + " " + name + " " + ReductionKontrol(name, elements[i]) + " " + Convert.ToInt32(elements[i].LookupParameter(Language.Query("EL_CableTrayDepth")).AsDouble() * 3000 / 9.842518237394) + " " + Convert.ToDouble(Convert.ToDouble(LineProps.ParameterControlledValue(elements[i], "Thickness", 2)) * 3000 / 9.842518237394).ToString("0.#");
                }


            }

            // Because thickness and elevation are part of the key, fittings that differ only in
            // those values get separate rows even though neither value is displayed.
            foreach (var group1 in vs.GroupBy(x => x).Select(g => new { g, count = g.Count() }).OrderByDescending(a => a.count).Select(a => new { Value = a.g.Key, Count = a.count }))
            {
                var items = group1.Value.Split(' ');

                // The displayed columns are the line name, product code, then depth, cable name,
                // width and module name, followed by "Standard" and the count.
                ListViewItem item1 = new ListViewItem(new[] {
                    elements.First().LookupParameter(Language.Query("Line Name")).AsString(),
                    items[0] ,
                    items[4] + "     " + items[1]  + "     " + items[3] + "     " + items[2] ,
                    "Standard",
                    group1.Count.ToString()
                });
                item1.Font = itemFont;
                GetPanel.listview.Items.Add(item1);
            }
        }

        /// <summary>
        /// Identifies this handler to Revit.
        /// </summary>
        public string GetName()
        {
            return "Form1";
        }

        /// <summary>
        /// Returns the first field of the first data line that contains every key field except the
        /// last between pipe characters, or "" when no line matches.
        /// </summary>
        public string SapCodeCheck(string[] valueS)
        {
            string path = Path.Combine(Commands.App.UI.Files.Addin_path + "Excel", "systemFamilysInformations.txt");

            string sapCode = "";

            using (TextReader tr = File.OpenText(path))
            {
                string s = tr.ReadLine();
                while (s != null)
                {
                    // The line read before the loop is never tested, so the file's first line is
                    // skipped.
                    s = tr.ReadLine();
                    if (s == null)
                    {
                        break;
                    }
                    int control = 0;
                    // Matches are counted per field; for name, 200, 60 and 1.5, a line needs
                    // "|name|", "|200|", "|60|" and "|1.5|" to reach a count of four.
                    for (int i = 0; i < valueS.Length - 1; i++)
                    {
                        if (s.Contains("|" + valueS[i] + "|"))
                        {
                            control++;
                        }
                    }

                    if (control == valueS.Length - 1)
                    {
                        sapCode = s.Split('|')[0];
                        break;
                    }
                }
            }

            return sapCode;
        }

        /// <summary>
        /// Only the exact name "RD" reads the A-side width, so a suffixed name such as RD45 falls
        /// back to the plain width. Both widths are scaled like the other lengths.
        /// </summary>
        public string ReductionKontrol(string name, Element element)
        {
            if (name == "RD")
            {
                return Convert.ToInt32(element.LookupParameter(Language.Query("EL_CableTrayWidth_A")).AsDouble() * 3000 / 9.842518237394).ToString();
            }
            else
            {
                return Convert.ToInt32(element.LookupParameter(Language.Query("EL_CableTrayWidth")).AsDouble() * 3000 / 9.842518237394).ToString();
            }
        }

        /// <summary>
        /// Returns true only when the element's kontrol value equals the given value; a missing
        /// parameter makes the lookup throw, and the catch turns that into false.
        /// </summary>
        public bool CheckParameter(Element a, string parameter)
        {
            bool control = false;
            try
            {
                if (a.LookupParameter(Language.Query("kontrol")).AsString() == parameter)
                {
                    control = true;
                    return true;
                }
            }
            catch
            { return false; }
            if (control)
                return true;
            else
                return false;
        }


    }
}

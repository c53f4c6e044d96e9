using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace ZalraRel.Commands
{
    class LineProps
    {
        #region VARIABLES
        static string LineId = "";
        static string Line_Name = "";
        static string EL_NominalCurrent = "";
        static double EL_BarCount = 0.0;
        static string EL_NominalCurrentCode = "";
        static int EL_IPRate = 0, EL_BusbarMaterial = 0;
        static List<string> amperes = new List<string>();
        static List<string> ampere_codes = new List<string>();   
        static int CheckParCount = 0;
        static double referanceFaceAreaNeutral = 0.000845282515275903;
        static double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        static double referanceFaceAreaDirection = 0.00121720682199729;
        static List<Element> AllElements = new List<Element>();
        static List<XYZ> Directions = new List<XYZ>();
        public static List<XYZ> Electrical_Direction_Points = new List<XYZ>();
        public static List<XYZ> Noutral_Direction_Points = new List<XYZ>();
        static List<List<XYZ>> Con_Points = new List<List<XYZ>>();
        #endregion

        #region MISC
        /// <summary>
        /// This method returns the parameter value of the selected line.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterTypeNumber"></param>
        /// <returns></returns>
        public static string ParameterControlledValue(Element element, string parameterName, int parameterTypeNumber)
        {
            string paramValue = string.Empty;
            // Type 1 reads as string, 2 as integer, 3 as double; any other number returns an empty
            // string.
            if (parameterTypeNumber.Equals(1))
            {
                try
                {
                    // The name is first looked up through Language.Query; if that throws, or the
                    // parameter is missing, the raw name is tried. A missing parameter on the raw
                    // name also throws and the exception reaches the caller.
                    paramValue = element.LookupParameter(Language.Query(parameterName)).AsString();
                }
                catch (Exception)
                {
                    paramValue = element.LookupParameter(parameterName).AsString();
                }
            } else if (parameterTypeNumber.Equals(2))
            {
                try
                {
                    paramValue = element.LookupParameter(Language.Query(parameterName)).AsInteger().ToString();
                }
                catch (Exception)
                {
                    paramValue = element.LookupParameter(parameterName).AsInteger().ToString();
                }
            } else if (parameterTypeNumber.Equals(3))
            {
                try
                {
                    // The double is formatted with the current culture, so the decimal separator
                    // depends on the user's settings.
                    paramValue = element.LookupParameter(Language.Query(parameterName)).AsDouble().ToString();
                }
                catch (Exception)
                {
                    paramValue = element.LookupParameter(parameterName).AsDouble().ToString();
                }
            }
            return paramValue;
        }

        /// <summary>
        /// This method gets the mid point of the element.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static XYZ MidPoint(Element element)
        {
            List<XYZ> elementPoints = ElementConnectorPoints(element);
            XYZ toReturn = new XYZ(0.0, 0.0, 0.0);
            for (int index = 0; index < elementPoints.Count(); index++)
            {
                toReturn += elementPoints[index];
            }
            // An element without connectors leaves the list empty, and the zero vector is divided
            // by a count of 0.
            return toReturn / elementPoints.Count();
        }

        /// <summary>
        /// This method returns the connector points of the elements transfered to the method.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<XYZ> ElementConnectorPoints(Element element)
        {
            List<XYZ> toReturn = new List<XYZ>();
            // GetConnectors returns null for elements that are not MEP, so the foreach throws
            // NullReferenceException in that case.
            foreach (Connector connector in GetConnectors(element))
            {
                toReturn.Add(connector.Origin);
            }
            return toReturn;
        }

        /// <summary>
        /// This method returns a connector list of the selected element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Connector> ElementConnectors(Element element)
        {
            List<Connector> toReturn = new List<Connector>();
            try
            {
                // Any failure, including a null connector set, is caught and the list gathered so
                // far is returned, which may be empty.
                foreach (Connector neededconnectors in Helper.GetConnectors(element))
                {
                    toReturn.Add(neededconnectors);
                }
                return toReturn;

            }
            catch (Exception)
            {
                return toReturn;
            }
        }

        public static ConnectorSet GetConnectors(Element element)
        {
            if (element == null)
            {
                return null;
            }
            try
            {
                FamilyInstance familyInstance = element as FamilyInstance;
                // FamilyInstance is checked before MEPSystem and MEPCurve; an element whose
                // MEPModel is null falls through and gives null.
                if (familyInstance != null && familyInstance.MEPModel != null)
                {
                    return familyInstance.MEPModel.ConnectorManager.Connectors;
                }
                MEPSystem mepSystem = element as MEPSystem;
                if (mepSystem != null)
                {
                    return mepSystem.ConnectorManager.Connectors;
                }
                MEPCurve mepCurve = element as MEPCurve;
                if (mepCurve != null)
                {
                    return mepCurve.ConnectorManager.Connectors;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// This method is creating the opposite of the 0 and 1 with if/Else statements
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int Opposite(int value)
        {
            if (value.Equals(0))
            {
                return 1;
            } else
            {
                return 0;
            }
        }

        /// <summary>
        /// This method is using to give color a wire.
        /// We are giving color a wire depend on their direction. (Inlet-Outlet or Outlet-Inlet)
        /// </summary>
        /// <param name="element"></param>
        /// <param name="color"></param>
        public static void SetElementColor(Document doc, Element element,Color color, bool setdefault)
        {
            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
            // An empty OverrideGraphicSettings resets all overrides of the element in the active
            // view, not just its line color.
            if (setdefault)
            {
                doc.ActiveView.SetElementOverrides(element.Id, ogs);
            }
            else
            {
                ogs.SetProjectionLineColor(color);
                doc.ActiveView.SetElementOverrides(element.Id, ogs);
            }
        }

        /// <summary>
        /// This method returns the projection line color of the element in the active view.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Color GetElementColor(Document doc, Element element)
        {
            try
            {
                // When there is no override, this returns the color stored in the empty settings,
                // not null; null comes back only when an exception is thrown.
                return doc.ActiveView.GetElementOverrides(element.Id).ProjectionLineColor;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This method adds the element to the list when it is not null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="elementList"></param>
        /// <param name="newElement"></param>
        /// <returns></returns>
        public static List<T> AddElementToList<T>(List<T> elementList, T newElement)
        {
            if (newElement == null)
            {
                return elementList;
            }
            elementList.Add(newElement);
            return elementList;
        }

        /// <summary>
        /// This method gets the 2 parameter and we are rounding them
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="payda"></param>
        /// <returns></returns>
        public static int CustomRound(int pay, int payda)
        {
            try
            {
                // A payda of 0 gives infinity in the double division, and the integer modulo on
                // the next line throws DivideByZeroException, which shows the dialog and returns
                // 0.
                double division = (double)pay / (double)payda;
                // Whenever pay divides evenly by payda, the quotient is returned: CustomRound(6, 3)
                // gives 2, while CustomRound(7, 2) rounds 3.5 with banker's rounding to 4.
                if (pay % payda == 0)
                {
                    return pay / payda;
                }
                return (int)Math.Round(division);
            }
            catch (Exception Ex)
            {
               TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            return 0;
        }

        /// <summary>
        /// This method returns the value of the first parameter with the given name whose storage type matches T.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="doc"></param>
        /// <param name="element"></param>
        /// <param name="parametername"></param>
        /// <returns></returns>
        public static T GetParmeterValue<T>(Document doc, Element element, string parametername)
        {
            try
            {
                // The first parameter with this name whose storage type matches T wins; if none
                // matches, or T is not double, string or int, default(T) is returned.
                foreach (Parameter param in element.GetParameters(parametername))
                {
                    if (param != null)
                    {
                        if (typeof(T) == typeof(double) && param.StorageType == StorageType.Double)
                        {
                            return (T)(object)(param.AsDouble());
                        }
                        else if (typeof(T) == typeof(string) && param.StorageType == StorageType.String)
                        {
                            return (T)(object)(param.AsString());
                        }
                        else if (typeof(T) == typeof(int) && param.StorageType == StorageType.Integer)
                        {
                            return (T)(object)(param.AsInteger());
                        }
                    }
                }
                return default(T);
            }
            catch (Exception Ex)
            {
                TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                return default(T);
            }
        }

        /// <summary>
        /// This method shows a task dialog with the given icon, title, main instruction and footer.
        /// </summary>
        /// <param name="taskDialogIcon"></param>
        /// <param name="title"></param>
        /// <param name="maininstraction"></param>
        /// <param name="footertext"></param>
        public static void TaskDialog(TaskDialogIcon taskDialogIcon, string title, string maininstraction, string footertext)
        {
            new TaskDialog("TaskDialog") { Id = "id", MainIcon = taskDialogIcon, Title = title, MainInstruction = maininstraction, FooterText = footertext }.Show();
        }

        /// <summary>
        /// This method compares the fifth value of the busbar line with the selected combination.
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public static Autodesk.Revit.UI.Result MathchingControl(string val1, List<string> vals)
        {
            // Both inputs must have at least five parts: val1 is split on '|' and its fifth field
            // is compared with vals[4]. Fewer parts throw IndexOutOfRangeException or
            // ArgumentOutOfRangeException.
            if (!val1.Split('|')[4].ToString().Equals(vals[4].ToString()))
            {
                TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please compare busbar line and selected combination !", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                // A mismatch returns Succeeded after the warning, and a match returns Cancelled;
                // callers read the result in this reversed sense.
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            return Autodesk.Revit.UI.Result.Cancelled;  
        }

        /// <summary>
        /// This method is clearing the variables with line parameters.
        /// </summary>
        /// <returns></returns>
        static void Clear()
        {
            LineId = "";
            Line_Name = "";
            EL_NominalCurrent = "";
            EL_NominalCurrentCode = "";
            EL_BusbarMaterial = 0;
            EL_IPRate = 0;
            EL_BarCount = 0.0;
            CheckParCount = 0;
            // Split_First_Element and EditFormParameters are reset together with the line values,
            // so Clear must run before reading a new line.
            EditFormParameters.Clear();
            Split_First_Element = null;
        }

        /// <summary>
        /// This method is checking the list if contains the value transferred.
        /// </summary>
        /// <param name="currentlist"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        static bool ListContains(List<string> currentlist, string value)
        {
            return currentlist.Contains(value);
        }

        /// <summary>
        /// This method is setting the all parameters of elements focused.
        /// </summary>
        /// <param name="all"></param>
        static void SetAllParams(List<Element> all)
        {
            foreach (Element elm in all)
            {
                // Each Set is tried separately, so a parameter whose storage type does not match,
                // or that is read-only, is skipped without stopping the rest.
                foreach (Parameter param in elm.GetParameters("LineId"))
                {
                    try
                    {
                        param.Set(LineId);

                    }
                    catch (Exception)
                    {
                    }
                }

                foreach (Parameter param in elm.GetParameters("Line Name"))
                {
                    try
                    {
                        param.Set(Line_Name);

                    }
                    catch (Exception)
                    {
                    }
                }

                foreach (Parameter param in elm.GetParameters("EL_NominalCurrent"))
                {
                    try
                    {
                        param.Set(EL_NominalCurrent);
                    }
                    catch (Exception) { }
                }

                foreach (Parameter param in elm.GetParameters("EL_NominalCurrentCode"))
                {
                    try
                    {
                        param.Set(EL_NominalCurrentCode);
                    }
                    catch (Exception) { }
                }

                foreach (Parameter param in elm.GetParameters("EL_BusbarMaterial"))
                {
                    try
                    {
                        param.Set(EL_BusbarMaterial);
                    }
                    catch (Exception) { }
                }

                foreach (Parameter param in elm.GetParameters("EL_IPRate"))
                {
                    try
                    {
                        param.Set(EL_IPRate);
                    }
                    catch (Exception) { }
                }

                foreach (Parameter param in elm.GetParameters("EL_BarCount"))
                {
                    try
                    {
                        param.Set(EL_BarCount);
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// This method is Getting the parameter values of line and it's fitting.
        /// </summary>
        /// <param name="element"></param>
        static void GetParameterValues(Element element)
        {
            // EL_NominalCurrent is stored as a double and rescaled by 3000 / threeMetresInFeet
            // before it is compared as text with the amperes list; for a stored value of
            // 9.84251968503937 the result is 3000.
            double threeMetresInFeet = 9.84251968503937;
            // CheckParCount counts how many of the seven line settings have been filled so far;
            // once all seven are found, further elements are skipped, so the first element that
            // holds a value wins.
            if (!CheckParCount.Equals(7))
            {
                try
                {
                    // Values already found are never overwritten; to read a new line, call Clear
                    // first so every field goes back to empty or zero.
                    if (LineId.ToString().Length.Equals(0))
                    {
                        for (int i = 0; i < element.GetParameters("LineId").Count(); i++)
                        {
                            // LookupParameter returns the first parameter with this name, so each
                            // pass of this loop reads the same parameter; the loop only runs when
                            // at least one "LineId" parameter exists.
                            if (element.LookupParameter("LineId").AsString().Length > 0)
                            {
                                LineId = element.LookupParameter("LineId").AsString();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception) { }

                try
                {
                    if (Line_Name.ToString().Length.Equals(0))
                    {
                        for (int i = 0; i < element.GetParameters("Line Name").Count(); i++)
                        {
                            if (element.LookupParameter("Line Name").AsString().Length > 0)
                            {
                                Line_Name = element.LookupParameter("Line Name").AsString();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception) { }

                try
                {
                    // The converted current is kept only when its text form is in amperes, so a
                    // value whose ToString differs by format or rounding is dropped silently; an
                    // empty amperes list never matches.
                    if (ListContains(amperes, (element.LookupParameter("EL_NominalCurrent").AsDouble() * 3000 / threeMetresInFeet).ToString()))
                    {
                        if (EL_NominalCurrent.Length.Equals(0))
                        {
                            EL_NominalCurrent = (element.LookupParameter("EL_NominalCurrent").AsDouble() * 3000 / threeMetresInFeet).ToString();
                            CheckParCount++;
                        }
                    }
                }
                catch (Exception) { }

                try
                {
                    // The code is compared as integer text with ampere_codes, so a stored 0 is
                    // only accepted when "0" is in that list.
                    if (ListContains(ampere_codes, element.LookupParameter("EL_NominalCurrentCode").AsInteger().ToString()))
                    {
                        if (EL_NominalCurrentCode.Length.Equals(0))
                        {
                            EL_NominalCurrentCode = element.LookupParameter("EL_NominalCurrentCode").AsInteger().ToString();
                            CheckParCount++;
                        }
                    }
                }
                catch (Exception) { }

                try
                {
                    // Zero counts as "not found yet", so an element whose EL_IPRate is really 0
                    // leaves the field at 0 without adding to CheckParCount, and the next element
                    // is read again.
                    if (EL_IPRate.Equals(0))
                    {
                        EL_IPRate = element.LookupParameter("EL_IPRate").AsInteger();
                        if (!EL_IPRate.Equals(0)) CheckParCount++;
                    }
                }
                catch (Exception) { }

                try
                {
                    if (EL_BusbarMaterial.Equals(0))
                    {
                        EL_BusbarMaterial = element.LookupParameter("EL_BusbarMaterial").AsInteger();
                        if (!EL_BusbarMaterial.Equals(0)) CheckParCount++;
                    }
                }
                catch (Exception) { }

                try
                {
                    // The exact-equality test works here because the field is reset to 0.0 by
                    // Clear and assigned only from AsDouble.
                    if (EL_BarCount.Equals(0.0))
                    {
                        EL_BarCount = element.LookupParameter("EL_BarCount").AsDouble();
                        if (!EL_BarCount.Equals(0.0)) CheckParCount++;
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// This method is creating pipe.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static Pipe CreatePipe(Document doc, XYZ start, XYZ end)
        {
            // The first OtherPipe system type, the first pipe type and the first level in the
            // document are used; if any is missing, the .Id access throws NullReferenceException.
            var pipeTypeId = new FilteredElementCollector(doc).OfClass(typeof(MEPSystemType))
            .Cast<MEPSystemType>().FirstOrDefault((MEPSystemType sysType) => sysType.SystemClassification
            == MEPSystemClassification.OtherPipe);
            var pipeType = new FilteredElementCollector(doc).OfClass(typeof(PipeType)).Cast<PipeType>()
            .FirstOrDefault();
            var level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().FirstOrDefault();

            var pipe = Pipe.Create(doc, pipeTypeId.Id, pipeType.Id, level.Id, start, end);

            try
            {
                // The pipe is set to a fixed size by the "Dimension" parameter name; failures are
                // ignored, so the pipe keeps the type's default size.
                pipe.LookupParameter("Dimension").Set("3 mm");
            }
            catch (Exception)
            {
            }
            return pipe;
        }

        /// <summary>
        /// The geometry inside a GeometryInstance; a top-level object that is no GeometryInstance,
        /// such as the solid of a cut family instance, is searched as it is.
        /// </summary>
        static IEnumerable<GeometryObject> InstanceGeometry(GeometryObject geometryObject)
        {
            return (geometryObject as GeometryInstance)?.GetInstanceGeometry() ?? (IEnumerable<GeometryObject>)new[] { geometryObject };
        }

        /// <summary>
        /// This method is getting the noutral direction of the element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static XYZ NoutralDirection(Element element)
        {
            XYZ Channel_Direction = new XYZ(0.0, 0.0, 0.0);
            Options geometryOptions = new Options();
            foreach (GeometryObject geometryObject in element.get_Geometry(geometryOptions))
            {
                foreach (GeometryObject geometryObject2 in InstanceGeometry(geometryObject))
                {
                    if (geometryObject2 is Solid)
                    {
                        foreach (Autodesk.Revit.DB.Face item in (geometryObject2 as Solid).Faces)
                        {
                            BoundingBoxUV boundingBox = item.GetBoundingBox();
                            UV x = (boundingBox.Max + boundingBox.Min) / 2.0;
                            // The normalized result is thrown away; only FaceNormal of the
                            // matching face is used below.
                            item.ComputeNormal(x).Normalize();
                            // Faces are found by area, rounded to 12 places, matched against
                            // referanceFaceAreaNeutral or referanceFaceAreaNeutralBlend; a family
                            // whose face sizes differ yields no match and the zero vector is
                            // returned.
                            if (Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaNeutral, 12) || Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaNeutralBlend, 12))
                            {
                                // A matching face that is not a PlanarFace gives null from the
                                // cast and throws here.
                                Channel_Direction = (item as PlanarFace).FaceNormal;
                                // This break leaves only the face loop; later solids can still
                                // overwrite Channel_Direction, so the last matching face found
                                // wins.
                                break;
                            }
                        }
                    }
                }
            }
            return Channel_Direction;
        }

        /// <summary>
        /// This method is getting neutral directions, not only 1, but all of that. Cuz of at cable junction, lines have too many noutral directions.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<XYZ> NoutralDirections(Element element)
        {
            // Noutral_Direction_Points is a shared static list that is rebuilt on every call; its
            // entries line up by index with the returned normals, and a caller that needs the
            // points must read them before calling again.
            Noutral_Direction_Points.Clear();
            List<XYZ> Channel_Directions = new List<XYZ>();
            Options geometryOptions = new Options();
            foreach (GeometryObject geometryObject in element.get_Geometry(geometryOptions))
            {
                foreach (GeometryObject geometryObject2 in InstanceGeometry(geometryObject))
                {
                    if (geometryObject2 is Solid)
                    {
                        foreach (Autodesk.Revit.DB.Face item in (geometryObject2 as Solid).Faces)
                        {
                            BoundingBoxUV boundingBox = item.GetBoundingBox();
                            UV x = (boundingBox.Max + boundingBox.Min) / 2.0;
                            item.ComputeNormal(x).Normalize();
                            if (Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaNeutral, 12) || Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaNeutralBlend, 12))
                            {
                                PlanarFace Face = item as PlanarFace;
                                Channel_Directions.Add(Face.FaceNormal);
                                Noutral_Direction_Points.Add(Face.Origin);
                            }
                        }
                    }
                }
            }
            return Channel_Directions;
        }

        /// <summary>
        /// This method is getting the noutral directions and points at the same time.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<XYZ> NoutralDirections_And_Points(Element element)
        {
            List<XYZ> Channel_Directions = new List<XYZ>();
            List<XYZ> XYZs_ = new List<XYZ>();
            Options geometryOptions = new Options();
            foreach (GeometryObject geometryObject in element.get_Geometry(geometryOptions))
            {
                foreach (GeometryObject geometryObject2 in InstanceGeometry(geometryObject))
                {
                    if (geometryObject2 is Solid)
                    {
                        foreach (Autodesk.Revit.DB.Face item in (geometryObject2 as Solid).Faces)
                        {
                            BoundingBoxUV boundingBox = item.GetBoundingBox();
                            UV x = (boundingBox.Max + boundingBox.Min) / 2.0;
                            item.ComputeNormal(x).Normalize();
                            if (Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaNeutral, 12) || Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaNeutralBlend, 12))
                            {
                                PlanarFace Face = item as PlanarFace;
                                Channel_Directions.Add(Face.FaceNormal);
                                XYZs_.Add(Face.Origin);
                            }
                        }
                    }
                }
            }
            // The result is a flat list: the first half holds the face normals and the second half
            // their origins in the same order, so with n matching faces the normal at i pairs with
            // the point at i + n.
            for (int i = 0; i < XYZs_.Count(); i++)
            {
                Channel_Directions.Add(XYZs_[i]);
            }
            return Channel_Directions;
        }

        /// <summary>
        /// This method is gettin the electripcal direction of the line
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static XYZ ElectricalDirection(Element element)
        {
            XYZ Channel_Direction = new XYZ(0.0, 0.0, 0.0);
            Options geometryOptions = new Options();
            foreach (GeometryObject geometryObject in element.get_Geometry(geometryOptions))
            {
                foreach (GeometryObject geometryObject2 in InstanceGeometry(geometryObject))
                {
                    if (geometryObject2 is Solid)
                    {
                        foreach (Autodesk.Revit.DB.Face item in (geometryObject2 as Solid).Faces)
                        {
                            BoundingBoxUV boundingBox = item.GetBoundingBox();
                            UV x = (boundingBox.Max + boundingBox.Min) / 2.0;
                            item.ComputeNormal(x).Normalize();
                            // The electrical face is matched only by its area,
                            // referanceFaceAreaDirection, rounded to 12 places; when no face
                            // matches, the zero vector is returned.
                            if (Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaDirection, 12))
                            {
                                Channel_Direction = (item as PlanarFace).FaceNormal;
                                break;
                            }
                        }
                    }
                }
            }
            return Channel_Direction;
        }

        /// <summary>
        /// This method is  getting the electrical directions of the line but with point values, cuz these lines can be long.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<XYZ> ElectricalDirections(Element element)
        {
            // Electrical_Direction_Points is a shared static list rebuilt on every call; the index
            // of each point matches the index of its normal in the returned list.
            Electrical_Direction_Points.Clear();
            List<XYZ> Channel_Directions = new List<XYZ>();
            Options geometryOptions = new Options();
            foreach (GeometryObject geometryObject in element.get_Geometry(geometryOptions))
            {
                foreach (GeometryObject geometryObject2 in InstanceGeometry(geometryObject))
                {
                    if (geometryObject2 is Solid)
                    {
                        foreach (Autodesk.Revit.DB.Face item in (geometryObject2 as Solid).Faces)
                        {
                            BoundingBoxUV boundingBox = item.GetBoundingBox();
                            UV x = (boundingBox.Max + boundingBox.Min) / 2.0;
                            item.ComputeNormal(x).Normalize();
                            if (Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaDirection, 12))
                            {
                                PlanarFace Face = item as PlanarFace;
                                Channel_Directions.Add(Face.FaceNormal);
                                Electrical_Direction_Points.Add(Face.Origin);
                            }
                        }
                    }
                }
            }
            return Channel_Directions;
        }

        /// <summary>
        /// This method is getting electrical directions and points
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<XYZ> ElectricalDirections_And_Points(Element element)
        {
            List<XYZ> Channel_Directions = new List<XYZ>();
            List<XYZ> XYZs_ = new List<XYZ>();
            Options geometryOptions = new Options();
            foreach (GeometryObject geometryObject in element.get_Geometry(geometryOptions))
            {
                foreach (GeometryObject geometryObject2 in InstanceGeometry(geometryObject))
                {
                    if (geometryObject2 is Solid)
                    {
                        foreach (Autodesk.Revit.DB.Face item in (geometryObject2 as Solid).Faces)
                        {
                            BoundingBoxUV boundingBox = item.GetBoundingBox();
                            UV x = (boundingBox.Max + boundingBox.Min) / 2.0;
                            item.ComputeNormal(x).Normalize();
                            if (Math.Round(item.Area, 12) == Math.Round(referanceFaceAreaDirection, 12))
                            {
                                PlanarFace Face = item as PlanarFace;
                                Channel_Directions.Add(Face.FaceNormal);
                                XYZs_.Add(Face.Origin);
                            }
                        }
                    }
                }
            }
            // As in NoutralDirections_And_Points, normals come first and origins follow, so the
            // count is always even and the point for index i sits at i + count / 2.
            for (int i = 0; i < XYZs_.Count(); i++)
            {
                Channel_Directions.Add(XYZs_[i]);
            }
            return Channel_Directions;
        }

        /// <summary>
        /// This method is checking going the up
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <returns></returns>
        public static bool IsGoingUp(XYZ P1, XYZ P2)
        {
            bool IsGoingUp = false;
            // The height difference is rounded to 2 places before the test, so Z changes below
            // 0.005 count as level; a move up or down both give true, because the sign is dropped.
            if (Math.Round(Math.Abs(P1.Z - P2.Z), 2) > 0)
            {
                IsGoingUp = true;
            }
            else
            {
                IsGoingUp = false;
            }
            return IsGoingUp;
        }

        /// <summary>
        /// This method is modificating the point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static XYZ ModifyPoint(XYZ point)
        {
            double X = point.X;
            double Y = point.Y;
            double Z = point.Z;
            // A coordinate whose ToString uses exponent notation is tiny or huge; it is forced to
            // 0 before rounding to 2 places. Huge values are zeroed as well, not only tiny ones.
            if (X.ToString().Contains("E"))
            {
                X = 0;
            }
            if (Y.ToString().Contains("E"))
            {
                Y = 0;
            }
            if (Z.ToString().Contains("E"))
            {
                Z = 0;
            }
            return new XYZ(Math.Round(X, 2), Math.Round(Y, 2), Math.Round(Z, 2));
        }

        /// <summary>
        /// This method is getting the true point or false point on matchings with compares.
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <returns></returns>
        public static bool DoesPointsEqual(XYZ P1, XYZ P2)
        {
            // Points are compared as concatenated 8-decimal strings, so they are equal only when
            // every coordinate rounds to the same 8 decimals in the current culture's number
            // format.
            string XYZ1 = (P1.X.ToString("0.00000000") + P1.Y.ToString("0.00000000") + P1.Z.ToString("0.00000000"));

            string XYZ2 = (P2.X.ToString("0.00000000") + P2.Y.ToString("0.00000000") + P2.Z.ToString("0.00000000"));


            if (XYZ1.Equals(XYZ2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method is Absolating the Point. (this case >> we can not have negavite values in there)
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static XYZ Abs_of_Point(XYZ Input)
        {
            // The sign of each coordinate is dropped and the result is rounded to 2 places, so
            // (-1.234, 0.5, 2) becomes (1.23, 0.5, 2).
            return new XYZ(Math.Round(Math.Abs(Input.X), 2), Math.Round(Math.Abs(Input.Y), 2), Math.Round(Math.Abs(Input.Z), 2));
        }

        /// <summary>
        /// We are checking our line id is null or not.
        /// for example, if our line id's value is null and we are trying to get a combination from form, We will get the error.
        /// </summary>
        public static bool CheckLineId()
        {
            try
            {
                // When LineId is empty, the current values are added to EditFormParameters as a
                // side effect; calling this more than once without Clear adds the seven entries
                // again each time.
                if (LineId.ToString().Length.Equals(0))
                {
                    AddValues_Edit_Parameters();
                    return false;
                }
            }
            catch (Exception)
            {
                AddValues_Edit_Parameters();
                return false;
            }
            return true;
        }

        /// <summary>
        /// checking lineid if line id of the segment or fitting is null or not when trying to create label
        /// </summary>
        /// <param name="secondvers"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool CheckLineId(bool secondvers, Element element)
        {
            bool SetandControl = false;
            //lineid
            try
            {
                foreach (Parameter neededParameters in element.Parameters)
                {
                    if (neededParameters.Definition.Name.Equals("LineId"))
                    {
                        // AsString returns null for an unset parameter, which counts as empty.
                        int length = (neededParameters.AsString() ?? string.Empty).Length;
                        if (length.Equals(0))
                        {
                            SetandControl = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception) { }
            //ampere code
            try
            {
                foreach (Parameter neededParameters in element.Parameters)
                {
                    if (neededParameters.Definition.Name.Equals("EL_NominalCurrentCode"))
                    {
                        // An unset code reads as 0, so an unset or zero code sets the flag.
                        int length = neededParameters.AsInteger();
                        if (length.Equals(0))
                        {
                            length = neededParameters.AsInteger();
                            if (length.Equals(0))
                            {
                                SetandControl = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            //ampere
            try
            {
                foreach (Parameter neededParameters in element.Parameters)
                {
                    if (neededParameters.Definition.Name.Equals("EL_NominalCurrent"))
                    {
                        // An unset current reads as 0, so an unset or zero current sets the flag.
                        if (neededParameters.AsDouble().Equals(0.0))
                        {
                            SetandControl = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception) { }
            return SetandControl;
        }

        /// <summary>
        /// ADD ALL PARAMETERS LiNEID, LINENAME, AMPERAGE ETC.
        /// Ayar menüsü -->> Parametreler ID kartları
        /// </summary>
        static void AddValues_Edit_Parameters()
        {
            //lineid
            EditFormParameters.Add(LineId.ToString());
            //ampere code
            EditFormParameters.Add(EL_NominalCurrentCode.ToString());
            //busbarmeterial
            EditFormParameters.Add(EL_BusbarMaterial.ToString());
            //IPrate
            EditFormParameters.Add(EL_IPRate.ToString());
            //current
            EditFormParameters.Add(EL_NominalCurrent.ToString());
            //barcount
            EditFormParameters.Add(EL_BarCount.ToString());
            //line name
            EditFormParameters.Add(Line_Name);
        }

        /// <summary>
        /// this method returns the angle according to the neutral direction values from the element of element 1. 
        /// </summary>
        /// <param name="element1"></param>
        /// <param name="element2"></param>
        /// <returns></returns>
        public static double AngleBetweenElement(Element element1, Element element2)
        {
            XYZ N1 = NoutralDirection(element1);
            XYZ N2 = NoutralDirection(element2);
            // AngleTo gives radians between 0 and pi; if either element has no matching neutral
            // face, its direction is the zero vector.
            return N1.AngleTo(N2);
        }

        /// <summary>
        /// this method returns according the neutral direction values from the element of element 1 and element 2.
        /// now the element of element 1 is dynamic
        /// </summary>
        /// <param name="NoutralRefDirection"></param>
        /// <param name="element2"></param>
        /// <returns></returns>
        public static double AngleBetweenElement(XYZ NoutralRefDirection, Element element2)
        {
            XYZ cableTray2 = NoutralDirection(element2);
            return NoutralRefDirection.AngleTo(cableTray2);
        }

        /// <summary>
        /// this method returns according the neutral direction values from the element of element 1 and element 2.
        /// now the element of element 1 is dynamic And  this is a XYZ. Not an element.
        /// if you need this method, you will need it the element 1 or element 2 is XYZ not element instance.
        /// </summary>
        /// <param name="NoutralRefDirection"></param>
        /// <param name="element2"></param>
        /// <returns></returns>
        public static double AngleBetweenElement(XYZ NoutralRefDirection, XYZ element2)
        {
            return NoutralRefDirection.AngleTo(element2);
        }

        /// <summary>
        /// this method is convert the values from angle to radians.
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static double ConvertToRadians(double angle)
        {
            return (Math.PI / 180) * angle;
        }

        /// <summary>
        /// this method returns the distance between two points.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static double Distance(XYZ first, XYZ second)
        {
            return first.DistanceTo(second);
        }
        /// <summary>
        /// this method returnsthe distance between a connector and a point
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static double Distance(Connector first, XYZ second)
        {
            return first.Origin.DistanceTo(second);
        }

        /// <summary>
        /// this method returns the distance between two connectors.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static double Distance(Connector first, Connector second)
        {
            return first.Origin.DistanceTo(second.Origin);
        }

        /// <summary>
        /// this method checks element is t feeder module.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool ElementIsTModule(Element element)
        {
            try
            {
                // Parts that are not a FamilyInstance throw on the cast and count as not a T
                // module; the test is a case-sensitive substring match on the family name.
                if (((FamilyInstance)element).Symbol.FamilyName.Contains("Feeder T")) { return true; } else { return false; }
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// this method checks element is transition angle module.
        /// </summary>
        public static bool ElementIsTransitionAngle(Element element)
        {
            try
            {
                // This is the same case-sensitive substring test as above; parts that are not a
                // FamilyInstance give false.
                if (((FamilyInstance)element).Symbol.FamilyName.Contains("TransitionAngle")) { return true; } else { return false; }
            }
            catch (Exception) { return false; }
        }
        public static Element Split_First_Element = null;
        public static List<string> EditFormParameters = new List<string>();
        #endregion
    }
}

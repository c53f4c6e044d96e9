/*
 * A platform external command that replaces chains of connected cable tray pieces with single new
 * trays drawn end to end. Execute has the user pick one element, then gathers every cable tray
 * fitting whose "kontrol" text matches the pick. For each fitting connector, TMod walks the chain
 * into allEle until it reaches another fitting or an open end, and SplitMethod(Connector, Element)
 * detaches that run, draws one tray over it and connects it to the fittings. With no such fitting,
 * CableArray walks out from the picked piece to both open ends, and the parameterless SplitMethod
 * draws one tray between them. The walks share the fields last, gec and connected, mark visited
 * ids in idSsProcess and queue old pieces in elementListControlDuct, which Execute deletes before
 * committing its single transaction; end connectors pass between methods through the static
 * ElementInfo fields.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;

namespace ZalraRel.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	class Join : IExternalCommand
	{
		/// <summary>
		/// Set at the start of each Execute; every helper that takes no document argument reads doc
		/// from here.
		/// </summary>
		private UIDocument uiDoc;
		private Autodesk.Revit.DB.Document doc;
		/// <summary>
		/// Fittings whose kontrol text matches the picked element; each one is a starting point for
		/// a join run.
		/// </summary>
		private List<Element> elementListFirsts = new List<Element>();
		/// <summary>
		/// Ids already visited by the walks, plus each new tray. An element whose id is listed here
		/// is never entered again, which keeps a walk from turning back toward where it came from.
		/// </summary>
		private List<ElementId> idSsProcess = new List<ElementId>();
		/// <summary>
		/// Straight pieces that TMod collected for the current connector's run.
		/// SplitMethod(Connector, Element) uses its first entry as the template, and Execute clears
		/// the list after each run.
		/// </summary>
		private List<Element> allEle = new List<Element>();
		/// <summary>
		/// Stops TMod's inner scan once a fitting or open end is found; TMod clears it when it
		/// starts.
		/// </summary>
		bool flag2;
		private UsageCalculater click_calculator = new UsageCalculater();
		/// <summary>
		/// last is the element the walk currently stands on and gec the one it came from. Both are
		/// reset to the starting element before each connector is walked.
		/// </summary>
		Element last, gec;
		/// <summary>
		/// The connector most recently read from another element's references during a walk.
		/// </summary>
		Connector connected;
		ElementId lastId, gecId;

		int fir;
		private Autodesk.Revit.ApplicationServices.Application app;
		/// <summary>
		/// Elements queued for deletion. Execute deletes each one just before committing and
		/// ignores any per-element failure.
		/// </summary>
		private List<Element> elementListControlDuct = new List<Element>();

		/// <summary>
		/// Every path returns Succeeded except a failure inside the transaction, which rolls back
		/// and returns Failed with the exception text in message. Cancelling the pick throws, and
		/// the inner catch turns that into Succeeded with nothing changed.
		/// </summary>
		public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			UIApplication uiApp = commandData.Application;
			uiDoc = commandData.Application.ActiveUIDocument;
			app = commandData.Application.Application;
            UIDocument uidocument = commandData.Application.ActiveUIDocument;
            doc = uiDoc.Document;

			#region [bölünen tel buradan başlıyor...]

            try
            {
                if (Helper.DocumentIsRevitProject(commandData))
                {
                    Element icerde = null;
                    try
                    {
                        icerde = doc.GetElement(uiDoc.Selection.PickObject(ObjectType.Element));
                        if (icerde != null)
                        {
                            // Elements that Helper.ElementControl rejects end the command with a
                            // notice and no model change.
                            if (Helper.ElementControl(icerde))
                            {
                                click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);

                                Parameter ParameterOfElement = icerde.LookupParameter("kontrol");

                                // An element that has the parameter but no text ends the command
                                // with a notice. An element lacking the parameter makes AsString
                                // throw on null, and the catch below returns Succeeded.
                                if (ParameterOfElement.AsString() == null)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please try to split lines which created with VELVEREN Cable Tray Plug-In!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    return Autodesk.Revit.UI.Result.Succeeded;
                                }

                                Flag.splitHandler = true;
                                string kayas = icerde.LookupParameter("Sp").AsValueString();

                                // Collects every family instance that shares this kontrol text and
                                // lies in the cable tray fitting category; CheckParameter rejects
                                // elements without the parameter.
                                foreach (Element el2 in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(a => CheckParameter(a, ParameterOfElement.AsString())))
                                {
                                    elementListFirsts.Add(el2);
                                }


                                // All creation, disconnection and deletion happens in this one
                                // transaction. A failure inside rolls it all back and is reported
                                // as the command's failure.
                                Transaction ts = new Transaction(doc, "12");
                                ts.Start();

                                try
                                {
                                    // Each matched fitting is handled connector by connector. TMod
                                    // walks from the connector to the next fitting or open end,
                                    // and a non-empty run is merged and cleared before the next
                                    // connector starts.
                                    for (int i = 0; i < elementListFirsts.Count; i++)
                                    {
                                        ConnectorSet connectors = GetConnectors(elementListFirsts[i]);
                                        idSsProcess.Add(elementListFirsts[i].Id);
                                        foreach (Connector c in connectors)
                                        {
                                            // Both walk pointers restart at the fitting, so TMod's
                                            // first step leaves it through this connector.
                                            last = elementListFirsts[i];
                                            gec = elementListFirsts[i];
                                            TMod(doc, c);
                                            if (allEle.Count != 0)
                                            {
                                                SplitMethod(c, elementListFirsts[i]);
                                                allEle.Clear();
                                            }
                                        }
                                        elementListFirsts[i].LookupParameter("Sp").Set(0);
                                    }

                                    // With no matching fitting, the picked line has free ends. Its
                                    // connectors are walked in turn: the first (enterance 0) fills
                                    // the start end in ElementInfo, the next fills the far end,
                                    // and then one tray is drawn between them.
                                    if (elementListFirsts.Count == 0)
                                    {
                                        ConnectorSet cItr = GetConnectors(icerde);
                                        int enterance = 0;
                                        // The picked piece is queued for deletion and marked
                                        // visited, so neither walk enters it again.
                                        elementListControlDuct.Add(icerde);
                                        idSsProcess.Add(icerde.Id);
                                        foreach (Connector c in cItr)
                                        {
                                            last = icerde;
                                            gec = icerde;
                                            CableArray(enterance, c);
                                            enterance++;
                                        }
                                        SplitMethod();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ts.RollBack();
                                    Flag.splitHandler = false;
                                    message = ex.Message;
                                    return Autodesk.Revit.UI.Result.Failed;
                                }
                                // Deletion runs after all walks and new trays are done, because
                                // they still read the old pieces. A failing Delete, such as for an
                                // id listed twice, is skipped.
                                foreach (Element elem in elementListControlDuct)
                                {
                                    try
                                    {
                                        doc.Delete(elem.Id);
                                    }
                                    catch
                                    {

                                    }
                                }
                                ts.Commit();

                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                return Autodesk.Revit.UI.Result.Succeeded;
                            }

                        }
                    }
                    catch
                    {
                        return Autodesk.Revit.UI.Result.Succeeded;
                    }
                }
            }
            catch
            {

            }
			#endregion
			// Reached after a commit, or after an exception from the outer block. The rollback
			// path clears this flag itself.
			Flag.splitHandler = false;

			return Result.Succeeded;
		}

		/// <summary>
		/// Returns true only when the element's kontrol text equals parameter and the element is a
		/// cable tray fitting. A missing parameter throws inside the check and yields false.
		/// </summary>
		public bool CheckParameter(Element a, string parameter)
		{
			bool flag = false;
			try
			{
				if (a.LookupParameter("kontrol").AsString() == parameter)
				{
					if (CheckJoinInstance(a))
					{
						flag = true;
						return true;
					}
				}
			}
			catch
			{
				return false;
			}
			if (flag)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

        /// <summary>
        /// Copies the projection line color that the active view overrides for eId onto a fresh
        /// override for id. Any other overrides on id are replaced, and any failure, such as a view
        /// that refuses overrides, is ignored.
        /// </summary>
        private void ChangeElementColor(Autodesk.Revit.DB.Document doc, ElementId eId, ElementId id)
        {
            try
            {
                Color lineColor = doc.ActiveView.GetElementOverrides(eId).ProjectionLineColor;
                
                OverrideGraphicSettings overrides = new OverrideGraphicSettings();
                overrides.SetProjectionLineColor(lineColor);

                doc.ActiveView.SetElementOverrides(id, overrides);
            }
            catch
            {
                
            }
        }

		/// <summary>
		/// Walks from the start piece through getCon to the open end on that side. sayac 0 stores
		/// the end as the start (myConnector, conFirstElement); any other value stores it as the
		/// far end (connected, conLastElement). Every piece passed, the open-ended one included, is
		/// marked visited and queued for deletion.
		/// </summary>
		public void CableArray(int sayac, Connector getCon)
		{
			bool flag = false;
			ConnectorSetIterator csi = getCon.AllRefs.ForwardIterator();

			// A connected connector moves the walk to the first unvisited owner among its
			// references. An open connector is itself the end. If the neighbor behind getCon is
			// already visited, flag stops the walk and nothing is stored for that side.
			if (getCon.IsConnected)
			{
				while (csi.MoveNext())
				{
					int seen = 0;
					connected = csi.Current as Connector;
					lastId = connected.Owner.Id;
					gecId = gec.Id;

					if (lastId != last.Id)
					{
						foreach (ElementId elemId in idSsProcess)
						{
							if (lastId == elemId)
							{
								seen = 1;
								flag = true;
								break;
							}
						}
						if (seen != 1)
						{
							idSsProcess.Add(connected.Owner.Id);
							elementListControlDuct.Add(connected.Owner);
							gec = last;
							last = connected.Owner;
							break;
						}
					}
				}
			}
			else
			{
				if (sayac == 0)
				{
					ElementInfo.myConnector = getCon;
					ElementInfo.conFirstElement = getCon.Owner;
				}
				else
				{
					ElementInfo.connected = getCon;
					ElementInfo.conLastElement = getCon.Owner;
				}
				elementListControlDuct.Add(getCon.Owner);
				flag = true;
			}
			bool flag2 = false;
			// Each pass scans the current piece's connectors. The connector leading back is
			// skipped because its neighbor is already in idSsProcess, so connected ones only step
			// forward, and the first open connector found ends the walk.
			do
			{
				if (flag == true)
				{
					break;
				}
				ConnectorSet csL = GetConnectors(last);
				foreach (Connector cha in csL)
				{
					if (cha.IsConnected)
					{
						ConnectorSetIterator csi2 = cha.AllRefs.ForwardIterator();
						int seen = 0;

						while (csi2.MoveNext())
						{
							connected = csi2.Current as Connector;
							lastId = connected.Owner.Id;
							if (lastId != last.Id)
							{
								foreach (ElementId elemId in idSsProcess)
								{
									if (lastId == elemId)
									{
										seen = 1;
										break;
									}
								}
								if (seen != 1)
								{
									idSsProcess.Add(connected.Owner.Id);
									gec = last;
									last = connected.Owner;
									elementListControlDuct.Add(connected.Owner);
								}
							}
						}
					}
					else
					{
						if (sayac == 0)
						{
							ElementInfo.myConnector = cha;
							ElementInfo.conFirstElement = cha.Owner;
						}
						else
						{
							ElementInfo.connected = cha;
							ElementInfo.conLastElement = cha.Owner;
						}
						elementListControlDuct.Add(cha.Owner);
						flag2 = true;
						break;
					}
				}
			} while (flag2 != true);
		}

		/// <summary>
		/// Draws one tray from ElementInfo.myConnector to ElementInfo.connected, so CableArray must
		/// have filled both ends first. The tray uses the type whose name matches the start piece,
		/// the start piece's start level, and the start piece's size and parameters through
		/// kontrol. Any exception leaves to Execute, which rolls back.
		/// </summary>
		public void SplitMethod()
		{
			try
			{
				List<Element> eList = new List<Element>();
				CableTrayType curType = null;

				int typeIndex = 0;
				while (true)
				{
					// The first tray type whose name equals the start piece's name is used. With
					// no match, ElementAt eventually throws, and Execute rolls the join back.
					if (new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(a => a.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(typeIndex).Name == ElementInfo.conFirstElement.Name)
					{
						curType = new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(a => a.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(typeIndex);
						break;
					}
					new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(a => a.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(typeIndex);
					typeIndex++;
				}
				CableTray ct = null;
				CableTray cb = ElementInfo.conFirstElement as CableTray;
				// The new trays take the start piece's start level.
				ElementId ontypeId = cb.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId();
				Curve curv = (cb.Location as Autodesk.Revit.DB.LocationCurve).Curve;
				Line line = curv as Line;
				ct = CableTray.Create(doc, curType.Id, line.GetEndPoint(0), line.GetEndPoint(1), ontypeId);
				Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).First() as Level;
				Parameter midparameter = ElementInfo.conFirstElement.LookupParameter(ElevationNames.middleElevation);
				Parameter upparameter = ElementInfo.conFirstElement.LookupParameter(ElevationNames.topElevation);
				Parameter belowparameter = ElementInfo.conFirstElement.LookupParameter(ElevationNames.bottomElevation);
				double n2, a2, c2;
				n2 = midparameter.AsDouble();
				a2 = upparameter.AsDouble();
				c2 = belowparameter.AsDouble();


				// Only magnitudes are kept. Each value is then rounded to 7 places through decimal
				// so that elevations differing by float noise compare equal: 0.30000000001 and 0.3
				// both become 0.3. A value that prints in exponent form, such as 1E-08, fails
				// decimal.Parse, and all three keep their unrounded values.
				if (n2 < 0)
				{
					n2 *= -1;
				}
				if (a2 < 0)
				{
					a2 *= -1;
				}
				if (c2 < 0)
				{
					c2 *= -1;
				}
				try
				{
					n2 = (double)Math.Round(decimal.Parse(n2.ToString()), 7);
					a2 = (double)Math.Round(decimal.Parse(a2.ToString()), 7);
					c2 = (double)Math.Round(decimal.Parse(c2.ToString()), 7);
				}
				catch
				{

				}
				bool va = false;

				// ct2 is the joining tray. Its two connectors are read in set order as cs4 and
				// cs5.
				CableTray ct2 = CableTray.Create(doc, curType.Id, ElementInfo.myConnector.Origin, ElementInfo.connected.Origin, ontypeId);
				eList.Add(ct2);
				Line a1d = (ct2.Location as Autodesk.Revit.DB.LocationCurve).Curve as Line;
				ConnectorSet cs3 = GetConnectors(ct2);

				Connector csnew = null;
				Connector cs4 = null, cs5 = null;
				int enterance3 = 0;
				foreach (Connector cn in cs3)
				{
					csnew = cn;
					if (enterance3 == 0)
					{
						cs4 = cn;
					}
					else
					{
						cs5 = cn;
					}
					enterance3++;
				}
				// csnew is chosen by height. When cs4 is not primary, the lower end is taken (cs5
				// when the heights are equal); otherwise the higher end is taken (cs4 when equal).
				// Its origin is the pivot for the rotation below.
				if (cs4.GetMEPConnectorInfo().IsPrimary == false)
				{
					if (cs4.Origin.Z < cs5.Origin.Z)
					{
						csnew = cs4;

					}
					else
					{
						csnew = cs5;
					}
				}
				else
				{
					if (cs4.Origin.Z < cs5.Origin.Z)
					{
						csnew = cs5;
					}
					else
					{
						csnew = cs4;
					}
				}


				// Equal middle and top elevations, or equal middle and bottom ones, is the case
				// where the pieces are turned. When all three differ, ct2 keeps the orientation
				// Create gave it.
				if (c2 == n2 || a2 == n2)
				{
					ConnectorSet cs6 = GetConnectors(ElementInfo.conFirstElement);
					Connector cs7 = null, cs8 = null;
					int enterance5 = 0;
					if (va == false)
					{
						foreach (Connector cn in cs6)
						{
							if (enterance5 == 0)
							{
								cs7 = cn;
							}
							else
							{
								cs8 = cn;
							}
							enterance5++;
						}
						// cs7 ends up as the higher of the start piece's two connectors.
						// RotateInstance builds its turn axis from cs7's X basis.
						if (cs7.Origin.Z < cs8.Origin.Z)
						{
							cs7 = cs8;
						}
						RotateInstance(doc, ElementInfo.conFirstElement, cs7, 90);
						va = true;
					}
					Line l1 = (ElementInfo.conFirstElement.Location as Autodesk.Revit.DB.LocationCurve).Curve as Line;
					XYZ bX = csnew.CoordinateSystem.BasisX;
					XYZ helpaxis = bX.CrossProduct(l1.Direction);
					XYZ directionvector = csnew.Origin;
					try
					{
						// ct2 turns by the angle between the two curve normals. Within 0.05 rad of
						// zero, the axis runs through csnew along the X basis crossed with the
						// start piece's direction. An angle equal to pi after rounding to 10
						// places turns it about its own curve, since the normals' cross product is
						// then zero. Any other angle uses that cross product through csnew.
						// Failures are swallowed.
						XYZ d3 = (ElementInfo.conFirstElement as CableTray).CurveNormal;
						XYZ d4 = ct2.CurveNormal;
						double angle4 = d3.AngleTo(d4);

						if (velveren(angle4, 0, 0.05) == false)
						{
							double pi = Math.PI;
							angle4 = (double)Math.Round(decimal.Parse(angle4.ToString()), 10);
							pi = (double)Math.Round(decimal.Parse(pi.ToString()), 10);
							if (angle4 != pi)
							{
								XYZ new3 = d4.CrossProduct(d3);
								Line line5 = Autodesk.Revit.DB.Line.CreateBound(directionvector, directionvector.Add(new3));
								Autodesk.Revit.DB.ElementTransformUtils.RotateElement(doc, ct2.Id, line5, angle4);
							}
							else
							{
								XYZ new3 = d4.CrossProduct(d3);
								Line line5 = Autodesk.Revit.DB.Line.CreateBound((ct2.Location as LocationCurve).Curve.GetEndPoint(0), (ct2.Location as LocationCurve).Curve.GetEndPoint(1));
								Autodesk.Revit.DB.ElementTransformUtils.RotateElement(doc, ct2.Id, line5, angle4);
							}
						}
						else
						{
							Line line5 = Autodesk.Revit.DB.Line.CreateBound(directionvector, directionvector.Add(helpaxis));
							Autodesk.Revit.DB.ElementTransformUtils.RotateElement(doc, ct2.Id, line5, angle4);
						}
					}
					catch
					{

					}
				}
				// Copies size, texts and line color from the start piece. Marking ct2 visited
				// keeps later walks from entering it.
				kontrol(doc, ElementInfo.conFirstElement, ct2);
				idSsProcess.Add(ct2.Id);
				elementListControlDuct.Add(cb);
				elementListControlDuct.Add(ct);
			}
			catch
			{
				throw;
			}

		}

		/// <summary>
		/// Walks from the current element through getCon, adding each straight piece passed to
		/// allEle, until it meets a cable tray fitting or a piece with an open connector. The
		/// element and connector where it stops go to ElementInfo.conLastElement and
		/// ElementInfo.connected, and SplitMethod draws toward them.
		/// </summary>
		public void TMod(Document document, Connector getCon)
		{
			bool flag = false;
			flag2 = false;
			ConnectorSetIterator csi = getCon.AllRefs.ForwardIterator();
			// A fitting directly behind getCon stops the walk at once with allEle empty, so
			// Execute draws nothing for this connector.
			while (csi.MoveNext())
			{
				int seen = 0;
				connected = csi.Current as Connector;
				lastId = connected.Owner.Id;
				gecId = gec.Id;

				if (lastId != last.Id)
				{
					foreach (ElementId elemId in idSsProcess)
					{
						if (lastId == elemId)
						{
							seen = 1;
							flag = true;
							break;
						}
					}
					if (seen != 1)
					{
						if (CheckJoinInstance(connected.Owner) == true)
						{
							ElementInfo.conLastElement = connected.Owner;
							ElementInfo.connected = connected;
							flag = true;
							break;
						}
						idSsProcess.Add(connected.Owner.Id);
						elementListControlDuct.Add(connected.Owner);
						gec = last;
						last = connected.Owner;
						allEle.Add(last);
						break;
					}
				}

			}
			bool flag3 = false;
			// Each pass scans the current piece. Its connector back to the previous piece leads to
			// a visited id and is skipped, so the walk only moves forward until flag3 is set.
			do
			{
				if (flag == true)
				{

					break;
				}
				ConnectorSet cse = GetConnectors(last);
				flag3 = false;
				foreach (Connector cha in cse)
				{
					if (cha.IsConnected)
					{
						ConnectorSetIterator csi2 = cha.AllRefs.ForwardIterator();
						while (csi2.MoveNext())
						{
							int seen = 0;
							connected = csi2.Current as Connector;
							lastId = connected.Owner.Id;
							gecId = gec.Id;
							if (lastId != last.Id)
							{
								foreach (ElementId elemId in idSsProcess)
								{
									if (lastId == elemId)
									{
										seen = 1;
										break;
									}
								}
								if (seen != 1)
								{
									if (CheckJoinInstance(connected.Owner) == true)
									{
										ElementInfo.conLastElement = connected.Owner;
										ElementInfo.connected = connected;
										// flag2 is the class field, not a local; TMod clears it
										// at its start, so a value from an earlier call does not
										// break this walk early.
										flag2 = true;
										flag3 = true;
										break;
									}
									idSsProcess.Add(connected.Owner.Id);
									elementListControlDuct.Add(connected.Owner);
									gec = last;
									last = connected.Owner;
									allEle.Add(last);
									break;
								}
							}
						}
						// A fitting found by the inner scan also stops the scan of the piece's
						// remaining connectors.
						if (flag2)
						{
							break;
						}
					}
					else
					{
						idSsProcess.Add(cha.Owner.Id);
						elementListControlDuct.Add(cha.Owner);
						// An open-ended piece is merged only when its type name contains
						// "VELVEREN". It is always queued for deletion either way.
						if ((cha.Owner.Name).Contains("VELVEREN"))
						{
							allEle.Add(cha.Owner);
						}
						ElementInfo.conLastElement = cha.Owner;
						ElementInfo.connected = cha;
						flag2 = true;
						flag3 = true;
						break;
					}
					if (flag2 == true)
					{
						break;
					}
				}
			} while (flag3 != true);

		}

		/// <summary>
		/// Only family instances in the cable tray fitting category give true. For any other
		/// element the cast yields null, and the exception this throws returns false.
		/// </summary>
		public bool CheckJoinInstance(Element e)
		{
			try
			{
				if ((e as FamilyInstance).Category.Id == new ElementId(BuiltInCategory.OST_CableTrayFitting))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Merges the run in allEle. It first detaches every piece from all neighbors except last,
		/// which frees the fitting's connector. It then draws a tray from firstCon to
		/// ElementInfo.connected using the first piece's type name and level, copies size and
		/// parameters, and connects the tray between bas and any stopping fitting. It returns null
		/// when it does not throw.
		/// </summary>
		public List<Element> SplitMethod(Connector firstCon, Element bas)
		{
			try
			{
				foreach (Element inAllElement in allEle)
				{
					foreach (Connector d in GetConnectors(inAllElement))
					{
						if (d.IsConnected)
						{
							ConnectorSetIterator csi = d.AllRefs.ForwardIterator();
							while (csi.MoveNext())
							{
								Connector connected = csi.Current as Connector;
								ElementId lastId = connected.Owner.Id;
								ElementId gecId = gec.Id;

								if (lastId != last.Id)
								{
									try
									{
										d.DisconnectFrom(connected);
									}
									catch
									{

									}
								}
							}
						}
					}
				}

				List<Element> eList = new List<Element>();
				eList.Add(bas);
				CableTrayType curType = null;
				int typeIndex = 0;
				while (true)
				{
					// allEle.First(), the piece next to the fitting, supplies the type name,
					// level, elevations, size and template line for the new tray.
					if (new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(trayType => trayType.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(typeIndex).Name == allEle.First().Name)
					{
						curType = new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(trayType => trayType.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(typeIndex);
						break;
					}
					new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(trayType => trayType.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(typeIndex);
					typeIndex++;
				}
				CableTray ct = null;
				CableTray firstTray = (allEle.First() as CableTray);
				ElementId ontypeId = firstTray.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId();
				Curve curv = (firstTray.Location as Autodesk.Revit.DB.LocationCurve).Curve;
				Line line = curv as Line;

				ct = CableTray.Create(doc, curType.Id, line.GetEndPoint(0), line.GetEndPoint(1), ontypeId);
				Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).First() as Level;
				Parameter midparameter = allEle.First().LookupParameter(ElevationNames.middleElevation);
				Parameter upparameter = allEle.First().LookupParameter(ElevationNames.topElevation);
				Parameter belowparameter = allEle.First().LookupParameter(ElevationNames.bottomElevation);
				double n, a, c;
				n = midparameter.AsDouble();
				a = upparameter.AsDouble();
				c = belowparameter.AsDouble();


				if (n < 0)
				{
					n *= -1;
				}
				if (a < 0)
				{
					a *= -1;
				}
				if (c < 0)
				{
					c *= -1;
				}
				try
				{
					n = (double)Math.Round(decimal.Parse(n.ToString()), 7);
					a = (double)Math.Round(decimal.Parse(a.ToString()), 7);
					c = (double)Math.Round(decimal.Parse(c.ToString()), 7);
				}
				catch
				{

				}
				bool va = false;
				if (c == n || a == n)
				{
					ConnectorSet cs6 = GetConnectors(allEle.First());
					Connector cs7 = null, cs8 = null;
					int enterance5 = 0;
					if (va == false)
					{
						foreach (Connector cn in cs6)
						{
							if (enterance5 == 0)
							{
								cs7 = cn;
							}
							else
							{
								cs8 = cn;
							}
							enterance5++;
						}
						if (cs7.Origin.Z < cs8.Origin.Z)
						{
							cs7 = cs8;
						}
						RotateInstance(doc, allEle.First(), cs7, 90);
						va = true;
					}
				}

				// The tray runs from the fitting's own connector to the connector where the walk
				// stopped.
				CableTray ct2 = CableTray.Create(doc, curType.Id, firstCon.Origin, ElementInfo.connected.Origin, ontypeId);
				eList.Add(ct2);
				Line line2 = (ct2.Location as Autodesk.Revit.DB.LocationCurve).Curve as Line;
				ConnectorSet cs3 = GetConnectors(ct2);

				Connector csnew = null;

				Connector cs4 = null, cs5 = null;
				int enterance3 = 0;
				foreach (Connector cn in cs3)
				{
					csnew = cn;
					if (enterance3 == 0)
					{
						cs4 = cn;
					}
					else
					{
						cs5 = cn;
					}
					enterance3++;
				}

				if (cs4.GetMEPConnectorInfo().IsPrimary == false)
				{
					if (cs4.Origin.Z < cs5.Origin.Z)
					{
						csnew = cs4;

					}
					else
					{
						csnew = cs5;
					}
				}
				else
				{
					if (cs4.Origin.Z < cs5.Origin.Z)
					{
						csnew = cs5;
					}
					else
					{
						csnew = cs4;
					}
				}


				if (c == n || a == n)
				{
					Line l1 = (allEle.First().Location as Autodesk.Revit.DB.LocationCurve).Curve as Line;
					XYZ bX = csnew.CoordinateSystem.BasisX;
					XYZ helpaxis = bX.CrossProduct(l1.Direction);
					XYZ directionvector = csnew.Origin;
					try
					{
						XYZ d3 = (allEle.First() as CableTray).CurveNormal;
						XYZ d4 = ct2.CurveNormal;
						double angle4 = d3.AngleTo(d4);

						if (velveren(angle4, 0, 0.05) == false)
						{
							double pi = Math.PI;
							angle4 = (double)Math.Round(decimal.Parse(angle4.ToString()), 10);
							pi = (double)Math.Round(decimal.Parse(pi.ToString()), 10);
							if (angle4 != pi)
							{
								XYZ new3 = d4.CrossProduct(d3);
								Line line5 = Autodesk.Revit.DB.Line.CreateBound(directionvector, directionvector.Add(new3));
								Autodesk.Revit.DB.ElementTransformUtils.RotateElement(doc, ct2.Id, line5, angle4);
							}
							else
							{
								XYZ new3 = d4.CrossProduct(d3);
								Line line5 = Autodesk.Revit.DB.Line.CreateBound((ct2.Location as LocationCurve).Curve.GetEndPoint(0), (ct2.Location as LocationCurve).Curve.GetEndPoint(1));
								Autodesk.Revit.DB.ElementTransformUtils.RotateElement(doc, ct2.Id, line5, angle4);
							}
						}
						else
						{
							Line line5 = Autodesk.Revit.DB.Line.CreateBound(directionvector, directionvector.Add(helpaxis));
							Autodesk.Revit.DB.ElementTransformUtils.RotateElement(doc, ct2.Id, line5, angle4);
						}
					}
					catch
					{

					}
					// In the rotated case the first piece is queued here and again below, so it
					// can appear twice in the deletion list.
					elementListControlDuct.Add(allEle.First());
				}
				kontrol(doc, allEle.First(), ct2);
				idSsProcess.Add(ct2.Id);

				// eList holds bas, the new tray and, when the walk stopped at a fitting, that
				// fitting. Connection failures are ignored, which leaves the tray placed but not
				// joined.
				if (CheckJoinInstance(ElementInfo.conLastElement))
				{
					eList.Add(ElementInfo.conLastElement);
				}
				try
				{
					ConnectConnectors(eList);
				}
				catch
				{

				}

				elementListControlDuct.Add(firstTray);
				elementListControlDuct.Add(ct);
			}
			catch
			{
				throw;
			}
			return null;

		}

		/// <summary>
		/// For each neighboring pair in ele, joins the closest pair of connectors that face
		/// opposite ways, meaning a negative dot product of their Z axes. Ends 0.01 apart and
		/// facing each other win over ends 0 apart facing the same way. When no pair faces opposite
		/// ways, closestC1 stays null and the resulting exception is swallowed.
		/// </summary>
		public void ConnectConnectors(List<Element> ele)
		{
			for (int i = 0; i < ele.Count() - 1; i++)
			{
				ConnectorSet c1 = GetConnectors(ele[i]), c2 = GetConnectors(ele[i + 1]);
				Connector closestC1 = null, closestC2 = null;
				double minDis = double.MaxValue;

				foreach (Connector con1 in c1)
				{
					foreach (Connector con2 in c2)
					{
						double dis = con1.Origin.DistanceTo(con2.Origin);
						if (dis < minDis && con1.CoordinateSystem.BasisZ.DotProduct(con2.CoordinateSystem.BasisZ) < 0)
						{
							closestC1 = con1;
							closestC2 = con2;
							minDis = dis;
						}
					}
				}
				try
				{
					closestC1.ConnectTo(closestC2);
				}
				catch
				{

				}
			}
		}

		/// <summary>
		/// One record per connector of an element: the element, its kind (1 for a tray or fitting,
		/// 2 for another family instance), the connector, and another element's End or Curve
		/// connector linked to it. orig_my is the instance transform origin and stays null for
		/// trays.
		/// </summary>
		public class C2CElemId
		{
			public ElementId elem_my = null;
			public int elem_my_type = 0;
			public Connector con_my = null;
			public Connector con_other = null;
			public ElementId owner_other = null;
			public XYZ orig_my = null;
		}

		/// <summary>
		/// Collects, depth first, the ids of elements reachable through connectors from ee, ee
		/// included. restrace is both the visited set and the result, so each id is added once.
		/// Recursion depth grows with chain length.
		/// </summary>
		public static List<ElementId> TraceElems(Document doc, Element ee, List<ElementId> restrace)
		{

			restrace.Add(ee.Id);

			foreach (C2CElemId c2cid in FindConElems(ee))
				if (c2cid.owner_other != null && !restrace.Contains(c2cid.owner_other))
					TraceElems(doc, doc.GetElement(c2cid.owner_other), restrace);


			return restrace;
		}

		/// <summary>
		/// Returns null for a null element or one that is neither a cable tray nor a family
		/// instance. When a connector links to several others, each later End or Curve reference
		/// owned by another element overwrites the earlier one, so the record keeps the last.
		/// </summary>
		public static List<C2CElemId> FindConElems(Element fi)
		{
			if (fi == null) return null;

			List<C2CElemId> ret = new List<C2CElemId>();

			ConnectorSet cs = null;
			Transform tf = null;
			int elem_type = 1;
			if (fi is Autodesk.Revit.DB.Electrical.CableTray)
			{
				cs = (fi as Autodesk.Revit.DB.Electrical.CableTray).ConnectorManager.Connectors;
			}
			else if (fi is FamilyInstance)
			{
				tf = (fi as FamilyInstance).GetTransform();
				if (is_element_of_category(fi, BuiltInCategory.OST_CableTrayFitting))
				{
					cs = (fi as FamilyInstance).MEPModel.ConnectorManager.Connectors;
					elem_type = 1;
				}
				else
				{
					cs = (fi as FamilyInstance).MEPModel.ConnectorManager.Connectors;
					elem_type = 2;
				}
			}

			if (cs == null) return null;

			foreach (Connector con_my in cs)
			{
				C2CElemId c2cid = new C2CElemId() { elem_my = fi.Id, elem_my_type = elem_type, con_my = con_my };

				ConnectorSetIterator csi = con_my.AllRefs.ForwardIterator();
				while (csi.MoveNext())
				{
					Connector cltemp = csi.Current as Connector;
					if (cltemp != null)
					{
						if (cltemp.ConnectorType == ConnectorType.End || cltemp.ConnectorType == ConnectorType.Curve)
						{
							ElementId ele = cltemp.Owner.Id;
							if (ele != fi.Id)
							{
								c2cid.con_other = cltemp;
								c2cid.owner_other = ele;
								c2cid.orig_my = tf?.Origin;
							}
						}
					}
				}

				ret.Add(c2cid);
			}
			return ret;
		}

		/// <summary>
		/// Compares category ids by integer value; an element without a category throws.
		/// </summary>
		public static bool is_element_of_category(Element e, BuiltInCategory c)
		{
			return e.Category.Id.IntegerValue.Equals((int)c);
		}

		XYZ top(XYZ a1, Connector con)
		{
			return new XYZ(con.Origin.X + a1.X, con.Origin.Y + a1.Y, con.Origin.Z + a1.Z);

		}

		/// <summary>
		/// Turns fam by angle degrees about an axis through its curve's start point, perpendicular
		/// to both the connector's X basis and the curve direction. An element without a line
		/// location, or an axis of zero length, makes the call do nothing.
		/// </summary>
		private void RotateInstance(Document doc, Element fam, Connector c, double angle)
		{
			try
			{
				Line l1 = ((fam.Location) as Autodesk.Revit.DB.LocationCurve).Curve as Line;
				XYZ xyz4 = c.CoordinateSystem.BasisX.CrossProduct(l1.Direction);
				Line ln = Line.CreateBound(l1.GetEndPoint(0), l1.GetEndPoint(0).Add(xyz4));



				ElementTransformUtils.RotateElement(doc, fam.Id, ln, ConvertToRadians(angle));
			}
			catch
			{

			}
		}
		/// <summary>
		/// Copies cable tray height and width, the kontrol and Line Name texts, Thickness, and the
		/// view's line color override from duct to instance. Any missing parameter throws, and the
		/// exception leaves through SplitMethod so the join rolls back.
		/// </summary>
		public void kontrol(Document doc, Element duct, Element instance)
		{
			Parameter param = duct.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM);
			Parameter param2 = duct.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM);
			double ductHeight1 = param.AsDouble();
			double ductWidth1 = param2.AsDouble();



			param = instance.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM);
			Parameter param3 = instance.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM);
			param.Set(ductHeight1);
			param3.Set(ductWidth1);
			param = instance.LookupParameter("kontrol");
			param.Set(duct.LookupParameter("kontrol").AsString());
			param = duct.LookupParameter("Line Name");
			instance.LookupParameter("Line Name").Set(param.AsString());
			param = duct.LookupParameter("Thickness");
			instance.LookupParameter("Thickness").Set(param.AsDouble());
			ChangeElementColor(doc, duct.Id, instance.Id);
		}

		/// <summary>
		/// 90 degrees gives pi/2, about 1.5708.
		/// </summary>
		private double ConvertToRadians(double angle)
		{
			return (Math.PI / 180) * angle;
		}

		/// <summary>
		/// The test is strict: with eps 0.05, a difference of 0.049 counts as equal and 0.05 does
		/// not.
		/// </summary>
		public static bool velveren(double a, double b, double eps)
		{

			return Math.Abs(a - b) < eps;
		}

        /// <summary>
        /// Writes fixed values to five named parameters of element. A missing parameter makes
        /// LookupParameter return null, and the Set call throws.
        /// </summary>
        public void lookuppar(Element element)
        {

            element.LookupParameter("EL_IPRate").Set(55);
            element.LookupParameter("EL_NominalCurrentCode").Set(4);
            element.LookupParameter("EL_BusbarMaterial").Set(1);
            element.LookupParameter("EL_BarCount").Set(3.0);
            element.LookupParameter("EL_NominalCurrent").Set(1.312335958005249);
        }

		/// <summary>
		/// Looks for the connector set on the element as a family instance's MEP model, then as an
		/// MEP system, then as an MEP curve. Returns null for a null element, for any other kind,
		/// or when a lookup throws.
		/// </summary>
		private static ConnectorSet GetConnectors(Element element)
		{
			if (element == null)
			{
				return null;
			}

			try
			{
				FamilyInstance instance = element as FamilyInstance;

				if (instance != null && instance.MEPModel != null)
				{
					return instance.MEPModel.ConnectorManager.Connectors;
				}

				MEPSystem system = element as MEPSystem;

				if (system != null)
				{
					return system.ConnectorManager.Connectors;
				}

				MEPCurve mepCurve = element as MEPCurve;

				if (mepCurve != null)
				{
					return mepCurve.ConnectorManager.Connectors;
				}
			}
			catch { }


			return null;
		}
		/// <summary>
		/// Returns the first symbol named symbolName found in any family named familyName, or null
		/// if none exists. Both name comparisons are exact and case-sensitive.
		/// </summary>
		public FamilySymbol GetSymbol(Document document, string familyName, string symbolName)
		{
			using (FilteredElementCollector collector = new FilteredElementCollector(document))
			{
				using (FilteredElementCollector collector2 = collector.OfClass(typeof(Family)))
				{
					foreach (Family family in collector2)
					{
						if (family.Name == familyName)
						{
							foreach (ElementId elemId in family.GetFamilySymbolIds())
							{
								FamilySymbol symbol = document.GetElement(elemId) as FamilySymbol;
								if (symbol.Name == symbolName)
								{
									return symbol;
								}
							}
						}
					}
				}
			}
			return null;
		}
	}
}

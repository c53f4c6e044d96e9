/*
 * Splits cable trays in a Revit project into full pieces of pieceLength (3000 mm), with a shorter
 * remainder piece at the far end. Execute takes a picked tray and gathers every cable tray with
 * the same kontrol string whose Sp is not 1. Inside one transaction it hands these trays one at a
 * time to SplitMethod through cableArray. SplitMethod reads the tray's two ends into the static
 * ElementInfo via CableArray, creates and orients the pieces, and copies values with kontrol. It
 * then joins pieces and former neighbours in order with ConnectConnectors and marks them Sp = 1;
 * the originals are deleted only after all trays are split, and the shared lists, check and
 * ElementInfo are reset at the end. TraceElems and FindConElems walk the connector graph outward
 * from one element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using ZalraRel;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Manual mode means Revit opens no transaction around the command; Execute starts its own and
    /// either commits it or rolls it back.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class Split : IExternalCommand
    {


        /// <summary>
        /// Set at the start of Execute; SplitMethod, ConnectConnectors and the helpers all work on
        /// doc, so they can only run after Execute has assigned it.
        /// </summary>
        UIDocument uiDoc;
        Document doc;
        /// <summary>
        /// Length of a full piece in Revit's internal feet: 3000 mm / 304.8 mm per foot ≈ 9.8425
        /// ft. A 25 ft tray gives (int)(25 / 9.8425) = 2 full pieces and a 25 − 19.685 = 5.315 ft
        /// remainder.
        /// </summary>
        private double pieceLength = 3000 / 304.8;
        private static double num6;
        private static double numb6Gec;
        private List<Element> newducts = new List<Element>();
        private FamilyInstance elbow;
        private bool flag3;
        private bool flag;
        private bool flag2;
        private Element last;
        private Element gec;
        /// <summary>
        /// Scratch values written by CableArray as it walks a connector's references: connected is
        /// the neighbour's connector and lastId its owner's id.
        /// </summary>
        private Connector connected;
        private ElementId lastId;
        private ElementId gecId;
        private int say;
        private int say2;
        private int say3;
        /// <summary>
        /// Toggle for CableArray: false means the next end found goes into myConnector and
        /// conFirstElement, true means it goes into connected and conLastElement. It is set false
        /// only at the end of Execute, so between trays it keeps whatever value the previous tray
        /// left.
        /// </summary>
        private bool check;
        private int fir;

        private int patlama = 2;

        /// <summary>
        /// Holds only the tray being split right now: Execute adds it before SplitMethod and clears
        /// it afterwards, and CableArray and the first RotateInstance call both read
        /// cableArray.First().
        /// </summary>
        List<Element> cableArray = new List<Element>();
        List<Element> elbowArray = new List<Element>();

        /// <summary>
        /// Trays gathered by Execute for this run, split in list order.
        /// </summary>
        List<Element> elementListFirsts = new List<Element>();

        /// <summary>
        /// Filled in Execute with each group count of elementListFirsts as a string, highest count
        /// first; ConnectConnectors checks connector owners' names against these strings to choose
        /// between ConnectTo and a union fitting.
        /// </summary>
        List<string> cableNames = new List<string>();
        /// <summary>
        /// Ids of neighbour elements CableArray has already recorded for the current tray, so a
        /// neighbour reached again through another reference is not taken as the second end;
        /// cleared after each tray.
        /// </summary>
        private List<ElementId> idSsProcess = new List<ElementId>();
        UsageCalculater click_calculator = new UsageCalculater();

        /// <summary>
        /// Elements to delete once every tray is split: each original tray and the full-length copy
        /// SplitMethod creates for it.
        /// </summary>
        private List<Element> elementListControlDuct = new List<Element>();
        /// <summary>
        /// Application object; SplitMethod reads its ShortCurveTolerance to decide whether a
        /// remainder piece is long enough to create.
        /// </summary>
        Autodesk.Revit.ApplicationServices.Application app;
        /// <summary>
        /// Runs the whole split: pick, filter, split each tray inside one transaction, delete
        /// originals, reset shared state. It returns Succeeded for a cancelled pick, a non-project
        /// document or a rejected element, and Failed, with the exception text in message, only
        /// when splitting a tray throws.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiDoc = commandData.Application.ActiveUIDocument;

            app = commandData.Application.Application;

            doc = uiDoc.Document;

            // Nothing happens unless Helper.DocumentIsRevitProject accepts the command data;
            // otherwise the method falls through to Succeeded.
            if (Helper.DocumentIsRevitProject(commandData))
            {
                Element ducts = null;
                try
                {
                    // PickObject throws when the user cancels the pick; the outer catch turns that
                    // into Succeeded with no changes.
                    ducts = doc.GetElement(uiDoc.Selection.PickObject(ObjectType.Element));

                    if (ducts != null)
                    {
                        // Only elements that Helper.ElementControl accepts are split; others get
                        // an information dialog.
                        if (Helper.ElementControl(ducts))
                        {
                            click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);

                            //parametre kontrol.

                            Parameter SelectedCable_Control = ducts.LookupParameter("kontrol");
                            
                            // The picked element must carry a kontrol string, which is what links
                            // the trays of one run. A null value shows a dialog and stops; if the
                            // parameter is missing, LookupParameter returns null, the call throws,
                            // and the outer catch returns Succeeded.
                            if (SelectedCable_Control.AsString() == null)
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please try to split lines which created with VELVEREN Cable Tray Plug-In!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                return Result.Succeeded;
                            }
                            // Raised for the length of the split; it is cleared again after a
                            // rollback and after the commit.
                            Flag.splitHandler = true;
                          
                            string SelectedCable_NewVersion = ducts.LookupParameter("Sp").AsValueString();

                            // Collects every cable tray in the document, the picked one included,
                            // whose kontrol equals the picked value and whose Sp is not 1, so
                            // trays already split are skipped. With three trays sharing a value
                            // and one already at Sp = 1, two are split. A tray lacking either
                            // parameter makes the lambda throw, caught by the outer catch.
                            List<Element> elementListControlCableTray = new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Where(a => a.LookupParameter("kontrol").AsString() == SelectedCable_Control.AsString() && !(a.LookupParameter("Sp").AsInteger() == 1)).ToList();

                            foreach (CableTray cableTray in elementListControlCableTray)
                            {
                                elementListFirsts.Add(cableTray);
                            }
                            


                            // Groups the collected trays by themselves and records each group's
                            // count as text, in descending order of count; only the count strings
                            // are kept.
                            foreach (var item in elementListFirsts.GroupBy(x => x).Select(g => new { g, count = g.Count() }).OrderByDescending(a => a.count).Select(a => new { key = a.g.Key, value = a.count }))
                            {

                                cableNames.Add(item.value + "");
                            }

                            // All pieces, joins and deletions are made in one transaction, so the
                            // whole run is committed together, or rolled back together when one
                            // tray fails.
                            Transaction transaction = new Transaction(doc, "12");
                            transaction.Start();

                            // One tray at a time: cableArray holds just this tray during
                            // SplitMethod, and cableArray and idSsProcess are cleared after it so
                            // the next tray's end search starts afresh.
                            for (int i = 0; i < elementListFirsts.Count; i++)
                            {
                                cableArray.Add(elementListFirsts[i]);

                                try
                                {
                                    SplitMethod(elementListFirsts[i]);
                                }
                                catch (Exception ex)
                                {
                                    // Rolling back here undoes the pieces, joins and Sp marks of
                                    // every tray handled so far in this run, not just the failing
                                    // one.
                                    transaction.RollBack();
                                    Flag.splitHandler = false;
                                    message = ex.Message;
                                    return Result.Failed;
                                }

                                cableArray.Clear();
                                idSsProcess.Clear();

                            }

                            // Originals are deleted only after the loop, so while later trays are
                            // split, the earlier originals and their connections are still in the
                            // document. A delete that throws is skipped so it cannot stop the
                            // commit.
                            foreach (var item in elementListControlDuct)
                            {
                                try
                                {
                                    doc.Delete(item.Id);
                                }
                                catch
                                {

                                }
                            }
                            transaction.Commit();

                            // Clears the static ElementInfo and the instance lists and flags so
                            // nothing from this run carries into another one.
                            ElementInfo.conLastElement = null;
                            ElementInfo.conFirstElement = null;
                            ElementInfo.myConnector = null;
                            ElementInfo.myConnector = null;
                            ElementInfo.connected = null;
                            cableArray.Clear();
                            elbowArray.Clear();
                            elementListFirsts.Clear();
                            idSsProcess.Clear();
                            check = false;
                            elementListControlDuct.Clear();
                            Flag.splitHandler = false;

                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            return Result.Succeeded;
                        }
                    }
                }
                catch
                {
                    // Any exception outside the per-tray catch, including a cancelled pick or a
                    // failing collector, ends the command with Succeeded and no message.
                    return Result.Succeeded;
                }
            }
            return Result.Succeeded;
        }









        /// <summary>
        /// Finds the two ends of cableArray.First() and writes them to ElementInfo. Connectors are
        /// taken in the order the ConnectorSet yields them; the first end found fills myConnector
        /// and conFirstElement, the second fills connected and conLastElement, as the check toggle
        /// decides. A connected end records the neighbour's connector and owner; an open end
        /// records the tray's own connector with a null element. Example: neighbour A at the first
        /// connector and an open second end give myConnector = A's connector, conFirstElement = A,
        /// connected = the tray's own connector, conLastElement = null.
        /// </summary>
        public void CableArray()
        {
            if (cableArray.Count != 0)
            {
                ConnectorSet connectors = GetConnectors(cableArray.First());

                foreach (Connector connector in connectors)
                {
                    if (connector.IsConnected)
                    {

                        // Each reference owned by a different element is a neighbour; references
                        // owned by the tray itself are passed over by the id test below.
                        ConnectorSetIterator csi = connector.AllRefs.ForwardIterator();
                        int pass = 0;
                        while (csi.MoveNext())
                        {
                            connected = csi.Current as Connector;
                            lastId = connected.Owner.Id;
                            if (lastId != cableArray.First().Id)
                            {
                                foreach (ElementId item in idSsProcess)
                                {
                                    // A neighbour already in idSsProcess sets pass, so the same
                                    // element is not recorded as both ends.
                                    if (lastId == item)
                                    {
                                        pass = 1;
                                        break;
                                    }
                                }
                                if (pass != 1)
                                {
                                    idSsProcess.Add(connected.Owner.Id);
                                    if (!check)
                                    {
                                        ElementInfo.myConnector = connected;
                                        ElementInfo.conFirstElement = connected.Owner;
                                        check = true;
                                    }
                                    else
                                    {
                                        ElementInfo.connected = connected;
                                        ElementInfo.conLastElement = connected.Owner;
                                        check = false;
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // An open end has no neighbour, so the tray's own connector supplies the
                        // position and the element slot is set to null.
                        if (!check)
                        {
                            ElementInfo.myConnector = connector;
                            ElementInfo.conFirstElement = null;
                            check = true;

                        }
                        else
                        {
                            ElementInfo.connected = connector;
                            ElementInfo.conLastElement = null;
                            check = false;
                        }
                    }

                }
            }


        }


        /// <summary>
        /// Replaces one tray e with pieces and returns null; its work lies in the document. Order
        /// matters: find a type with e's name, create a full-length copy queued for deletion, round
        /// three elevations, call CableArray for the ends, build full pieces and a remainder from
        /// the first end toward the second, orient each and copy values onto it, then chain pieces
        /// with the neighbours, connect them and mark Sp. Any exception is rethrown so Execute
        /// rolls the run back.
        /// </summary>
        public List<Element> SplitMethod(Element e)
        {

            try
            {

                List<Element> newDucts = new List<Element>();


                CableTrayType cableTrayType = null;

                int i = 0;


                // Searches the cable tray types in the cable tray category for one whose name
                // equals the element's name. The loop only ends on a match; if there is none,
                // ElementAt throws, and Execute rolls the split back.
                while (true)
                {
                    if (new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(a => a.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(i).Name == e.Name)
                    {
                        cableTrayType = new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(a => a.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(i);
                        break;
                    }
                    else if ((new FilteredElementCollector(doc).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(a => a.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ElementAt(i)).Name != e.Name)
                    {
                    }
                    i++;
                }


                // e comes from the OfClass(CableTray) collector in Execute, so this cast is
                // expected to succeed.
                CableTray myBase = e as CableTray;


                CableTray newDuct = null;


                // The start level id of the original, passed as the level argument to every
                // CableTray.Create below.
                ElementId myBaseMEPSystemtype = myBase.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId();
                Autodesk.Revit.DB.Line myBaseLocationCurve = (myBase.Location as LocationCurve).Curve as Autodesk.Revit.DB.Line;

                // A copy along the original's full line; it is only queued in
                // elementListControlDuct and deleted with the original at the end of Execute.
                newDuct = CableTray.Create(doc, cableTrayType.Id, myBaseLocationCurve.GetEndPoint(0), myBaseLocationCurve.GetEndPoint(1), myBaseMEPSystemtype);

                Element level = new FilteredElementCollector(doc).OfClass(typeof(Level)).First();




                // Parameter names come from ElevationNames; a missing one gives null and the
                // AsDouble calls below throw, rolling the run back.
                Parameter middleElevation = e.LookupParameter(ElevationNames.middleElevation);
                Parameter topElevation = e.LookupParameter(ElevationNames.topElevation);
                Parameter bottomElevation = e.LookupParameter(ElevationNames.bottomElevation);

                double rakyukseklik = middleElevation.AsDouble();
                double toprakyukseklik = topElevation.AsDouble();
                double dipyukseklik = bottomElevation.AsDouble();

                // Signs are dropped so only magnitudes are compared at the elevation test further
                // down.
                if (rakyukseklik < 0)
                {
                    rakyukseklik *= -1;
                }
                if (toprakyukseklik < 0)
                {
                    toprakyukseklik *= -1;
                }
                if (dipyukseklik < 0)
                {
                    dipyukseklik *= -1;
                }

                // Rounds to at most 7 decimals through text so tiny floating-point differences
                // vanish before the equality test, e.g. 3.28083990000001 and 3.2808399 both become
                // 3.2808399.
                rakyukseklik = Convert.ToDouble(rakyukseklik.ToString("0.#######"));
                toprakyukseklik = Convert.ToDouble(toprakyukseklik.ToString("0.#######"));
                dipyukseklik = Convert.ToDouble(dipyukseklik.ToString("0.#######"));

                try
                {
                    // Repeats the 7-decimal rounding in decimal. A value whose text uses exponent
                    // form, such as 1E-08, makes decimal.Parse throw; the catch then keeps the
                    // values from the step above.
                    rakyukseklik = (double)Math.Round(decimal.Parse(rakyukseklik.ToString()), 7);
                    toprakyukseklik = (double)Math.Round(decimal.Parse(toprakyukseklik.ToString()), 7);
                    dipyukseklik = (double)Math.Round(decimal.Parse(dipyukseklik.ToString()), 7);
                }
                catch
                {

                }




                // Ensures the original tray is turned by RotateInstance at most once per call; the
                // flag is shared by the full-piece loop and the remainder.
                bool pass = false;
                // Fills ElementInfo with this tray's two end connectors; the code below assumes
                // both are non-null, otherwise Execute rolls the split back.
                CableArray();

                Connector con = ElementInfo.myConnector;
                // Straight-line distance between the two ends CableArray found, e.g. ends (0,0,10)
                // and (25,0,10) give 25 ft.
                double length = Math.Sqrt(Math.Pow(ElementInfo.myConnector.Origin.X - ElementInfo.connected.Origin.X, 2) + Math.Pow(ElementInfo.myConnector.Origin.Y - ElementInfo.connected.Origin.Y, 2) + Math.Pow(ElementInfo.myConnector.Origin.Z - ElementInfo.connected.Origin.Z, 2));

                XYZ trueOrigin2 = ElementInfo.myConnector.Origin;
                // Step vector of one piece: the unit direction from the first end to the second,
                // scaled to pieceLength, e.g. (9.8425, 0, 0) for the tray above.
                XYZ correctDirection = ElementInfo.connected.Origin.Subtract(trueOrigin2).Normalize().Multiply(pieceLength);

                XYZ newDuctEnd1 = ElementInfo.myConnector.Origin;
                XYZ newDuctOrigin = ElementInfo.myConnector.Origin;

                CableTray ducttt = null;
                // Number of full pieces, truncated: 25 / 9.8425 = 2.54 gives 2. A tray shorter
                // than pieceLength gives 0, so the loop is skipped and only the remainder piece is
                // made.
                int lengthOfPipe = (int)(length / pieceLength);




                // Piece j spans firstEnd + j·step to firstEnd + (j+1)·step: the first pass only
                // moves the end point, later passes move both points by one step, so pieces meet
                // end to end and newDuctEnd1 finishes at the end of the last full piece.
                for (int j = 0; j < lengthOfPipe; j++)
                {
                    if (j != 0)
                    {
                        newDuctOrigin += correctDirection;
                        newDuctEnd1 += correctDirection;
                        ducttt = CableTray.Create(doc, cableTrayType.Id, newDuctOrigin, newDuctEnd1, myBaseMEPSystemtype);
                    }
                    else
                    {
                        newDuctEnd1 += correctDirection;
                        ducttt = CableTray.Create(doc, cableTrayType.Id, newDuctOrigin, newDuctEnd1, myBaseMEPSystemtype);

                    }



                    // newDucts is ordered from the first end toward the second, which the chaining
                    // and ConnectConnectors rely on.
                    newDucts.Add(ducttt);

                    Autodesk.Revit.DB.Line ducttLocationCurve = (ducttt.Location as LocationCurve).Curve as Autodesk.Revit.DB.Line;

                    ConnectorSet ductConnectors = GetConnectors(ducttt);

                    Connector goodCon = null;

                    Connector ductCon1 = null;
                    Connector ductCon2 = null;

                    int sayy = 0;
                    // ductCon1 gets the first connector yielded and ductCon2 the last one.
                    foreach (Connector A in ductConnectors)
                    {
                        goodCon = A;

                        #region bu
                        if (sayy == 0)
                        {
                            ductCon1 = A;
                        }
                        else
                        {
                            ductCon2 = A;
                        }
                        sayy++;
                        #endregion
                    }

                    // Chooses goodCon, whose origin and BasisX set the rotation axis below: if
                    // ductCon1 is not primary, the lower of the two ends, otherwise the higher. On
                    // equal heights the else branches win, giving ductCon2 when ductCon1 is not
                    // primary and ductCon1 when it is.
                    if (!ductCon1.GetMEPConnectorInfo().IsPrimary)
                    {
                        if (ductCon1.Origin.Z < ductCon2.Origin.Z)
                        {
                            goodCon = ductCon1;
                        }
                        else
                        {
                            goodCon = ductCon2;
                        }

                    }
                    else
                    {
                        if (ductCon1.Origin.Z < ductCon2.Origin.Z)
                        {
                            goodCon = ductCon2;
                        }
                        else
                        {
                            goodCon = ductCon1;
                        }
                    }

                    // Pieces are turned only when the rounded middle elevation equals the bottom
                    // or the top one; otherwise they keep the orientation CableTray.Create gave
                    // them.
                    if (dipyukseklik == rakyukseklik || toprakyukseklik == rakyukseklik)
                    {
                        ConnectorSet baseConnectors = GetConnectors(e);
                        Connector batch1 = null;
                        Connector batch2 = null;
                        int chaBatch = 0;



                        // On the first piece only, takes the higher of the original's two
                        // connectors (batch1 when heights are equal) and turns the original tray
                        // 90 degrees with RotateInstance, so the CurveNormal read below is the
                        // turned one that each piece is aligned to.
                        if (!pass)
                        {
                            foreach (Connector A in baseConnectors)
                            {
                                #region batch2
                                if (chaBatch == 0)
                                {
                                    batch1 = A;
                                }
                                else
                                {
                                    batch2 = A;
                                }
                                chaBatch++;
                                #endregion
                            }
                            if (batch1.Origin.Z < batch2.Origin.Z)
                            {
                                batch1 = batch2;
                            }


                            RotateInstance(doc, cableArray.First(), batch1, 90);
                            pass = true;
                        }


                        Autodesk.Revit.DB.Line locationCurve = (e.Location as LocationCurve).Curve as Autodesk.Revit.DB.Line;
                        XYZ basisX2 = goodCon.CoordinateSystem.BasisX;
                        XYZ XYZNormal = basisX2.CrossProduct(locationCurve.Direction);
                        XYZ ductOrigin2 = goodCon.Origin;

                        try
                        {
                            XYZ baseIn = ((Autodesk.Revit.DB.Electrical.CableTray)e).CurveNormal;
                            XYZ ductIn = ducttt.CurveNormal;

                            // AngleTo gives the angle between the two curve normals in radians,
                            // from 0 to π. Near 0 (under 0.05) the piece is turned by that small
                            // angle about XYZNormal; otherwise it is turned about ductIn × baseIn,
                            // which carries ductIn onto baseIn.
                            double angle = baseIn.AngleTo(ductIn);

                            if (!velveren(angle, 0.0, 0.05))
                            {
                                double pi = Math.PI;
                                // Both values are rounded to 10 decimals so an angle of π computed
                                // with floating-point noise still matches π.
                                angle = (double)Math.Round(decimal.Parse(angle.ToString()), 10);
                                pi = (double)Math.Round(decimal.Parse(pi.ToString()), 10);


                                // At exactly π the normals are opposite and their cross product is
                                // zero, giving no axis; that case turns the piece half a turn
                                // about its own centre line instead.
                                if (angle != pi)
                                {
                                    XYZ rotAxisNormal = ductIn.CrossProduct(baseIn);

                                    Autodesk.Revit.DB.Line rotAxis6 = Autodesk.Revit.DB.Line.CreateBound(ductOrigin2, ductOrigin2.Add(rotAxisNormal));
                                    ElementTransformUtils.RotateElement(doc, ducttt.Id, rotAxis6, angle);
                                }
                                else
                                {
                                    XYZ dc = ductIn.CrossProduct(baseIn);
                                    Autodesk.Revit.DB.Line rotAxis6prev = Autodesk.Revit.DB.Line.CreateBound(ducttLocationCurve.GetEndPoint(0), ducttLocationCurve.GetEndPoint(1));

                                    ElementTransformUtils.RotateElement(doc, ducttt.Id, rotAxis6prev, angle);
                                }

                            }
                            else
                            {
                                // For a small angle the axis is goodCon's BasisX crossed with the
                                // original's direction, through goodCon's origin. Any exception in
                                // this block, such as an axis Line.CreateBound will not accept,
                                // leaves the piece as created.
                                Autodesk.Revit.DB.Line rotAxis4 = Autodesk.Revit.DB.Line.CreateBound(ductOrigin2, ductOrigin2.Add(XYZNormal));
                                ElementTransformUtils.RotateElement(doc, ducttt.Id, rotAxis4, angle);
                            }
                        }
                        catch
                        {
                        }


                        

                    }

                    // Copies sizes, offsets, the kontrol, Line Name and Thickness values, and the
                    // view line colour from the original onto the new piece.
                    kontrol(doc, e, ducttt);



                }

                // A remainder piece from the last full piece's end to the far connector is added
                // whenever what is left is longer than Revit's shortest curve, so the pieces reach
                // the original end; floating-point noise on a whole multiple of pieceLength is not.
                if (length % pieceLength > app.ShortCurveTolerance)
                {
                    // Starts at newDuctEnd1, the end of the last full piece or the first end when
                    // there are none, and stops on the far connector, e.g. from 19.685 to 25 ft, a
                    // 5.315 ft piece.
                    ducttt = CableTray.Create(doc, cableTrayType.Id, newDuctEnd1, ElementInfo.connected.Origin, myBaseMEPSystemtype);
                    newDucts.Add(ducttt);

                    Autodesk.Revit.DB.Line ducttLocationCurve7 = (ducttt.Location as LocationCurve).Curve as Autodesk.Revit.DB.Line;
                    ConnectorSet ductConnectors7 = GetConnectors(ducttt);
                    Connector goodCon7 = null;
                    Connector ductCon17 = null;
                    Connector ductCon27 = null;
                    int say77 = 0;
                    foreach (Connector c in ductConnectors7)
                    {
                        goodCon7 = c;
                        {
                            #region batch2
                            if (say77 == 0)
                            {
                                ductCon17 = c;
                            }
                            else
                            {
                                ductCon27 = c;
                            }
                            say77++;
                            #endregion
                        }
                    }
                    // Same connector choice, elevation test and alignment as the loop above; pass
                    // is shared, so the original is not turned a second time here.
                    if (!ductCon17.GetMEPConnectorInfo().IsPrimary)
                    {
                        if (ductCon17.Origin.Z < ductCon27.Origin.Z)
                        {
                            goodCon7 = ductCon17;
                        }
                        else
                        {
                            goodCon7 = ductCon27;
                        }

                    }
                    else
                    {
                        if (ductCon17.Origin.Z < ductCon27.Origin.Z)
                        {
                            goodCon7 = ductCon27;
                        }
                        else
                        {
                            goodCon7 = ductCon17;
                        }
                    }
                    if (dipyukseklik == rakyukseklik || toprakyukseklik == rakyukseklik)

                    {

                        ConnectorSet baseConnectors6 = GetConnectors(e);
                        Connector batch16 = null;
                        Connector batch26 = null;
                        int chaBatch6 = 0;
                        if (!pass)
                        {
                            foreach (Connector x in baseConnectors6)
                            {
                                #region batch2
                                if (chaBatch6 == 0)
                                {
                                    batch16 = x;
                                }
                                else
                                {
                                    batch26 = x;
                                }
                                chaBatch6++;
                                #endregion
                            }
                            if (batch16.Origin.Z < batch26.Origin.Z)
                            {
                                batch16 = batch26;
                            }
                            RotateInstance(doc, cableArray.First(), batch16, 90);
                            pass = true;
                        }
                        Autodesk.Revit.DB.Line locationCurve6 = (e.Location as LocationCurve).Curve as Autodesk.Revit.DB.Line;
                        XYZ basisX6 = goodCon7.CoordinateSystem.BasisX;
                        XYZ XYZNormal6 = basisX6.CrossProduct(locationCurve6.Direction);
                        XYZ ductOrigin6 = goodCon7.Origin;
                        try
                        {
                            XYZ baseIn6 = ((Autodesk.Revit.DB.Electrical.CableTray)e).CurveNormal;
                            XYZ ductIn6 = ducttt.CurveNormal;

                            double angle6 = baseIn6.AngleTo(ductIn6);

                            if (!velveren(angle6, 0.0, 0.05))
                            {
                                double pi = Math.PI;
                                angle6 = (double)Math.Round(decimal.Parse(angle6.ToString()), 10);
                                pi = (double)Math.Round(decimal.Parse(pi.ToString()), 10);

                                if (angle6 != pi)

                                {
                                    XYZ rotAxisNormal9 = ductIn6.CrossProduct(baseIn6);

                                    Autodesk.Revit.DB.Line rotAxis65 = Autodesk.Revit.DB.Line.CreateBound(ductOrigin6, ductOrigin6.Add(rotAxisNormal9));
                                    ElementTransformUtils.RotateElement(doc, ducttt.Id, rotAxis65, angle6);
                                }
                                else
                                {
                                    ductIn6.CrossProduct(baseIn6);
                                    Autodesk.Revit.DB.Line rotAxis66 = Autodesk.Revit.DB.Line.CreateBound(ducttLocationCurve7.GetEndPoint(0), ducttLocationCurve7.GetEndPoint(1));
                                    ElementTransformUtils.RotateElement(doc, ducttt.Id, rotAxis66, angle6);

                                }



                            }
                            else
                            {
                                Autodesk.Revit.DB.Line rotAxis6 = Autodesk.Revit.DB.Line.CreateBound(ductOrigin6, ductOrigin6.Add(XYZNormal6));
                                ElementTransformUtils.RotateElement(doc, ducttt.Id, rotAxis6, angle6);
                            }
                        }
                        catch
                        {
                        }
                        

                    }


                    // The remainder also takes the original's sizes, offsets, named values and
                    // colour.
                    kontrol(doc, e, ducttt);
                }

                // Puts the neighbours around the pieces so ConnectConnectors joins the whole run
                // in order. Pieces [P1, P2, P3] with neighbours A and B become [A, P1, P2, P3, B];
                // with only A, [A, P1, P2, P3]; with only B, [P1, P2, P3, B]; with none, the
                // pieces alone.
                if (ElementInfo.conFirstElement == null)
                {
                    if (ElementInfo.conLastElement != null)
                    {
                        newDucts.Add(ElementInfo.conLastElement);
                    }
                }
                else if (ElementInfo.conLastElement == null)
                {
                    newDucts.Add(null);
                    // After the list grows by one, shifts every entry one place right so the first
                    // neighbour can take index 0.
                    for (int k = newDucts.Count - 1; 0 < k; k--)
                    {
                        newDucts[k] = newDucts[k - 1];
                    }
                    newDucts[0] = ElementInfo.conFirstElement;
                }
                else if ((ElementInfo.conLastElement != null) && ElementInfo.conFirstElement != null)
                {
                    newDucts.Add(null);
                    for (int k = newDucts.Count - 1; 0 < k; k--)
                    {
                        newDucts[k] = newDucts[k - 1];
                    }
                    newDucts[0] = ElementInfo.conFirstElement;
                    newDucts.Add(ElementInfo.conLastElement);
                }

                try
                {
                    // Join failures are ignored, so the pieces stay in the document even when a
                    // pair cannot be connected.
                    ConnectConnectors(newDucts);
                }
                catch { }

                elementListControlDuct.Add(myBase);
                elementListControlDuct.Add(newDuct);

                // Sp = 1 marks the pieces, and the neighbours too, so that the collector in
                // Execute leaves them out of later runs.
                foreach (var item in newDucts)
                {
                    // A neighbour without an Sp parameter makes this line throw, which reaches
                    // Execute and rolls back the run.
                    item.LookupParameter("Sp").Set(1);
                }

            }
            catch
            {
                throw;
            }
            return null;
        }

        /// <summary>
        /// Joins each element in the list to the next one. For every adjacent pair it picks, over
        /// all connector pairs, the closest two whose BasisZ vectors point against each other (dot
        /// product below 0), that is, ends facing one another. Example: a piece ending at
        /// (9.8425,0,0) facing +X and the next starting there facing −X give distance 0 and dot −1,
        /// so they are chosen. Lists with fewer than two elements do nothing.
        /// </summary>
        public void ConnectConnectors(List<Element> ele)
        {
            for (int i = 0; i < ele.Count() - 1; i++)
            {
                ConnectorSet connectorSet1 = GetConnectors(ele[i]);
                ConnectorSet connectorSet2 = GetConnectors(ele[i + 1]);

                Connector closestConnector1 = null;
                Connector closestConnector2 = null;
                double closestDistance = double.MaxValue;

                foreach (Connector connector1 in connectorSet1)
                {


                    foreach (Connector connector2 in connectorSet2)
                    {
                        double distance = connector1.Origin.DistanceTo(connector2.Origin);
                        if (distance < closestDistance && connector1.CoordinateSystem.BasisZ.DotProduct(connector2.CoordinateSystem.BasisZ) < 0)
                        {
                            closestConnector1 = connector1;
                            closestConnector2 = connector2;
                            closestDistance = distance;
                        }
                    }
                }


                try
                {
                    // A pair is joined directly with ConnectTo unless both owners' names are in
                    // cableNames, in which case a union fitting is placed between them. When no
                    // facing pair was found, the null connector throws here and the catch skips
                    // that pair.
                    if (!cableNames.Contains(closestConnector1.Owner.Name) || !cableNames.Contains(closestConnector2.Owner.Name))
                    {
                        closestConnector1.ConnectTo(closestConnector2);
                    }
                    else
                    {
                        doc.Create.NewUnionFitting(closestConnector1, closestConnector2);
                    }
                }
                catch { }



            }
        }



        ///Cable Tray İ Kullanan methodlar
        public static List<ElementId> TraceElems(Document doc, Element ee, List<ElementId> restrace)
        {
            // The id is added before recursing, so an element reached again around a loop of
            // connections is not visited twice; restrace is both the accumulator and the result.
            restrace.Add(ee.Id);
            foreach (C2CElemId targetp_Idx in FindConElems(ee))
            {
                if (targetp_Idx.owner_other != null && !restrace.Contains(targetp_Idx.owner_other))
                    TraceElems(doc, doc.GetElement(targetp_Idx.owner_other), restrace);
            }
            return restrace;
        }

        /// <summary>
        /// Builds one C2CElemId per connector of a cable tray or an MEP family instance, recording
        /// this element, its type code and the connector, plus the other element joined at it.
        /// Elements that are neither a cable tray nor a family instance, or null, give null; cable
        /// trays keep type code 1.
        /// </summary>
        public static List<C2CElemId> FindConElems(Element fi)
        {
            if (fi == null)
                return null;
            List<C2CElemId> c2CelemIdList = new List<C2CElemId>();
            ConnectorSet connectorSet = null;
            Transform transform = null;
            int elemType = 1;
            if (fi is CableTray)
            {
                connectorSet = (fi as CableTray).ConnectorManager.Connectors;
            }
            else if (fi is FamilyInstance)
            {
                transform = (fi as FamilyInstance).GetTransform();
                // Cable tray fittings get type 1 and other family instances type 2, stored as
                // elem_my_type.
                if (is_element_of_category(fi, BuiltInCategory.OST_CableTrayFitting))
                {
                    connectorSet = (fi as FamilyInstance).MEPModel.ConnectorManager.Connectors;
                    elemType = 1;
                }
                else
                {
                    connectorSet = (fi as FamilyInstance).MEPModel.ConnectorManager.Connectors;
                    elemType = 2;
                }
            }
            if (connectorSet == null)
                return null;
            foreach (Connector connector in connectorSet)
            {
                C2CElemId c2CelemId = new C2CElemId()
                {
                    elem_my = fi.Id,
                    elem_my_type = elemType,
                    con_my = connector
                };
                // Only End and Curve connectors owned by another element count; if several match,
                // the last one seen is kept. An unconnected connector leaves con_other,
                // owner_other and orig_my unset.
                ConnectorSetIterator connectorSetIterator = connector.AllRefs.ForwardIterator();
                while (connectorSetIterator.MoveNext())
                {
                    if (connectorSetIterator.Current is Connector current)
                    {
                        if (current.ConnectorType == ConnectorType.End || current.ConnectorType == ConnectorType.Curve)
                        {
                            ElementId id = current.Owner.Id;
                            if (id != fi.Id)
                            {
                                c2CelemId.con_other = current;
                                c2CelemId.owner_other = id;
                                // orig_my is the family instance's transform origin, and null for
                                // a cable tray, for which no transform is read.
                                XYZ xyz = transform != null ? transform.Origin : null;
                                c2CelemId.orig_my = xyz;
                            }
                        }
                    }
                }
                c2CelemIdList.Add(c2CelemId);
            }
            return c2CelemIdList;
        }


        #region Orjinal.
        /// <summary>
        /// Compares the category's integer id with the enum value; an element without a category
        /// makes this throw.
        /// </summary>
        public static bool is_element_of_category(Element e, BuiltInCategory c)
        {
            return e.Category.Id.IntegerValue.Equals((int)c);
        }
        #endregion


        /// <summary>
        /// Copies from the original duct onto the new instance in this order: start and end
        /// offsets, height, width, kontrol, Line Name, Thickness, then the view colour. startOffset
        /// is reused as a scratch variable for later parameters. Any missing parameter gives null
        /// and throws, which ends SplitMethod and rolls back the run.
        /// </summary>
        public void kontrol(Document doc, Element duct, Element instance)
        {
            Parameter startOffset = duct.get_Parameter(BuiltInParameter.RBS_START_OFFSET_PARAM);

            Parameter endOffset = duct.get_Parameter(BuiltInParameter.RBS_END_OFFSET_PARAM);

            double startOffsetValue = startOffset.AsDouble();

            double endOffsetValue = endOffset.AsDouble();

            startOffset = instance.get_Parameter(BuiltInParameter.RBS_START_OFFSET_PARAM);

            Parameter endOffset1 = instance.get_Parameter(BuiltInParameter.RBS_END_OFFSET_PARAM);

            startOffset.Set(startOffsetValue);

            endOffset1.Set(endOffsetValue);

            instance.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM).Set(duct.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM).AsDouble());

            instance.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM).Set(duct.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM).AsDouble());

            startOffset = instance.LookupParameter("kontrol");


            startOffset.Set(duct.LookupParameter("kontrol").AsString());

            startOffset = duct.LookupParameter("Line Name");


            instance.LookupParameter("Line Name").Set(startOffset.AsString());

            startOffset = duct.LookupParameter("Thickness");


            instance.LookupParameter("Thickness").Set(startOffset.AsDouble());


            ChangeElementColor(doc, duct.Id, instance.Id);





        }

        /// <summary>
        /// Degrees to radians, e.g. 90 gives π/2 ≈ 1.5708.
        /// </summary>
        private double ConvertToRadians(double angle)
        {
            return (Math.PI / 180) * angle;
        }

        /// <summary>
        /// Turns fam by angle degrees about an axis through the start of its line, directed along
        /// c's BasisX crossed with the line direction. Failures, such as a zero axis when those two
        /// vectors are parallel, are swallowed and leave fam unturned.
        /// </summary>
        private void RotateInstance(Document doc, Element fam, Connector c, double angle)
        {

            try
            {

                Autodesk.Revit.DB.Line famLocationCurve = (fam.Location as LocationCurve).Curve as Autodesk.Revit.DB.Line;

                XYZ XYZNormal = c.CoordinateSystem.BasisX.CrossProduct(famLocationCurve.Direction);


                Autodesk.Revit.DB.Line rotAxis = Autodesk.Revit.DB.Line.CreateBound(famLocationCurve.GetEndPoint(0), famLocationCurve.GetEndPoint(0).Add(XYZNormal));

                ElementTransformUtils.RotateElement(doc, fam.Id, rotAxis, ConvertToRadians(angle));
            }
            catch
            {
            }
        }


        /// <summary>
        /// True when a and b differ by strictly less than eps: velveren(0.04, 0, 0.05) is true,
        /// velveren(0.05, 0, 0.05) false.
        /// </summary>
        public static bool velveren(double a, double b, double eps)
        {
            return Math.Abs(a - b) < eps;
        }
        /// <summary>
        /// Gives element id the projection line colour that the active view overrides on eId. The
        /// new OverrideGraphicSettings carries only that colour, so other overrides already on id
        /// are replaced. Failures are ignored.
        /// </summary>
        private void ChangeElementColor(Document doc, ElementId eId, ElementId id)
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
        /// Returns the connector set of a family instance with an MEP model, an MEP system or an
        /// MEP curve such as a cable tray, tested in that order; null input, any other element kind
        /// or an exception gives null.
        /// </summary>
        private static ConnectorSet GetConnectors(Element element)
        {
            if (element == null)
            {
                return null;
            }

            try
            {
                FamilyInstance thisMEPModel = element as FamilyInstance;
                if (thisMEPModel != null && thisMEPModel.MEPModel != null)
                {
                    return thisMEPModel.MEPModel.ConnectorManager.Connectors;
                }

                MEPSystem thisMEPSystem = element as MEPSystem;
                if (thisMEPSystem != null)
                {
                    return thisMEPSystem.ConnectorManager.Connectors;
                }

                Autodesk.Revit.DB.MEPCurve thisMEPCurve = element as Autodesk.Revit.DB.MEPCurve;
                if (thisMEPCurve != null)
                {
                    return thisMEPCurve.ConnectorManager.Connectors;
                }
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}

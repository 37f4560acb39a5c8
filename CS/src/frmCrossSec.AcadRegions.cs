/*
 * Builds cut and fill regions for one cross-section in the running AutoCAD session and measures
 * their areas. FormRegions trims the left and right ground polylines at the X of each fence
 * polyline's last vertex. It then explodes all four polylines into lines, splits those lines at
 * the ground/fence crossings through BreakIntersectingLines, and joins them into regions. Next it
 * moves the fence lines to the chainage row's CLE/CLN point, logs their coordinates to CSV files,
 * and appends their vertices to the form's road point lists and point table. Cut and fill areas
 * come from fence selections along the path built by GetFenceCoordsForRegionSelection, nudged just
 * above and just below it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TerrainLib;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// Recomputes CutArea and FillArea for Chinage; both are reset to 0 before the region
        /// selections, so any values passed in are discarded. The ground polylines passed in are
        /// deleted and replaced by trimmed copies, which are themselves deleted at the end.
        /// </summary>
        private void FormRegions(AcadLWPolyline GlineL, AcadLWPolyline GlineR, AcadLWPolyline FlineL, AcadLWPolyline FlineR, ref double CutArea, ref double FillArea, double Chinage)
        {
            try
            {
                AcadEntity[] oSelArrayLowReg = null;
                AcadEntity[] oSelArrayHighReg = null;
                AcadEntity[] oSelArrayLowRegL = null;
                AcadEntity[] oSelArrayHighRegL = null;
         

                // Putting each fence line at its ground line's elevation lets IntersectWith and
                // region creation treat them as lying in the same plane.
                FlineL.Elevation = GlineL.Elevation;
                FlineR.Elevation = GlineR.Elevation;

                //Get the CO-ORDS of the polylines.

                CodsGL = (double[])GlineL.Coordinates;
                CodsGR = (double[])GlineR.Coordinates;

                CodsFL = (double[])FlineL.Coordinates;
                CodsFR = (double[])FlineR.Coordinates;

                //Fill Road Points

                tempGRPts = new double[CodsGR.Length];
                // Copied before GlineR is deleted, so the original ground vertices stay available
                // while the trimmed line is rebuilt; Coordinates holds flat X,Y pairs.
                CodsGR.CopyTo(tempGRPts, 0);

                Hashtable htSsetAll = new Hashtable();

                GlineR.Delete();

                // Rebuilds the right ground line up to the X of the right fence line's last
                // vertex. If the second ground vertex lies below that X, vertices are added until
                // one reaches or passes it, and that vertex is replaced by the fence end point.
                // Example: ground X 0, 5, 10, 15 with fence end X 12 gives vertices at X 0, 5, 10
                // and then the fence end. Otherwise the line is just the first ground point joined
                // to the fence end.
                if (tempGRPts[2] < CodsFR[CodsFR.Length - 2])
                {
                    CodsGR = new double[] { tempGRPts[0], tempGRPts[1], tempGRPts[2], tempGRPts[3] };

                    GlineR = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(CodsGR);

                    for (int i = 4; i < tempGRPts.Length - 1; i += 2)
                    {
                        if (tempGRPts[i] < CodsFR[CodsFR.Length - 2])
                        {
                            CodsGR = new double[] { tempGRPts[i], tempGRPts[i + 1] };

                            // Pair i of the flat array is vertex i/2, so i = 4 is added as the
                            // third vertex after the two given to AddLightWeightPolyline.
                            GlineR.AddVertex((i / 2), CodsGR);
                        }
                        else
                        {
                            CodsGR = new double[] { CodsFR[CodsFR.Length - 2], CodsFR[CodsFR.Length - 1] };
                            GlineR.AddVertex((i / 2), CodsGR);
                            break;
                        }
                    }
                }
                else
                {
                    CodsGR = new double[] { tempGRPts[0], tempGRPts[1], CodsFR[CodsFR.Length - 2], CodsFR[CodsFR.Length - 1] };
                    GlineR = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(CodsGR);
                }

                tempGLPts = new double[CodsGL.Length];
                CodsGL.CopyTo(tempGLPts, 0);
                GlineL.Delete();
                // Mirror of the right side: vertices are kept while their X stays greater than the
                // left fence line's last X, and the first one at or below it is replaced by that
                // fence end point.
                if (tempGLPts[2] > CodsFL[CodsFL.Length - 2])
                {
                    CodsGL = new double[] { tempGLPts[0], tempGLPts[1], tempGLPts[2], tempGLPts[3] };
                    GlineL = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(CodsGL);

                    for (int i = 4; i < tempGLPts.Length - 1; i += 2)
                    {
                        if (tempGLPts[i] > CodsFL[CodsFL.Length - 2])
                        {
                            CodsGL = new double[] { tempGLPts[i], tempGLPts[i + 1] };
                            GlineL.AddVertex((i / 2), CodsGL);
                        }
                        else
                        {
                            CodsGL = new double[] { CodsFL[CodsFL.Length - 2], CodsFL[CodsFL.Length - 1] };
                            GlineL.AddVertex((i / 2), CodsGL);
                            break;
                        }
                    }
                }
                else
                {
                    CodsGL = new double[] { tempGLPts[0], tempGLPts[1], CodsFL[CodsFL.Length - 2], CodsFL[CodsFL.Length - 1] };
                    GlineL = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(CodsGL);
                }

                //Create Regions
                FlineR.Elevation = GlineR.Elevation = FlineL.Elevation = GlineL.Elevation;
                // Chained assignments run right to left, so with the line above all four polylines
                // end up at the rebuilt left ground line's elevation.
                GlineL.Elevation = FlineR.Elevation = GlineR.Elevation = FlineL.Elevation;

                // With no extension only real crossings are returned, as a flat X,Y,Z array; a
                // null or short result skips the splitting step for that side below.
                intPtL = (double[])GlineL.IntersectWith(FlineL, AcExtendOption.acExtendNone);
                IntPtR = (double[])GlineR.IntersectWith(FlineR, AcExtendOption.acExtendNone);

                // GET the Exploded Lines

                foreach (object obj in (Array)GlineL.Explode())
                {
                    AcadLine objLine = (AcadLine)obj;
                    // Keyed by handle, so BreakIntersectingLines can swap a line for its two split
                    // halves and the final segments can be read back for AddRegion.
                    htSsetAll.Add(objLine.Handle, objLine);
                    objLine.color = ACAD_COLOR.acYellow;
                }
                foreach (object obj in (Array)GlineR.Explode())
                {
                    AcadLine objLine = (AcadLine)obj;
                    htSsetAll.Add(objLine.Handle, objLine);
                    objLine.color = ACAD_COLOR.acYellow;
                }
                foreach (object obj in (Array)FlineL.Explode())
                {
                    AcadLine objLine = (AcadLine)obj;
                    htSsetAll.Add(objLine.Handle, objLine);
                    objLine.color = ACAD_COLOR.acYellow;
                }
                foreach (object obj in (Array)FlineR.Explode())
                {
                    AcadLine objLine = (AcadLine)obj;
                    htSsetAll.Add(objLine.Handle, objLine);
                    objLine.color = ACAD_COLOR.acYellow;
                }


                // DXF group code 0 filters by entity type, so the crossing selections in
                // BreakIntersectingLines pick up only Line entities.
                short[] oGroupCode = new short[] { 0 };
                object[] oSelectObject = new object[] { "Line" };
                object groupCode = oGroupCode;
                object dataCode = oSelectObject;
                int LineCnt = 0;

                double[] intPoint = new double[3];

                double[] CoodsHigh = new double[12];
                int myLoopCounter = 0;
                int decIndex = 0;

                

                #region Analize Regions --- Area Calcs using LOOP ---

                {
                    try
                    {
                            // Another Way to find Cut Regions
                            if (intPtL != null)
                            {

                                try
                                {
                                    // More than 3 values means at least two intersection points.
                                    // When both left lines start at the same Y, myLoopCounter1 = 3
                                    // makes BreakIntersectingLines begin at the second
                                    // intersection triple.
                                    if (intPtL.Length > 3)
                                    {
                                        LineCnt = 0;
                                        int myLoopCounter1 = 0;
                                        if (CodsFL[1] == tempGLPts[1])
                                        {
                                            myLoopCounter1 += 3;
                                            LineCnt += 2;
                                        }
                                        BreakIntersectingLines(htSsetAll, myLoopCounter1, intPtL, groupCode, dataCode);

                                    }
                                }
                                catch
                                {
                                    throw;
                                }
                            }
                            if (IntPtR != null)
                            {
                                LineCnt = 0;
                                myLoopCounter = 0;
                                try
                                {
                                    if (IntPtR.Length > 3)
                                    {
                                        // Same check for the right side, with myLoopCounter as the
                                        // starting offset into IntPtR.
                                        if (CodsFR[1] == tempGRPts[1])
                                        {
                                            myLoopCounter += 3;
                                            LineCnt += 2;
                                        }

                                        BreakIntersectingLines(htSsetAll, myLoopCounter, IntPtR, groupCode, dataCode);


                                    }
                                }
                                catch
                                {
                                    throw;
                                }
                            }

                            BL.objACAD.Update();




                            // Every line left in htSsetAll, the exploded pieces plus any split
                            // halves, goes to AddRegion, which builds regions from the closed
                            // loops those lines form.
                            AcadLine[] RegionCoodArray = new AcadLine[htSsetAll.Count];
                            LineCnt = 0;
                            foreach (DictionaryEntry entry in htSsetAll)
                            {
                                RegionCoodArray[LineCnt++] = (AcadLine)entry.Value;
                            }


                            try
                            {
                                object myObject = BL.objACAD.ActiveDocument.ModelSpace.AddRegion(RegionCoodArray);
                            }
                            catch
                            {
                                throw;
                            }
                           
                        
                        #region Convert the LWPolyLines to Polylines

                        try
                        {

                            // Any exception from here on, including a chainage with no row in
                            // dsCSData, lands in the empty catch below, so logging and point rows
                            // are skipped silently while the area calculation still runs.
                            Acad3DPolyline objFenceL = ConvertLwPolyTo3DPoly(FlineL);
                            Acad3DPolyline objFenceR = ConvertLwPolyTo3DPoly(FlineR);

                            CodsFL = (double[])objFenceL.Coordinates;
                            CodsFR = (double[])objFenceR.Coordinates;


                            MovePt1[0] = CodsFL[0];
                            MovePt1[1] = CodsFL[1];
                            MovePt1[2] = CodsFL[2];

                            

                            CSData.ChinageRow drChange = dsCSData.Chinage.FindByChainage(Chinage);

                            // The first left fence point is moved to the chainage's CLE/CLN
                            // position, and its section Y (CodsFL[1]) becomes the Z, so height in
                            // the section turns into elevation.
                            MovePt2[0] = drChange.CLE;
                            MovePt2[1] = drChange.CLN;
                            MovePt2[2] = CodsFL[1];

                            objFenceL.Move(MovePt1, MovePt2);


                            MovePt1[0] = CodsFR[0];
                            MovePt1[1] = CodsFR[1];
                            MovePt1[2] = CodsFR[2];

                            // The right fence line's first point goes to the same target, MovePt2,
                            // which is also the base point handed to RotPLAbtXYZ with the row's
                            // Angle.
                            objFenceR.Move(MovePt1, MovePt2);
                            RotPLAbtXYZ(ref TerrainLib.BL.objACAD, MovePt2, ref objFenceL, drChange.Angle);
                            RotPLAbtXYZ(ref TerrainLib.BL.objACAD, MovePt2, ref objFenceR, drChange.Angle);

                            CodsFL = (double[])objFenceL.Coordinates;
                            CodsFR = (double[])objFenceR.Coordinates;

                            double[] Pt = new double[3];

                            // Each CSV row holds the chainage, the first vertex X,Y,Z and the
                            // second-to-last vertex X,Y,Z; with 3 values per vertex, Length - 6 is
                            // that vertex's X. Write errors are ignored and the opened file is
                            // closed in finally.
                            StreamWriter LogFName = File.AppendText(strApplicationPath + "FLCordsLeft.csv");
                            String str = "";

                            try
                            {
                                str = Chinage.ToString() + "," + CodsFL[0].ToString() + ",";
                                str = str + CodsFL[1].ToString() + ",";
                                str = str + CodsFL[2].ToString() + ",";
                                str = str + CodsFL[CodsFL.Length - 6].ToString() + ",";
                                str = str + CodsFL[CodsFL.Length - 5].ToString() + ",";
                                str = str + CodsFL[CodsFL.Length - 4].ToString() + ",";

                                LogFName.WriteLine(str);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                LogFName.Close();
                            }

                            LogFName = File.AppendText(strApplicationPath + "FLCordsRight.csv");
                            try
                            {
                                str = Chinage.ToString() + "," + CodsFR[0].ToString() + ",";
                                str = str + CodsFR[1].ToString() + ",";
                                str = str + CodsFR[2].ToString() + ",";
                                str = str + CodsFR[CodsFR.Length - 6].ToString() + ",";
                                str = str + CodsFR[CodsFR.Length - 5].ToString() + ",";
                                str = str + CodsFR[CodsFR.Length - 4].ToString() + ",";

                                LogFName.WriteLine(str);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                LogFName.Close();
                            }



                            // The last vertex of each fence line is appended to RoadLPts and
                            // RoadRPts as an X,Y,Z triple.
                            RoadLPts.Add(CodsFL[CodsFL.Length - 3]);
                            RoadLPts.Add(CodsFL[CodsFL.Length - 2]);
                            RoadLPts.Add(CodsFL[CodsFL.Length - 1]);

                            RoadRPts.Add(CodsFR[CodsFR.Length - 3]);
                            RoadRPts.Add(CodsFR[CodsFR.Length - 2]);
                            RoadRPts.Add(CodsFR[CodsFR.Length - 1]);

                            // Left vertices go in from last to first and right ones from first to
                            // last, so rows run from the left line's last vertex to the right
                            // line's last vertex. Column 1 takes Y and column 2 takes X. Example:
                            // with 9 coordinates i visits 8, 5, 2, reading triples (6,7,8),
                            // (3,4,5), (0,1,2).
                            for (int i = CodsFL.Length - 1; i > 0; i -= 3)
                            {

                                drNew = dtNewPoitsList.NewRow();
                                drNew[0] = intPointCount++;
                                drNew[1] = CodsFL[i - 1];
                                drNew[2] = CodsFL[i - 2];
                                drNew[3] = CodsFL[i];
                                dtNewPoitsList.Rows.Add(drNew);


                            }

                            for (int i = 0; i < CodsFR.Length; i += 3)
                            {
                                drNew = dtNewPoitsList.NewRow();
                                drNew[0] = intPointCount++;
                                drNew[1] = CodsFR[i + 1];
                                drNew[2] = CodsFR[i];
                                drNew[3] = CodsFR[i + 2];
                                dtNewPoitsList.Rows.Add(drNew);
                            }


                            lineCount++;
                        }
                        catch
                        {
                        }

                        #endregion

                        #region Explore Cut and Fill And Contour Options
                        CutArea = 0;
                        FillArea = 0;
                        try
                        {
                            // Deleting any earlier set of this name lets Add succeed; the empty
                            // catch covers the case where none exists yet.
                            BL.objACAD.ActiveDocument.SelectionSets.Item("SsetCutName").Delete();
                        }
                        catch { }
                        AcadSelectionSet SSetRegionCutName = BL.objACAD.ActiveDocument.SelectionSets.Add("SsetCutName");
                        try
                        {
                            BL.objACAD.ActiveDocument.SelectionSets.Item("SsetFillName").Delete();
                        }
                        catch { }
                        AcadSelectionSet SSetRegionFillName = BL.objACAD.ActiveDocument.SelectionSets.Add("SsetFillName");

                        // Group code 8 is the layer name, so the fence selections below take only
                        // Region entities on this chainage's ProEST_ layer.
                        oGroupCode = new short[2] { 8 , 0 };
                        oSelectObject = new object[2] { "ProEST_" + Chinage.ToString(), "Region" };
                        groupCode = oGroupCode;
                        dataCode = oSelectObject;

                        double[] FenceCoords = null;
                        // The fence path follows both fence lines. The first copy is shifted 0.01
                        // up in Y and the regions it crosses are summed as cut; the second is
                        // shifted 0.01 down and its regions are summed as fill.
                        List<double[]> arr = GetFenceCoordsForRegionSelection(FlineL, FlineR);

                        BL.objACAD.Update();


                        FenceCoords = new double[arr.Count * 3];
                        LineCnt = 0;
                        foreach (double[] itm in arr)
                        {
                            double[] tmp = itm;

                            FenceCoords[LineCnt++] = tmp[0];
                            FenceCoords[LineCnt++] = tmp[1] + 0.01;
                            FenceCoords[LineCnt++] = tmp[2];
                        }

                        double[] MinPoint = null;
                        double[] MaxPoint = null;

                        object objPoint1, objPoint2;
                        // The view window runs from the left ground line's lower-left to the right
                        // ground line's upper-right corner, padded 5 units in Y, and is set before
                        // the cut selection.
                        GlineL.GetBoundingBox(out objPoint1, out objPoint2);

                        MinPoint = (double[])objPoint1;

                        GlineR.GetBoundingBox(out objPoint1, out objPoint2);
                        MaxPoint = (double[])objPoint2;

                        MinPoint[1] = MinPoint[1] - 5.0;
                        MaxPoint[1] = MaxPoint[1] + 5.0;

                        BL.objACAD.ZoomWindow(MinPoint, MaxPoint);

                        SSetRegionCutName.SelectByPolygon(AcSelect.acSelectionSetFence, FenceCoords, groupCode, dataCode);

                        // Every region crossed by the raised fence adds its area to CutArea.
                        foreach (AcadRegion objRegion in SSetRegionCutName)
                        {
                            CutArea = CutArea + objRegion.Area;
                        }


                        LineCnt = 0;
                        foreach (double[] itm in arr)
                        {
                            double[] tmp = itm;

                            // FenceCoords is overwritten in place with the lowered path, keeping
                            // the same length and order.
                            FenceCoords[LineCnt++] = tmp[0];
                            FenceCoords[LineCnt++] = tmp[1] - 0.01;
                            FenceCoords[LineCnt++] = tmp[2];
                        }


                        BL.objACAD.Update();
                        SSetRegionFillName.SelectByPolygon(AcSelect.acSelectionSetFence, FenceCoords, groupCode, dataCode);
                        BL.objACAD.ZoomExtents();


                        foreach (AcadRegion objRegion in SSetRegionFillName)
                        {
                            FillArea = FillArea + objRegion.Area;
                        }

                        #endregion

                        //Delete the left over line segments ... from Road Left & Right

                        foreach (AcadLine obj in RegionCoodArray)
                            obj.Delete();
                        // Only the working lines and the rebuilt ground lines are removed; the
                        // regions stay on the chainage layer.
                        htSsetAll.Clear();

                        GlineL.Delete();
                        GlineR.Delete();
                       
                    }
                    catch
                    {
                        throw;
                    }
                }

                #endregion
            }
            catch
            {
                throw;
            }

            // Reached only when nothing above threw; it hides the chainage layer that holds the
            // new regions.
            BL.objACAD.ActiveDocument.Layers.Item("ProEST_" + Chinage.ToString()).LayerOn = false;
        }

        /// <summary>
        /// This functuion breaks all the intersecting lines in the given app of areas. 
        /// </summary>
        /// <param name="htSsetAll"></param>
        /// <param name="j"></param>
        /// <param name="intPtL"></param>
        /// <param name="groupCode"></param>
        /// <param name="dataCode"></param>
        private void BreakIntersectingLines(Hashtable htSsetAll, int j, double[] intPtL, object groupCode, object dataCode)
        {

            // Splits each selected line that passes through an intersection point, starting at
            // offset j of intPtL, into two lines meeting at that point, keeping htSsetAll in step.
            // The selection set SsetLName is recreated on entry and cleared before and after each
            // point. newIntSetPoint is not set here; its contents come from
            // GetCrossingWindowCoords, which also returns the crossing window corners.
            double[] newIntSetPoint = new double[3];
            double[] intPoint = null;

            double[] CoodsHigh = new double[12];
            double[] CoodsForZoom1 = null;
            double[] CoodsForZoom2 = null;
            AcadSelectionSet oSelSetLines = null;

            try
            {
                BL.objACAD.ActiveDocument.SelectionSets.Item("SsetLName").Delete();
            }
            catch { }
            oSelSetLines = BL.objACAD.ActiveDocument.SelectionSets.Add("SsetLName");

            // Each pass handles one X,Y,Z triple, because i++ together with i += 2 advances i by
            // 3. i starts at j, a skipped first triple included, and j moves by 3 to match.
            for (int i = j; i < intPtL.Length; i++)
            {
                GetCrossingWindowCoords(j, newIntSetPoint, intPtL, out CoodsForZoom1, out CoodsForZoom2);
                // The view is centred on the point for the crossing selection and returned to
                // extents once the count is taken.
                BL.objACAD.ZoomCenter(newIntSetPoint, 1);
                BL.objACAD.Update();

                oSelSetLines.Clear();

                // groupCode and dataCode come from FormRegions and limit the selection to Line
                // entities.
                oSelSetLines.Select(AcSelect.acSelectionSetCrossing, CoodsForZoom1, CoodsForZoom2, groupCode, dataCode);
                int icount = oSelSetLines.Count;

                BL.objACAD.ZoomExtents();

                AcadEntity[] oArryEntity = new AcadEntity[icount];
                AcadLine objSSetLine = null;

                double[] startpt = new double[3];
                double[] endpt = new double[3];

                for (int K = 0; K < icount; K++)
                {
                    objSSetLine = (AcadLine)oSelSetLines.Item(K);


                    startpt = (double[])objSSetLine.StartPoint;
                    endpt = (double[])objSSetLine.EndPoint;

                    objSSetLine.color = ACAD_COLOR.acGreen; // display the LINES which will be moved or extended

                    // Lines that already start or end at the point, compared in X and Y rounded to
                    // 4 decimals, are left whole. Example: a line from (0,0) to (10,0) and a point
                    // at (4,0) become (0,0)-(4,0) and (4,0)-(10,0).
                    if (!((Math.Round(newIntSetPoint[0], 4) == Math.Round(startpt[0], 4) && Math.Round(newIntSetPoint[1], 4) == Math.Round(startpt[1], 4))
                          || (Math.Round(newIntSetPoint[0], 4) == Math.Round(endpt[0], 4) && Math.Round(newIntSetPoint[1], 4) == Math.Round(endpt[1], 4))))
                    {

                        AcadLine LineHigh1 = BL.objACAD.ActiveDocument.ModelSpace.AddLine(objSSetLine.StartPoint, newIntSetPoint);
                        AcadLine LineHigh2 = BL.objACAD.ActiveDocument.ModelSpace.AddLine(newIntSetPoint, objSSetLine.EndPoint);

                        // The halves take the original's place in htSsetAll, so AddRegion later
                        // receives the split segments.
                        htSsetAll.Add(LineHigh1.Handle, LineHigh1);
                        htSsetAll.Add(LineHigh2.Handle, LineHigh2);
                        htSsetAll.Remove(objSSetLine.Handle);
                        
                        objSSetLine.Delete();
                    }
                }
                oSelSetLines.Clear();
                j = j + 3;
                i = i + 2;
            }
        }
        /// <summary>
        /// Builds the fence path as X,Y,Z points: the left fence line's vertices from last back to
        /// the second, then all of the right fence line's vertices in order, each with its
        /// polyline's elevation as Z. The left line's first vertex is not added: with 6 coordinates
        /// i takes 5 and 3, reading pairs (4,5) and (2,3).
        /// </summary>
        private List<double[]> GetFenceCoordsForRegionSelection(AcadLWPolyline FlineL, AcadLWPolyline FlineR)
        {

            List<double[]> arr = new List<double[]>();

            double[] CodsFL = null;
            double[] CodsFR = null;
            CodsFL = (double[])FlineL.Coordinates;
            double[] stPt = new double[3];
            double[] endPt = new double[3];

            stPt[0] = CodsFL[0];
            stPt[1] = CodsFL[1];
            stPt[2] = FlineL.Elevation;

            //end point
            CodsFL = (double[])FlineL.Coordinates; ;
            CodsFR = (double[])FlineR.Coordinates;

            int arrSize = ((CodsFL.Length + 1) * 3) / 2;
            int cnt = 0;

            arr = new List<double[]>();

            for (int i = CodsFL.Length - 1; i >= 2; i -= 2)
            {
                arr.Add(new double[3] { CodsFL[i - 1], CodsFL[i], FlineL.Elevation });
            }


            arrSize = ((CodsFR.Length + 1) * 3) / 2;

            for (int i = 0; i < CodsFR.Length - 1; i += 2)
            {
                arr.Add(new double[3] { CodsFR[i], CodsFR[i + 1], FlineR.Elevation });
            }

            return arr;
        }
    }
}

/*
 * Builds an earthwork cross-section in the AutoCAD model space, working through the COM interop
 * objects. The formation and ground polylines are drawn in the plane z = Chainage. On each side,
 * CheckAndDrawToePts decides whether the ground lies above the formation edge (cut) or below it
 * (fill). It then runs a side slope outward from the edge, inserting berms through
 * AddSlopeDefinition until the slope meets the ground, and appends that toe point. The slope and
 * berm values come from form fields that FormEarthWorkSection loads from drProj, so those fields
 * must be set before the toe routine runs. Temporary Xlines and rays are created only for
 * intersection tests and are deleted afterwards.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using TerrainLib;

namespace CS
{
    public partial class frmCrossSec : System.Windows.Forms.Form
    {
        /// <summary>
        /// Works on one side of the section. The formation edge is the last vertex of FLine_TD, and
        /// Gline is the ground on the same side. The slope and berm arguments are replaced from the
        /// cut or fill fields once the side is classified. The fields count and strCheck are shared
        /// across calls and decide whether a short ground line may be extended.
        /// </summary>
        void CheckAndDrawToePts(double Chainage, AcadLWPolyline FLine_TD, AcadLWPolyline Gline, bool RorL, double SlopeDefinition, double BermConstraint, double BermWidth, double BermSlope, bool flag)
        {
            double[] IntPts = null;
            double[] LISectPts = null;
            double[] IntSecPts = null;
            double[] ISectPts = null;
            double[] SP = null;
            // Holds the formation edge point, with z set to Chainage. AddSlopeDefinition moves it
            // to the end of each berm it adds, so every later slope ray starts from the newest
            // edge.
            double[] temp = new double[3];
            double[] FLPts, GLPts, PickPtsC = new double[3], SlopePt = new double[3], TmpPt = new double[3], TipPt = new double[2];
            string msg = "";
            AcadRay objRaySlope = null;
            AcadRay objRay = null;
            AcadXline objVerticalSec = null;
            double delXSlope = 0, delYSlope = 0;
            int vcF;
            int vcG;

            FLPts = (double[])FLine_TD.Coordinates;
            GLPts = (double[])Gline.Coordinates;
            vcF = (FLPts.Length / 2);
            vcG = (GLPts.Length / 2);
            LISectPts = (double[])FLine_TD.Coordinates;
            temp[0] = FLPts[FLPts.Length - 2];
            temp[1] = FLPts[FLPts.Length - 1];
            temp[2] = Chainage;

            // The second point of the Xline shares the edge x, which makes the line vertical. The
            // tiny y offset keeps the two points apart when the ground level equals the edge
            // level. On the sample left side, GLPts[1] and the edge are both -4.7.
            PickPtsC[0] = FLPts[FLPts.Length - 2];
            if (RorL == true) PickPtsC[1] = GLPts[GLPts.Length - 1] + 0.0001; else PickPtsC[1] = GLPts[1] + 0.00001;
            PickPtsC[2] = Chainage;

            objVerticalSec = BL.objACAD.ActiveDocument.ModelSpace.AddXline(temp, PickPtsC);
            objVerticalSec.Visible = true;
            try
            {
                // IntersectWith returns a flat x,y,z array. Only the first hit, at indices 0 and
                // 1, is used below.
                ISectPts = (double[])Gline.IntersectWith(objVerticalSec, AcExtendOption.acExtendNone);
                SP = (double[])Gline.Coordinates;
                TmpPt[0] = SP[SP.Length - 2];
                TmpPt[1] = SP[SP.Length - 1];
                TmpPt[2] = Chainage;
                if (RorL == true) msg = "Right"; else msg = "Left";

                // No ground exists at the edge's x, because the ground polyline stops short of it.
                // Extending the ground is allowed when count is 1 (this also sets strCheck and
                // advances count) or when strCheck already holds "Yes".
                if (ISectPts.Length == 0 || ISectPts == null)
                {
                    if (count == 1)
                    {
                        strCheck = "Yes";
                        count++;
                    }
                    if (strCheck == "Yes")
                    {
                        // A horizontal ray runs outward from the ground's last vertex. Its hit
                        // with the vertical line becomes a new ground vertex at the edge x, level
                        // with the ground end. vcG equals the vertex count, so AddVertex appends.
                        if (RorL == true) delXSlope = 1E-03; else delXSlope = -1E-03;
                        SlopePt[0] = TmpPt[0] + delXSlope;
                        SlopePt[1] = TmpPt[1];
                        SlopePt[2] = Chainage;
                        objRay = BL.objACAD.ActiveDocument.ModelSpace.AddRay(TmpPt, SlopePt);
                        objRay.Visible = true;
                        IntPts = (double[])objRay.IntersectWith(objVerticalSec, AcExtendOption.acExtendNone);
                        IntSecPts = new double[2];
                        IntSecPts[0] = IntPts[0];
                        IntSecPts[1] = IntPts[1];
                        Gline.AddVertex(vcG, IntSecPts);
                        vcG++;
                        Gline.Update();
                        Gline.color = ACAD_COLOR.acRed;
                        ISectPts = (double[])Gline.IntersectWith(objVerticalSec, AcExtendOption.acExtendNone);
                        objRay.Delete();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("This CS shall not be drawn as it does not FORM AREAS");
                    }
                }
                objVerticalSec.Delete();
                // Ground below the edge means fill, and ground above means cut. In the sample
                // section, the left edge (-10, -4.7) meets ground at -4.8, which is fill. The
                // right edge (10, -4.7) meets ground at -4.15, which is cut.
                if (ISectPts[1] < temp[1])
                {
                    if (RorL == true)
                    {
                        // The signs make slopes and berms run toward +x on the right and toward -x
                        // on the left. A negative BermConstraint makes each slope drop rather than
                        // rise.
                        SlopeDefinition = SlopeDefinitionFill;
                        BermConstraint = -BermConstraintFill;
                        BermWidth = BermFillW;
                        BermSlope = -BermSlopeFill;
                        delXSlope = 1E-03;
                    }
                    else
                    {
                        SlopeDefinition = -SlopeDefinitionFill;
                        BermConstraint = -BermConstraintFill;
                        BermWidth = -BermFillW;
                        BermSlope = BermSlopeFill;
                        delXSlope = -1E-03;
                    }
                    // This is the vertical step of the slope ray's direction. It points down in
                    // fill and up in cut.
                    delYSlope = -1E-03;
                }
                else if (ISectPts[1] > temp[1])
                {
                    if (RorL == true)
                    {
                        SlopeDefinition = SlopeDefinitionCut;
                        BermConstraint = BermConstraintCut;
                        BermWidth = BermCutW;
                        BermSlope = -BermSlopeCut;
                        delXSlope = 1E-03;
                    }
                    else
                    {
                        SlopeDefinition = -SlopeDefinitionCut;
                        BermConstraint = BermConstraintCut;
                        BermWidth = -BermCutW;
                        BermSlope = BermSlopeCut;
                        delXSlope = -1E-03;
                    }
                    delYSlope = 1E-03;
                }
                else//Indicates Area
                {
                    // The edge lies exactly on the ground, so the crossing point itself is
                    // appended to the formation.
                    IntSecPts = new double[2];
                    IntSecPts[0] = ISectPts[0];
                    IntSecPts[1] = ISectPts[1];
                    FLine_TD.AddVertex(vcF, IntSecPts);
                    FLine_TD.Update();
                }
                // The ray leans SlopeDefinition units horizontally for each unit vertically,
                // starting from the current edge.
                objRaySlope = AddSlopeRay(temp, SlopeDefinition, delYSlope, Chainage);
                IntPts = (double[])objRaySlope.IntersectWith(Gline, AcExtendOption.acExtendNone);
                // The slope misses the ground entirely, so the toe is taken where the slope
                // crosses the level of the ground's last vertex, extended outward.
                if (IntPts.Length == 0 || IntPts == null)
                {
                    strCheck = "Yes";
                    if (strCheck == "Yes")
                    {
                        SlopePt[0] = TmpPt[0] + delXSlope;
                        SlopePt[1] = TmpPt[1];
                        SlopePt[2] = Chainage;
                        objRay = BL.objACAD.ActiveDocument.ModelSpace.AddRay(TmpPt, SlopePt);
                        objRay.Visible = true;
                        IntPts = (double[])objRaySlope.IntersectWith(objRay, AcExtendOption.acExtendNone);
                        // Berms are added while the height from the current edge to the toe is
                        // more than one BermConstraint. For example, with an edge at -4.7, a toe
                        // at -10.0 and a constraint of 3, the difference is 5.3, so one
                        // slope-and-berm step is inserted. After each berm the ray is recast from
                        // the new edge.
                        while (Math.Abs(BermConstraint) < Math.Abs(temp[1] - IntPts[1]))
                        {
                            AddSlopeDefinition(ref vcF, FLine_TD, SlopeDefinition, BermConstraint, BermWidth, BermSlope, temp);
                            try
                            {
                                objRaySlope.Delete();
                            }
                            catch { }
                            objRaySlope = AddSlopeRay(temp, SlopeDefinition, delYSlope, Chainage);
                            IntPts = (double[])objRaySlope.IntersectWith(objRay, AcExtendOption.acExtendNone);
                            objRaySlope.Delete();
                        }
                        IntSecPts = new double[2];
                        IntSecPts[0] = IntPts[0];
                        IntSecPts[1] = IntPts[1];
                        // The toe is appended to both polylines. The ground is extended out to the
                        // toe, so the formation and ground lines close on a common point.
                        FLine_TD.AddVertex(vcF, IntSecPts);
                        FLine_TD.Update();
                        FLine_TD.color = ACAD_COLOR.acRed;
                        Gline.AddVertex(vcG, IntSecPts);
                        Gline.Update();
                        Gline.color = ACAD_COLOR.acRed;
                        objRay.Delete();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("This CS shall not be drawn as it does not FORM AREAS",AppName,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }
                else
                {
                    objRaySlope.Delete();
                    // This loop is the same as the berm loop above, except that each recast slope
                    // is intersected with the ground polyline itself.
                    while (Math.Abs(BermConstraint) < Math.Abs(temp[1] - IntPts[1]))
                    {
                        AddSlopeDefinition(ref vcF, FLine_TD, SlopeDefinition, BermConstraint, BermWidth, BermSlope, temp);
                        objRaySlope = AddSlopeRay(temp, SlopeDefinition, delYSlope, Chainage);
                        IntPts = (double[])objRaySlope.IntersectWith(Gline, AcExtendOption.acExtendNone);
                        objRaySlope.Delete();
                    }
                    IntSecPts = new double[2];
                    IntSecPts[0] = IntPts[0];
                    IntSecPts[1] = IntPts[1];
                    FLine_TD.AddVertex(vcF, IntSecPts);
                    FLine_TD.Update();
                    FLine_TD.color = ACAD_COLOR.acRed;
                    Gline.color = ACAD_COLOR.acRed;
                }
                // Both objects may already have been deleted on the path taken, so any exception
                // from Delete is swallowed here.
                try
                {
                    objRaySlope.Delete();
                    objVerticalSec.Delete();
                }
                catch {}
            }
            catch
            {
                throw;
            }
            return;
        }
        /// <summary>
        /// Returns a ray from EdgePt toward a point offset by SlopeDefinition*1e-3 in x and by
        /// VDelta in y. For example, with SlopeDefinition 2 and VDelta -0.001, the tip is (x+0.002,
        /// y-0.001), which gives a 2:1 downward slope.
        /// </summary>
        AcadRay AddSlopeRay(double[] EdgePt, double SlopeDefinition, double VDelta, double Chainage)
        {
            double[] TipPt = new double[3];
            TipPt[0] = EdgePt[0] + SlopeDefinition * 1E-03;
            TipPt[1] = EdgePt[1] + VDelta;
            TipPt[2] = Chainage;
            return BL.objACAD.ActiveDocument.ModelSpace.AddRay(EdgePt, TipPt);
        }
        /// <summary>
        /// Appends one slope segment and one berm to the end of Fline, advances vcF by two, and
        /// moves EdgePt to the berm's end. vcF must equal the vertex count for AddVertex to append
        /// rather than insert.
        /// </summary>
        void AddSlopeDefinition(ref int vcF, AcadLWPolyline Fline, double SlopeDefinition, double BermConstraint, double BermWidth, double BermSlope, double[] EdgePt)
        {
            double[] BermPt = new double[2];
            double[] LastPt = new double[2];
            double[] FLPts = (double[])Fline.Coordinates;
            LastPt[0] = FLPts[FLPts.Length - 2];

            LastPt[1] = FLPts[FLPts.Length - 1];
            // The slope segment covers the berm height. For example, from (10, -4.7) with
            // SlopeDefinition 2 and BermConstraint -3, the point lands at (16, -7.7).
            BermPt[0] = LastPt[0] + SlopeDefinition * Math.Abs(BermConstraint);
            BermPt[1] = LastPt[1] + BermConstraint;
            Fline.AddVertex(vcF, BermPt);
            Fline.color = ACAD_COLOR.acRed;
            Fline.Update();
            vcF++;
            // The berm runs BermWidth horizontally and changes level by BermWidth*BermSlope. Width
            // 1.5 and slope -0.05 take (16, -7.7) to (17.5, -7.775). With positive project values,
            // the sign pairs chosen by the caller make the berm fall outward on both sides.
            BermPt[0] = BermPt[0] + BermWidth;
            BermPt[1] = BermPt[1] + BermWidth * BermSlope;
            Fline.AddVertex(vcF, BermPt);
            Fline.color = ACAD_COLOR.acRed;
            Fline.Update();
            vcF++;
            // Writes into the caller's array, so the caller's edge point moves with the formation.
            // Its z stays at Chainage.
            EdgePt[0] = BermPt[0];
            EdgePt[1] = BermPt[1];
        }

        /// <summary>
        /// Draws a fixed sample section at chainage 100 from hard-coded coordinates. The arrays
        /// must hold at least 6, 4, 8 and 6 values for FL_TD, FR_TD, GL and GR. The slope and berm
        /// fields are copied from drProj first because CheckAndDrawToePts reads them.
        /// </summary>
        void FormEarthWorkSection(double[] PtsFL_TD, double[] PtsFR_TD, double[] PtsFL_SD, double[] PtsFR_SD, double[] PtsGL, double[] PtsGR)
        {
            Chainage = 100;
            CamberTD = 0.02;
            //Declare other filling parameters.
            SlopeDefinitionFill = drProj.SlopeDefinitionFill;
            SlopeDefinitionCut = drProj.SlopeDefinitionCut;
            BermFillW = drProj.BermFillW;
            BermCutW = drProj.BermCutW;
            BermConstraintFill = drProj.BermConstraintFill;
            BermConstraintCut = drProj.BermConstraintCut;
            BermSlopeFill = drProj.BermSlopeFill;
            BermSlopeCut = drProj.BermSlopeCut;
            
            PtsFL_TD[0] = 00;
            PtsFL_TD[1] = -4.5;
            PtsFL_TD[2] = -7.5;
            // The formation falls at CamberTD from the centre. At x = -7.5 the level is -4.5 -
            // 0.15 = -4.65, and at x = -10 it is -4.7.
            PtsFL_TD[3] = PtsFL_TD[1] + (PtsFL_TD[2] * CamberTD);
            PtsFL_TD[4] = -10;
            PtsFL_TD[5] = PtsFL_TD[1] + (PtsFL_TD[4] * CamberTD);
            PtsFR_TD[0] = 00;
            PtsFR_TD[1] = -4.5;
            PtsFR_TD[2] = 10;
            PtsFR_TD[3] = PtsFR_TD[1] - (PtsFR_TD[2] * CamberTD);

            // Both ground lines start at the centreline at -4.7. The left side runs to x = -18 and
            // the right side to x = 27.
            PtsGL[0] = 00;
            PtsGL[1] = -4.7;
            PtsGL[2] = -4.5;
            PtsGL[3] = -4;
            PtsGL[4] = -8;
            PtsGL[5] = -5;
            PtsGL[6] = -18;
            PtsGL[7] = -4;
            PtsGR[0] = 00;
            PtsGR[1] = -4.7;
            PtsGR[2] = 7;
            PtsGR[3] = -4;
            PtsGR[4] = 27;
            PtsGR[5] = -5;

            // Setting Elevation to Chainage puts every polyline in the same z plane as the rays
            // and Xlines built later.
            AcadLWPolyline GL = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsGL);
            GL.Elevation = Chainage;
            AcadLWPolyline GR = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsGR);
            GR.Elevation = Chainage;
            AcadLWPolyline FL_TD = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsFL_TD);
            FL_TD.Elevation = Chainage;
            AcadLWPolyline FR_TD = BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsFR_TD);
            FR_TD.Elevation = Chainage;
            
            // The left side is processed first, then the right. The cut values passed here are
            // overridden inside the toe routine whenever the ground lies above or below the edge.
            CheckAndDrawToePts(Chainage, FL_TD, GL, false, drProj.SlopeDefinitionCut, drProj.BermConstraintCut, drProj.BermCutW, drProj.SlopeDefinitionCut, false);
            CheckAndDrawToePts(Chainage, FR_TD, GR, true, drProj.SlopeDefinitionCut, drProj.BermConstraintCut, drProj.BermCutW, drProj.SlopeDefinitionCut, false);
        }
        
        /// <summary>
        /// Reads the x,y,z triple starting at index j of a flat intersection array. The point is
        /// copied into PickPtsC, and Pt1 and Pt2 are set as the corners of a 0.0002-wide square
        /// around it at the same z. j+2 must be within IntPts.
        /// </summary>
        void GetCrossingWindowCoords(int j, double[] PickPtsC, double[] IntPts, out double[] Pt1, out double[] Pt2)
        {
            Pt1 = new double[3];
            Pt2 = new double[3];
            PickPtsC[0] = IntPts[j];
            PickPtsC[1] = IntPts[j + 1];
            PickPtsC[2] = IntPts[j + 2];
            Pt1[0] = IntPts[j] - 0.0001;
            Pt1[1] = IntPts[j + 1] - 0.0001;
            Pt1[2] = IntPts[j + 2];
            Pt2[0] = IntPts[j] + 0.0001;
            Pt2[1] = IntPts[j + 1] + 0.0001;
            Pt2[2] = IntPts[j + 2];
        }

        /// <summary>
        /// Builds a region from the polyline's outline by exploding it into segments and passing
        /// them to AddRegion. Only the first region returned is kept.
        /// </summary>
        AcadRegion CreateRegionFromClosedLWPolyLine(ref AcadApplication objACAD, AcadLWPolyline polyLine)
        {
            int i;

            object[] oExplodedLWPolyLine = (object[])polyLine.Explode();

            AcadEntity[] oExplodedLWPolyLineEntities = new AcadEntity[oExplodedLWPolyLine.Length];
            for (i = 0; i < oExplodedLWPolyLine.Length; i++)
            {
                oExplodedLWPolyLineEntities[i] = (AcadEntity)oExplodedLWPolyLine[i];
            }
            object[] result = new object[1];
            result = (object[])objACAD.ActiveDocument.ModelSpace.AddRegion(oExplodedLWPolyLineEntities);
            AcadRegion oRegion = (AcadRegion)result[0];

            // The exploded segments are deleted once the region exists, so they do not stay in
            // model space beside it.
            foreach (AcadEntity oTmpEnt in oExplodedLWPolyLineEntities)
            {
                oTmpEnt.Delete();
            }

            return oRegion;
        }

    }
}

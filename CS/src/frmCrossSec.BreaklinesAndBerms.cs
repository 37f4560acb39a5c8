/*
 * Works out how cross-section cut and fill regions divide at vertical breaklines, and extends a
 * formation line with benches when its side slopes run too far above or below it.
 * GetBreakLineSectionAreas places a tall vertical line at an offset from each ground-line end and
 * sends every region through RegionSplitting or a vertex test. It totals the area on one side and
 * hands the rest back through its ref lists. CrossSectionWithBermsAndToePoints recomputes each
 * side's toe and, while the toe height passes a limit, inserts a limit point and a berm until a
 * berm meets the ground.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

using TerrainLib;

namespace CS
{
	/// <summary>
	/// Summary description for frmCrossSec.
	/// </summary>
	public partial class frmCrossSec : System.Windows.Forms.Form
	{
		/// <summary>
		/// These counters and the check string are static, so one value is shared by every form of
		/// this type and outlives any single form.
		/// </summary>
		private static int lineCount=0;
		private static int countPts=0;
		private static int rCount=0;
		private static int introadPts=0;
		private static int RoadLCount=0;
		private static int RoadRCount=0;
		private static int intPointCount=0;
		private static string strCheck="";

		/// <summary>
		/// Static, so every form reads and writes the same CSData; the nested ProEstDefaults keeps
		/// its own separate field of the same name.
		/// </summary>
		public static CSData dsCSData = null ;
		/// <summary>
		/// These ACI colour values all start at 256 and, being static, are shared by every form
		/// until changed.
		/// </summary>
		protected internal static int GLACIColor = 256;
		protected internal static int FLACIColor = 256;
		protected internal static int PLACIColor = 256;
		protected internal static int TxLabelsACIColor = 256;
		protected internal static int BorderACIColor = 256;
		protected internal static int CutAreaACIColor = 256;
		protected internal static int FillAreaACIColor = 256;
		protected internal static int SGAreaACIColor = 256;
		protected internal static int BKAreaACIColor = 256;
		protected internal static bool ShowAreaValues = true;
		/// <summary>
		/// Cuts the executable path just after its last backslash, keeping the backslash, so
		/// dir\app.exe gives dir\; it is computed once, when the type is first initialised.
		/// </summary>
		internal static string strApplicationPath = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf("\\") + 1);

        /// <summary>
        /// Each region is a flat x,y array. For a side with a non-zero offset, regions or split
        /// pieces on the breakline's chosen side are summed into that side's Breakline area outs
        /// and collected in its Breakline region outs. All other regions and pieces are gathered in
        /// the aftBl lists, which at the end become the new contents of the four ref lists, so the
        /// caller gets fresh ArrayList objects back.
        /// </summary>
        private static void GetBreakLineSectionAreas(ref System.Collections.ArrayList RegionsArrayListCutL,
                                                    ref System.Collections.ArrayList RegionsArrayListFillL, 
                                                    ref System.Collections.ArrayList RegionsArrayListCutR, 
                                                    ref System.Collections.ArrayList RegionsArrayListFillR,
                                                    double[] GlineCoordsL, double[] GlineCoordsR, 
                                                    out double BreaklineSectionCutL,
                                                    out double BreaklineSectionCutR,
                                                    out double BreaklineSectionFillL,
                                                    out double BreaklineSectionFillR,
                                                    out System.Collections.ArrayList BreaklineRegionsCutL,
                                                    out System.Collections.ArrayList BreaklineRegionsFillL,
                                                    out System.Collections.ArrayList BreaklineRegionsCutR,
                                                    out System.Collections.ArrayList BreaklineRegionsFillR)
        {
            double[] TempRegionCoords = null;
            // All outs are set first, so a side with zero offset reports zero area and empty
            // breakline region lists.
            BreaklineSectionFillR = BreaklineSectionFillL = BreaklineSectionCutR = BreaklineSectionCutL = 0;
            BreaklineRegionsCutL = new System.Collections.ArrayList();
            BreaklineRegionsCutR = new System.Collections.ArrayList();
            BreaklineRegionsFillL = new System.Collections.ArrayList();
            BreaklineRegionsFillR = new System.Collections.ArrayList();

            // Regions and pieces that are not counted toward a breakline area are gathered here
            // and copied into the ref lists at the end.
            System.Collections.ArrayList RegionsArrayListCutLaftBl =new System.Collections.ArrayList();
            System.Collections.ArrayList RegionsArrayListFillLaftBl =new System.Collections.ArrayList();
            System.Collections.ArrayList RegionsArrayListCutRaftBl =new System.Collections.ArrayList();
            System.Collections.ArrayList RegionsArrayListFillRaftBl =new System.Collections.ArrayList();
            // Calculating areas below Left Breakline
            try
            {
                // A zero offset skips the whole left side, and none of its regions are classified.
                if (!(drProj.LeftBreaklineOffset == 0))
                {
                    // A vertical segment at x = last ground x minus the offset, running from 10000
                    // below to 10000 above the last ground height. With last ground point (20,
                    // 105) and offset 5 it runs from (15, -9895) to (15, 10105).
                    double[] BreaklineCoordsL = { -drProj.LeftBreaklineOffset + GlineCoordsL[GlineCoordsL.Length-2], 
                                                   -10000 + GlineCoordsL[GlineCoordsL.Length-1] , 
                                                   -drProj.LeftBreaklineOffset + GlineCoordsL[GlineCoordsL.Length-2], 
                                                   10000 + GlineCoordsL[GlineCoordsL.Length-1] };
                    double[] PointOfIntersection;
                    double[] BreaklineSplittedRegionL;
                    double[] BreaklineSplittedRegionR;



                    for (int ii = 0; ii < RegionsArrayListCutL.Count; ii++)
                    {
                        TempRegionCoords = (double[])RegionsArrayListCutL[ii];
                        // A result of more than three values is taken as two crossings and the
                        // region is split; one to three values count as a single touch and leave
                        // the region whole.
                        PointOfIntersection = MathFunctions.PointOfInterSectionOfTwoLWPolylines(BreaklineCoordsL, 0, TempRegionCoords, 0);
                        BreaklineSplittedRegionL = null;
                        BreaklineSplittedRegionR = null;
                        if (!(PointOfIntersection.Length == 0))
                        {
                            if (PointOfIntersection.Length > 3)
                            {
                                // The outs are passed swapped: the piece RegionSplitting returns
                                // as RegionRight becomes the breakline part counted here, and its
                                // RegionLeft goes to the remaining list.
                                RegionSplitting(TempRegionCoords, BreaklineCoordsL, out BreaklineSplittedRegionR, out BreaklineSplittedRegionL);

                                BreaklineSectionCutL += MathFunctions.GetAreaOfPolygon2D(BreaklineSplittedRegionL);
                                BreaklineRegionsCutL.Add(BreaklineSplittedRegionL);
                                RegionsArrayListCutLaftBl.Add(BreaklineSplittedRegionR);
                            }
                            else if (PointOfIntersection.Length < 4)
                            {
                                // The first vertex off the breakline decides: x greater than the
                                // line puts the whole region in the breakline area, and x smaller
                                // sends it to the remaining list. Vertices exactly on the line are
                                // passed over, so a region with every vertex on it lands in
                                // neither list.
                                for (int jj = 0; jj < TempRegionCoords.Length / 2; jj++)
                                {
                                    if (TempRegionCoords[2*jj] > BreaklineCoordsL[0])
                                    {
                                        BreaklineSectionCutL += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                        BreaklineRegionsCutL.Add(TempRegionCoords);
                                        break;
                                    }
                                    else if (TempRegionCoords[2 * jj] < BreaklineCoordsL[0])
                                    {
                                        RegionsArrayListCutLaftBl.Add(TempRegionCoords);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no crossing the region lies wholly on one side, so its first
                            // vertex alone decides; a first vertex exactly on the line sends it to
                            // the remaining list.
                            if (TempRegionCoords[0] > BreaklineCoordsL[0])
                            {
                                BreaklineSectionCutL += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                BreaklineRegionsCutL.Add(TempRegionCoords);
                            }
                            else
                                RegionsArrayListCutLaftBl.Add(TempRegionCoords);
                        }
                    }

                    // Fill regions go through the same three cases as the cut regions above, with
                    // the same side rules.
                    for (int ii = 0; ii < RegionsArrayListFillL.Count; ii++)
                    {
                        TempRegionCoords = (double[])RegionsArrayListFillL[ii];
                        PointOfIntersection = MathFunctions.PointOfInterSectionOfTwoLWPolylines(BreaklineCoordsL, 0, TempRegionCoords, 0);
                        BreaklineSplittedRegionL = null;
                        BreaklineSplittedRegionR = null;
                        if (!(PointOfIntersection.Length == 0))
                        {
                            if (PointOfIntersection.Length > 3)
                            {
                                RegionSplitting(TempRegionCoords, BreaklineCoordsL, out BreaklineSplittedRegionR, out BreaklineSplittedRegionL);

                                BreaklineSectionFillL += MathFunctions.GetAreaOfPolygon2D(BreaklineSplittedRegionL);
                                BreaklineRegionsFillL.Add(BreaklineSplittedRegionL);
                                RegionsArrayListFillLaftBl.Add(BreaklineSplittedRegionR);
                            }
                            else if (PointOfIntersection.Length < 4)
                            {
                                for (int jj = 0; jj < TempRegionCoords.Length / 2; jj++)
                                {
                                    if (TempRegionCoords[2*jj] > BreaklineCoordsL[0])
                                    {
                                        BreaklineSectionFillL += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                        BreaklineRegionsFillL.Add(TempRegionCoords);
                                        break;
                                    }
                                    else if (TempRegionCoords[2 * jj] < BreaklineCoordsL[0])
                                    {
                                        RegionsArrayListFillLaftBl.Add(TempRegionCoords);
                                        break;
                                    }
                                } 
                            }
                        }
                        else
                        {
                            if (TempRegionCoords[0] > BreaklineCoordsL[0])
                            {
                                BreaklineSectionFillL += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                BreaklineRegionsFillL.Add(TempRegionCoords);
                            }
                            else
                                RegionsArrayListFillLaftBl.Add(TempRegionCoords);
                        }
                    }
                }
            }
            catch
            {
                // Any failure here, including RegionSplitting's exceptions for one or more than
                // two crossings, surfaces only as this general exception, without the original
                // attached as inner exception.
                throw new Exception("Error in breaklines calculation");
            }
            // Calculating areas above Right Breakline
            try
            {
                if (!(drProj.RightBreakineOffset == 0))
                {
                    // Mirror of the left breakline, placed the offset to the right of the first
                    // right ground point: a first point of (30, 98) with offset 4 gives a line at
                    // x = 34.
                    double[] BreaklineCoordsR = { drProj.RightBreakineOffset + GlineCoordsR[0] , 
                                               -10000 + GlineCoordsR[1],
                                               drProj.RightBreakineOffset + GlineCoordsR[0] , 
                                               10000 + GlineCoordsR[1]};
                    double[] PointOfIntersection;
                    double[] BreaklineSplittedRegionL;
                    double[] BreaklineSplittedRegionR;


                    for (int ii = 0; ii < RegionsArrayListCutR.Count; ii++)
                    {
                        TempRegionCoords = (double[])RegionsArrayListCutR[ii];
                        PointOfIntersection = MathFunctions.PointOfInterSectionOfTwoLWPolylines(BreaklineCoordsR, 0, TempRegionCoords, 0);
                        BreaklineSplittedRegionL = null;
                        BreaklineSplittedRegionR = null;
                        // Here only null counts as no crossing; an empty result reaches the vertex
                        // scan below, where the first off-line vertex decides much as the
                        // first-vertex test would.
                        if (!(PointOfIntersection == null))
                        {
                            if (PointOfIntersection.Length > 3)
                            {
                                // Unlike the left side, the outs are passed in order, so
                                // RegionSplitting's RegionLeft is the breakline part and its
                                // RegionRight goes to the remaining list.
                                RegionSplitting(TempRegionCoords, BreaklineCoordsR, out BreaklineSplittedRegionL, out BreaklineSplittedRegionR);

                                BreaklineSectionCutR += MathFunctions.GetAreaOfPolygon2D(BreaklineSplittedRegionL);
                                BreaklineRegionsCutR.Add(BreaklineSplittedRegionL);
                                
                                RegionsArrayListCutRaftBl.Add(BreaklineSplittedRegionR);
                            }
                            else if (PointOfIntersection.Length < 4)
                            {
                                for (int jj = 0; jj < TempRegionCoords.Length / 2; jj++)
                                {
                                    // Sides flip from the left breakline: a first off-line vertex
                                    // with x smaller than the line counts toward the breakline
                                    // area, and larger x sends the region to the remaining list.
                                    if (TempRegionCoords[2 * jj] < BreaklineCoordsR[0])
                                    {
                                        BreaklineSectionCutR += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                        BreaklineRegionsCutR.Add(TempRegionCoords);
                                        break;
                                    }
                                    else if (TempRegionCoords[2 * jj] > BreaklineCoordsR[0])
                                    {
                                        RegionsArrayListCutRaftBl.Add(TempRegionCoords);
                                        break;
                                    }
                                } 
                            }
                        }
                        else
                        {
                            if (TempRegionCoords[0] < BreaklineCoordsR[0])
                            {
                                BreaklineSectionCutR += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                BreaklineRegionsCutR.Add(TempRegionCoords);
                            }
                            else
                                RegionsArrayListCutRaftBl.Add(TempRegionCoords); 
                        }
                    }

                    // Fill regions follow the same rules as the right-side cut regions.
                    for (int ii = 0; ii < RegionsArrayListFillR.Count; ii++)
                    {
                        TempRegionCoords = (double[])RegionsArrayListFillR[ii];
                        PointOfIntersection = MathFunctions.PointOfInterSectionOfTwoLWPolylines(BreaklineCoordsR, 0, TempRegionCoords, 0);
                        BreaklineSplittedRegionL = null;
                        BreaklineSplittedRegionR = null;
                        if (!(PointOfIntersection == null))
                        {
                            if (PointOfIntersection.Length > 3)
                            {
                                RegionSplitting(TempRegionCoords, BreaklineCoordsR, out BreaklineSplittedRegionL, out BreaklineSplittedRegionR);

                                BreaklineSectionFillR += MathFunctions.GetAreaOfPolygon2D(BreaklineSplittedRegionL);
                                BreaklineRegionsFillR.Add(BreaklineSplittedRegionL);
                                
                                RegionsArrayListFillRaftBl.Add(BreaklineSplittedRegionR);
                            }
                            else if (PointOfIntersection.Length < 4)
                            {
                                for (int jj = 0; jj < TempRegionCoords.Length / 2; jj++)
                                {
                                    if (TempRegionCoords[2*jj] < BreaklineCoordsR[0])
                                    {
                                        BreaklineSectionFillR += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                        BreaklineRegionsFillR.Add(TempRegionCoords);
                                        break;
                                    }
                                    else if (TempRegionCoords[2 * jj] > BreaklineCoordsR[0])
                                    {
                                        RegionsArrayListFillRaftBl.Add(TempRegionCoords);
                                        break;
                                    }
                                }

                            }
                        }
                        else
                        {
                            if (TempRegionCoords[0] < BreaklineCoordsR[0])
                            {
                                BreaklineSectionFillR += MathFunctions.GetAreaOfPolygon2D(TempRegionCoords);
                                BreaklineRegionsFillR.Add(TempRegionCoords);
                            }
                            else
                                RegionsArrayListFillRaftBl.Add(TempRegionCoords);
                        }
                    }
                }
            }
            catch
            {
                throw new Exception("Error in breaklines calculation");
            }
            // Each ref list is replaced by a new ArrayList built only from the remaining regions
            // gathered above; the ArrayLists the caller passed in are only read and are left as
            // they were.
            RegionsArrayListCutL = new System.Collections.ArrayList();
            foreach (System.Array TempRegion in RegionsArrayListCutLaftBl)
            {
                RegionsArrayListCutL.Add(TempRegion);
            }
            RegionsArrayListFillL = new System.Collections.ArrayList();
            foreach (System.Array TempRegion in RegionsArrayListFillLaftBl)
            {
                RegionsArrayListFillL.Add(TempRegion);
            }
            RegionsArrayListCutR = new System.Collections.ArrayList();
            foreach (System.Array TempRegion in RegionsArrayListCutRaftBl)
            {
                RegionsArrayListCutR.Add(TempRegion);
            }
            RegionsArrayListFillR = new System.Collections.ArrayList();
            foreach (System.Array TempRegion in RegionsArrayListFillRaftBl)
            {
                RegionsArrayListFillR.Add(TempRegion);
            }
        }

        /// <summary>
        /// Splitting of a single polygon into two polygons along a line which intersect the poylgon twice
        /// </summary>
        /// <param name="SourceRegionCoordinates">Coordinates of source region</param>
        /// <param name="SeperationLineCoordinates">Coordinates of the seperation line</param>
        /// <param name="RegionLeft">Output region seperated towards left of seperation line given simultaneously</param>
        /// <param name="RegionRight">Output region seperated towards right of seperation</param>
        private static void RegionSplitting(double[] SourceRegionCoordinates, double[] SeperationLineCoordinates, out double[] RegionLeft, out double[] RegionRight)
        {

            System.Collections.Generic.List<double> tempToAddx = new System.Collections.Generic.List<double>();
            // An open ring gets its first point appended so the closing edge is also visited:
            // (0,0),(2,0),(2,2) becomes (0,0),(2,0),(2,2),(0,0).
            if (SourceRegionCoordinates[0] != SourceRegionCoordinates[SourceRegionCoordinates.Length - 2] ||
                SourceRegionCoordinates[1] != SourceRegionCoordinates[SourceRegionCoordinates.Length - 1])
            {
                tempToAddx.AddRange(SourceRegionCoordinates);
                //Making sure source region is closed
                tempToAddx.AddRange(new double[] { SourceRegionCoordinates[0], SourceRegionCoordinates[1] });

                SourceRegionCoordinates = tempToAddx.ToArray();
            }
            double[] TempCoordinates = new double[SourceRegionCoordinates.Length / 2];
            //Making sure data is not in CCW
            if (MathFunctions.Is2DPolygoninCCW(SourceRegionCoordinates))
                MathFunctions.Reverse2DPolyline(ref SourceRegionCoordinates, ref TempCoordinates);
            RegionLeft = null;
            RegionRight = null;
            //Left Region
            System.Collections.Generic.List<double> RegionLeftToAddX = new System.Collections.Generic.List<double>();
            //Right Region
            System.Collections.Generic.List<double> RegionRightToAddX = new System.Collections.Generic.List<double>();
            //Points Obtained fromIntersection
            Points2DList IntersectionCoordinates = new Points2DList();
            double[] Intersection = null;

            //General Case wich covers Everything
            //=====================================
            for (int ii = 0; ii < SourceRegionCoordinates.Length / 2 - 1; ii++)
            {
                double[] points1 = new double[] { SourceRegionCoordinates[2 * ii], SourceRegionCoordinates[2 * ii + 1], 0 };
                double[] points2 = new double[] { SourceRegionCoordinates[2 * ii + 2], SourceRegionCoordinates[2 * ii + 3], 0 };
                double[] points3 = new double[] { SeperationLineCoordinates[0], SeperationLineCoordinates[1], 0 };
                double[] points4 = new double[] { SeperationLineCoordinates[2], SeperationLineCoordinates[3], 0 };
                Intersection = MathFunctions.GetIntersectPointTwoLines2D(points1, points2, points3, points4, false);
                // A crossing equal to one already found, as when the line passes through a vertex
                // shared by two edges, is not counted again; that edge then takes the else branch.
                if (!(Intersection == null) && !IntersectionCoordinates.ContainsPoint(Intersection))
                {
                    //Intrsection atthie first point
                    IntersectionCoordinates.AddPoint(Intersection);
                    if (IntersectionCoordinates.Count() == 1)
                    {
                        RegionLeftToAddX.AddRange(new double[] { SourceRegionCoordinates[2 * ii], 
                                                               SourceRegionCoordinates[2 * ii + 1] });
                        RegionLeftToAddX.AddRange(new double[] { Intersection[0], Intersection[1] });
                        RegionRightToAddX.AddRange(new double[] { Intersection[0], Intersection[1] });
                        RegionRightToAddX.AddRange(new double[] { SourceRegionCoordinates[2 * ii + 2],
                                                             SourceRegionCoordinates[2 * ii + 3] });

                    }
                    if (IntersectionCoordinates.Count() == 2)
                    {
                        RegionRightToAddX.AddRange(new double[] { SourceRegionCoordinates[2 * ii],
                                                             SourceRegionCoordinates[2 * ii + 1] });
                        RegionRightToAddX.AddRange(new double[] { Intersection[0], Intersection[1] });
                        RegionLeftToAddX.AddRange(new double[] { Intersection[0], Intersection[1] });
                        RegionLeftToAddX.AddRange(new double[] { SourceRegionCoordinates[2 * ii + 2],
                            SourceRegionCoordinates[2 * ii + 3] });
                    }

                }
                else
                {
                    if (IntersectionCoordinates.Count() == 0)
                    {
                        RegionLeftToAddX.AddRange(new double[]{SourceRegionCoordinates[2 * ii],
                                                              SourceRegionCoordinates[2 * ii + 1],
                                                              SourceRegionCoordinates[2 * ii + 2],
                                                              SourceRegionCoordinates[2 * ii + 3]});
                    }
                    else if (IntersectionCoordinates.Count() == 1)
                    {
                        RegionRightToAddX.AddRange(new double[]{SourceRegionCoordinates[2 * ii],
                                                              SourceRegionCoordinates[2 * ii + 1],
                                                              SourceRegionCoordinates[2 * ii + 2],
                                                              SourceRegionCoordinates[2 * ii + 3]});
                    }
                    else if (IntersectionCoordinates.Count() == 2)
                    {
                        RegionLeftToAddX.AddRange(new double[]{SourceRegionCoordinates[2 * ii],
                                                              SourceRegionCoordinates[2 * ii + 1],
                                                              SourceRegionCoordinates[2 * ii + 2],
                                                              SourceRegionCoordinates[2 * ii + 3]});
                    }
                }
            }

            //Cheking if and invalid polygon is in paramenters
            if (IntersectionCoordinates.Count() < 2)
                throw (new Exception("Source Region intersects with seperation line only once."));
            if (IntersectionCoordinates.Count() > 2)
                throw (new Exception("Source Region intersects with seperation line at more than two places."));
            // Two crossings closer than about 0.00005 round to a distance of 0 at four decimals
            // and are rejected as an invalid region.
            if (Math.Round(MathFunctions.GetDistTwoPts2D(new double[] { IntersectionCoordinates[0][0],IntersectionCoordinates[0][1], 
                                                                                        0 }, new double[] { IntersectionCoordinates[1][0],IntersectionCoordinates[1][1], 
                                                                                        0 }), 4) == 0)
                throw (new Exception("Invalid Source Region."));
            // The right list starts at the first crossing and ends at the second, so the lists are
            // swapped only when the line is given in that same direction. In the square example a
            // line from (1,-10) to (1,10) points up while the right list runs from (1,2) down to
            // (1,0), so there is no swap and RegionRight is the x > 1 half.
            double SeperationLineBrg = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { SeperationLineCoordinates[0], SeperationLineCoordinates[1], 0 },
                                                                               new double[] { SeperationLineCoordinates[2], SeperationLineCoordinates[3], 0 });
            double RightRegionBrg = MathFunctions.GetAngleinRadiansOfLine2D(new double[] { RegionRightToAddX[0], RegionRightToAddX[1], 0 }, 
                                                                            new double[] { RegionRightToAddX[RegionRightToAddX.Count - 2], RegionRightToAddX[RegionRightToAddX.Count - 1], 0 });
            if (Math.Round(SeperationLineBrg, 3) == Math.Round(RightRegionBrg, 3))
            {
                RegionRight = RegionLeftToAddX.ToArray();
                RegionLeft = RegionRightToAddX.ToArray();
            }
            else
            {
                RegionLeft = RegionLeftToAddX.ToArray();
                RegionRight = RegionRightToAddX.ToArray();
            }

        }
        
		/// <summary>
		/// Serializable wrapper for a CSData. Data reads and writes the private instance field
		/// below, which hides the outer static dsCSData of the same name, so setting Data leaves
		/// frmCrossSec.dsCSData unchanged.
		/// </summary>
		[Serializable]
			public class ProEstDefaults
		{
			public CSData Data
			{
				get
				{
					return(dsCSData) ;
				}
				set
				{
					dsCSData = value;
				}
			}
			private CSData dsCSData = new CSData() ;
			public ProEstDefaults()
			{
			}
		}

        /// <summary>
        /// Computes each side's section with its slopes. Where the toe rises more than
        /// BermConstraintCut above the formation line's outer point, or drops more than
        /// BermConstraintFill below it, a point at that limit height is inserted toward the toe,
        /// then a berm beyond it, repeating until a berm segment meets the ground. The ref
        /// formation arrays come back with the added points; regions, areas and toes are those of
        /// the last calculation.
        /// </summary>
        private void CrossSectionWithBermsAndToePoints(ref System.Collections.ArrayList RegionsArrayListL, 
            ref System.Collections.ArrayList RegionsArrayListR, 
            ref double[] ToePointL, ref double[] ToePointR, ref double[] ScratchPoint, 
            double CutSlopeLeft, double FillSlopeLeft, double CutSlopeRight, double FillSlopeRight, 
            double[] GlineCoordsL, double[] GlineCoordsR, 
            ref double[] Fline_TDLCrds, ref double[] Fline_TDRCrds,
            ref double CutAreaL, ref double FillAreaL, ref double CutAreaR, ref double FillAreaR, double[] TempPnt)
        {
            // The formation coordinates are copied into lists so points can be added at the outer
            // end: the front of the list for the left side and the back for the right side.
            System.Collections.Generic.List<double> Fline_TDLCrdsLst = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> Fline_TDRCrdsLst = new System.Collections.Generic.List<double>();
            Fline_TDLCrdsLst.AddRange(Fline_TDLCrds);
            Fline_TDRCrdsLst.AddRange(Fline_TDRCrds);
            object[] IntersectionCoordinatesL = null;
            object[] IntersectionCoordinatesR = null;
            double[] GroundCrossing;
            // Set only after a berm misses the ground; every other path leaves by break, so each
            // loop ends when the toe stays within limits, a berm meets the ground, or an exception
            // is thrown.
            bool RepeatCalc = false;
            try
            {
                // Left Side
                do
                {
                    // Only the left slopes are passed, with the right ones as 0; ScratchPoint
                    // takes the other toe output, which this side does not read.
                    RegionsArrayListL = MathFunctions.CrossSectionsOfTwoLines_Mod(
                       GlineCoordsL, Fline_TDLCrdsLst.ToArray(),
                       CutSlopeLeft, FillSlopeLeft, 0, 0, 3,
                       out CutAreaL, out FillAreaL, MathFunctions.CutandFillSlopes.Sloped,
                       out ToePointL, out ScratchPoint); 

                    // With no toe found, the formation line's outer point stands in, so both
                    // height differences below are zero.
                    if (ToePointL.Length == 0)
                    {
                        ToePointL = new double[] { Fline_TDLCrdsLst[0], Fline_TDLCrdsLst[1], 0 };
                    }
                    if (ToePointL[1] - Fline_TDLCrdsLst[1] > BermConstraintCut && BermConstraintCut!=0 && BermCutW!=0)
                    {
                        //Toe Point Obtained Abv Cut Slope.
                        //Now its time to add coordinates

                        TempPnt[0] = Fline_TDLCrdsLst[0] - BermConstraintCut * (Fline_TDLCrdsLst[0] - ToePointL[0]) / (ToePointL[1] - Fline_TDLCrdsLst[1]);
                        // The limit point lies on the straight line from the outer point to the
                        // toe, BermConstraintCut above the outer point: outer (0,0), toe (-6,3)
                        // and limit 2 give x = 0 - 2*6/3 = -4, so (-4,2).
                        TempPnt[1] = Fline_TDLCrdsLst[1] + BermConstraintCut;
                        // Inserting x at 0 and then y at 1 puts the pair at the front as the new
                        // outer point; TempPnt can be reused because the list keeps copies of the
                        // values.
                        Fline_TDLCrdsLst.Insert(0, TempPnt[0]);
                        Fline_TDLCrdsLst.Insert(1, TempPnt[1]);

                        // The berm runs BermCutW further out and rises BermCutW*BermSlopeCut: from
                        // (-4,2) with width 3 and slope 0.02 it ends at (-7, 2.06).
                        TempPnt[0] = Fline_TDLCrdsLst[0] - BermCutW;
                        TempPnt[1] = Fline_TDLCrdsLst[1] + BermCutW*BermSlopeCut;
                        Fline_TDLCrdsLst.Insert(0, TempPnt[0]);
                        Fline_TDLCrdsLst.Insert(1, TempPnt[1]);
                        

                        // Only the new berm segment, from its outer end to the limit point, is
                        // tested against the ground.
                        IntersectionCoordinatesL = IntersectionofTwoPolylines(GlineCoordsL,
                                                        new double[] { Fline_TDLCrdsLst[0], 
                                                            Fline_TDLCrdsLst[1], 
                                                            Fline_TDLCrdsLst[2], 
                                                            Fline_TDLCrdsLst[3] });
                        if (IntersectionCoordinatesL.Length > 0)
                        {
                            // The last crossing returned replaces the berm's outer end, and the
                            // section is recomputed with all slopes 0 so the profile ends there;
                            // the toe is then set to that crossing.
                            GroundCrossing = (double[])IntersectionCoordinatesL[IntersectionCoordinatesL.Length - 1];
                            Fline_TDLCrdsLst[0] = GroundCrossing[0];
                            Fline_TDLCrdsLst[1] = GroundCrossing[1];
                            RegionsArrayListL = MathFunctions.CrossSectionsOfTwoLines_Mod(
                                 GlineCoordsL,
                                 Fline_TDLCrdsLst.ToArray(),
                                 0, 0, 0, 0, 4, // Basically same calculation without  berms
                                 out CutAreaL, out FillAreaL, MathFunctions.CutandFillSlopes.Sloped,
                                 out ToePointL, out ScratchPoint);
                            ToePointL = new double[] { GroundCrossing[0], GroundCrossing[1], 0 };
                            break;
                        }

                     }
                    else if (Fline_TDLCrdsLst[1] - ToePointL[1] > BermConstraintFill && BermConstraintFill != 0 && BermFillW != 0)
                    {
                        // Toe Point Obtained Blw Fill Slope.
                        // Now its time to add coordinates

                        TempPnt[0] = Fline_TDLCrdsLst[0] - (BermConstraintFill * (Fline_TDLCrdsLst[0] - ToePointL[0]) / (Fline_TDLCrdsLst[1] - ToePointL[1]));
                        // Same construction downward: outer (0,0), toe (-9,-3) and limit 1.5 give
                        // x = 0 - 1.5*9/3 = -4.5, so (-4.5,-1.5); the berm then drops
                        // BermFillW*BermSlopeFill over its width.
                        TempPnt[1] = Fline_TDLCrdsLst[1] - BermConstraintFill;
                        Fline_TDLCrdsLst.Insert(0, TempPnt[0]);
                        Fline_TDLCrdsLst.Insert(1, TempPnt[1]);
                        TempPnt[0] = Fline_TDLCrdsLst[0] - BermFillW;
                        TempPnt[1] = Fline_TDLCrdsLst[1] - BermFillW*BermSlopeFill;
                        Fline_TDLCrdsLst.Insert(0, TempPnt[0]);
                        Fline_TDLCrdsLst.Insert(1, TempPnt[1]);
                        
                        IntersectionCoordinatesL = IntersectionofTwoPolylines(GlineCoordsL,
                                                        new double[] { Fline_TDLCrdsLst[0], 
                                                            Fline_TDLCrdsLst[1], 
                                                            Fline_TDLCrdsLst[2], 
                                                            Fline_TDLCrdsLst[3] });
                        if (IntersectionCoordinatesL.Length > 0)
                        {
                            GroundCrossing = (double[])IntersectionCoordinatesL[IntersectionCoordinatesL.Length - 1];
                            Fline_TDLCrdsLst[0] = GroundCrossing[0];
                            Fline_TDLCrdsLst[1] = GroundCrossing[1];
                            RegionsArrayListL = MathFunctions.CrossSectionsOfTwoLines_Mod(
                                 GlineCoordsL,
                                 Fline_TDLCrdsLst.ToArray(),
                                 0, 0, 0, 0, 4, // Basically same calculation without  berms
                                 out CutAreaL, out FillAreaL, MathFunctions.CutandFillSlopes.Sloped,
                                 out ToePointL, out ScratchPoint);
                            ToePointL = new double[] { GroundCrossing[0], GroundCrossing[1], 0 };
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                    // The berm missed the ground, so the loop runs again from the berm's outer
                    // end, which may add another limit point and berm.
                    RepeatCalc = true;
                } while (RepeatCalc);
            }
            catch
            {
                // Any left-side failure is replaced by a new Exception with no message or inner
                // exception, whereas the right side below rethrows the original.
                throw new Exception();
            }
            // Written back before the right side runs, so the left-side additions reach the caller
            // even if the right side throws.
            Fline_TDLCrds = Fline_TDLCrdsLst.ToArray();

            try
            {
            // Right Side
                do
                {
                    // Only the right slopes are passed, and this side's toe comes back through the
                    // last out argument.
                    RegionsArrayListR = MathFunctions.CrossSectionsOfTwoLines_Mod(
                            GlineCoordsR, Fline_TDRCrdsLst.ToArray(),
                            0, 0, CutSlopeRight, FillSlopeRight, 3,
                            out CutAreaR, out FillAreaR, MathFunctions.CutandFillSlopes.Sloped,
                            out ScratchPoint, out ToePointR);
                    if (ToePointR.Length == 0)
                    {
                        // The last pair of the formation list is the right side's outer point.
                        ToePointR = new double[] { Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2], Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1], 0 };
                    }
                    if (ToePointR[1] - Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] > BermConstraintCut && BermConstraintCut != 0 && BermCutW !=0)
                    {
                        //Toe Point Obtained Abv Cut Slope.
                        //Now its time to add coordinates
                        TempPnt[0] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2] + BermConstraintCut * (ToePointR[0] - Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2]) / (ToePointR[1] - Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1]);
                        // Mirror of the left construction, appended at the end: outer (10,0), toe
                        // (16,3) and limit 2 give x = 10 + 2*6/3 = 14, so (14,2).
                        TempPnt[1] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] + BermConstraintCut;
                        Fline_TDRCrdsLst.Add(TempPnt[0]);
                        Fline_TDRCrdsLst.Add(TempPnt[1]);
                        
                        // Count - 2 and Count - 1 now index the limit point just added, so the
                        // berm runs BermCutW further right from it.
                        TempPnt[0] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2] + BermCutW;
                        TempPnt[1] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] + BermCutW*BermSlopeCut;
                        Fline_TDRCrdsLst.Add(TempPnt[0]);
                        Fline_TDRCrdsLst.Add(TempPnt[1]);
                       
                        IntersectionCoordinatesR = IntersectionofTwoPolylines(GlineCoordsR,
                                                        new double[] {  Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 4],
                                                       Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 3],
                                                       Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2],
                                                       Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1]});
                        
                       
                        if (IntersectionCoordinatesR.Length > 0)
                        {
                            // This side takes the first crossing returned, where the left side
                            // takes the last.
                            GroundCrossing = (double[])IntersectionCoordinatesR[0];
                            Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2] = GroundCrossing[0];
                            Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] = GroundCrossing[1];
                            RegionsArrayListR = MathFunctions.CrossSectionsOfTwoLines_Mod(
                              GlineCoordsR,
                              Fline_TDRCrdsLst.ToArray(),
                              0, 0, 0, 0, 4, // Basically same calculation without  berms
                              out CutAreaR, out FillAreaR, MathFunctions.CutandFillSlopes.Sloped,
                              out ScratchPoint, out ToePointR);
                            ToePointR = new double[] { GroundCrossing[0], GroundCrossing[1], 0 };
                            break;
                        }
                    }
                    else if (Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] - ToePointR[1] > BermConstraintFill && BermConstraintFill != 0 && BermFillW!=0)
                    {
                        // Toe Point Obtained Blw Fill Slope.
                        // Now its time to add coordinates
                        TempPnt[0] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2] + BermConstraintFill * (ToePointR[0] - Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2]) / (Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] - ToePointR[1]);
                        // Fill limit point on the right: outer (10,0), toe (19,-3) and limit 1.5
                        // give x = 10 + 1.5*9/3 = 14.5, so (14.5,-1.5).
                        TempPnt[1] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] - BermConstraintFill;
                        Fline_TDRCrdsLst.Add(TempPnt[0]);
                        Fline_TDRCrdsLst.Add(TempPnt[1]);

                        TempPnt[0] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2] + BermFillW;
                        TempPnt[1] = Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] - BermFillW*BermSlopeFill;
                        Fline_TDRCrdsLst.Add(TempPnt[0]);
                        Fline_TDRCrdsLst.Add(TempPnt[1]);
                       
                        IntersectionCoordinatesR = IntersectionofTwoPolylines(GlineCoordsR,
                                                       new double[] {Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 4],
                                                       Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 3],
                                                       Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2],
                                                       Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1]});
                       
                        if (IntersectionCoordinatesR.Length > 0)
                        {
                            GroundCrossing = (double[])IntersectionCoordinatesR[0];
                            Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 2] = GroundCrossing[0];
                            Fline_TDRCrdsLst[Fline_TDRCrdsLst.Count - 1] = GroundCrossing[1];
                            RegionsArrayListR = MathFunctions.CrossSectionsOfTwoLines_Mod(
                              GlineCoordsR,
                              Fline_TDRCrdsLst.ToArray(),
                              0, 0, 0, 0, 4, // Basically same calculation without  berms
                              out CutAreaR, out FillAreaR, MathFunctions.CutandFillSlopes.Sloped,
                              out ScratchPoint, out ToePointR);
                            ToePointR = new double[] { GroundCrossing[0], GroundCrossing[1], 0 };
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                    RepeatCalc = true;
                } while (RepeatCalc);
            }
            catch
            {
                // Rethrows the original exception with its stack trace intact.
                throw;
            }
            // The right formation array is written back only once the right side finishes without
            // throwing.
            Fline_TDRCrds = Fline_TDRCrdsLst.ToArray();
        }
    }
}

/*
 * Splits a closed 2D region by a polyline that crosses it into sub-polygons, and totals their
 * areas as subgrade cut, subgrade fill and embankment fill. It also holds small point-array
 * helpers and a dispatch for cross-section calculations. SubGradeRegionSeperation first inserts
 * every crossing as a vertex into both the polyline and the region boundary, and orders the
 * crossings along the polyline. It then cuts the polyline and the boundary, rotated to begin at
 * the first crossing, into pieces that run between consecutive crossings. Each boundary piece is
 * joined with points of the polyline pieces into a closed ring, and the ring's index decides which
 * output list and area total it feeds. Point matching compares coordinates rounded to six decimals
 * through PointsArrayContainsPoint, which also backs RemoveDuplicatePoints.
 */
#pragma warning disable 1591

namespace CS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using TerrainLib;

    public partial class frmCrossSec : Form
    {
        #region Region Seperation Algos
        /// <summary>
        /// Gets a Region array of Subgrade Cut and Subgrade Fill regions
        /// </summary>
        /// <param name="ActualRegionArray2D">Array represents 2D Coordinates of the Region</param>
        /// <param name="PolylineCoords2D">Array represents 2D Coordinates of the Polyline </param>
        /// <param name="SGCutArea">Out of Subgrade cut area</param>
        /// <param name="SGFillArea">Out of Subgrade fill area</param>
        /// <param name="EmbankmentFillArea">Out of Embankment fill area</param>
        /// <param name="SGCutRegions">Out of Subgrade Cut Region</param>
        /// <param name="SGFillRegions">Out of Subgrade Fill Region</param>
        /// <param name="EmbRegions">Out of Embankment Fill Region</param>
        /// <returns>Subgrade Cut and Fill Regions array</returns>
        public static ArrayList SubGradeRegionSeperation(double[] ActualRegionArray2D, double[] PolylineCoords2D, out double SGCutArea, out double SGFillArea, out double EmbankmentFillArea, out ArrayList SGCutRegions, out ArrayList SGFillRegions, out ArrayList EmbRegions)
        {
            // All outputs are assigned before any work, so an early return with fewer than two
            // crossings yields empty lists and zero areas.
            ArrayList _SGRegions = new ArrayList();
            SGCutRegions = new ArrayList();
            SGFillRegions = new ArrayList();
            EmbRegions = new ArrayList();
            SGCutArea = 0;
            SGFillArea = 0;
            EmbankmentFillArea = 0;

            // These are per-point copies of the inputs, built from new arrays; both lists grow in
            // place as crossings are inserted as vertices, and the caller's arrays are not
            // changed.
            List<double[]> _ActualRegionArray2DList = new List<double[]>();
            List<double[]> _PolylineCoords2DList = new List<double[]>();
            List<double> _VertList = new List<double>();
            List<double> _RegionPoints = new List<double>();

            List<double[]> _SgPolyCoordsList = new List<double[]>();
            List<double[]> _EmbPolyCoordsList = new List<double[]>();
            double[] intersectpoint = null;
            // Scratch buffers reused for every segment pair; only indexes 0 and 1 are written, so
            // the third slot stays 0.
            double[] _prevpoint1 = new double[3], _prevpoint2 = new double[3];
            double[] _point1 = new double[3], _point2 = new double[3];
            int firstindex = 0, endindex = -1, startindex = -1;
            // Every point equality test rounds to this many decimals, so for example 1.0000004 and
            // 1.0000001 both become 1.0 and count as one point.
            int dec = 6;

            List<double[]> _IntersectPoints = new List<double[]>();

            #region Copying Points into List
            // The integer division drops an odd trailing value, so each list holds Length/2
            // points.
            for (int i = 0; i < (ActualRegionArray2D.Length / 2); i++)
            {
                _ActualRegionArray2DList.Add(new double[] { ActualRegionArray2D[2 * i], ActualRegionArray2D[(2 * i) + 1] });
            }
            for (int i = 0; i < (PolylineCoords2D.Length / 2); i++)
            {
                _PolylineCoords2DList.Add(new double[] { PolylineCoords2D[2 * i], PolylineCoords2D[(2 * i) + 1] });
            }
            #endregion

            #region Intersection Points
            // Count is re-read on every pass because insertions grow the list; a polyline with
            // fewer than two points never enters the loop and so yields no crossings.
            for (int i = 0; i < (_PolylineCoords2DList.Count - 1); i++)
            {
                _VertList.Clear();
                _prevpoint1[0] = _PolylineCoords2DList[i][0];
                _prevpoint1[1] = _PolylineCoords2DList[i][1];
                _prevpoint2[0] = _PolylineCoords2DList[i + 1][0];
                _prevpoint2[1] = _PolylineCoords2DList[i + 1][1];
                for (int j = 0; j < _ActualRegionArray2DList.Count; j++)
                {
                    _point1[0] = _ActualRegionArray2DList[j][0];
                    _point1[1] = _ActualRegionArray2DList[j][1];
                    // The modulo wraps the last vertex back to the first, so the region is treated
                    // as closed without repeating its first point; with 4 vertices, j = 3 pairs
                    // vertex 3 with vertex 0.
                    _point2[0] = _ActualRegionArray2DList[(j + 1) % _ActualRegionArray2DList.Count][0];
                    _point2[1] = _ActualRegionArray2DList[(j + 1) % _ActualRegionArray2DList.Count][1];

                    // A null result is treated as no crossing for this pair of segments.
                    intersectpoint = MathFunctions.GetIntersectPointTwoLines2D(_prevpoint1, _prevpoint2, _point1, _point2, false);
                    #region Insertion of Intersect Points
                    if (intersectpoint != null)
                    {
                        // Stored with z = 0 because PointsArrayContainsPoint compares three
                        // components; the duplicate check keeps one entry when the same crossing
                        // is found again from a neighbouring edge or from the rerun of a split
                        // segment.
                        if (!PointsArrayContainsPoint(_IntersectPoints, new double[] { intersectpoint[0], intersectpoint[1], 0 }))
                        {
                            _IntersectPoints.Add(new double[] { intersectpoint[0], intersectpoint[1], 0 });
                        }

                        // When the crossing lies strictly inside the polyline segment, the segment
                        // is split there, and the same i is redone with its shorter first half;
                        // crossings on the far half are found later, when i advances.
                        if ((Math.Round(_prevpoint1[0], dec) != Math.Round(intersectpoint[0], dec) || Math.Round(_prevpoint1[1], dec) != Math.Round(intersectpoint[1], dec)) &&
                            (Math.Round(_prevpoint2[0], dec) != Math.Round(intersectpoint[0], dec) || Math.Round(_prevpoint2[1], dec) != Math.Round(intersectpoint[1], dec)))
                        {
                            _PolylineCoords2DList.Insert(i + 1, new double[] { intersectpoint[0], intersectpoint[1] });
                            // Together with the break, this restarts the outer loop on the same
                            // index; the region edge is split only on that rerun, when the
                            // crossing sits on the segment's end and the branch above is skipped.
                            i--;
                            break;
                        }

                        // Reached only once the crossing coincides with a polyline vertex; if it
                        // lies strictly inside region edge j, it becomes a new region vertex at
                        // j+1, and the next edge then starts at the crossing itself, so it is not
                        // inserted twice.
                        if ((Math.Round(_point1[0], dec) != Math.Round(intersectpoint[0], dec) || Math.Round(_point1[1], dec) != Math.Round(intersectpoint[1], dec)) &&
                          (Math.Round(_point2[0], dec) != Math.Round(intersectpoint[0], dec) || Math.Round(_point2[1], dec) != Math.Round(intersectpoint[1], dec)))
                        {
                            _ActualRegionArray2DList.Insert(j + 1, new double[] { intersectpoint[0], intersectpoint[1] });
                        }
                    }
                    #endregion
                }
            }
            #endregion

            // array of coordinates of intersection points set
            if (_IntersectPoints.Count < 2)
                return _SGRegions;

            // Rebuilds the crossing list in the order the crossings appear along the polyline,
            // which by now holds every crossing as a vertex; a polyline that passes the same
            // crossing twice adds it twice.
            List<double[]> _TempIntersectPoints = new List<double[]>();
            for (int i = 0; i < _PolylineCoords2DList.Count; i++)
            {
                for (int j = 0; j < _IntersectPoints.Count; j++)
                {
                    if (Math.Round(_PolylineCoords2DList[i][0], dec) == Math.Round(_IntersectPoints[j][0], dec) &&
                        Math.Round(_PolylineCoords2DList[i][1], dec) == Math.Round(_IntersectPoints[j][1], dec))
                    {
                        _TempIntersectPoints.Add(new double[] { _PolylineCoords2DList[i][0], _PolylineCoords2DList[i][1], 0 });
                        break;
                    }
                }
            }
            _IntersectPoints.Clear();
            _IntersectPoints.AddRange(_TempIntersectPoints.ToArray());

            // Cuts the polyline into pieces between consecutive crossings, each stored as a flat
            // x,y array that begins and ends with a crossing; points before the first crossing are
            // never collected.
            for (int i = 0; i < _PolylineCoords2DList.Count; i++)
            {
                for (int j = 0; j < _IntersectPoints.Count; j++)
                {
                    if (Math.Round(_PolylineCoords2DList[i][0], dec) == Math.Round(_IntersectPoints[j][0], dec) &&
                        Math.Round(_PolylineCoords2DList[i][1], dec) == Math.Round(_IntersectPoints[j][1], dec))
                    {
                        // startindex != -1 means a piece is open. The next crossing closes it, and
                        // points in between are collected at the bottom of the loop.
                        if (startindex != -1)
                        {
                            endindex = j;
                            _RegionPoints.Add(_PolylineCoords2DList[i][0]);
                            _RegionPoints.Add(_PolylineCoords2DList[i][1]);
                            _EmbPolyCoordsList.Add(_RegionPoints.ToArray());
                            _RegionPoints.Clear();
                            startindex = -1;
                            endindex = -1;
                            // Stepping i back reprocesses the closing vertex with no piece open,
                            // so that vertex also opens the next piece, and adjacent pieces share
                            // the crossing.
                            i--;
                            break;
                        }
                        startindex = j;
                    }
                }
                if (startindex != -1)
                {
                    _RegionPoints.Add(_PolylineCoords2DList[i][0]);
                    _RegionPoints.Add(_PolylineCoords2DList[i][1]);
                }
            }
            // The piece opened at the last crossing is never closed, so the polyline tail after it
            // is discarded here.
            _RegionPoints.Clear(); startindex = -1; endindex = -1;

            // Find the location to start
            for (int i = 0; i < _ActualRegionArray2DList.Count; i++)
            {
                // Once the vertex that matches the first crossing along the polyline is found at
                // index i, vertices 0..i are appended and the first i removed, giving a ring that
                // starts and ends there; A,B,C,D with C at i = 2 becomes A,B,C,D,A,B,C and then
                // C,D,A,B,C. If no vertex matches, the list is left as it is.
                if (Math.Round(_ActualRegionArray2DList[i][0], dec) == Math.Round(_IntersectPoints[0][0], dec) &&
                    Math.Round(_ActualRegionArray2DList[i][1], dec) == Math.Round(_IntersectPoints[0][1], dec))
                {
                    for (int j = 0; j <= i; j++)
                    {
                        _ActualRegionArray2DList.Add(new double[] { _ActualRegionArray2DList[j][0], _ActualRegionArray2DList[j][1] });
                    }
                    _ActualRegionArray2DList.RemoveRange(0, i);
                    break;
                }
            }

            // Cuts the rotated boundary into pieces between consecutive crossings in boundary
            // order, the same way as the polyline; because the ring ends on its starting crossing,
            // the last piece closes there, and the piece reopened by that final vertex is not
            // stored.
            for (int i = 0; i < _ActualRegionArray2DList.Count; i++)
            {
                for (int j = 0; j < _IntersectPoints.Count; j++)
                {
                    // Actual Region Vertices are equal to Intersect Points then for all points model each block
                    if (Math.Round(_ActualRegionArray2DList[i][0], dec) == Math.Round(_IntersectPoints[j][0], dec) &&
                        Math.Round(_ActualRegionArray2DList[i][1], dec) == Math.Round(_IntersectPoints[j][1], dec))
                    {
                        if (startindex != -1)
                        {
                            endindex = j;
                            _RegionPoints.Add(_ActualRegionArray2DList[i][0]);
                            _RegionPoints.Add(_ActualRegionArray2DList[i][1]);
                            _SgPolyCoordsList.Add(_RegionPoints.ToArray());
                            _RegionPoints.Clear();
                            startindex = -1;
                            endindex = -1;
                            i--;
                            break;
                        }
                        startindex = j;
                    }
                }
                if (startindex != -1)
                {
                    _RegionPoints.Add(_ActualRegionArray2DList[i][0]);
                    _RegionPoints.Add(_ActualRegionArray2DList[i][1]);
                }
            }
            #region result
            // Builds one ring per boundary piece, chosen by index i: the last piece goes to fill,
            // other even indexes go to embankment and odd indexes go to cut.
            List<double> _TempPoints = new List<double>();
            for (int i = 0; i < _SgPolyCoordsList.Count; i++)
            {
                _TempPoints.Clear();
                // The last boundary piece is extended, for each polyline piece k, with the inner
                // points of that piece when k is even, or with every point of boundary piece k
                // when k is odd.
                if (i == _SgPolyCoordsList.Count - 1)
                {
                    _TempPoints.AddRange(_SgPolyCoordsList[i]);
                    for (int k = 0; k < _EmbPolyCoordsList.Count; k++)
                    {
                        if (k % 2 == 0)
                        {
                            // j runs from 1 to Length/2 - 2, which skips the two end crossings of
                            // the piece; a two-point piece adds nothing.
                            for (int j = 1; j < (_EmbPolyCoordsList[k].Length / 2) - 1; j++)
                            {
                                _TempPoints.Add(_EmbPolyCoordsList[k][2 * j]);
                                _TempPoints.Add(_EmbPolyCoordsList[k][(2 * j) + 1]);
                            }
                            continue;
                        }
                        // Boundary piece k is copied whole, including both of its end crossings.
                        for (int j = 0; j < _SgPolyCoordsList[k].Length / 2; j++)
                        {
                            _TempPoints.Add(_SgPolyCoordsList[k][2 * j]);
                            _TempPoints.Add(_SgPolyCoordsList[k][(2 * j) + 1]);
                        }
                    }
                    // Each ring is closed by repeating its first point, as the breakline split
                    // counts the crossings of the closing edge too.
                    _TempPoints.AddRange(new double[] { _TempPoints[0], _TempPoints[1] });
                    SGFillArea += MathFunctions.GetAreaOfPolygon2D(_TempPoints.ToArray());
                    SGFillRegions.Add(_TempPoints.ToArray());
                }
                else
                {
                    // For example, polyline piece (0,0),(1,2),(3,2),(4,0) with boundary piece
                    // (0,0),(2,-1),(4,0) gives the ring (3,2),(1,2),(0,0),(2,-1),(4,0),(3,2).
                    if (i % 2 == 0)
                    {
                        _TempPoints.AddRange(_SgPolyCoordsList[i]);
                        for (int j = 1; j < (_EmbPolyCoordsList[i].Length / 2) - 1; j++)
                        {
                            // Inserting at 0 and 1 for each point puts later points first, so the
                            // line piece's inner points appear in reverse ahead of the boundary
                            // slice; the ring is closed after the loop.
                            _TempPoints.Insert(0, _EmbPolyCoordsList[i][2 * j]);
                            _TempPoints.Insert(1, _EmbPolyCoordsList[i][(2 * j) + 1]);
                        }
                        _TempPoints.AddRange(new double[] { _TempPoints[0], _TempPoints[1] });
                        // The area comes from MathFunctions.GetAreaOfPolygon2D on the closed ring
                        // and adds up over all rings of the same kind.
                        EmbankmentFillArea += MathFunctions.GetAreaOfPolygon2D(_TempPoints.ToArray());
                        EmbRegions.Add(_TempPoints.ToArray());
                    }
                    else if (i % 2 == 1)
                    {
                        // Odd indexes build their ring exactly as the even branch does and differ
                        // only in the cut outputs they feed.
                        _TempPoints.AddRange(_SgPolyCoordsList[i]);
                        for (int j = 1; j < (_EmbPolyCoordsList[i].Length / 2) - 1; j++)
                        {
                            _TempPoints.Insert(0, _EmbPolyCoordsList[i][2 * j]);
                            _TempPoints.Insert(1, _EmbPolyCoordsList[i][(2 * j) + 1]);
                        }
                        _TempPoints.AddRange(new double[] { _TempPoints[0], _TempPoints[1] });
                        SGCutArea += MathFunctions.GetAreaOfPolygon2D(_TempPoints.ToArray());
                        SGCutRegions.Add(_TempPoints.ToArray());
                    }
                }
                // Added after the branches, so the returned list holds every ring, the fill ring
                // included, in boundary piece order.
                _SGRegions.Add(_TempPoints.ToArray());
            }
            return _SGRegions;
            #endregion
        }

        /// <summary>
        /// Gets a Region array of Subgrade Cut and Subgrade Fill regions
        /// </summary>
        /// <param name="ActualRegionArray2D">List represents 2D Coordinates of the Region</param>
        /// <param name="PolylineCoords2D">List represents 2D Coordinates of the Polyline</param>
        /// <param name="SGCutArea">Out of Subgrade cut area</param>
        /// <param name="SGFillArea">Out of Subgrade fill area</param>
        /// <param name="EmbankmentFillArea">Out of Embankment fill area</param>
        /// <param name="SGCutRegions">Out of Subgrade Cut Region</param>
        /// <param name="SGFillRegions">Out of Subgrade Fill Region</param>
        /// <param name="EmbRegions">Out of Embankment Fill Region</param>
        /// <returns>Subgrade Cut and Fill Regions array</returns>
        public static ArrayList SubGradeRegionSeperation(List<double> ActualRegionArray2D, List<double> PolylineCoords2D, out double SGCutArea, out double SGFillArea, out double EmbankmentFillArea, out ArrayList SGCutRegions, out ArrayList SGFillRegions, out ArrayList EmbRegions)
        {
            // Copies both lists to arrays and delegates, so the list and array forms give the same
            // results.
            return SubGradeRegionSeperation(ActualRegionArray2D.ToArray(), PolylineCoords2D.ToArray(), out SGCutArea, out SGFillArea, out EmbankmentFillArea, out SGCutRegions, out SGFillRegions, out EmbRegions);
        }

        /// <summary>
        /// Reverse of the Points
        /// </summary>
        /// <param name="Points">the given Points array</param>
        /// <returns>reversed Points array</returns>
        public static double[] Reverse2DPoints(double[] Points)
        {
            double[] _tempArr = new double[Points.Length];
            try
            {
                // Walks the pairs from last to first and writes pair i to pair slot n-1-i, keeping
                // x before y; [1,2,3,4,5,6] becomes [5,6,3,4,1,2].
                for (int i = (Points.Length / 2) - 1; i >= 0; i--)
                {
                    _tempArr[((_tempArr.Length / 2) - 1 - i) * 2] = Points[2 * i];
                    _tempArr[(((_tempArr.Length / 2) - 1 - i) * 2) + 1] = Points[(2 * i) + 1];
                }
                return _tempArr;
            }
            catch
            {
                // Any exception raised during the copy is replaced by this one, which carries no
                // inner exception.
                throw new Exception("Given Points array length is not a multiple of two.");
            }
        }

        /// <summary>
        /// Removes the duplicate elements if it satisfies six decimal conditions
        /// </summary>
        /// <param name="PointsList">Points list whose elements are to be removed </param>
        /// <param name="Is3D">Whether 3 dimension or 2 dimension and 3 dimensional
        /// second to third Z is ignored</param>
        /// <returns>returns distinct points list</returns>
        static List<double> RemoveDuplicatePoints(List<double> PointsList, bool Is3D)
        {
            // Wraps the array overload and returns its result in a new list.
            List<double> pointsList = new List<double>();
            pointsList.AddRange(RemoveDuplicatePoints(PointsList.ToArray(), Is3D));
            return pointsList;
        }

        /// <summary>
        /// Removes the duplicate points.
        /// </summary>
        /// <param name="PointsArray">The points array.</param>
        /// <param name="Is3D">if set to <c>true</c> [is3 d].</param>
        /// <returns></returns>
        static double[] RemoveDuplicatePoints(double[] PointsArray, bool Is3D)
        {
            List<double> _tempPointsList = new List<double>();
            List<double[]> _tempPointsArray = new List<double[]>();
            double[] objPoint = null;
            // stride is the number of values per point in the flat input.
            int stride = Is3D ? 3 : 2;
            try
            {
                for (int i = 0; i < PointsArray.Length / stride; i++)
                {
                    // 2D points get z = 0 so that the three-component comparison works for both
                    // strides; the first occurrence of each point is kept in input order, so the
                    // 2D input [0,0,1,1,0.0000001,0] gives [0,0,1,1].
                    objPoint = new double[3] { PointsArray[stride * i], PointsArray[(stride * i) + 1], (Is3D) ? PointsArray[(stride * i) + 2] : 0 };
                    if (!PointsArrayContainsPoint(_tempPointsArray, objPoint))
                    {
                        _tempPointsArray.Add(objPoint);
                    }
                }
                foreach (double[] item in _tempPointsArray)
                {
                    _tempPointsList.Add(item[0]); _tempPointsList.Add(item[1]);
                    if (Is3D) _tempPointsList.Add(item[2]);
                }
                return _tempPointsList.ToArray();
            }
            catch
            {
                // Any exception makes this overload return null instead of an array.
                return null;
            }
        }

        /// <summary>
        /// Points the array contains point.
        /// </summary>
        /// <param name="PointsArray">The points array.</param>
        /// <param name="Point">The point.</param>
        /// <returns></returns>
        public static bool PointsArrayContainsPoint(List<double[]> PointsArray, double[] Point)
        {
            // Copies the list to an array and delegates.
            return PointsArrayContainsPoint(PointsArray.ToArray(), Point);
        }

        /// <summary>
        /// Points the array contains point.
        /// </summary>
        /// <param name="PointsArray">The points array.</param>
        /// <param name="Point">The point.</param>
        /// <returns></returns>
        public static bool PointsArrayContainsPoint(double[][] PointsArray, double[] Point)
        {
            // An empty array returns false; every point compared must carry at least three
            // components.
            bool _contains = false;
            foreach (double[] obArr in PointsArray)
            {
                // A match needs x, y and z all equal after rounding to six decimals, and the scan
                // stops at the first match.
                if (Math.Round(obArr[0], 6) == Math.Round(Point[0], 6) && Math.Round(obArr[1], 6) == Math.Round(Point[1], 6) && Math.Round(obArr[2], 6) == Math.Round(Point[2], 6))
                {
                    _contains = true;
                    break;
                }
                else
                {
                    _contains = false;
                }
            }
            return _contains;
        }
        #endregion

        #region CrossSection
        private void CrossSectionCalculations(BackgroundWorker bgw, short Level1_Type, short Level2_Type, int LeftDrainatToe, int RightDrainatToe)
        {
            // The ground-and-formation routine runs when either level type equals 2; otherwise the
            // other routine runs, and the two drain arguments are not passed to it.
            if ((Level1_Type != 2) && (Level2_Type != 2))
            {
                CrossSectionsCalculationsBetweenTwoProgressLevelsORGroundandProgressLevels(bgw, Level1_Type, Level2_Type);
            }
            else
            {
                CrossSectionCalculationBetweenGroundAndFormationLevels(bgw, Level1_Type, Level2_Type, LeftDrainatToe, RightDrainatToe);
            }
        }
        #endregion
    }
}

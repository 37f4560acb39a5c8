using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TerrainLib
{
    public class MathFunctions
    {
        /// <summary>
        /// Returns the three coefficients A, B, C of the line Ax + By + C = 0 through two points
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double[] GetEquationOfLineAXBYC2D(double[] p1, double[] p2)
        {
            double[] ABC = new double[3];
            // Example: (0,0) and (2,2) give A = -2, B = 2, C = 0, that is -2x + 2y = 0, the line y
            // = x.
            ABC[0] = p1[1] - p2[1];
            ABC[1] = p2[0] - p1[0];
            ABC[2] = (p1[0] * p2[1]) - (p2[0] * p1[1]);

            return ABC;
        }

        /// <summary>
        /// Gets the intersected point of two lines.
        /// </summary>
        /// <param name="p1">Start of the first line</param>
        /// <param name="p2">End of the first line</param>
        /// <param name="p3">Start of the second line</param>
        /// <param name="p4">End of the second line</param>
        /// <param name="IsUnbounded">false: the two segments p1-p2 and p3-p4, null unless they meet.
        /// true: the two lines through them, unbounded, null only when they are parallel.</param>
        /// <returns>x, y, z of the crossing, z taken along p1-p2; or null.</returns>
        public static double[] GetIntersectPointTwoLines2D(double[] p1, double[] p2, double[] p3, double[] p4, bool IsUnbounded)
        {
            double a = 0;
            double b = 0;
            double c = 0;
            double e;
            double f;
            double g;
            double TestLineFraction = 0;
            double[] IntPoint = new double[3];

            double[] ABC = GetEquationOfLineAXBYC2D(p1, p2);
            a = ABC[0];
            b = ABC[1];
            c = ABC[2];

            double[] EFG = GetEquationOfLineAXBYC2D(p3, p4);
            e = EFG[0];
            f = EFG[1];
            g = EFG[2];

            double Lineratio = 0;

            try
            {
                // With parallel lines the denominator a*f - e*b is zero, and double division gives
                // infinity or NaN without throwing, so the catch below does not fire for that
                // case.
                IntPoint[0] = ((b * (g) - (f * (c))) / ((a * (f)) - (e * (b))));
                IntPoint[1] = (((c * (e)) - (g * (a))) / ((a * (f)) - (e * (b))));


                if (IsUnbounded)
                {
                    // Parallel lines have no crossing; the denominator above was zero.
                    if (double.IsNaN(IntPoint[0]) || double.IsInfinity(IntPoint[0]) || double.IsNaN(IntPoint[1]) || double.IsInfinity(IntPoint[1]))
                        return null;
                    // The ratio may lie outside 0 to 1 here; Z is then carried on along p1-p2.
                    TestLineFraction = GetRatioOfPointDividing_aLine_2D(p1, p2, IntPoint);
                    return new double[] { IntPoint[0], IntPoint[1], GetZ(p1) + (GetZ(p2) - GetZ(p1)) * TestLineFraction };
                }

                // Both ratios are measured along their segments from p1 and from p3; a crossing lies
                // on both segments when each is between 0 and 1.
                TestLineFraction = GetRatioOfPointDividing_aLine_2D(p1, p2, IntPoint);
                Lineratio = GetRatioOfPointDividing_aLine_2D(p3, p4, IntPoint);

                // Rounding to six places lets an intersection lying exactly at an endpoint pass
                // the 0 to 1 range test despite float noise.
                if (Math.Round(TestLineFraction, 6) <= 1 && Math.Round(TestLineFraction, 6) >= 0 && Math.Round(Lineratio, 6) <= 1 && Math.Round(Lineratio, 6) >= 0)
                {
                    // The point is rebuilt with the segment ratio so that its Z is interpolated
                    // from p1 and p2 (a two-value point counts as Z 0).
                    IntPoint = new double[] { p1[0] + (p2[0] - p1[0]) * TestLineFraction,
                                              p1[1] + (p2[1] - p1[1]) * TestLineFraction,
                                              GetZ(p1) + (GetZ(p2) - GetZ(p1)) * TestLineFraction };
                }

                else
                {
                    IntPoint = null;
                }
            }
            catch
            {

            }

            return IntPoint;
        }

        /// <summary>
        /// Return an array devided by a 2 point coordinate into a n:m ratio.  this module is being used for Earth Cut and Fill Calculation
        /// </summary>
        /// <param name="Point1"></param>
        /// <param name="Point2"></param>
        /// <returns></returns>
        public static double[] GetPointDividing_aLine_in_MN_Ratio2D(double[] p1, double[] p2)
        {
            double n = 0; //Ratio1
            double m = (1 - n);//Ratio2

            double[] IntPoint = new double[2];

            // With n fixed at 0 and m at 1, the result is always equal to p1.
            IntPoint[0] = (n * p2[0] + m * p1[0]) / (n + m);
            IntPoint[1] = (n * p2[1] + m * p1[1]) / (n + m);

            return IntPoint;
        }

        /// <summary>
        /// Gets a Point in an n:m ratio between two points.
        /// </summary>
        /// <param name="Point1">First Point</param>
        /// <param name="Point2">Second Point</param>
        /// <param name="Fraction">Value between 0-1 representing the n:m ratio the new point will be between Point1 and Point2</param>
        /// <returns></returns>
        public static double[] GetPointDividing_TwoPoints_in_MN_Ratio3D(double[] p1, double[] p2, double Fraction) //* n/(m1 + n ) * m2 + m / (m1+n) * n1 
        {

            double n = 0; //Ratio1
            double m = 0;//Ratio2

            n = Fraction;
            m = (1 - n); //Ratio2

            double[] IntPoint = new double[3];

            // Example: Fraction 0.25 between (0,0,0) and (4,8,12) gives (1,2,3); n + m is always
            // 1.
            IntPoint[0] = (((n * p2[0]) + (m * p1[0])) / (n + m));
            IntPoint[1] = (((n * p2[1]) + (m * p1[1])) / (n + m));
            IntPoint[2] = (((n * p2[2]) + (m * p1[2])) / (n + m));

            return IntPoint;
        }

        /// <summary>
        /// Gets the Ratio (IE:n:m) the point divides between points P1 and P2
        /// </summary>
        /// <param name="P1">First Point</param>
        /// <param name="P2">Second Point</param>
        /// <param name="Pmn">Point created between P1 and P2</param>
        /// <returns>n:m Ratio of the point.</returns>
        public static double GetRatioOfPointDividing_aLine_2D(double[] P1, double[] P2, double[] Pmn)
        {
            // Projects Pmn on the segment: 0 at P1, 1 at P2, measured along P1-P2.
            double dx = P2[0] - P1[0];
            double dy = P2[1] - P1[1];
            return ((Pmn[0] - P1[0]) * dx + (Pmn[1] - P1[1]) * dy) / (dx * dx + dy * dy);
        }

        private static double GetZ(double[] p)
        {
            return p.Length > 2 ? p[2] : 0;
        }

        /// <summary>
        /// Gets the midpoint between two points.
        /// </summary>
        /// <param name="p1">First Point</param>
        /// <param name="p2">Second Point</param>
        /// <returns>The Point between P1 and P2</returns>
        public static double[] GetMidPoint2D(double[] p1, double[] p2)
        {
            double[] MidPoint = new double[2];
            try
            {
                MidPoint[0] = (p1[0] + p2[0]) / 2;
                MidPoint[1] = (p1[1] + p2[1]) / 2;
            }
            catch (Exception x)
            { throw x; }

            return MidPoint;
        }

        /// <summary>
        /// Gets the Slope of a line.
        /// </summary>
        /// <param name="Point1">First Point</param>
        /// <param name="Point2">Second Point</param>
        /// <returns></returns>
        public static double GetSlopeOfLine2D(double[] p1, double[] p2)
        {
            double Angle = 0;
            // Differences under 0.00005 after rounding count as zero, so nearly vertical or
            // horizontal lines fall through to the exact axis cases below.
            if (Math.Round((p1[0] - p2[0]), 4) != 0 && Math.Round((p1[1] - p2[1]), 4) != 0)
            {
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) > 0)//Angle between 0 to 90
                {
                    Angle = Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0]));
                    Angle = Angle * 180 / Math.PI;
                }
                if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) > 0)//Angle between 90 to180
                {
                    Angle = Math.PI + (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    Angle = Angle * 180 / Math.PI;
                }
                if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) < 0)//Angle between 180 o 270
                {
                    Angle = Math.PI + (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    Angle = Angle * 180 / Math.PI;
                }
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) < 0)//Angle between 270 to 360
                {
                    // Adding two pi lifts the negative Atan result of the fourth quadrant into the
                    // 270 to 360 range.
                    Angle = (Math.PI * 2) + (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    Angle = Angle * 180 / Math.PI;
                }
            }
            else if ((Math.Round(p1[1] - p2[1], 4)) < 0)
            {
                Angle = Math.PI / 2; //this will be 90 degree
                Angle = Angle * 180 / Math.PI;
            }
            else if (Math.Round(p1[1] - p2[1], 4) > 0)
            {
                Angle = 1.5 * Math.PI; // this will be 270 degree
                Angle = Angle * 180 / Math.PI;
            }
            else if (Math.Round(p1[1] - p2[1], 4) == 0 && Math.Round(p1[0] - p2[0], 4) > 0)
            {
                Angle = Math.PI; // This is 180 degree
                Angle = 180;
            }
            else if (Math.Round(p1[1] - p2[1], 4) == 0 && Math.Round(p1[0] - p2[0], 4) < 0)
            {
                Angle = 0; // This is 0 degree
                Angle = 0;
            }


            // When the two points coincide to four decimal places, no branch matches and 0 is
            // returned.
            return Angle;
        }

        /// <summary>
        /// The direction from p1 to p2 in radians, counter-clockwise from +X.
        /// </summary>
        public static double GetAngleinRadiansOfLine2D(double[] p1, double[] p2)
        {
            return GetSlopeOfLine2D(p1, p2) * Math.PI / 180;
        }

        /// <summary>
        /// The direction from p1 to p2 in degrees, counter-clockwise from +X.
        /// </summary>
        public static double GetAngleinDegreesOfLine2D(double[] p1, double[] p2)
        {
            return GetSlopeOfLine2D(p1, p2);
        }

        /// <summary>
        /// Gets the Distance between two Points.
        /// </summary>
        /// <param name="Point1"></param>
        /// <param name="Point2"></param>
        /// <returns></returns>
        public static double GetDistTwoPts2D(double[] p1, double[] p2)
        {
            double Distance = 0;
            try
            {
                Distance = Math.Sqrt((Math.Pow(p1[0] - p2[0], 2) + Math.Pow(p1[1] - p2[1], 2)));
            }
            catch (Exception x)
            { throw x; }

            return Distance;
        }

        /// <summary>
        /// Returns a 4 element array that represents the parameters of a plane using 3 points
        /// </summary>
        /// <param name="Point1"></param>
        /// <param name="Point2"></param>
        /// <param name="Point3"></param>
        /// <returns></returns>
        public static double[] GetParametersOfPlane3D(double[] p1, double[] p2, double[] p3)
        {
            double[] RetValue = new double[4];

            double x1 = 0;
            double y1 = 0;
            double z1 = 0;
            double x2 = 0;
            double y2 = 0;
            double z2 = 0;
            double x3 = 0;
            double y3 = 0;
            double z3 = 0;
            x1 = p1[0];
            y1 = p1[1];
            z1 = p1[2];

            x2 = p2[0];
            y2 = p2[1];
            z2 = p2[2];

            x3 = p3[0];
            y3 = p3[1];
            z3 = p3[2];

            // The first three values are the components of the normal (p2 - p1) x (p3 - p1),
            // giving the plane A x + B y + C z + D = 0.
            RetValue[0] = (y2 * z3) - (y2 * z1) - (y1 * z3) - (y3 * z2) + (y1 * z2) + (y3 * z1);
            RetValue[1] = (z2 * x3) - (z2 * x1) - (z1 * x3) - (z3 * x2) + (z1 * x2) + (z3 * x1);
            RetValue[2] = (x2 * y3) - (x2 * y1) - (x1 * y3) - (y2 * x3) + (x1 * y2) + (x3 * y1);
            RetValue[3] = -x1 * y2 * z3 + x1 * y2 * z1 + x1 * y1 * z3 + x1 * y3 * z2 - x1 * y1 * z2 - x1 * y3 * z1
                - y1 * z2 * x3 + y1 * z2 * x1 + y1 * z1 * x3 + y1 * z3 * x2 - y1 * z1 * x2
                - y1 * z3 * x1 - z1 * x2 * y3 + z1 * x2 * y1 + z1 * x1 * y3 + z1 * x3 * y2
                - z1 * x1 * y2 - z1 * x3 * y1;


            return RetValue;
        }

        /// <summary>
        /// Finds the point on segment Point1 to Point2 that matches IntPoint along the first axis
        /// where IntPoint lies strictly between the ends, and interpolates the other coordinates,
        /// including Z.
        /// </summary>
        public static double[] GetInterSected3DPoint(double[] Point1, double[] Point2, double[] IntPoint)
        {
            double Fraction = 0;
            double[] RetPoint = null;
            double[] tmpPoint = null;

            // A two-element point is widened to 3D with Z = 0, so that interpolation can read
            // index 2.
            if (Point1.Length == 2)
            {
                tmpPoint = Point1;
                Point1 = new double[3];
                Point1[0] = tmpPoint[0];
                Point1[1] = tmpPoint[1];
                Point1[2] = 0;
            }
            if (Point2.Length == 2)
            {
                tmpPoint = Point2;
                Point2 = new double[3];
                Point2[0] = tmpPoint[0];
                Point2[1] = tmpPoint[1];
                Point2[2] = 0;
            }

            if (Math.Round(Point2[0], 4) - Math.Round(Point1[0], 4) != 0 && ((Math.Round(Point1[0], 4) <= Math.Round(IntPoint[0], 4)) && (Math.Round(IntPoint[0], 4) <= Math.Round(Point2[0], 4)) || (Math.Round(Point2[0], 4) <= Math.Round(IntPoint[0], 4) && Math.Round(IntPoint[0], 4) <= Math.Round(Point1[0], 4)))) // Getting Fraction from X distances
            {
                if ((Math.Round(Point1[0], 4) <= Math.Round(IntPoint[0], 4)) && (Math.Round(IntPoint[0], 4) <= Math.Round(Point2[0], 4)))
                {
                    // The fraction is measured from Point2, so interpolation runs from Point2
                    // toward Point1. Example: X from 0 to 10 with IntPoint X 4 gives a fraction of
                    // 0.6 from Point2.
                    Fraction = (Math.Round(Point2[0], 4) - (Math.Round(IntPoint[0], 4))) / (Math.Round(Point2[0], 4) - (Math.Round(Point1[0], 4)));

                    RetPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, Fraction);
                }
                else
                {
                    Fraction = ((Math.Round(Point1[0], 4)) - (Math.Round(IntPoint[0], 4))) / ((Math.Round(Point1[0], 4)) - (Math.Round(Point2[0], 4)));
                    RetPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, Fraction);
                }
            }
            else if (Math.Round(IntPoint[1], 4) - Math.Round(Point1[1], 4) != 0 && ((Math.Round(Point1[1], 4) < IntPoint[1]) && (Math.Round(IntPoint[1], 4) < Math.Round(Point2[1], 4)) || (Math.Round(Point2[1], 4) < Math.Round(IntPoint[1], 4) && Math.Round(IntPoint[1], 4) < Math.Round(Point1[1], 4)))) // Getting Fraction from Y distances
            {
                if ((Math.Round(Point1[1], 4) < Math.Round(IntPoint[1], 4)) && (Math.Round(IntPoint[1], 4) < Math.Round(Point2[1], 4)))
                {
                    Fraction = (Math.Round(Point2[1], 4) - (Math.Round(IntPoint[1], 4))) / (Math.Round(Point2[1], 4) - (Math.Round(Point1[1], 4)));
                    RetPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, Fraction);
                }
                else
                {
                    Fraction = ((Math.Round(Point1[1], 4)) - (Math.Round(IntPoint[1], 4))) / ((Math.Round(Point1[1], 4)) - (Math.Round(Point2[1], 4)));
                    RetPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, Fraction);
                }

            }
            else if (Math.Round(IntPoint[2], 4) - Math.Round(Point1[2], 4) != 0 && ((Math.Round(Point1[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point2[2], 4)) || (Math.Round(Point2[2], 4) < Math.Round(IntPoint[2], 4) && Math.Round(IntPoint[2], 4) < Math.Round(Point1[2], 4)))) // Getting Fraction from Z distances
            {
                if ((Math.Round(Point1[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point2[2], 4)) || (Math.Round(Point2[2], 4) < Math.Round(IntPoint[2], 4) && Math.Round(IntPoint[2], 4) < Math.Round(Point1[2], 4)))
                {
                    if ((Math.Round(Point1[2], 4) < Math.Round(IntPoint[2], 4)) && (Math.Round(IntPoint[2], 4) < Math.Round(Point2[2], 4)))
                    {
                        Fraction = (Math.Round(Point2[2], 4) - (Math.Round(IntPoint[2], 4))) / (Math.Round(Point2[2], 4) - (Math.Round(Point1[2], 4)));
                        RetPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point2, Point1, Fraction);
                    }
                    else
                    {
                        Fraction = ((Math.Round(Point1[2], 4)) - (Math.Round(IntPoint[2], 4))) / ((Math.Round(Point1[2], 4)) - (Math.Round(Point2[2], 4)));
                        RetPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(Point1, Point2, Fraction);
                    }
                }
            }
            else
                RetPoint = IntPoint;

            return RetPoint;
        }
        /// <summary>
        /// This section gets a thre point coordinates which contains two poit for the ground line and the Third for the y intercept of the template
        /// </summary>
        /// <param name="Point1"></param>
        /// <param name="Point2"></param>
        /// <param name="Point3"></param>
        /// <returns></returns>
        public static void CrossSectionsBetweenTwoLines(double[] GroundCoordinates, double[] SectionCoordinates, double CutSlope,
            double FillSlope, double BermConstant, double BermWith, out double CutArea, out double FillArea)
        {

            double[] SectionPoint = new double[2];
            double[] GroundPoint1 = new double[3];
            double[] GroundPoint2 = new double[3];
            double[] IntectionPoint = null;
            bool CheckIntersectPointAbove1 = false;
            bool CheckIntersectPointAbove2 = false;
            double PointDifferenceLimit1 = 0.001;
            double PointDifferenceLimit2 = 0.001;

            SectionPoint[0] = SectionCoordinates[0];
            SectionPoint[1] = SectionCoordinates[1];

            // A section start lying left of the first ground point uses a flat ground segment
            // extended 100 units further left at the first ground elevation.
            if (GroundCoordinates[0] <= SectionPoint[0])
            {
                // If no ground pair brackets the section X, the ground points stay at the origin
                // from their initialisation.
                for (int i = 0; i < GroundCoordinates.Length - 3; i = i + 2)
                {
                    if (GroundCoordinates[i] <= SectionPoint[0] && SectionPoint[0] <= GroundCoordinates[i + 2])
                    {
                        GroundPoint1 = new double[] { GroundCoordinates[i], GroundCoordinates[i + 1], 0 };
                        GroundPoint2 = new double[] { GroundCoordinates[i + 2], GroundCoordinates[i + 3], 0 };
                        break;
                    }
                }
            }
            else
            {
                GroundPoint1 = new double[] { GroundCoordinates[0] - 100, GroundCoordinates[1], 0 };
                GroundPoint2 = new double[] { GroundCoordinates[0], GroundCoordinates[1], 0 };
            }
            IntectionPoint = GetInterSected3DPoint(GroundPoint1, GroundPoint2, new double[] { SectionPoint[0], SectionPoint[1], 0 });
            // When the ground and section elevations are equal, neither test fires, and the flag
            // keeps its earlier false value.
            if (IntectionPoint[1] > SectionPoint[1])
            {
                CheckIntersectPointAbove1 = true;
            }
            if (IntectionPoint[1] < SectionPoint[1])
            {
                CheckIntersectPointAbove1 = false;
            }

            SectionPoint[0] = SectionCoordinates[SectionCoordinates.Length - 2];
            SectionPoint[1] = SectionCoordinates[SectionCoordinates.Length - 1];

            if (GroundCoordinates[GroundCoordinates.Length - 2] >= SectionPoint[0])
            {
                // Unlike the forward scan there is no break, so the last bracketing pair found,
                // the one nearest the start, wins.
                for (int i = GroundCoordinates.Length - 2; i > 1; i = i - 2)
                {
                    if (GroundCoordinates[i] >= SectionPoint[0] && SectionPoint[0] >= GroundCoordinates[i - 2])
                    {
                        GroundPoint1 = new double[] { GroundCoordinates[i], GroundCoordinates[i + 1], 0 };
                        GroundPoint2 = new double[] { GroundCoordinates[i - 2], GroundCoordinates[i - 1], 0 };
                    }
                }
            }
            else
            {
                // A section end lying right of the last ground point uses a flat segment extended
                // 100 units further right.
                GroundPoint1 = new double[] { GroundCoordinates[GroundCoordinates.Length - 2] + 100, GroundCoordinates[GroundCoordinates.Length - 1], 0 };
                GroundPoint2 = new double[] { GroundCoordinates[GroundCoordinates.Length - 2], GroundCoordinates[GroundCoordinates.Length - 1], 0 };
            }
            IntectionPoint = GetInterSected3DPoint(GroundPoint1, GroundPoint2, new double[] { SectionPoint[0], SectionPoint[1], 0 });
            if (IntectionPoint[1] > SectionPoint[1])
            {
                CheckIntersectPointAbove2 = true;
            }
            if (IntectionPoint[1] < SectionPoint[1])
            {
                CheckIntersectPointAbove2 = false;
            }

            CutArea = 0d;
            FillArea = 0d;
        }

        /// <summary>
        /// What the caller means the side slopes of CrossSectionsOfTwoLines_Mod to be. Every
        /// caller gets the same rule from each value: a side whose slope pair is not zero has its
        /// slope run from the formation end to the ground, and the meeting point is the toe; a
        /// zero pair projects nothing. One path therefore serves all five.
        /// </summary>
        public enum CutandFillSlopes
        {
            /// <summary>The slopes are projected from the formation edge down or up to the ground and the toe is reported (ground against formation runs).</summary>
            Projected_Slope,
            /// <summary>Each side's pair acts on its own outward edge, the other pair being zero (the older drawing code).</summary>
            IsOtherSide,
            /// <summary>Two surveyed lines are compared as they are, with zero slopes: only the regions between them and their crossings matter (progress level runs).</summary>
            PointofIntersection,
            /// <summary>The berm passes: the slope is run to the ground to find the toe, which decides whether a berm is added.</summary>
            Sloped,
            /// <summary>The older section code (OLDCSCode), which no job reaches.</summary>
            FillDown1_CutUp2
        }

        /// <summary>
        /// The area of a polygon given as x,y pairs, positive whatever its orientation. The ring
        /// may or may not repeat its first point at the end.
        /// </summary>
        public static double GetAreaOfPolygon2D(double[] PolygonCoordinates)
        {
            return Math.Abs(GetSignedAreaOfPolygon2D(PolygonCoordinates));
        }

        /// <summary>
        /// True when the x,y ring runs counter-clockwise (positive signed area).
        /// </summary>
        public static bool Is2DPolygoninCCW(double[] PolygonCoordinates)
        {
            return GetSignedAreaOfPolygon2D(PolygonCoordinates) > 0;
        }

        private static double GetSignedAreaOfPolygon2D(double[] Coords)
        {
            double Area = 0;
            int n = Coords.Length / 2;
            // Shoelace sum over every edge, the closing edge from the last point to the first
            // included (it has no length when the ring is already closed).
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                Area += Coords[2 * i] * Coords[2 * j + 1] - Coords[2 * j] * Coords[2 * i + 1];
            }
            return Area / 2;
        }

        /// <summary>
        /// Reverses the vertex order of an x,y polyline in place. TempCoordinates is a work array
        /// of one slot per vertex (Length / 2); a missing or short one is replaced.
        /// </summary>
        public static void Reverse2DPolyline(ref double[] PolylineCoordinates, ref double[] TempCoordinates)
        {
            int n = PolylineCoordinates.Length / 2;
            if (TempCoordinates == null || TempCoordinates.Length < n)
                TempCoordinates = new double[n];
            // The x values go through the work array, the y values are swapped in place.
            for (int i = 0; i < n; i++)
                TempCoordinates[i] = PolylineCoordinates[2 * (n - 1 - i)];
            for (int i = 0; i < n / 2; i++)
            {
                double y = PolylineCoordinates[2 * i + 1];
                PolylineCoordinates[2 * i + 1] = PolylineCoordinates[2 * (n - 1 - i) + 1];
                PolylineCoordinates[2 * (n - 1 - i) + 1] = y;
            }
            for (int i = 0; i < n; i++)
                PolylineCoordinates[2 * i] = TempCoordinates[i];
        }

        /// <summary>
        /// The lowest and highest coordinates of a flat point array: x,y pairs, or x,y,z triples
        /// when Is3D. Both outs have three values (Z 0 for pairs).
        /// </summary>
        public static void GetBoundingBox(double[] Points, bool Is3D, out double[] MinPoint, out double[] MaxPoint)
        {
            int Stride = Is3D ? 3 : 2;
            MinPoint = new double[3];
            MaxPoint = new double[3];
            if (Points == null || Points.Length < Stride)
                return;
            for (int k = 0; k < Stride; k++)
            {
                MinPoint[k] = double.MaxValue;
                MaxPoint[k] = double.MinValue;
            }
            for (int i = 0; i + Stride <= Points.Length; i += Stride)
            {
                for (int k = 0; k < Stride; k++)
                {
                    if (Points[i + k] < MinPoint[k]) MinPoint[k] = Points[i + k];
                    if (Points[i + k] > MaxPoint[k]) MaxPoint[k] = Points[i + k];
                }
            }
        }

        /// <summary>
        /// Scales a flat point array (x,y pairs, or x,y,z triples when Is3D) about Origin: each
        /// coordinate becomes Origin + (coordinate - Origin) * scale. With Origin (100, 50), XScale 2
        /// and YScale 10, the point (110, 52) becomes (120, 70).
        /// </summary>
        public static double[] ScalingPoints(double[] Points, double[] Origin, double XScale, double YScale, double ZScale, bool Is3D)
        {
            int Stride = Is3D ? 3 : 2;
            double[] Scale = { XScale, YScale, ZScale };
            double[] Scaled = new double[Points.Length];
            for (int i = 0; i < Points.Length; i++)
            {
                int k = i % Stride;
                double o = k < Origin.Length ? Origin[k] : 0;
                Scaled[i] = o + (Points[i] - o) * Scale[k];
            }
            return Scaled;
        }

        /// <summary>
        /// Every crossing of two 2D polylines (x,y pairs) as a flat array of x,y,z triples, in the
        /// order met along Line1, Z being Elevation1. A crossing at a shared vertex is given once
        /// (same point to six decimals). Empty when they do not meet.
        /// </summary>
        public static double[] PointOfInterSectionOfTwoLWPolylines(double[] Line1, double Elevation1, double[] Line2, double Elevation2)
        {
            List<double> Crossings = new List<double>();
            for (int i = 0; i + 3 < Line1.Length; i += 2)
            {
                double[] p1 = { Line1[i], Line1[i + 1], 0 };
                double[] p2 = { Line1[i + 2], Line1[i + 3], 0 };
                List<double[]> OnSegment = new List<double[]>();
                for (int j = 0; j + 3 < Line2.Length; j += 2)
                {
                    double[] p3 = { Line2[j], Line2[j + 1], 0 };
                    double[] p4 = { Line2[j + 2], Line2[j + 3], 0 };
                    double[] IntPoint = GetIntersectPointTwoLines2D(p1, p2, p3, p4, false);
                    if (IntPoint != null)
                        OnSegment.Add(IntPoint);
                }
                // Crossings on one segment of Line1 are taken in order of distance from its start.
                OnSegment.Sort(delegate(double[] A, double[] B) { return GetDistTwoPts2D(p1, A).CompareTo(GetDistTwoPts2D(p1, B)); });
                foreach (double[] IntPoint in OnSegment)
                {
                    bool Known = false;
                    for (int k = 0; k < Crossings.Count; k += 3)
                    {
                        if (Math.Round(Crossings[k], 6) == Math.Round(IntPoint[0], 6) && Math.Round(Crossings[k + 1], 6) == Math.Round(IntPoint[1], 6))
                        {
                            Known = true;
                            break;
                        }
                    }
                    if (!Known)
                        Crossings.AddRange(new double[] { IntPoint[0], IntPoint[1], Elevation1 });
                }
            }
            return Crossings.ToArray();
        }

        /// <summary>
        /// The 12-parameter form: the regions and areas of the 14-parameter form, without the cut
        /// and fill lists.
        /// </summary>
        public static ArrayList CrossSectionsOfTwoLines_Mod(double[] GroundCoordinates, double[] SectionCoordinates,
            double CutSlopeLeft, double FillSlopeLeft, double CutSlopeRight, double FillSlopeRight, int Mode,
            out double CutArea, out double FillArea, CutandFillSlopes SlopeType,
            out double[] ToePointLeft, out double[] ToePointRight)
        {
            ArrayList CutRegions;
            ArrayList FillRegions;
            return CrossSectionsOfTwoLines_Mod(GroundCoordinates, SectionCoordinates, CutSlopeLeft, FillSlopeLeft,
                CutSlopeRight, FillSlopeRight, Mode, out CutArea, out FillArea, SlopeType,
                out ToePointLeft, out ToePointRight, out CutRegions, out FillRegions);
        }

        /// <summary>
        /// Cut and fill between a ground line and a formation (section) line, both x,y pairs in
        /// ascending x. The slopes are horizontal-per-vertical ratios: the left pair acts at the
        /// first formation point, the right pair at the last; a zero pair projects nothing. Where
        /// a pair acts, the formation is carried on outward from that end, up at the cut ratio
        /// when the ground there lies above it and down at the fill ratio when below, until it
        /// meets the ground; that point (x, y, 0) is the toe on that side, an empty array where
        /// there is none. The regions enclosed between the ground and the carried-on formation
        /// over their common x-range come back as closed x,y rings (first point repeated at the
        /// end), left to right: all of them as the result, those with the ground above the
        /// formation in CutRegions, those with it below in FillRegions, their areas summed in
        /// CutArea and FillArea.
        /// </summary>
        /// <param name="Mode">3 or 4. The callers use both alike: the slopes they pass already say
        /// whether a side is projected, so both take one path.</param>
        /// <param name="SlopeType">Names the caller's intent; every value takes the same path (see
        /// CutandFillSlopes).</param>
        public static ArrayList CrossSectionsOfTwoLines_Mod(double[] GroundCoordinates, double[] SectionCoordinates,
            double CutSlopeLeft, double FillSlopeLeft, double CutSlopeRight, double FillSlopeRight, int Mode,
            out double CutArea, out double FillArea, CutandFillSlopes SlopeType,
            out double[] ToePointLeft, out double[] ToePointRight,
            out ArrayList CutRegions, out ArrayList FillRegions)
        {
            ArrayList Regions = new ArrayList();
            CutRegions = new ArrayList();
            FillRegions = new ArrayList();
            CutArea = 0;
            FillArea = 0;
            ToePointLeft = new double[0];
            ToePointRight = new double[0];
            if (GroundCoordinates == null || SectionCoordinates == null || GroundCoordinates.Length < 4 || SectionCoordinates.Length < 4)
                return Regions;

            List<double> Section = new List<double>(SectionCoordinates);
            int n = SectionCoordinates.Length;

            // Left end: the slope runs out towards -X from the first formation point.
            if (CutSlopeLeft != 0 || FillSlopeLeft != 0)
            {
                double[] Toe = GetToePoint(GroundCoordinates, SectionCoordinates[0], SectionCoordinates[1], -1, CutSlopeLeft, FillSlopeLeft);
                if (Toe != null)
                {
                    ToePointLeft = Toe;
                    if (GetDistTwoPts2D(Toe, new double[] { SectionCoordinates[0], SectionCoordinates[1] }) > Tolerance)
                        Section.InsertRange(0, new double[] { Toe[0], Toe[1] });
                }
            }
            // Right end: towards +X from the last formation point.
            if (CutSlopeRight != 0 || FillSlopeRight != 0)
            {
                double[] Toe = GetToePoint(GroundCoordinates, SectionCoordinates[n - 2], SectionCoordinates[n - 1], 1, CutSlopeRight, FillSlopeRight);
                if (Toe != null)
                {
                    ToePointRight = Toe;
                    if (GetDistTwoPts2D(Toe, new double[] { SectionCoordinates[n - 2], SectionCoordinates[n - 1] }) > Tolerance)
                        Section.AddRange(new double[] { Toe[0], Toe[1] });
                }
            }

            double[] Formation = Section.ToArray();
            double[] Ground = GroundCoordinates;
            double StartX = Math.Max(Ground[0], Formation[0]);
            double EndX = Math.Min(Ground[Ground.Length - 2], Formation[Formation.Length - 2]);
            if (EndX - StartX <= Tolerance)
                return Regions;

            // Every vertex x of either line inside the common range cuts it into pieces over which
            // both lines are straight; a piece where the two lines cross is cut again there.
            List<double> Xs = new List<double>();
            Xs.Add(StartX);
            Xs.Add(EndX);
            for (int i = 0; i < Ground.Length; i += 2)
                if (Ground[i] > StartX && Ground[i] < EndX) Xs.Add(Ground[i]);
            for (int i = 0; i < Formation.Length; i += 2)
                if (Formation[i] > StartX && Formation[i] < EndX) Xs.Add(Formation[i]);
            Xs.Sort();
            List<double> Breaks = new List<double>();
            foreach (double x in Xs)
                if (Breaks.Count == 0 || x - Breaks[Breaks.Count - 1] > Tolerance) Breaks.Add(x);
            List<double> Cuts = new List<double>();
            Cuts.Add(Breaks[0]);
            for (int i = 0; i < Breaks.Count - 1; i++)
            {
                double dL = LevelAt(Ground, Breaks[i], 1) - LevelAt(Formation, Breaks[i], 1);
                double dR = LevelAt(Ground, Breaks[i + 1], -1) - LevelAt(Formation, Breaks[i + 1], -1);
                if ((dL > Tolerance && dR < -Tolerance) || (dL < -Tolerance && dR > Tolerance))
                    Cuts.Add(Breaks[i] + (Breaks[i + 1] - Breaks[i]) * dL / (dL - dR));
                Cuts.Add(Breaks[i + 1]);
            }

            // Consecutive pieces with the ground on the same side of the formation make one
            // region; a change of side, or a point where the lines touch, starts a new one.
            int RegionSign = 0;
            double RegionStart = 0;
            for (int i = 0; i < Cuts.Count - 1; i++)
            {
                double Mid = (Cuts[i] + Cuts[i + 1]) / 2;
                double d = LevelAt(Ground, Mid, 0) - LevelAt(Formation, Mid, 0);
                int Sign = d > Tolerance ? 1 : (d < -Tolerance ? -1 : 0);
                bool Touch = Math.Abs(LevelAt(Ground, Cuts[i], -1) - LevelAt(Formation, Cuts[i], -1)) <= Tolerance
                    || Math.Abs(LevelAt(Ground, Cuts[i], 1) - LevelAt(Formation, Cuts[i], 1)) <= Tolerance;
                if (Sign != RegionSign || Touch)
                {
                    if (RegionSign != 0)
                        AddRegion(Ground, Formation, RegionStart, Cuts[i], RegionSign, Regions, CutRegions, FillRegions, ref CutArea, ref FillArea);
                    RegionSign = Sign;
                    RegionStart = Cuts[i];
                }
            }
            if (RegionSign != 0)
                AddRegion(Ground, Formation, RegionStart, Cuts[Cuts.Count - 1], RegionSign, Regions, CutRegions, FillRegions, ref CutArea, ref FillArea);

            return Regions;
        }

        private const double Tolerance = 1e-9;

        /// <summary>
        /// The level of an x,y polyline (ascending x) at X: Side -1 takes the segment ending at X,
        /// 1 the one starting there, 0 either. Outside the line the nearest end level is used.
        /// </summary>
        private static double LevelAt(double[] Line, double X, int Side)
        {
            for (int i = 0; i + 3 < Line.Length; i += 2)
            {
                double x1 = Line[i];
                double x2 = Line[i + 2];
                if (x2 - x1 <= 0)
                    continue;
                bool Inside = Side < 0 ? (x1 < X && X <= x2) : (Side > 0 ? (x1 <= X && X < x2) : (x1 <= X && X <= x2));
                if (Inside)
                    return Line[i + 1] + (Line[i + 3] - Line[i + 1]) * (X - x1) / (x2 - x1);
            }
            if (X <= Line[0])
                return Line[1];
            if (X >= Line[Line.Length - 2])
                return Line[Line.Length - 1];
            for (int i = 0; i < Line.Length; i += 2)
                if (Line[i] == X) return Line[i + 1];
            return Line[1];
        }

        /// <summary>
        /// Runs a side slope from (X, Y) towards Direction (-1 left, 1 right) until it meets the
        /// ground: up at CutSlope where the ground at X lies above, down at FillSlope where below.
        /// Returns the meeting point (x, y, 0), the start itself when the ground passes through it,
        /// or null when the ground does not reach X or the slope misses it.
        /// </summary>
        private static double[] GetToePoint(double[] Ground, double X, double Y, int Direction, double CutSlope, double FillSlope)
        {
            if (X < Ground[0] - Tolerance || X > Ground[Ground.Length - 2] + Tolerance)
                return null;
            double Diff = LevelAt(Ground, X, 0) - Y;
            if (Math.Abs(Diff) <= Tolerance)
                return new double[] { X, Y, 0 };
            double Ratio = Math.Abs(Diff > 0 ? CutSlope : FillSlope);
            if (double.IsNaN(Ratio))
                return null;
            // Direction of the slope: Ratio out for 1 up or down; an infinite ratio (a 0 % slope)
            // runs level.
            double Dx = double.IsInfinity(Ratio) ? Direction : Direction * Ratio;
            double Dy = double.IsInfinity(Ratio) ? 0 : (Diff > 0 ? 1 : -1);
            double BestT = double.MaxValue;
            for (int i = 0; i + 3 < Ground.Length; i += 2)
            {
                double Ex = Ground[i + 2] - Ground[i];
                double Ey = Ground[i + 3] - Ground[i + 1];
                double Denominator = Dx * Ey - Dy * Ex;
                if (Math.Abs(Denominator) < 1e-15)
                    continue;
                double Ax = Ground[i] - X;
                double Ay = Ground[i + 1] - Y;
                double t = (Ax * Ey - Ay * Ex) / Denominator;
                double s = (Ax * Dy - Ay * Dx) / Denominator;
                if (t >= -Tolerance && s >= -Tolerance && s <= 1 + Tolerance && t < BestT)
                    BestT = t;
            }
            if (BestT == double.MaxValue)
                return null;
            return new double[] { X + Dx * BestT, Y + Dy * BestT, 0 };
        }

        /// <summary>
        /// Adds the ring between the formation and the ground from StartX to EndX: along the
        /// formation left to right, back along the ground, closed by repeating the first point.
        /// Sign 1 is cut (ground above), -1 fill.
        /// </summary>
        private static void AddRegion(double[] Ground, double[] Formation, double StartX, double EndX, int Sign,
            ArrayList Regions, ArrayList CutRegions, ArrayList FillRegions, ref double CutArea, ref double FillArea)
        {
            List<double> Ring = new List<double>();
            AddRingPoint(Ring, StartX, LevelAt(Formation, StartX, 1));
            for (int i = 0; i < Formation.Length; i += 2)
                if (Formation[i] > StartX + Tolerance && Formation[i] < EndX - Tolerance)
                    AddRingPoint(Ring, Formation[i], Formation[i + 1]);
            AddRingPoint(Ring, EndX, LevelAt(Formation, EndX, -1));
            AddRingPoint(Ring, EndX, LevelAt(Ground, EndX, -1));
            for (int i = Ground.Length - 2; i >= 0; i -= 2)
                if (Ground[i] > StartX + Tolerance && Ground[i] < EndX - Tolerance)
                    AddRingPoint(Ring, Ground[i], Ground[i + 1]);
            AddRingPoint(Ring, StartX, LevelAt(Ground, StartX, 1));
            // A region starting at a crossing ends on the point it started from.
            if (Ring.Count >= 4 && Math.Abs(Ring[0] - Ring[Ring.Count - 2]) <= Tolerance && Math.Abs(Ring[1] - Ring[Ring.Count - 1]) <= Tolerance)
                Ring.RemoveRange(Ring.Count - 2, 2);
            if (Ring.Count < 6)
                return;
            Ring.Add(Ring[0]);
            Ring.Add(Ring[1]);
            double[] RingArray = Ring.ToArray();
            double Area = GetAreaOfPolygon2D(RingArray);
            if (Area <= Tolerance)
                return;
            Regions.Add(RingArray);
            if (Sign > 0)
            {
                CutRegions.Add(RingArray);
                CutArea += Area;
            }
            else
            {
                FillRegions.Add(RingArray);
                FillArea += Area;
            }
        }

        private static void AddRingPoint(List<double> Ring, double X, double Y)
        {
            if (Ring.Count >= 2 && Math.Abs(Ring[Ring.Count - 2] - X) <= Tolerance && Math.Abs(Ring[Ring.Count - 1] - Y) <= Tolerance)
                return;
            Ring.Add(X);
            Ring.Add(Y);
        }
    }
}

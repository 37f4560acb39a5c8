using System;
using System.Linq;

namespace CS
{
    class MathUtil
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
        /// 
        public static double[] GetIntersectPointTwoLines2D(double[] p1, double[] p2, double[] p3, double[] p4)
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


                // The ratio is measured from whichever end has the smaller X and Y only when both
                // are smaller; otherwise it is measured from p2.
                if (p1[0] < p2[0] && p1[1] < p2[1])
                    TestLineFraction = GetRatioOfPointDividing_aLine_2D(p1, p2, IntPoint);
                else
                    TestLineFraction = GetRatioOfPointDividing_aLine_2D(p2, p1, IntPoint);

                if (p3[0] < p4[0] && p3[1] < p4[1])
                    Lineratio = GetRatioOfPointDividing_aLine_2D(p3, p4, IntPoint);
                else
                    Lineratio = GetRatioOfPointDividing_aLine_2D(p4, p3, IntPoint);

                // Rounding to six places lets an intersection lying exactly at an endpoint pass
                // the 0 to 1 range test despite float noise.
                if (Math.Round(TestLineFraction, 6) <= 1 && Math.Round(TestLineFraction, 6) >= 0 && Math.Round(Lineratio, 6) <= 1 && Math.Round(Lineratio, 6) >= 0)
                {
                    // The point is rebuilt with the segment ratio so that its Z is interpolated
                    // from p1 and p2; the inputs must therefore have at least three elements.
                    if (Math.Round(p1[0], 6) <= Math.Round(p2[0], 6) && Math.Round(p1[1], 6) <= Math.Round(p2[1], 6))
                        IntPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(p1, p2, TestLineFraction);
                    else
                        IntPoint = GetPointDividing_TwoPoints_in_MN_Ratio3D(p2, p1, TestLineFraction);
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
            // Measures position by the sum X + Y; the denominator is zero for any segment where
            // that sum does not change, such as from (0,2) to (2,0).
            return (Pmn[0] + Pmn[1] - P1[0] - P1[1]) / (P2[0] + P2[1] - P1[0] - P1[1]);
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
            double AngleinRadian = 0;
            // Differences under 0.00005 after rounding count as zero, so nearly vertical or
            // horizontal lines fall through to the exact axis cases below.
            if (Math.Round((p1[0] - p2[0]), 4) != 0 && Math.Round((p1[1] - p2[1]), 4) != 0)
            {
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) > 0)//Angle between 0 to 90
                {
                    AngleinRadian = Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0]));
                    AngleinRadian = AngleinRadian * 180 / Math.PI;
                }
                if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) > 0)//Angle between 90 to180
                {
                    AngleinRadian = Math.PI + (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    AngleinRadian = AngleinRadian * 180 / Math.PI;
                }
                if ((p2[0] - p1[0]) < 0 && (p2[1] - p1[1]) < 0)//Angle between 180 o 270
                {
                    AngleinRadian = Math.PI + (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    AngleinRadian = AngleinRadian * 180 / Math.PI;
                }
                if ((p2[0] - p1[0]) > 0 && (p2[1] - p1[1]) < 0)//Angle between 270 to 360
                {
                    // Adding two pi lifts the negative Atan result of the fourth quadrant into the
                    // 270 to 360 range.
                    AngleinRadian = (Math.PI * 2) + (Math.Atan((p2[1] - p1[1]) / (p2[0] - p1[0])));
                    AngleinRadian = AngleinRadian * 180 / Math.PI;
                }
            }
            else if ((Math.Round(p1[1] - p2[1], 4)) < 0)
            {
                AngleinRadian = Math.PI / 2; //this will be 90 degree
                AngleinRadian = AngleinRadian * 180 / Math.PI;
            }
            else if (Math.Round(p1[1] - p2[1], 4) > 0)
            {
                AngleinRadian = 1.5 * Math.PI; // this will be 270 degree
                AngleinRadian = AngleinRadian * 180 / Math.PI;
            }
            else if (Math.Round(p1[1] - p2[1], 4) == 0 && Math.Round(p1[0] - p2[0], 4) > 0)
            {
                AngleinRadian = Math.PI; // This is 180 degree
                AngleinRadian = 180;
            }
            else if (Math.Round(p1[1] - p2[1], 4) == 0 && Math.Round(p1[0] - p2[0], 4) < 0)
            {
                AngleinRadian = 0; // This is 0 degree
                AngleinRadian = 0;
            }


            // When the two points coincide to four decimal places, no branch matches and 0 is
            // returned.
            return AngleinRadian;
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

            if (Math.Round(IntPoint[0], 4) - Math.Round(Point1[0], 4) != 0 && ((Math.Round(Point1[0], 4) < Math.Round(IntPoint[0], 4)) && (Math.Round(IntPoint[0], 4) < Math.Round(Point2[0], 4)) || (Math.Round(Point2[0], 4) < Math.Round(IntPoint[0], 4) && Math.Round(IntPoint[0], 4) < Math.Round(Point1[0], 4)))) // Getting Fraction from X distances
            {
                if ((Math.Round(Point1[0], 4) < Math.Round(IntPoint[0], 4)) && (Math.Round(IntPoint[0], 4) < Math.Round(Point2[0], 4)))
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
                // the one nearest the start, wins. The loop stops before reaching index 2.
                for (int i = GroundCoordinates.Length - 2; i > 3; i = i - 2)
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
    }
}

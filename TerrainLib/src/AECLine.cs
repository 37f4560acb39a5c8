using System;
using AEC.DelaunayTriangulator;

namespace TerrainLib
{
    /// <summary>
    /// A segment between two points, ordered by its flat 2D length. Z, if Point has one, is ignored
    /// by Length and both angles.
    /// </summary>
    public class AECLine : IComparable<AECLine>
    {
        public Point _Vertex1;
        public Point _Vertex2;

        /// <summary>
        /// Gives the same ordering as CompareTo, for use where a Comparison delegate is needed,
        /// such as List.Sort. A null segment on either side throws.
        /// </summary>
        public static Comparison<AECLine> LengthComparison = delegate(AECLine L1, AECLine L2)
        {
            return L1.Length.CompareTo(L2.Length);
        };

        public AECLine(Point P1, Point P2)
        {
            Vertex1 = P1;
            Vertex2 = P2;
        }

        Point Vertex1
        {
            get { return _Vertex1; }
            set { _Vertex1 = value; }
        }

        Point Vertex2
        {
            get { return _Vertex2; }
            set { _Vertex2 = value; }
        }

        public double Length
        {
            get
            {
                // Simple 2D length calculation.
                double[] PObj1 = { Vertex1.X, Vertex1.Y };
                double[] PObj2 = { Vertex2.X, Vertex2.Y };
                // Only X and Y are copied in, so two points that differ only in height give a
                // length of zero.
                return MathFunctions.GetDistTwoPts2D(PObj1, PObj2);
            }
        }

        public double AngleinRadians
        {
            get
            {
                // Simple 2D angle of a line calculation that starts at the origin of the XCS, increases counter-clockwise and returns a value in radians.
                double[] PObj1 = { Vertex1.X, Vertex1.Y };
                double[] PObj2 = { Vertex2.X, Vertex2.Y };
                return MathFunctions.GetAngleinRadiansOfLine2D(PObj1, PObj2);
            }
        }

        public double AngleinDegrees
        {
            get
            {
                // Simple 2D angle of a line calculation that starts at the origin of the XCS, increases counter-clockwise and returns a value in degrees.
                double[] PObj1 = { Vertex1.X, Vertex1.Y };
                double[] PObj2 = { Vertex2.X, Vertex2.Y };
                return MathFunctions.GetAngleinDegreesOfLine2D(PObj1, PObj2);
            }
        }

        #region IComparable<AECLine> Members

        /// <summary>
        /// A null other throws rather than sorting first. Equal lengths compare as 0 even when the
        /// endpoints differ.
        /// </summary>
        public int CompareTo(AECLine other)
        {
            return this.Length.CompareTo(other.Length);
        }

        #endregion
    }
}

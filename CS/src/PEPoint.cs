/*
 * Stores a 3D point twice: as separate X, Y and Z values, and as a three-element array in X, Y, Z
 * order. Both are filled from the constructor arguments.
 */
namespace CS
{
    class PEPoint
    {
        private double _x;
        private double _y;
        private double _z;
        /// <summary>
        /// Point returns this same array, not a copy, so a caller that writes into its elements
        /// changes the stored values.
        /// </summary>
        private double[] _Point = new double[3];
        public PEPoint(double X, double Y, double Z)
        {
            _Point[0] = X;
            _Point[1] = Y;
            _Point[2] = Z;

            _x = X;
            _y = Y;
            _z = Z;
        }
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        public double Z
        {
            get
            {
                return _z;
            }
            set
            {
                _z = value;
            }
        }

        public double[] Point
        {
            get
            {
                return _Point;
            }
        }

    }
}

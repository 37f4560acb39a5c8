using System.Collections.Generic;

namespace CS
{
    /// <summary>
    /// A line between two PEPoints. Coords holds their X, Y, Z values flattened, start first.
    /// </summary>
    class PELine
    {
        private PEPoint _StartPoint;
        private PEPoint _EndPoint;
        private List<double> _Coords;

        private bool _IsUsed;
        /// <summary>
        /// Coords starts with exactly six values: start XYZ followed by end XYZ.
        /// </summary>
        public PELine(PEPoint StartPoint, PEPoint EndPoint)
        {
            _Coords = new List<double>();

            _StartPoint = StartPoint;
            _EndPoint = EndPoint;

            _Coords.Add(StartPoint.X);
            _Coords.Add(StartPoint.Y);
            _Coords.Add(StartPoint.Z);
            _Coords.Add(EndPoint.X);
            _Coords.Add(EndPoint.Y);
            _Coords.Add(EndPoint.Z);
        }

        public PEPoint StartPoint
        {
            get
            {
                return _StartPoint;
            }
            set
            {
                _StartPoint = value;
                // Inserting at index 0 in reverse order puts X, Y, Z at the front. The old start
                // values are kept, so Coords then holds nine values.
                _Coords.Insert(0, value.Z);
                _Coords.Insert(0, value.Y);
                _Coords.Insert(0, value.X);
            }
        }

        public PEPoint EndPoint
        {
            get
            {
                return _EndPoint;
            }
            set
            {
                _EndPoint = value;
                // Appends rather than replaces, so after setting EndPoint the last three values
                // are the new end and the old end stays before them.
                _Coords.Add(value.X);
                _Coords.Add(value.Y);
                _Coords.Add(value.Z);
            }
        }

        public List<double> Coords
        {
            get
            {
                return _Coords;
            }
            set
            {
                _Coords = value;
            }
        }

        public bool ISUsed
        {
            get
            {
                return _IsUsed;
            }
            set
            {
                _IsUsed = value;
            }
        }
    }
}

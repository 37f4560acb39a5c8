/*
 * Holds one 3D line segment two ways: as two PEPoint ends and as a flat list of six doubles, start
 * X, Y, Z then end X, Y, Z. The constructor fills the list from the two points. The StartPoint and
 * EndPoint setters then rewrite three slots each, so the two views stay in step whenever a whole
 * point is swapped.
 */
using System.Collections.Generic;

namespace CS
{
    class PELine
    {
        private PEPoint _StartPoint;
        private PEPoint _EndPoint;
        /// <summary>
        /// Holds copies of the coordinate values, not references to the points, so changing X on a
        /// PEPoint already held here leaves these six numbers as they were.
        /// </summary>
        private List<double> _Coords;

        private bool _IsUsed;
        /// <summary>
        /// Both points must be non-null, since their X, Y and Z are read at once.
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
                // The start's X, Y, Z take the first three values, so Coords keeps its six.
                _Coords[0] = value.X;
                _Coords[1] = value.Y;
                _Coords[2] = value.Z;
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
                // The end's X, Y, Z take the last three values, so Coords keeps its six.
                _Coords[3] = value.X;
                _Coords[4] = value.Y;
                _Coords[5] = value.Z;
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
                // The point setters write slots 0 to 5, so a list assigned here needs at least six
                // entries.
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

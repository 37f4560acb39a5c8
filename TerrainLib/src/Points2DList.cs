using System;
using System.Collections.Generic;

namespace TerrainLib
{
    /// <summary>
    /// A list of points (x, y and, when given, z) that knows whether it already holds a point.
    /// </summary>
    public class Points2DList
    {
        private List<double[]> _Points = new List<double[]>();

        public void AddPoint(double[] Point)
        {
            _Points.Add(Point);
        }

        /// <summary>
        /// True when a point equal to Point, each coordinate rounded to six decimals, is held. A
        /// missing z counts as 0.
        /// </summary>
        public bool ContainsPoint(double[] Point)
        {
            foreach (double[] Held in _Points)
            {
                if (Math.Round(Held[0], 6) == Math.Round(Point[0], 6) && Math.Round(Held[1], 6) == Math.Round(Point[1], 6)
                    && Math.Round(Held.Length > 2 ? Held[2] : 0, 6) == Math.Round(Point.Length > 2 ? Point[2] : 0, 6))
                    return true;
            }
            return false;
        }

        public int Count()
        {
            return _Points.Count;
        }

        public double[] this[int Index]
        {
            get { return _Points[Index]; }
        }
    }
}

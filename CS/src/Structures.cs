using System;
using System.Drawing;

namespace CS
{
    /// <summary>
    /// A struct, so every copy carries its own endpoints and the distance computed at construction.
    /// </summary>
    public struct Line
    {
        public PointF a;
        public PointF b;
        public float distance;

        public Line(PointF a, PointF b)
        {
            this.a = a;
            this.b = b;
            this.distance = GetDistance(a, b);
        }

        /// <summary>
        /// Treats an edge and its reverse as equal, and ignores the cached distance.
        /// </summary>
        public bool Equals(Line l)
        {
            // A degenerate edge whose two ends are the same point equals any edge that has that
            // point at both ends.
            if ((l.a.Equals(this.a) || l.a.Equals(this.b)) && (l.b.Equals(this.a) || l.b.Equals(this.b)))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Gets the distance of two points. Used by the Triangle class for geometry calculations.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns>Distance between two points.</returns>
        public static int GetDistance(Point a, Point b)
        {
            // The result is truncated toward zero, so a distance of 2.9 comes back as 2.
            return (int)Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
        }

        /// <summary>
        /// Gets the distance of two points. Used by the Triangle class for geometry calculations.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns>Distance between two points.</returns>
        public static float GetDistance(PointF a, PointF b)
        {
            // The subtraction is done in double so that a difference of two large floats keeps its
            // precision before squaring.
            return (float)Math.Sqrt(Math.Pow(a.X - (double)b.X, 2) + Math.Pow(a.Y - (double)b.Y, 2));
        }

        /// <summary>
        /// Finds the distance between a location in relation to the origin (0,0), which is located at the top left corner.
        /// </summary>
        /// <param name="b"></param>
        /// <returns>Distance between point b and the origin.</returns>
        public static float GetOriginDistance(PointF b)
        {
            return Line.GetDistance(new PointF(0, 0), b);
        }
    }

    public struct Triangle
    {
        public PointF a;
        public PointF b;
        public PointF c;

        /// <summary>
        /// Any array whose length is not exactly three gives a triangle with all three vertices at
        /// the origin, with no exception thrown.
        /// </summary>
        public Triangle(PointF[] points)
        {
            if (points.Length == 3)
            {
                this.a = points[0];
                this.b = points[1];
                this.c = points[2];
            }
            else
            {
                this.a = new System.Drawing.Point();
                this.b = new System.Drawing.Point();
                this.c = new System.Drawing.Point();
            }
        }

        /// <summary>
        /// Compares vertex by vertex in order, so the same triangle listed in a rotated order
        /// counts as different.
        /// </summary>
        public bool Equals(Triangle t)
        {
            if (a != t.a || b != t.b || c != t.c)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Determines if a given point is a vertex of the triangle.
        /// </summary>
        /// <param name="p">The point to be checked.</param>
        /// <returns>True if point is a vertex of the triangle, false if not.</returns>
        public bool Contains(PointF p)
        {
            // This is an exact float match against the vertices, not a point-in-area test.
            if (this.a.Equals(p) || this.b.Equals(p) || this.c.Equals(p))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public struct CircumCircle
    {
        public PointF Location;
        public float Radius;

        public CircumCircle(float x, float y, float r)
        {
            Location = new PointF(x, y);
            this.Radius = r;
        }
    }

}

namespace AEC.DelaunayTriangulator
{
    /// <summary>
    /// A vertex of the triangulation: a plan position (X, Y).
    /// </summary>
    public class Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;

namespace CS
{
    /// <summary>
    /// Builds a Delaunay triangulation by inserting points one at a time into a caller-supplied
    /// super triangle, which must enclose every input point or points outside it are never
    /// connected.
    /// </summary>
    class Triangulation
    {
       

        private List<Triangle> triangleList;
        private List<PointF> vertices;
        private List<PointF> superVertices;
        private List<Line> edgeBuffer;
        private List<CircumCircle> circles = new List<CircumCircle>();
        private List<CircumCircle> displayCircles;
        private List<Triangle> displayTriangles;
        private List<PointF> displayOriginalPoint;

        private PointF newPoint;

        public Triangulation()
        {
            triangleList = new List<Triangle>();
            vertices = new List<PointF>();
            superVertices = new List<PointF>();
            edgeBuffer = new List<Line>();

            displayCircles = new List<CircumCircle>();
            displayTriangles = new List<Triangle>();
            displayOriginalPoint = new List<PointF>();
            newPoint = new PointF();
        }

        /// <summary>
        /// Generates the polygons using the Delauanay Triangulation.
        /// </summary>
        /// <returns>List of Triangles created.</returns>
        public List<Triangle> GeneratePolygons(float Sx1, float Sy1, float Sx2, float Sy2, float Sx3, float Sy3, List<PointF> PointsList)
        {
            // This keeps a reference to the caller's list, not a copy, so later changes to that
            // list show up here.
            displayOriginalPoint = PointsList;
            vertices.Clear();

            foreach (System.Drawing.PointF item in displayOriginalPoint)
            {
                vertices.Add(item);
            }
            //Create a super triangle that contains all of our points.
            superVertices = new List<PointF>();
            triangleList = new List<Triangle>();
            Triangle superTriangle = new Triangle(new PointF[] { new PointF(Sx1, Sy1), new PointF(Sx2, Sy2), new PointF(Sx3, Sy3) });
            // The three super vertices go last, so the insertion loop below can skip them by
            // starting four from the end.
            vertices.Add(superTriangle.a);
            vertices.Add(superTriangle.b);
            vertices.Add(superTriangle.c);
            superVertices.Add(superTriangle.a);
            superVertices.Add(superTriangle.b);
            superVertices.Add(superTriangle.c);

            //Throw in the super triangle into the mix- this is the first triangle to be checked, so it contains all of the vertices.
            triangleList.Add(superTriangle);

            //For each vertex in the list of vertices...
            //      For each triangle we know of at the time, see if the new vertex 
            //      is contained in the circumCircle -- if it is, remove the triangle and add its edges to the edgeBuffer.
            //      Once all triangles are found and removed for this vertex, remove the duplicate edges from the edgeBuffer.
            //      Generate new triangles using each edge in edgeBuffer and the new vertex in question.

            for (int i = vertices.Count - 4; i >= 0; i--)
            {
                PointF p = vertices[i];
                edgeBuffer = new List<Line>();
                // Iterates backward because triangles are removed by index inside the loop, and a
                // forward walk would skip the element after each removal.
                for (int j = triangleList.Count - 1; j >= 0; j--)
                {
                    if (PointLiesInCircumCircleForTriangle(p, triangleList[j]))
                    {
                        Triangle t = triangleList[j];
                        Line l = new Line(t.a, t.b);
                        edgeBuffer.Add(l);
                        l = new Line(t.b, t.c);
                        edgeBuffer.Add(l);
                        l = new Line(t.c, t.a);
                        edgeBuffer.Add(l);
                        triangleList.RemoveAt(j);
                    }
                }
                // An edge shared by two removed triangles is interior to the cavity; dropping both
                // copies leaves only the cavity boundary to fan from the new point.
                RemoveDuplicateEdges();
                triangleList.AddRange(GenerateTriangles(p, edgeBuffer));
            }
            //Done creating triangles- remove the super triangle vertices.
            for (int i = triangleList.Count - 1; i >= 0; i--)
            {
                Triangle t = triangleList[i];
                if (t.Contains(superVertices[0]) || t.Contains(superVertices[1]) || t.Contains(superVertices[2]))
                {
                    triangleList.Remove(t);
                }
            }

            return triangleList;
        }

        /// <summary>
        /// Removes all duplicate edges in edgeBuffer.
        /// </summary>
        private void RemoveDuplicateEdges()
        {
            List<Line> removalList = new List<Line>();
            for (int j = edgeBuffer.Count - 1; j >= 0; j--)
            {
                // The bound works out to j - 1, so each pair (j, k) with k < j is compared once
                // and an edge is never compared with itself.
                for (int k = (edgeBuffer.Count - (edgeBuffer.Count - j) - 1); k >= 0; k--)
                {
                    if (edgeBuffer[j].Equals(edgeBuffer[k]))
                    {
                        removalList.Add(edgeBuffer[j]);
                        removalList.Add(edgeBuffer[k]);
                    }
                }
            }

            foreach (Line l in removalList)
            {
                // List.Remove uses the default struct equality, which matches points in the same
                // order and the same cached distance, so an edge stored reversed as (b, a) is not
                // removed by an (a, b) entry.
                edgeBuffer.Remove(l);
            }
        }

        /// <summary>
        /// Generates the triangles.
        /// </summary>
        /// <param name="p">The new point to be connected.</param>
        /// <param name="list">The edgeBuffer list.</param>
        /// <returns>The new list of triangles.</returns>
        private IEnumerable<Triangle> GenerateTriangles(PointF p, List<Line> list)
        {
            List<Triangle> _newTriangles = new List<Triangle>();
            foreach (Line l in list)
            {
                _newTriangles.Add(new Triangle(new PointF[] { l.a, l.b, p }));
            }
            return _newTriangles;
        }


        /// <summary>
        /// Determines whether a point lies inside a triangle's circumCircle.
        /// </summary>
        /// <param name="p">The point to be checked</param>
        /// <param name="t">The Triangle object to check.</param>
        /// <returns></returns>
        private bool PointLiesInCircumCircleForTriangle(PointF p, Triangle t)
        {
            #region Matricies
            float[,] matrixA = new float[,] { {0, 0, 0},
                                              {0, 0, 0},
                                              {1, 1, 1}};
            matrixA[0, 0] = t.a.X;
            matrixA[0, 1] = t.b.X;
            matrixA[0, 2] = t.c.X;
            matrixA[1, 0] = t.a.Y;
            matrixA[1, 1] = t.b.Y;
            matrixA[1, 2] = t.c.Y;
            // Dxy is twice the signed area of the triangle; it is zero for collinear vertices, and
            // the division below then yields infinity or NaN.
            float Dxy = DeterminantOf3by3Matrix(matrixA);

            float[,] matrixD = new float[,] { {0, 0, 0},
                                              {0, 0, 0},
                                              {1, 1, 1}};
            matrixD[0, 0] = (float)(Math.Pow(t.a.X, 2) + Math.Pow(t.a.Y, 2));
            matrixD[0, 1] = (float)(Math.Pow(t.b.X, 2) + Math.Pow(t.b.Y, 2));
            matrixD[0, 2] = (float)(Math.Pow(t.c.X, 2) + Math.Pow(t.c.Y, 2));
            matrixD[1, 0] = t.a.Y;
            matrixD[1, 1] = t.b.Y;
            matrixD[1, 2] = t.c.Y;
            float Dx = -DeterminantOf3by3Matrix(matrixD);

            float[,] matrixE = new float[,] { {0, 0, 0},
                                              {0, 0, 0},
                                              {1, 1, 1}};
            matrixE[0, 0] = (float)(Math.Pow(t.a.X, 2) + Math.Pow(t.a.Y, 2));
            matrixE[0, 1] = (float)(Math.Pow(t.b.X, 2) + Math.Pow(t.b.Y, 2));
            matrixE[0, 2] = (float)(Math.Pow(t.c.X, 2) + Math.Pow(t.c.Y, 2));
            matrixE[1, 0] = t.a.X;
            matrixE[1, 1] = t.b.X;
            matrixE[1, 2] = t.c.X;
            float Dy = DeterminantOf3by3Matrix(matrixE);
            #endregion

            float x, y, r;
            // Example: a(0,0), b(2,0), c(0,2) give Dxy = 4, Dx = -8, Dy = -8, so the centre is
            // (1,1) and r = sqrt(2).
            x = -(Dx / (2 * Dxy));
            y = -(Dy / (2 * Dxy));

            r = Line.GetDistance(new PointF(x, y), new PointF(t.a.X, t.a.Y));

            if (Line.GetDistance(new PointF(x, y), p) <= r)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Repeats the circumcircle arithmetic of the test above, but stores the circle in the
        /// circles list instead of testing a point.
        /// </summary>
        private void AddGoodCircle(Triangle t)
        {
            #region Matricies
            float[,] matrixA = new float[,] { {0, 0, 0},
                                              {0, 0, 0},
                                              {1, 1, 1}};
            matrixA[0, 0] = t.a.X;
            matrixA[0, 1] = t.b.X;
            matrixA[0, 2] = t.c.X;
            matrixA[1, 0] = t.a.Y;
            matrixA[1, 1] = t.b.Y;
            matrixA[1, 2] = t.c.Y;
            float Dxy = DeterminantOf3by3Matrix(matrixA);

            float[,] matrixD = new float[,] { {0, 0, 0},
                                              {0, 0, 0},
                                              {1, 1, 1}};
            matrixD[0, 0] = (float)(Math.Pow(t.a.X, 2) + Math.Pow(t.a.Y, 2));
            matrixD[0, 1] = (float)(Math.Pow(t.b.X, 2) + Math.Pow(t.b.Y, 2));
            matrixD[0, 2] = (float)(Math.Pow(t.c.X, 2) + Math.Pow(t.c.Y, 2));
            matrixD[1, 0] = t.a.Y;
            matrixD[1, 1] = t.b.Y;
            matrixD[1, 2] = t.c.Y;
            float Dx = -DeterminantOf3by3Matrix(matrixD);

            float[,] matrixE = new float[,] { {0, 0, 0},
                                              {0, 0, 0},
                                              {1, 1, 1}};
            matrixE[0, 0] = (float)(Math.Pow(t.a.X, 2) + Math.Pow(t.a.Y, 2));
            matrixE[0, 1] = (float)(Math.Pow(t.b.X, 2) + Math.Pow(t.b.Y, 2));
            matrixE[0, 2] = (float)(Math.Pow(t.c.X, 2) + Math.Pow(t.c.Y, 2));
            matrixE[1, 0] = t.a.X;
            matrixE[1, 1] = t.b.X;
            matrixE[1, 2] = t.c.X;
            float Dy = DeterminantOf3by3Matrix(matrixE);
            #endregion

            float x, y, r;
            x = -(Dx / (2 * Dxy));
            y = -(Dy / (2 * Dxy));

            r = Line.GetDistance(new PointF(x, y), new PointF(t.a.X, t.a.Y));

            circles.Add(new CircumCircle(x, y, r));
        }

        /// <summary>
        /// Finds the determinant of a 3x3 Matrix.
        /// </summary>
        /// <param name="m">The Matrix.</param>
        /// <returns></returns>
        private float DeterminantOf3by3Matrix(float[,] m)
        {
            float a = Det(m[1, 1], m[1, 2], m[2, 1], m[2, 2]);
            float b = Det(m[0, 1], m[0, 2], m[2, 1], m[2, 2]);
            float c = Det(m[0, 1], m[0, 2], m[1, 1], m[1, 2]);

            return m[0, 0] * a - m[1, 0] * b + m[2, 0] * c;
        }

        /// <summary>
        /// Finds the determinant of a 2x2 Matrix.
        /// </summary>
        /// <param name="a11">Value found at aij, i=1,j=1</param>
        /// <param name="a12">Value found at aij, i=1,j=2</param>
        /// <param name="a21">Value found at aij, i=2,j=1</param>
        /// <param name="a22">Value found at aij, i=2,j=2</param>
        /// <returns></returns>
        private float Det(float a11, float a12, float a21, float a22)
        {
            // Example: a11=3, a12=1, a21=2, a22=4 gives 3*4 - 1*2 = 10.
            return (a11) * (a22) - (a12) * (a21);
        }

        /// <summary>
        /// Common color list related to the triangulation algorithm.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private Color GetMacColor(int i)
        {
            switch (i)
            {
                case 0:
                    return Color.Red;
                case 1:
                    return Color.Green;
                case 2:
                    return Color.Blue;
                case 3:
                    return Color.Pink;
                case 4:
                    return Color.White;
                default:
                    return Color.Black;
            }
        }
    }
}

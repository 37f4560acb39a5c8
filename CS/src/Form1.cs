/*
 * Reads ground points from an XML file into a typed dataset and finds their bounding box. It then
 * builds a triangle list from the points plus a large enclosing triangle, and draws each triangle
 * as a closed polyline in a new AutoCAD session through COM interop. Both list fields are replaced
 * during the button click, and the drawing step uses whatever list the last triangulation call
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;


namespace CS 
{
    public  partial class Form1 : Form
    {
        
        /// <summary>
        /// Starts empty and is replaced by each GeneratePolygons result; if the loop below never
        /// runs, the empty list means nothing is drawn.
        /// </summary>
        List<Triangle> triangleList;
        List<PointF> displayOriginalPoint;
        public Form1()
        {
            InitializeComponent();
            displayOriginalPoint = new List<PointF>();
            triangleList = new List<Triangle>();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // ReadXml fills the typed dataset's ROW table; a missing or malformed file throws out
            // of this handler.
            Ground ds = new Ground();
            ds.ReadXml(@"H:\Products\ProEST+ CS\Contr1.xml");

            float minX, maxX, minY, maxY;
            Triangulation tr = new Triangulation();

            DataView dvGroundPoints = ds.ROW.DefaultView;
            // Sorting the view by each column in turn gives the minimum and maximum of that column
            // from its first and last rows, so a file with no points is reported and left.
            if (dvGroundPoints.Count == 0)
            {
                MessageBox.Show("The ground data file holds no points.");
                return;
            }
            dvGroundPoints.Sort = "EASTING Asc";

            // The float casts keep about seven significant digits, so coordinates in the hundreds
            // of thousands are held only to a few hundredths.
            maxX = (float)Convert.ToDouble(dvGroundPoints[dvGroundPoints.Count - 1]["EASTING"]);
            minX = (float)Convert.ToDouble(dvGroundPoints[0]["EASTING"]);

            dvGroundPoints.Sort = "NORTHING Asc";

            maxY = (float)Convert.ToDouble(dvGroundPoints[dvGroundPoints.Count - 1]["NORTHING"]);
            minY = (float)Convert.ToDouble(dvGroundPoints[0]["NORTHING"]);

            DataTable dtableOriginalPoints = new DataTable("Points");

            dtableOriginalPoints.Columns.Add(new DataColumn("Point", System.Type.GetType("System.Double")));
            dtableOriginalPoints.Columns.Add(new DataColumn("X", System.Type.GetType("System.Double")));
            dtableOriginalPoints.Columns.Add(new DataColumn("Y", System.Type.GetType("System.Double")));

            DataRow drowOriginalPoints = null;
            foreach (CS.Ground.ROWRow r in ds.ROW.Rows)
            {
                // A row that throws while being copied, such as one with a null coordinate in the
                // typed row, is left out and the remaining rows still load.
                try
                {
                    drowOriginalPoints = dtableOriginalPoints.NewRow();
                    drowOriginalPoints["Point"] = r.EASTING + r.NORTHING;
                    drowOriginalPoints["X"] = r.EASTING;
                    drowOriginalPoints["Y"] = r.NORTHING;
                    dtableOriginalPoints.Rows.Add(drowOriginalPoints);
                }
                catch
                {

                }
            }

            DataView ddvOriginalPoints = dtableOriginalPoints.DefaultView;

            float Xdiff = maxX - minX;
            float Ydiff = maxY - minY;

            // Each step equals the full range, so each body runs once: with minX 0 and maxX 10, x
            // takes 0 and then 10, which fails x < maxX. A zero range skips the loop entirely.
            for (float x = minX; x < maxX; x += Xdiff)
                for (float y = minY; y < maxY; y += Ydiff)
                {
                    displayOriginalPoint = new List<PointF>();
                    foreach (DataRowView ddrOriginalPoints in ddvOriginalPoints)
                        displayOriginalPoint.Add(new PointF((float)Convert.ToDouble(ddrOriginalPoints["X"]), (float)Convert.ToDouble(ddrOriginalPoints["Y"])));
                    // The three corners (x-2dx, y-dy), (x+3dx, y-dy) and (x+dx/2, y+3dy) form a
                    // triangle enclosing the whole bounding box of the points.
                    triangleList = tr.GeneratePolygons(x - ((maxX - minX) * 2), y - (maxY - minY), x + ((maxX - minX) * 3), y - (maxY - minY), x + ((maxX - minX) / 2), y + ((maxY - minY) * 3), displayOriginalPoint);
                }

            AcadApplication acadObj = new AcadApplicationClass();
            // Three x,y pairs in the flat order AddLightWeightPolyline takes; the one array is
            // refilled for each triangle.
            double[] coordinates = new double[2 * 3];
            acadObj.Visible = true;

            foreach (Triangle triangle1 in triangleList)
            {
                coordinates[0] = triangle1.a.X;
                coordinates[1] = triangle1.a.Y;
                coordinates[2] = triangle1.b.X;
                coordinates[3] = triangle1.b.Y;
                coordinates[4] = triangle1.c.X;
                coordinates[5] = triangle1.c.Y;


                AcadLWPolyline pLightweight =
                    acadObj.ActiveDocument.ModelSpace.AddLightWeightPolyline(coordinates);
                // Closing adds the side from c back to a, so each polyline outlines the whole
                // triangle.
                pLightweight.Closed = true;
            }

        }
    }
}

/*
 * Builds road cross-sections in AutoCAD through COM interop. For each chainage, the design row's
 * level and a fixed table of offsets and cross-slopes give a design profile on each side. That
 * profile is compared with the ground line to get cut and fill polygons and areas, which are drawn
 * into one block per chainage and inserted into model space. Other handlers refuse to start work
 * while either background worker is busy, offer to save on close, and load design levels from a
 * CSV. They also relay background worker progress and results to the form, alongside helpers that
 * rotate or convert polylines and split lines at an intersection. dsCSData.Coords.DefaultView is
 * shared, so each query here resets its RowFilter and, where order matters, its Sort before
 * reading rows.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using TerrainLib;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Collections;
using System.Xml.XPath;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// Rotating Polyline3D in all 3 dimensions
        /// </summary>
        /// <param name="BasePoint"> Point About which line rotates</param>
        /// <param name="PolyLine3D">Polyline with points</param>
        /// <param name="Angle">angle in which we would like to rotate</param>
        public static void RotPLAbtXYZ(ref AcadApplication objACAD, double[] BasePoint, ref Acad3DPolyline PolyLine3D, double Angle )
        {
            // pt1 and pt2 each lie one unit from the base point, so with the base point they
            // define axes parallel to X and Z through it.
            double[] pt1 = new double[3];
            double[] pt2 = new double[3];
            double[] pt3 = new double[3];
            double[] pt4 = new double[3];
            double pi = Math.PI;
            pt1[0] = BasePoint[0] + 1;
            pt1[1] = BasePoint[1];
            pt1[2] = BasePoint[2];
            // A quarter turn about the X-parallel axis comes first; the second rotation below then
            // turns about the vertical axis by Angle minus a quarter turn, so Angle is in radians
            // and Angle = pi/2 adds no second turn.
            PolyLine3D.Rotate3D(BasePoint, pt1, pi / 2);
            // The view is zoomed to extents between the two rotations, not after the second.
            objACAD.ZoomExtents();
             
            pt2[0] = BasePoint[0];
            pt2[1] = BasePoint[1 ];
            pt2[2] = BasePoint[2 ] + 1;
            // Example: Angle = pi gives a further quarter turn about Z after the first rotation.
            PolyLine3D.Rotate3D (BasePoint , pt2, Angle - pi / 2);
        }
        /// <summary>
        /// Adds a new blue 3D polyline to model space with the same vertices as the lightweight
        /// polyline; the source entity is not changed or removed.
        /// </summary>
        private Autodesk.AutoCAD.Interop.Common.Acad3DPolyline ConvertLwPolyTo3DPoly(Autodesk.AutoCAD.Interop.Common.AcadLWPolyline LwPoly)
        {
            intPointCount = 0;
            Autodesk.AutoCAD.Interop.Common.Acad3DPolyline polyline;
            double[] points = (double[])LwPoly.Coordinates;
            // Coordinates holds X,Y pairs, so n vertices need 3n slots: 8 values (4 vertices) give
            // 12.
            double[] coordArray = new double[ (points.Length*3/2)  ];
           int  k = 0;
            
            for (int i = 0; i < points.Length; i += 2)
            {
                coordArray[k++] = points[i];
                coordArray[k++] = points[i + 1];
                // A lightweight polyline has one Elevation for all its vertices, so every vertex
                // gets the same Z.
                coordArray[k++] = LwPoly.Elevation ;
            }

            polyline = BL.objACAD 
                .ActiveDocument
                 .ModelSpace
                 .Add3DPoly(coordArray );
            polyline.color = ACAD_COLOR.acBlue;
            return polyline;
        }
        private void frmCrossSec_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The save prompt appears only when a data set exists and has unsaved changes.
            if (dsCSData != null)
            {
                if (dsCSData.HasChanges())
                {
                    DialogResult dr = MessageBox.Show("Do you wish to save the changes you have made?", AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    if (dr == DialogResult.Yes)
                        SaveProject();
                    else if (dr == DialogResult.Cancel)
                    {
                        // Cancel keeps the form open and also skips writing the settings below.
                        e.Cancel = true;
                        return;
                    }
                }
            }
            // Settings are written on every close that is not cancelled, including after No; the
            // path is a plain concatenation, so strApplicationPath must end with a separator.
            dsApplicationSettings.WriteXml(strApplicationPath + "Prj1.xml");
        }
        private void panel4_Paint(object sender, PaintEventArgs e)
        {

        }
       

        /// <summary>
        /// Overwrites the level of each design row (Type '2') from the seventh field of one CSV
        /// line per row and sets its Offset to 0.
        /// </summary>
        private void btnFRLAdj_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            DataView coordsView = dsCSData.Coords.DefaultView;
            // The filter stays on the shared view after this returns, and rows are read in the
            // view's current sort order, which decides which CSV line each row gets.
            coordsView.RowFilter = "Type='2' ";

            System.IO.StreamReader reader = new System.IO.StreamReader("C:\\Users\\jdoe\\Desktop\\AnlignedPathCords_rhs.csv");
            string line;
            string[] Arr;

            try
            {
                foreach (DataRowView rowView in coordsView)
                {
                    // Lines are matched to rows by position; if the file has fewer lines than
                    // rows, ReadLine returns null and Split throws out of the handler.
                    line = reader.ReadLine();
                    Arr = line.Split(',');
                    rowView["Offset"] = 0;
                    rowView["RL"] = Convert.ToDouble(Arr[6]);
                }
            }
            finally
            {
                // The reader is closed even when a line fails to parse.
                reader.Close();
            }
        }

        private void btnCSGen_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            float LX1 = (float)0.00;
            float LY1 = (float)0.00;
            // Scale becomes 4.
            Scale = 4 / (double)1;
            double A = 0;
            introadPts = 0;
            System.Data.DataRow[] rows = null;
            DataView coordsView = dsCSData.Coords.DefaultView;
            coordsView.Sort = "Offset asc";
            double[] pvslpLHS1 = null;
            double[] pvslpLHS2 = null;
            double[] pvslpRHS1 = null;
            double[] pvslpRHS2 = null;
            double[] rblpLHS1 = null;
            double[] rblpLHS2 = null;
            double[] rblpRHS1 = null;
            double[] rblpRHS2 = null;
            // Offsets from the edge point, and cross-slopes in percent; the slope at index i
            // applies to the step from offset i-1 to offset i, so index 0 is never used.
            double[] vslLHS = new double[]{0, -1.5, -3.5, -6, - 7.431 };
            double[] vslLHSslope = new double[]  { 0, -2.5, -2.5, -3.5, -3.5 };
            double[] vslRHS = new double[] {0, 1.5, 3.5, 6, 7.431 };
            double[] vslRHSslope = new double[]{ 0, -2.5, -2.5, -3.5, -3.5 };
            // Five offsets give ten values, stored as X,Y pairs.
            double[] rblpLHS =new double [2*vslLHS.Length ];
            double[] rblpRHS = new double [2*vslRHS.Length ];

            // The section routine receives 1/|slope|, so these give 1 for cut and 2 for fill.
            double xfnSlopeCut = 1;
            double xfnSlopeFill = -0.5;
            double cAreaLHS = 0;
            double fAreaLHS = 0;
            double cAreaRHS = 0;
            double fAreaRHS = 0;
            string resCList = "";
            resCList = "Chainage,CutAreaL,FillAreaL,CutAreaR,FillAreaR";
            string fCSAreas = "E:\\";
            // "E:\\" cut at its last backslash is "E:", so the areas path becomes
            // E:\\AreasFile124.csv and its header is written once before the loop.
            string areasFile = fCSAreas.Substring(0, fCSAreas.LastIndexOf('\\')) + "\\AreasFile124.csv";
            BL.WriteFile(areasFile, resCList );
            // These arrays are replaced by the out arguments of the section calls.
            double[] vchecklimL=new double[3];
            double[] vchecklimR = new double[3];
            double[]  vfillcolLimit = new double[3];
             double cutChainage=10;
            double tHeight = 0.05;
            double midSlope = 1;
            double cutslope = 1;
            int maxVOffsets = 1;
            int rSpan = 20;

            // Text height and row span are set on BL once, before any chainage is drawn.
            BL.TextHeight = tHeight;
            BL.RowSpan = maxVOffsets;

            foreach (CSData.ChinageRow chRow in dsCSData.Chinage)
            {

                // Any exception in a chainage's work skips to the next chainage, so a chainage
                // with no ground or design rows draws nothing and writes no area row.
                try
                {
                   // LH
                    BL.ManagerLayer(chRow.Chainage.ToString(),
                                    BL.GetAcadAcCmColor(255, 255, 255));
                    // Left ground points have negative offsets; descending order puts the point
                    // nearest the centre first.
                    coordsView.Sort = "Offset desc";
                    coordsView.RowFilter = "Ch_ID='" + chRow.Chainage + "' and Offset<0 and Type='1' ";
                    try
                    {
                        rblpLHS1 = GetLines(coordsView, chRow.Chainage, 'L');
                    }
                    catch{ throw; }
                    // Right ground points are sorted ascending, so here too the point nearest the
                    // centre comes first.
                    coordsView.Sort = "Offset asc";
                    coordsView.RowFilter = "Ch_ID='" + chRow.Chainage + "' and Offset>0 and Type='1'";
                    try
                    {
                        rblpRHS1 = GetLines(coordsView, chRow.Chainage, 'R');
                    }
                    catch{ throw; }
                    // Sort stays ascending from the previous query.
                    coordsView.RowFilter = "Ch_ID='" + chRow.Chainage + "' and  Type='2'";
                    CSData.CoordsRow designRow = null;
                    // Only the last design row for the chainage is kept. With no design row, designRow
                    // stays null and the chainage is skipped by the catch below.
                    foreach (DataRowView rowView in coordsView)
                    {
                        designRow = (CSData.CoordsRow)rowView.Row;
                    }
                    // cumsumv accumulates the drop from the design level across the slope
                    // segments.
                    double  cumsumv = 0;
                    int  i;
                    // Worked left side: steps of 1.5, 2, 2.5 and 1.431 at -2.5, -2.5, -3.5 and
                    // -3.5 percent give -0.0375, -0.0875, -0.175 and -0.225085 below RL; Math.Abs
                    // makes the right side drop by the same amounts.
                    for (i = 0; i <= vslLHS.Length-1; i++)
                    {
                        // X runs from the first ground point on this side, so the design profile
                        // starts at the same X as the ground line.
                        rblpLHS[2 * i] = rblpLHS1[0] + vslLHS[i];
                        if (i > 0)
                        {
                            cumsumv = cumsumv + vslLHSslope[i] * Math.Abs((vslLHS[i] - vslLHS[i - 1])) / 100.0;
                        }
                        rblpLHS[2 * i + 1] = designRow.RL + cumsumv;
                    }
                    cumsumv = 0;
                    for (i = 0; i <= vslRHS.Length-1; i++)
                    {
                        rblpRHS[2 * i] = rblpRHS1[0] + vslRHS[i];
                        if (i > 0)
                        {
                            cumsumv = cumsumv + vslRHSslope[i] * Math.Abs(vslRHS[i] - vslRHS[i - 1]) / 100;
                        }
                        rblpRHS[2 * i + 1] = designRow.RL  + cumsumv;
                    }
                    // The left design profile and left ground line both go through
                    // Reverse2DPoints, keeping their points in matching order.
                    rblpLHS = Reverse2DPoints(rblpLHS);
                    rblpLHS1 = Reverse2DPoints(rblpLHS1);
                    object GroupID = 0;
                    AcadText a1 = null;
                    double angles;
                    // The block is inserted at the first right design point, which is that side's
                    // edge at design level, with Z at 0.
                    var insertPt = new[] { rblpRHS[0], rblpRHS[1], 0.0 };
                    AcadBlock chainageBlock = null;
                    AcadBlockReference blockRef = null;
                    // The side decides which argument slots carry slopes: left passes cut 1 and
                    // fill 2 in the first two and zeros in the next two, right the reverse. Areas
                    // come back through the out arguments.
                    ArrayList leftPolys = MathFunctions.CrossSectionsOfTwoLines_Mod(rblpLHS1, rblpLHS, Math.Abs( 1/xfnSlopeCut), Math.Abs(1/xfnSlopeFill), 0, 0, 4, out  cAreaLHS, out fAreaLHS, TerrainLib.MathFunctions.CutandFillSlopes.IsOtherSide, out vchecklimL, out  vfillcolLimit);
                    // The block is named after the whole chainage, as its layer is, so chainages
                    // such as 100.2 and 100.7 get a block each.
                    chainageBlock = BL.CreateBlockIfNone(insertPt, "Chainage_" + chRow.Chainage.ToString());
                    try
                    { 
                         // Each returned polygon is drawn closed, and every vertex is labelled in
                         // red with its Y to three decimals.
                         for(int k=0; k<= leftPolys.Count -1;k++)
                        {
                            chainageBlock.AddLightWeightPolyline((double[])leftPolys[k]).Closed = true;
                            double[] arraypolypoints = (double[])leftPolys[k];
                            for( int j=0;j < arraypolypoints.Length / 2 ;j++)
                            {
                                // The label turns -90 degrees when the next vertex's X is not
                                // greater, else +90; the last vertex wraps to the first, so with 4
                                // vertices j = 3 compares with vertex 0.
                                if( arraypolypoints[2 * j] >= arraypolypoints[2 * (((j + 1) % (arraypolypoints.Length / 2)))])
                                {
                                    angles = -90 * Math.PI / 180;
                                }
                                else
                                {
                                    angles = 90 * Math.PI / 180;
                                }
                                a1 = chainageBlock.AddText(arraypolypoints[j * 2 + 1].ToString("#0.000"),
                                                         new[] { arraypolypoints[2 * j], arraypolypoints[2 * j + 1], 0.0 }, tHeight);
                                a1.Rotate( new double []{arraypolypoints[2 * j], arraypolypoints[2 * j + 1], 0},angles);
                                a1.color = ACAD_COLOR.acRed ;

                            }
                        }
                    }
                    catch
                    { }
                    // The two limit outputs are given in the opposite order from the left call.
                    ArrayList rightPolys = MathFunctions.CrossSectionsOfTwoLines_Mod(rblpRHS1, rblpRHS, 0, 0, Math.Abs(1/xfnSlopeCut),Math.Abs(1/ xfnSlopeFill), 4, out cAreaRHS, out fAreaRHS , TerrainLib.MathFunctions.CutandFillSlopes.IsOtherSide,
                         out vfillcolLimit,out vchecklimR);

                    try
                    {
                        for (int k = 0; k <= rightPolys.Count - 1; k++)
                        {
                            chainageBlock.AddLightWeightPolyline((double[])(rightPolys[k])).Closed=true;
                            double[] arraypolypoints = (double[])rightPolys[k];
                            for (int j = 0; j < arraypolypoints.Length / 2; j++)
                            {
                                if (arraypolypoints[2 * j] >= arraypolypoints[2 * (((j + 1) % (arraypolypoints.Length / 2)))])
                                {
                                    angles = -90 * Math.PI / 180;
                                }
                                else
                                {
                                    angles = 90 * Math.PI / 180;
                                }
                                a1 = chainageBlock.AddText(arraypolypoints[j * 2 + 1].ToString("#0.000"),
                                                         new[] { arraypolypoints[2 * j], arraypolypoints[2 * j + 1], 0.0 }, tHeight);
                                a1.Rotate(new double[] { arraypolypoints[2 * j], arraypolypoints[2 * j + 1], 0 }, angles);
                                a1.color = ACAD_COLOR.acRed;

                            }
                        }
                    }
                    catch
                    { }


                    // A blue vertical line runs from 5 below to 5 above the insertion point.
                    chainageBlock.AddLine(new[] { ( rblpRHS[0]), rblpRHS[1]- 5, 0.0 }, new[] { (rblpRHS[0]), rblpRHS[1] + 5, 0.0 }).color = ACAD_COLOR.acBlue;

                    // The reference uses the same point the block was created with, at unit scale
                    // and no rotation.
                    blockRef = BL.objACAD.ActiveDocument.ModelSpace.InsertBlock
                  (insertPt, "Chainage_" + chRow.Chainage.ToString(), 1, 1, 1, 0, GroupID);

                    try
                    {
                        // One CSV row per chainage holds left cut, left fill, right cut and right
                        // fill to three decimals; a write failure is ignored.
                        BL.WriteFile(areasFile, chRow.Chainage.ToString("#0.000") + "," + (cAreaLHS).ToString("#0.000") + "," + (fAreaLHS).ToString("#0.000") + "," 
                            + (cAreaRHS).ToString("#0.000") + "," + (fAreaRHS ).ToString("#0.000"));
                    }
                    catch { }

                } //end try block of core
                catch
                { continue; }
            }
        }

        /// <summary>
        /// Like the other buttons, this refuses to start while either background worker is running.
        /// </summary>
        private void btnOpenAcad_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            BL.LoadACAD();
        }




        private void btnBrowse_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// char.IsLetterOrDigit also accepts letters and digits outside ASCII, and pasted text does
        /// not raise KeyPress.
        /// </summary>
        private void txtFName_KeyPress(object sender, KeyPressEventArgs e)
        {
            //allow only characters and controls, digits, hyphen and underscore
            if (!char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != '_'  && e.KeyChar != '-' && !char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Setting maximum, minimum and size to one value fixes the form at that size, so the user
        /// cannot resize it.
        /// </summary>
        private void Resize(bool Maximize)
        {
            if (Maximize)
            {
                MaximumSize = FormModifdsize;
                MinimumSize = FormModifdsize;
                Size = FormModifdsize;
            }
            else
            {
                MaximumSize = FormActualsize;
                MinimumSize = FormActualsize;
                Size = FormActualsize;
            }
        }



        private void bgWorkerCSGeneration_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            try
            {
                // The argument array holds two ints then two shorts, passed in the order [2], [3],
                // [0], [1]; unboxing needs the exact boxed types, so a boxed int in slot 2 or 3
                // throws and is caught below.
                CrossSectionCalculations(worker, (short)((object[])e.Argument)[2],
                    (short)((object[])e.Argument)[3], (int)((object[])e.Argument)[0],
                    (int)((object[])e.Argument)[1]);
                // Cancel is flagged only after the calculation returns, so a cancelled run still
                // reaches the end of CrossSectionCalculations.
                if (worker.CancellationPending)
                    e.Cancel = true;
            }
            catch (Exception  ex)
            {
                // Errors come back through Result rather than being thrown, so the completed
                // handler sees them as a string that starts with "Error".
                e.Result  = new object[]{"Error: " + ex.Message};
            }
        }

        private bool IsApplicationBusy()
        {
            return bgWorkerCSGeneration.IsBusy || bgWorkerLoadAcad .IsBusy ;
        }


        private void bgWorkerCSGeneration_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // When the run was cancelled, reading Result throws InvalidOperationException,
                // which the empty catch absorbs, so no success message appears.
                if (e.Result != null)
                {
                    object[] arr=(object[])e.Result;
                    if (Convert .ToString (arr[0]).StartsWith("Error"))
                    {
                        MessageBox.Show( "Error!");
                    }
                }
                else
                {
                    if (!e.Cancelled)
                        MessageBox.Show("Cross Sections generated.\n path: " + ProjectLocation + 
                            " of the fiels saved and name of the files\n1." + ProjectName 
                            + ".CSV for Area output \n2. " + ProjectName + ".DXF for drawings", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch { }
            // The menu and progress display are reset whatever the outcome.
            stopProcessToolStripMenuItem.Visible = false;
            startProcessToolStripMenuItem1.Enabled = true;

            if (e.Cancelled)
                MessageBox.Show("Process cancelled.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Question);

            LABEL_PGBARCS1.Visible = false;
            LABEL_PGBARCS2.Visible = false;
            progressBarCS.Visible = false;

            // The handlers are called directly to refresh the tab and the input data view.
            tbData_SelectedIndexChanged(new object(),new EventArgs());
            try
            {
                // On an empty combo box, setting index 0 throws, and the catch skips the refresh.
                cBoxInputData.SelectedIndex = 0;
                cBoxInputData_SelectedIndexChanged(null, null);
            }
            catch { }
        }

        private void bgWorkerCSGeneration_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // A null UserState throws here; the value is set again below, so the bar still
                // moves.
                LABEL_PGBARCS2.Text = "..." + e.UserState.ToString() + "% completed";
                progressBarCS.Value = e.ProgressPercentage;
            }
            catch { }
            progressBarCS.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Selects lines crossing a window around an intersection and highlights them yellow. When
        /// more than two are found, it trims the selection to two and draws two lines that meet at
        /// PtMainline. In SsetAll it swaps both originals for one original plus the two new lines;
        /// the originals are never deleted from the drawing.
        /// </summary>
        private void BreakIntersectingLinesLast(AcadSelectionSet SsetL, AcadSelectionSet SsetAll, int j, double[] intPtL, object groupCode, object dataCode, object ExpObjFL)
        {
            int IX = 0;
            int kL = 0;
            int I = 0;

            AcadLine TempLine = null;
            AcadLine FirstSLine = null;
            AcadLine SecondSLine = null;
            double[] PtMainline = new double[3];
            double[] pt2 = null;
            double[] pt3 = null;
            double[] pt4 = null;
            double[] pt5 = null;
            double[] pt6 = null;
            double[] pt7 = null;

            // PtMainline is an array, so this call can fill it; it then serves as the zoom centre
            // and the meeting point of the new lines, and pt2 and pt3 are the window corners.
            GetCrossingWindowCoords(j, PtMainline, intPtL, out pt2, out pt3);
            BL.objACAD.ZoomCenter(PtMainline, 1);
            BL.objACAD.Update();
            SsetL.Clear();
            // A crossing selection takes every entity touching the window that matches the filter
            // codes.
            SsetL.Select(AcSelect.acSelectionSetCrossing, pt2, pt3, groupCode, dataCode);

            kL = SsetL.Count;

            // colour of lines selected
            foreach (AcadLine TempLine1 in SsetL)
            {
                // Each entity is cast to AcadLine, so a non-line entity in the set throws.
                TempLine1.color = ACAD_COLOR.acYellow;
            }
            BL.objACAD.Update();

            BL.objACAD.ZoomExtents();
            BL.objACAD.ZoomCenter(PtMainline, 10);

            BL.objACAD.Update();
            // Exactly two lines are expected at an intersection. Extra lines are removed one by
            // one until two remain or every line has been looked at.
            if (SsetL.Count > 2)
            {
                MessageBox.Show("Serious matter; we have three lines in the selection set; sort them out", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                do
                {
                    FirstSLine = (AcadLine)SsetL.Item(IX);
                    pt5 = (double[])FirstSLine.StartPoint;
                    pt7 = (double[])FirstSLine.EndPoint;
                    // A line is dropped only if both ends differ from PtMainline in X and in Y
                    // after rounding to 4 places; an end at (10.00001, 5) against (10, 5) counts
                    // as matching, so that line is kept.
                    if ((Math.Round(pt5[0], 4) != Math.Round(PtMainline[0], 4)) && (Math.Round(pt5[1], 4) != Math.Round(PtMainline[1], 4)))
                    {
                        if ((Math.Round(pt7[0], 4) != Math.Round(PtMainline[0], 4)) && (Math.Round(pt7[1], 4) != Math.Round(PtMainline[1], 4)))
                        {
                            SsetL.RemoveItems(new AcadLine[] { (AcadLine)SsetL.Item(IX) });
                            // The next line has moved into this place, so it is looked at next.
                            IX = IX - 1;
                        }
                    }
                    IX = IX + 1;
                    kL = SsetL.Count;
                } while (kL > 2 && IX < kL);
                FirstSLine = null;
                SecondSLine = null;

                // The first two remaining lines are used, even if the loop stopped with more than
                // two left.
                AcadLine[] enametemp = { (AcadLine)SsetL.Item(0), (AcadLine)SsetL.Item(1) };
                pt5 = (double[])enametemp[0].StartPoint;
                pt7 = (double[])enametemp[0].EndPoint;
                pt4 = (double[])enametemp[1].StartPoint;
                pt6 = (double[])enametemp[1].EndPoint;
                // prtname holds the original line kept in SsetAll; dfldel holds the two new lines.
                AcadEntity[] prtname = new AcadEntity[1];
                AcadEntity[] dfldel = new AcadEntity[2];

                BL.objACAD.Update();
                // Only X is compared with intPtL[j]. If the first line ends there, the second line
                // is rebuilt as two magenta halves meeting at PtMainline, and the first line
                // stays.
                if ((Math.Round(pt5[0], 4) == Math.Round(intPtL[j], 4)) || (Math.Round(pt7[0], 4) == Math.Round(intPtL[j], 4)))
                {
                    FirstSLine = BL.objACAD.ActiveDocument.ModelSpace.AddLine(pt4, PtMainline);
                    FirstSLine.color = ACAD_COLOR.acMagenta;
                    SecondSLine = BL.objACAD.ActiveDocument.ModelSpace.AddLine(PtMainline, pt6);
                    SecondSLine.color = ACAD_COLOR.acMagenta;

                    // A failed removal is ignored so the additions below still run.
                    try
                    {
                        SsetAll.RemoveItems(enametemp);
                    }
                    catch
                    {
                    }
                    prtname[0] = (AcadEntity)enametemp[0];
                    SsetAll.AddItems(prtname);
                    dfldel[0] = (AcadEntity)FirstSLine;
                    dfldel[1] = (AcadEntity)SecondSLine;
                    SsetAll.AddItems(dfldel);
                }
                else if ((Math.Round(pt4[0], 4) == Math.Round(intPtL[j], 4)) || (Math.Round(pt6[0], 4) == Math.Round(intPtL[j], 4)))
                {
                    FirstSLine = BL.objACAD.ActiveDocument.ModelSpace.AddLine(pt5, PtMainline);
                    SecondSLine = BL.objACAD.ActiveDocument.ModelSpace.AddLine(PtMainline, pt7);
                    try
                    {
                        SsetAll.RemoveItems(enametemp);
                    }
                    catch
                    {
                    }
                    prtname[0] = (AcadEntity)enametemp[1];
                    SsetAll.AddItems(prtname);
                    dfldel[0] = (AcadEntity)FirstSLine;
                    dfldel[1] = (AcadEntity)SecondSLine;
                    SsetAll.AddItems(dfldel);
                }
                else
                {
                    // Otherwise the outcome matches the branch above: the first line is split and
                    // the second is kept.
                    FirstSLine = BL.objACAD.ActiveDocument.ModelSpace.AddLine(pt5, PtMainline);
                    SecondSLine = BL.objACAD.ActiveDocument.ModelSpace.AddLine(PtMainline, pt7);
                    try
                    {
                        SsetAll.RemoveItems(enametemp);
                    }
                    catch
                    {
                    }
                    prtname[0] = (AcadEntity)enametemp[1];
                    SsetAll.AddItems(prtname);
                    dfldel[0] = (AcadEntity)FirstSLine;
                    dfldel[1] = (AcadEntity)SecondSLine;
                    SsetAll.AddItems(dfldel);

                }

                // SsetL is emptied so the next call starts with a clear selection.
                SsetL.Clear();
            }
        }
    }
}

/*
 * Drives the form's template editor for top, slope and drain definitions and turns rows of offsets
 * and levels into AutoCAD cross-section geometry. ddlDefinition picks the kind, which binds
 * ddlTemplate to that kind's definition table and the shared views dvLeft and dvRight to its left
 * and right detail tables. ddlTemplate then filters both views to one template by its TID, SID or
 * DID, and both selection handlers end by calling Graph on pnlGrp. New grid rows get the selected
 * template's ID when the row is left, guarded by the shared rowAdded flag, while key and leave
 * handlers limit what can be typed. WriteLines and GetLines read the Offset and RL columns into
 * flat x,y vertex arrays and update the MaxLefetOffset and MaxRightOffset fields that later calls
 * also read; polylines are placed at an elevation equal to the chainage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Drawing.Drawing2D;
using TerrainLib;

namespace CS
{
    public partial class frmCrossSec : System.Windows.Forms.Form
    {
        /// <summary>
        /// Turns the rows of dvInputs, read as Offset/RL pairs, into the x,y vertices of a
        /// lightweight polyline in the model space of AutoCAD's active document, with its Elevation
        /// set to dChainage. The vertices start at offset 0 at the first row's RL and then follow
        /// the rows in view order, so rows (-3, 10) and (-6, 9) give 0,10,-3,10,-6,9; the array of
        /// Count*2+2 values holds exactly these. It returns null for an empty view or when AutoCAD
        /// throws.
        /// </summary>
        Autodesk.AutoCAD.Interop.Common.AcadLWPolyline WriteLines(DataView dvInputs, double dChainage, char LorF)
        {
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline objPolyLine = null;
            double[] datapnts = null;
            datapnts = new double[dvInputs.Count * 2 + 2];

            if (dvInputs.Count != 0)
            {
                int i = 0;
                foreach (DataRowView drvInput in dvInputs)
                {
                    // MaxLefetOffset keeps the smallest and MaxRightOffset the largest offset
                    // seen; both are fields, so the extremes carry over from earlier calls of this
                    // method and of GetLines and are not reset here.
                    if (MaxLefetOffset > Convert.ToDouble(drvInput["Offset"]))
                        MaxLefetOffset = Convert.ToDouble(drvInput["Offset"]);

                    if (MaxRightOffset < Convert.ToDouble(drvInput["Offset"]))
                        MaxRightOffset = Convert.ToDouble(drvInput["Offset"]);

                    if (datapnts.Length == 2)
                    {
                        datapnts = new double[4];

                        if (LorF == 'L')
                        {
                            datapnts[0] = MaxLefetOffset;
                            datapnts[1] = Convert.ToDouble(drvInput["RL"]);

                            datapnts[2] = Convert.ToDouble(drvInput["Offset"]);
                            datapnts[3] = Convert.ToDouble(drvInput["RL"]);
                        }
                        else
                        {
                            datapnts[0] = Convert.ToDouble(drvInput["Offset"]);
                            datapnts[1] = Convert.ToDouble(drvInput["RL"]);

                            datapnts[2] = MaxRightOffset;
                            datapnts[3] = Convert.ToDouble(drvInput["RL"]);
                        }
                    }
                    else
                    {
                        // i is 0 only while the first row is handled, so the leading vertex at
                        // offset 0 is written once and takes that row's RL.
                        if (i == 0)
                        {
                            datapnts[i++] = 0.0;
                            datapnts[i++] = Convert.ToDouble(drvInput["RL"]);
                        }

                        datapnts[i++] = Convert.ToDouble(drvInput["Offset"]);
                        datapnts[i++] = Convert.ToDouble(drvInput["RL"]);
                    }
                }

                // Any AutoCAD failure is swallowed and objPolyLine stays null, so callers have to
                // check the result before using it.
                try
                {
                    objPolyLine = TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(datapnts);
                    // Elevation sets the Z of the polyline's plane, so sections built with
                    // different chainages sit at different heights in model space.
                    objPolyLine.Elevation = dChainage;
                }
                catch
                {

                }
            }
            return objPolyLine;
        }

        /// <summary>
        /// Builds the same kind of flat x,y vertex array as WriteLines from the Offset and RL
        /// columns, but returns it instead of drawing it. An empty view gives an empty array and
        /// leaves the offset extremes unchanged.
        /// </summary>
        double[] GetLines(DataView dvInputs, double dChainage, char LorF)
        {
            List<double> datapnts = new List<double>();

            int i = 0;
            foreach (DataRowView drvInput in dvInputs)
            {
                if (MaxLefetOffset > Convert.ToDouble(drvInput["Offset"]))
                    MaxLefetOffset = Convert.ToDouble(drvInput["Offset"]);

                if (MaxRightOffset < Convert.ToDouble(drvInput["Offset"]))
                    MaxRightOffset = Convert.ToDouble(drvInput["Offset"]);

                // A single row gives a level segment at that row's RL: for 'L' from the smallest
                // offset seen so far to the row, otherwise from the row to the largest. With
                // MaxLefetOffset at -12 from an earlier call and a row (-7.5, 24.8), 'L' gives
                // -12,24.8,-7.5,24.8; if the row itself holds the new extreme, both vertices
                // coincide.
                if (dvInputs.Count == 1)
                {
                    if (LorF == 'L')
                    {
                        datapnts.Add(MaxLefetOffset);
                        datapnts.Add(Convert.ToDouble(drvInput["RL"]));

                        datapnts.Add(Convert.ToDouble(drvInput["Offset"]));
                        datapnts.Add(Convert.ToDouble(drvInput["RL"]));
                    }
                    else
                    {
                        datapnts.Add(Convert.ToDouble(drvInput["Offset"]));
                        datapnts.Add(Convert.ToDouble(drvInput["RL"]));

                        datapnts.Add(MaxRightOffset);
                        datapnts.Add(Convert.ToDouble(drvInput["RL"]));
                    }
                }
                else
                {
                    // For the first of several rows, a vertex at offset 0 with that row's RL is
                    // added only when the row is not already at 0, so rows (0, 25) and (-7.5,
                    // 25.2) give just 0,25,-7.5,25.2 with no repeated point.
                    if (i++ == 0)
                        if (Convert.ToDouble(drvInput["Offset"]) != 0)
                        {
                            datapnts.Add(0.0);
                            datapnts.Add(Convert.ToDouble(drvInput["RL"]));
                        }

                    datapnts.Add(Convert.ToDouble(drvInput["Offset"]));
                    datapnts.Add(Convert.ToDouble(drvInput["RL"]));
                }
            }

            return datapnts.ToArray();
        }

        /// <summary>
        /// Sets Chainage to 100 and copies the camber, slope-definition and berm settings from
        /// drProj into form fields; IntersectFandGlines reads Chainage as the elevation of
        /// everything it draws.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Chainage = 100.0;
            CamberTD = drProj.CamberTD;

            SlopeDefinitionFill = drProj.SlopeDefinitionFill;
            SlopeDefinitionCut = drProj.SlopeDefinitionCut;

            BermFillW = drProj.BermFillW;
            BermCutW = drProj.BermCutW;

            BermConstraintFill = drProj.BermConstraintFill;
            BermConstraintCut = drProj.BermConstraintCut;

            BermSlopeFill = drProj.BermSlopeFill;
            BermSlopeCut = drProj.BermSlopeCut;

            double[] PtsTDL = new double[3 * 2];

            PtsTDL[0] = 0.0;
            PtsTDL[1] = 25.0;

            PtsTDL[2] = -7.50;
            // Each camber point lies offset times CamberTD below the 25.0 centre level; with
            // CamberTD 0.025, offset -7.5 gives 25 + 0.1875 = 25.1875 and offset 10 on the right
            // gives 25 - 0.25 = 24.75.
            PtsTDL[3] = PtsTDL[1] - (PtsTDL[2]) * CamberTD;

            PtsTDL[4] = -10.0;
            PtsTDL[5] = PtsTDL[1] - (PtsTDL[4]) * CamberTD;

            double[] PtsTDR = new double[2 * 2];

            PtsTDR[0] = 0.0;
            PtsTDR[1] = 25.0;

            PtsTDR[2] = 10.00;
            PtsTDR[3] = PtsTDR[1] - (PtsTDR[2]) * CamberTD;

            double[] PtsSDL = new double[2 * 4];

            PtsSDL[0] = 0.0;
            PtsSDL[1] = -3.0;

            PtsSDL[2] = -4.5;
            PtsSDL[3] = -4.0;

            PtsSDL[4] = -5.0;
            PtsSDL[5] = -5.0;

            PtsSDL[6] = -8.0;
            PtsSDL[7] = -4.0;

            double[] PtsSDR = new double[3 * 2];

            PtsSDR[0] = 0.0;
            PtsSDR[1] = -3.0;

            PtsSDR[2] = 7.0000;
            PtsSDR[3] = -4.0000;

            PtsSDR[4] = 27.0000;
            PtsSDR[5] = -5.0000;
        }
        
        /// <summary>
        /// Draws the left and right ground lines and the left and right top lines as polylines at
        /// elevation Chainage, then passes each top line with the ground line of the same side to
        /// CheckAndDrawToePts, with false for the left and true for the right, plus the project's
        /// cut settings. Chainage has to be set before the call, and unlike WriteLines, AutoCAD
        /// errors here are not caught and reach the caller.
        /// </summary>
        void IntersectFandGlines(double[] PtsFL_TD, double[] PtsFR_TD, double[] PtsFL_SD, double[] PtsFR_SD, 
            double[] PtsGL, double[] PtsGR)
        {
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acPolyLineGL = null;
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acPolyLineGR = null;
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acPolyLineFLTD = null;
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acPolyLineFRTD = null;

            acPolyLineGL = TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsGL);
            acPolyLineGL.Elevation = Chainage;

            acPolyLineGR = TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsGR);
            acPolyLineGR.Elevation = Chainage;

            acPolyLineFLTD = TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsFL_TD);
            acPolyLineFLTD.Elevation = Chainage;

            acPolyLineFRTD = TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(PtsFR_TD);
            acPolyLineFRTD.Elevation = Chainage;

            CheckAndDrawToePts(Chainage, acPolyLineFLTD, acPolyLineGL, false, drProj.SlopeDefinitionCut, drProj.BermConstraintCut,
                drProj.BermCutW, drProj.SlopeDefinitionCut, false);

            CheckAndDrawToePts(Chainage, acPolyLineFRTD, acPolyLineGR, true, drProj.SlopeDefinitionCut, drProj.BermConstraintCut,
                drProj.BermCutW, drProj.SlopeDefinitionCut, false);
        }

        private void tbData_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void ddlDefinition_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the editor for the chosen kind: ddlTemplate lists that kind's definition
            // table, dvLeft and dvRight become the DefaultView of its left and right detail
            // tables, and both grids are reconfigured. Any other text leaves the bindings as they
            // were but still calls Graph.
            switch (ddlDefinition.Text)
            {
                case "TOP":
                    // Setting DataSource can raise ddlTemplate_SelectedIndexChanged while dvLeft
                    // still holds the previous kind's view, which is why the filter is applied
                    // again below once the views are swapped.
                    ddlTemplate.DataSource = dsCSData.TopDefinition;
                    ddlTemplate.DisplayMember = dsCSData.TopDefinition.NameColumn.ColumnName;
                    ddlTemplate.ValueMember = dsCSData.TopDefinition.TIDColumn.ColumnName;

                    // DefaultView is a single view per table, so the RowFilter and Sort set on it
                    // also apply to every other binding on that table.
                    dvLeft = dsCSData.TDL.DefaultView;
                    dvRight = dsCSData.TDR.DefaultView;

                    tDLBindingSource.DataSource = dvLeft;
                    tDRBindingSource.DataSource = dvRight;

                    // With no template selected, the views keep whatever filter and sort they had
                    // before.
                    if (ddlTemplate.Text != "")
                    {
                        // The filter is a DataView expression quoting the selected ID, for example
                        // TID='3', and the rows are then ordered by ascending Length.
                        dvLeft.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                        dvRight.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                        dvLeft.Sort = "Length ASC";
                        dvRight.Sort = "Length ASC";
                    }

                    dgvLeft.DataSource = tDLBindingSource;
                    dgvRight.DataSource = tDRBindingSource;

                    // Columns 1 and 2 are addressed by position, so this relies on the bound
                    // table's column order; here they are titled Offset and Camber.
                    dgvLeft.Columns["TID"].Visible = false;
                    dgvLeft.Columns["TID"].SortMode = DataGridViewColumnSortMode.NotSortable;
                    dgvRight.Columns["TID"].Visible = false;
                    dgvRight.Columns["TID"].SortMode = DataGridViewColumnSortMode.NotSortable;

                    dgvLeft.Columns[1].Visible = true;
                    dgvRight.Columns[1].Visible = true;
                    dgvLeft.AllowUserToAddRows = true;
                    dgvRight.AllowUserToAddRows = true;
                    dgvLeft.AllowUserToDeleteRows = true;
                    dgvRight.AllowUserToDeleteRows = true;

                    dgvRight.RowHeadersWidth = 20;
                    dgvLeft.RowHeadersWidth = 20;

                    dgvLeft.Columns[1].HeaderText = "Offset";
                    dgvLeft.Columns[1].Width = 90;
                    dgvLeft.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;

                    dgvLeft.Columns[2].HeaderText = "Camber";
                    dgvLeft.Columns[2].Width = 90;
                    dgvLeft.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;


                    dgvRight.Columns[1].Width = 90;
                    dgvRight.Columns[1].HeaderText = "Offset";
                    dgvRight.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;

                    dgvRight.Columns[2].Width = 90;
                    dgvRight.Columns[2].HeaderText = "Camber";
                    dgvRight.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;


                    // Every column is made non-sortable, so clicking a header cannot reorder the
                    // rows away from the order the view gives them.
                    foreach (DataGridViewColumn col in dgvLeft.Columns)
                    {
                        col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }

                    foreach (DataGridViewColumn col in dgvRight.Columns)
                    {
                        col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }

                    break;
                case "SLOPE":
                    ddlTemplate.DataSource = dsCSData.SlopeDefinition;
                    ddlTemplate.DisplayMember = dsCSData.SlopeDefinition.NameColumn.ColumnName;
                    ddlTemplate.ValueMember = dsCSData.SlopeDefinition.SIDColumn.ColumnName;

                    dvLeft = dsCSData.SDL.DefaultView;
                    dvRight = dsCSData.SDR.DefaultView;

                    sDLBindingSource.DataSource = dvLeft;
                    sDRBindingSource.DataSource = dvRight;

                    if (ddlTemplate.Text != "")
                    {
                        dvLeft.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                        dvRight.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                        dvLeft.Sort = "Length ASC";
                        dvRight.Sort = "Length ASC";
                    }

                    dgvLeft.DataSource = sDLBindingSource;
                    dgvRight.DataSource = sDRBindingSource;

                    dgvLeft.Columns["SID"].Visible = false;
                    dgvRight.Columns["SID"].Visible = false;
                    // Rows[0] and Rows[1] exist only once the template has two rows; with fewer,
                    // the indexer throws and the rest of this block, including turning off adding
                    // and deleting, is skipped.
                    try
                    {
                        dgvLeft.Columns[1].Visible = false;
                        dgvRight.Columns[1].Visible = false;
                        // Only the first two rows have their SlopeType locked, so for a template's
                        // two slope rows that value cannot be edited in the grid.
                        dgvLeft.Rows[0].Cells["SlopeType"].ReadOnly = true;
                        dgvRight.Rows[0].Cells["SlopeType"].ReadOnly = true;
                        dgvLeft.Rows[1].Cells["SlopeType"].ReadOnly = true;
                        dgvRight.Rows[1].Cells["SlopeType"].ReadOnly = true;


                        dgvLeft.AllowUserToAddRows = false;
                        dgvRight.AllowUserToAddRows = false;
                        dgvLeft.AllowUserToDeleteRows = false;
                        dgvRight.AllowUserToDeleteRows = false;

                        dgvRight.RowHeadersWidth = 20;
                        dgvLeft.RowHeadersWidth = 20;

                        dgvLeft.Columns[2].HeaderText = "Slope";
                        dgvLeft.Columns[2].Width = 90;

                        dgvRight.Columns[2].HeaderText = "Slope";
                        dgvRight.Columns[2].Width = 90;
                    }
                    catch
                    {

                    }

                    foreach (DataGridViewColumn col in dgvLeft.Columns)
                    {
                        col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }

                    foreach (DataGridViewColumn col in dgvRight.Columns)
                    {
                        col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                    break;
                case "DRAIN":
                    ddlTemplate.DataSource = dsCSData.DrainDefinition;
                    ddlTemplate.DisplayMember = dsCSData.DrainDefinition.NameColumn.ColumnName;
                    ddlTemplate.ValueMember = dsCSData.DrainDefinition.DIDColumn.ColumnName;

                    dvLeft = dsCSData.DDL.DefaultView;
                    dvRight = dsCSData.DDR.DefaultView;

                    dDLBindingSource.DataSource = dvLeft;
                    dDRBindingSource.DataSource = dvRight;

                    // No Sort is set for drain views, so they keep whatever sort they had.
                    if (ddlTemplate.Text != "")
                    {
                        dvLeft.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                        dvRight.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                    }

                    dgvLeft.DataSource = dDLBindingSource;
                    dgvRight.DataSource = dDRBindingSource;

                    dgvLeft.Columns["DID"].Visible = false;
                    dgvRight.Columns["DID"].Visible = false;

                    dgvLeft.Columns[1].Visible = true;
                    dgvRight.Columns[1].Visible = true;
                    dgvLeft.AllowUserToAddRows = true;
                    dgvRight.AllowUserToAddRows = true;
                    dgvLeft.AllowUserToDeleteRows = true;
                    dgvRight.AllowUserToDeleteRows = true;

                    dgvRight.RowHeadersWidth = 20;
                    dgvLeft.RowHeadersWidth = 20;

                    dgvLeft.Columns[1].HeaderText = "Offset";
                    dgvLeft.Columns[1].Width = 90;

                    dgvLeft.Columns[2].HeaderText = "Slope";
                    dgvLeft.Columns[2].Width = 90;

                    dgvRight.Columns[1].HeaderText = "Offset";
                    dgvRight.Columns[1].Width = 90;

                    dgvRight.Columns[2].HeaderText = "Slope";
                    dgvRight.Columns[2].Width = 90;

                    foreach (DataGridViewColumn col in dgvLeft.Columns)
                    {
                        col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }

                    foreach (DataGridViewColumn col in dgvRight.Columns)
                    {
                        col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                    break;
            }

            Graph(pnlGrp);
        }

        /// <summary>
        /// Asks for a name, adds a template of the kind shown in ddlDefinition and selects it in
        /// ddlTemplate; a SLOPE template also gets its starting rows on each side.
        /// </summary>
        private void btnAddTemplate_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The default name is the kind, then Template, then ddlDefinition's item count plus
            // one, so it stays the same no matter how many templates exist.
            InputBoxResult ibrTemplateName = InputBox.Show("Enter " + ddlDefinition.SelectedItem.ToString() + " Template Name", ddlDefinition.SelectedItem.ToString() + " Template ", ddlDefinition.SelectedItem.ToString() + "Template" + (ddlDefinition.Items.Count + 1).ToString());

            if (ibrTemplateName.ReturnCode == DialogResult.Cancel)
            {
                return; //exit subroutine if cancel
            }

            switch (ddlDefinition.Text)
            {
                case "TOP":
                    try
                    {
                        // Any exception from adding the row is reported as the name already
                        // existing, and the method returns without changing the selection.
                        dsCSData.TopDefinition.AddTopDefinitionRow(ibrTemplateName.Text);
                        // The new row is taken to be the table's last row, where the typed Add
                        // method appends it.
                        ddlTemplate.SelectedValue = dsCSData.TopDefinition[dsCSData.TopDefinition.Rows.Count - 1].TID;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(ibrTemplateName.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    break;
                case "SLOPE":
                    try
                    {
                        CSData.SlopeDefinitionRow srSD = dsCSData.SlopeDefinition.AddSlopeDefinitionRow(ibrTemplateName.Text);
                        ddlTemplate.SelectedValue = dsCSData.SlopeDefinition[dsCSData.SlopeDefinition.Rows.Count - 1].SID;

                        // Each side starts with two rows, one with 10.0, 100% and Cut and one with
                        // 10.0, 50% and Fill, added after the template so they can refer to srSD.
                        dsCSData.SDL.AddSDLRow(srSD, 10.0, "100%", "Cut");
                        dsCSData.SDL.AddSDLRow(srSD, 10.0, "50%", "Fill");

                        dsCSData.SDR.AddSDRRow(srSD, 10.0, "100%", "Cut");
                        dsCSData.SDR.AddSDRRow(srSD, 10.0, "50%", "Fill");
                        // The SLOPE grids are set up on a template's two rows, which the first
                        // template has only now, so the set-up runs again and the template is kept.
                        ddlDefinition_SelectedIndexChanged(sender, e);
                        ddlTemplate.SelectedValue = srSD.SID;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(ibrTemplateName.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    break;
                case "DRAIN":
                    try
                    {
                        dsCSData.DrainDefinition.AddDrainDefinitionRow(ibrTemplateName.Text);
                        ddlTemplate.SelectedValue = dsCSData.DrainDefinition[dsCSData.DrainDefinition.Rows.Count - 1].DID;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(ibrTemplateName.Text + " already exists", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Refilters dvLeft and dvRight to the newly selected template's rows using the current
        /// kind's ID column, resorting TOP views by Length, then calls Graph. Every exception,
        /// including one from Graph, is swallowed without notice.
        /// </summary>
        private void ddlTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                switch (ddlDefinition.Text)
                {
                    case "TOP":
                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                            dvLeft.Sort = "Length ASC";
                            dvRight.RowFilter = "TID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.Sort = "Length ASC";
                        }
                        break;
                    case "SLOPE":
                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "SID='" + ddlTemplate.SelectedValue + "'";
                        }
                        break;
                    case "DRAIN":
                        if (ddlTemplate.Text != "")
                        {
                            dvLeft.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                            dvRight.RowFilter = "DID='" + ddlTemplate.SelectedValue + "'";
                        }
                        break;
                }

                Graph(pnlGrp);
            }
            catch
            {

            }
        }

        /// <summary>
        /// When rowAdded is set, stamps the left grid's row being left with the selected template's
        /// ID if its ID cell is empty, so a row typed into the grid belongs to the template shown.
        /// rowAdded is cleared only at the end of the try, so if anything throws first the flag
        /// stays set for the next row leave.
        /// </summary>
        private void dgvLeft_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (rowAdded)
                {
                    DataGridViewRow dgvr = dgvLeft.Rows[e.RowIndex];

                    switch (ddlDefinition.Text)
                    {
                        case "TOP":
                            // DBNull.ToString() returns an empty string, so a fresh row's unset ID
                            // counts as empty here.
                            if (dgvr.Cells["TID"].Value.ToString() == "")
                            {
                                dgvr.Cells["TID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        case "SLOPE":
                            // RowCount includes the grid's new-row placeholder while adding is
                            // allowed, so two slope rows plus the placeholder make 3 and turn
                            // adding off; in that case this row's SID is not filled in.
                            if (dgvLeft.RowCount > 2)
                            {
                                dgvLeft.AllowUserToAddRows = false;
                            }
                            else
                            {
                                if (dgvr.Cells["SID"].Value.ToString() == "")
                                {
                                    dgvr.Cells["SID"].Value = ddlTemplate.SelectedValue;
                                }
                            }
                            break;
                        case "DRAIN":
                            if (dgvr.Cells["DID"].Value.ToString() == "")
                            {
                                dgvr.Cells["DID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                    }

                    rowAdded = false;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Once attached, this handler stops the grid from showing its default error dialog, and
        /// the data error is ignored.
        /// </summary>
        private void chinageDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Does for the right grid what dgvLeft_RowLeave does for the left, on the same rowAdded
        /// flag, so whichever grid's RowLeave runs first clears it for both.
        /// </summary>
        private void dgvRight_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (rowAdded)
                {
                    DataGridViewRow dgvr = dgvRight.Rows[e.RowIndex];

                    switch (ddlDefinition.Text)
                    {
                        case "TOP":
                            if (dgvr.Cells["TID"].Value.ToString() == "")
                            {
                                dgvr.Cells["TID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                        case "SLOPE":
                            if (dgvRight.RowCount > 2)
                            {
                                dgvRight.AllowUserToAddRows = false;
                            }
                            else
                            {
                                if (dgvr.Cells["SID"].Value.ToString() == "")
                                {
                                    dgvr.Cells["SID"].Value = ddlTemplate.SelectedValue;
                                }
                            }
                            break;
                        case "DRAIN":
                            if (dgvr.Cells["DID"].Value.ToString() == "")
                            {
                                dgvr.Cells["DID"].Value = ddlTemplate.SelectedValue;
                            }
                            break;
                    }


                    rowAdded = false;
                }
            }
            catch
            {

            }
        }

        private void pnlGraphcut_Paint(object sender, PaintEventArgs e)
        {
        }

        private void dgvTemplate_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;

            // Only the value column (index 2) gets the key filter. The grid reuses its editing
            // TextBox, so the handler is taken off first and attached once for that column.
            e.Control.KeyPress -= new KeyPressEventHandler(tb_KeyPress);
            if (dataGridView.CurrentCell.ColumnIndex == 2)
            {
                if (e.Control is TextBox)
                {
                    TextBox tb = (TextBox)e.Control;
                    tb.KeyPress += new KeyPressEventHandler(tb_KeyPress);
                }
            }
        }

        /// <summary>
        /// Filters keys typed into a value-column cell; setting Handled stops the key from reaching
        /// the text.
        /// </summary>
        private void tb_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // This allows digits, control keys, '.', '+', '%' and '-'; the checks after it
            // narrow '%' and '-'.
            if (!(Char.IsDigit(e.KeyChar)) && !(Char.IsControl(e.KeyChar)) && !(e.KeyChar.ToString() == ".") && !(e.KeyChar.ToString() == ("+")) && !(e.KeyChar.ToString() == ("%")) && !(e.KeyChar.ToString() == ("-")))
            {
                e.Handled = true;
            }

            // IndexOf finds the first '%', and it equals Length - 1 either when that '%' is the
            // last character or when the text is empty (both -1), so '%' is refused in an empty
            // box and after 50%, but accepted after 50.
            if ((e.KeyChar == '%') && (textBox.Text.IndexOf('%', 0) == textBox.Text.Length - 1))
            {
                e.Handled = true;
            }
            else if ((e.KeyChar == '-') && (textBox.Text.IndexOf('-', 0) != -1) && textBox.Text.Length >= 0)
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// On leaving the box, text that parses as a double under the current culture is rewritten
        /// with three decimals, so 2.5 becomes 2.500 and .5 becomes 0.500. Empty text, or text with
        /// a percent sign such as 100%, fails to parse; focus is put back on the box and a message
        /// is shown.
        /// </summary>
        private void realNumberTextBox_Leave(object sender, EventArgs e)
        {
            TextBox txttoexamine = sender as TextBox;
            Double dblTextBoxValue = 0.0;
            try
            {
                dblTextBoxValue = Convert.ToDouble(txttoexamine.Text);
                txttoexamine.Text = dblTextBoxValue.ToString("#0.000");
            }
            catch
            {
                txttoexamine.Focus();
                MessageBox.Show("Invalid data." + "\n" + "Enter real number.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
        }

    }
}

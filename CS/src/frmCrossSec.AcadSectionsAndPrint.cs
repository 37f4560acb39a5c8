/*
 * Builds road cross sections in a running AutoCAD session, plots them, and handles a few form
 * events. OLDCSCode walks each Chinage row of dsCSData. For each one it gathers ground points from
 * Coords and builds top, slope and drain design lines from the template tables. It then passes
 * both lines to MathFunctions.CrossSectionsOfTwoLines_Mod, stores the cut and fill areas on the
 * row, draws the results in model space and writes one CSV line. PrintLayers shows one
 * counter-named layer at a time and plots a layout to an .xps file. The ground data menu imports a
 * CSV and may enable Run.
 */
namespace CS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;
    using System.Linq;
    using System.IO;
    using TerrainLib;
    using Autodesk.AutoCAD;
    using Autodesk.AutoCAD.Interop;
    using Autodesk.AutoCAD.Interop.Common;

    public partial class frmCrossSec : Form
    {
        /// <summary>
        /// Draws and measures one cross section per Chinage row. Any exception inside a chainage is
        /// swallowed by the catch at the end of the loop body, so later chainages still run. A
        /// closed AutoCAD session instead returns from the whole method without the final message.
        /// </summary>
        private void OLDCSCode()
        {
            #region Write Cut-Fill-Details-File in Excel Format
            string CutFillDetailsCSV = "";
            // The header names the five columns written for each chainage below: the chainage,
            // then cut and fill on the left, then cut and fill on the right.
            CutFillDetailsCSV = "Chainage,CutAreaL,FillAreaL,CutAreaR,FillAreaR";
            // The CSV is placed in the executable's folder, taken as ExecutablePath up to its last
            // backslash.
            string CutFillDetailsFilePath = System.Windows.Forms.Application.ExecutablePath.Substring(0, System.Windows.Forms.Application.ExecutablePath.LastIndexOf('\\')) + "\\AreasFile124.csv";
            BL.WriteFile(CutFillDetailsFilePath, CutFillDetailsCSV);
            #endregion
            int i = dsCSData.Chinage.Rows.Count;
            // A copy of the whole dataset is written to the temp folder as XML before anything is
            // drawn.
            dsCSData.WriteXml(Path.Combine(Path.GetTempPath(), "abc.xml"));
            // Clone copies only the ROW table's schema, so dtNewPoitsList starts empty with the
            // same columns.
            this.dtNewPoitsList = dsCSData.ROW.Clone();

            //===========================================================
            double TDSlopeL = 0;
            // The four side-slope ratios are declared outside the chainage loop. A chainage
            // without a slope definition therefore reuses the previous chainage's ratios, and each
            // ratio stays 0 until a matching Cut or Fill row is read.
            double SDSlopeL = 0;
            double TDSlopeR = 0;
            double SDSlopeR = 0;

            double[] Cut_Fill = new double[3];
            #region Draw Cross Section
            try
            {
                float ChainageTop2 = 0;
                float ChainageMid2 = 0;
                Scale = 4.0;
                double OffsetLevel2 = 0f;
                introadPts = 0;

                CSData.CoordsRow[] crCs = null;

                // The template row arrays are also declared outside the loop, so they keep the
                // previous chainage's rows when the current chainage has no matching definition.
                CSData.TDLRow[] crTDL = null;
                CSData.TDRRow[] crTDR = null;

                CSData.SDLRow[] crSDL = null;
                CSData.SDRRow[] crSDR = null;

                CSData.DDLRow[] crDDL = null;
                CSData.DDRRow[] crDDR = null;

                DataRow[] chDR = null;

                DataView dv1 = dsCSData.Coords.DefaultView;
                DataView dv2 = null;

                dv1.Sort = "Offset asc";
                double[] ChainageLeft = null;
                double[] ChainageRite = null;
                double[] TopOnLeft = null;
                double[] TopOnRite = null;
                double[] DrainLeft = null;
                double[] DrainRite = null;
                // Each chainage runs through the same steps: layer, ground lines, design lines,
                // areas, drawing and one CSV line.
                foreach (CSData.ChinageRow dr in dsCSData.Chinage.Rows)
                {
                    try
                    {
                        #region Create Layer by Chainage
                        // The layer is named after the chainage value. If AutoCAD is not
                        // reachable, the method returns at once, skipping the remaining chainages
                        // and the closing message.
                        if (TerrainLib.BL.GetAcadStatus())
                            TerrainLib.BL.ManagerLayer(dr.Chainage.ToString(), TerrainLib.BL.GetAcadAcCmColor(255, 255, 255));
                        else
                        {
                            MessageBox.Show("AutoCAD is not open.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        #endregion
                        #region Get Left Points
                        // Left ground points are rows with Offset <= 0, ordered from the
                        // centreline outwards (0, -1, -2 …). GetLines turns the filtered view into
                        // the left ground line.
                        dv1.Sort = "Offset desc";
                        dv1.RowFilter = "Ch_ID='" + dr.Chainage + "' and Offset<=0 and Type='1' ";
                        try
                        {
                            ChainageLeft = GetLines(dv1, dr.Chainage, 'L');
                        }
                        catch
                        {
                            throw;
                        }
                        #endregion
                        #region Get Right Points
                        dv1.Sort = "Offset asc";
                        // The right side uses Offset >= 0 in ascending order, so a point at offset
                        // 0 belongs to both sides.
                        dv1.RowFilter = "Ch_ID='" + dr.Chainage + "' and Offset>=0 and Type='1'";
                        try
                        {
                            ChainageRite = GetLines(dv1, dr.Chainage, 'R');
                        }
                        catch { throw; }
                        #endregion
                        #region Get Ladder Data Details
                        // The view keeps the ascending Offset sort from above, so after the loop
                        // dr1 holds the last Type '2' row. Its RL is the level every design line
                        // starts from. With no such row, dr1 stays null, the RL reads below throw,
                        // and the per-chainage catch skips this chainage.
                        dv1.RowFilter = "Ch_ID='" + dr.Chainage + "' and  Type='2'";
                        CSData.CoordsRow dr1 = null;
                        foreach (DataRowView dr2 in dv1)
                            dr1 = (CSData.CoordsRow)dr2.Row;
                        #endregion
                        #region Get Definitions
                        crCs = dr.GetCoordsRows();

                        // Top template rows are matched on TID. Left rows are sorted by Length
                        // descending and right rows ascending, which fixes the vertex order of
                        // each top line.
                        if (dr.TopDefinitionRow != null)
                        {
                            dv2 = dsCSData.TDL.DefaultView;
                            dv2.RowFilter = "TID='" + dr.TID.ToString() + "'";
                            dv2.Sort = "Length desc";
                            crTDL = new CSData.TDLRow[dv2.Count];
                            int k = 0;
                            foreach (DataRowView drv in dv2)
                                crTDL[k++] = (CSData.TDLRow)drv.Row;
                            dv2 = dsCSData.TDR.DefaultView;
                            dv2.RowFilter = "TID='" + dr.TID.ToString() + "'";
                            dv2.Sort = "Length asc";
                            crTDR = new CSData.TDRRow[dv2.Count];
                            k = 0;
                            foreach (DataRowView drv in dv2)
                                crTDR[k++] = (CSData.TDRRow)drv.Row;
                        }
                        // Slope rows are matched on SID without a sort, so when several rows share
                        // a type, the last one in view order wins.
                        if (dr.SlopeDefinitionRow != null)
                        {
                            dv2 = dsCSData.SDL.DefaultView;
                            dv2.RowFilter = "SID='" + dr.SID.ToString() + "'";
                            crSDL = new CSData.SDLRow[dv2.Count];
                            int k = 0;
                            foreach (DataRowView drv in dv2)
                                crSDL[k++] = (CSData.SDLRow)drv.Row;
                            foreach (CSData.SDLRow drsl in crSDL)
                            {
                                if (drsl.SlopeType == "Cut")
                                {
                                    // Slope text becomes a ratio: strip '%', divide by 100, take
                                    // the absolute value and invert. For example, '50%' gives 0.5,
                                    // then 2. Text without '%' is divided by 100 as well. A zero
                                    // slope inverts to infinity rather than throwing. Cut rows set
                                    // the TD variables and Fill rows set the SD variables.
                                    TDSlopeL = Math.Abs(Convert.ToDouble(drsl.Slope.Replace("%", "").Trim()) / 100);
                                    TDSlopeL = 1 / TDSlopeL;
                                }
                                else if (drsl.SlopeType == "Fill")
                                {
                                    SDSlopeL = Math.Abs(Convert.ToDouble(drsl.Slope.Replace("%", "").Trim()) / 100);
                                    SDSlopeL = 1 / SDSlopeL;
                                }

                            }
                            dv2 = dsCSData.SDR.DefaultView;
                            dv2.RowFilter = "SID='" + dr.SID.ToString() + "'";
                            crSDR = new CSData.SDRRow[dv2.Count];
                            k = 0;
                            foreach (DataRowView drv in dv2)
                                crSDR[k++] = (CSData.SDRRow)drv.Row;
                            foreach (CSData.SDRRow drsr in crSDR)
                            {
                                if (drsr.SlopeType == "Cut")
                                {
                                    // The right side uses the same conversion; for example, '-25%'
                                    // gives 0.25, then 4.
                                    TDSlopeR = Math.Abs(Convert.ToDouble(drsr.Slope.Replace("%", "").Trim()) / 100);
                                    TDSlopeR = 1 / TDSlopeR;
                                }
                                else if (drsr.SlopeType == "Fill")
                                {
                                    SDSlopeR = Math.Abs(Convert.ToDouble(drsr.Slope.Replace("%", "").Trim()) / 100);
                                    SDSlopeR = 1 / SDSlopeR;
                                }
                            }
                        }
                        // Drain rows are matched on DID and sorted like the top rows: Length
                        // descending on the left, ascending on the right.
                        if (dr.DrainDefinitionRow != null)
                        {
                            dv2 = dsCSData.DDL.DefaultView;
                            dv2.RowFilter = "DID='" + dr.DID.ToString() + "'";
                            dv2.Sort = "Length desc";
                            crDDL = new CSData.DDLRow[dv2.Count];
                            int k = 0;
                            foreach (DataRowView drv in dv2)
                                crDDL[k++] = (CSData.DDLRow)drv.Row;
                            dv2 = dsCSData.DDR.DefaultView;
                            dv2.RowFilter = "DID='" + dr.DID.ToString() + "'";
                            dv2.Sort = "Length asc";
                            crDDR = new CSData.DDRRow[dv2.Count];
                            k = 0;
                            foreach (DataRowView drv in dv2)
                                crDDR[k++] = (CSData.DDRRow)drv.Row;
                        }
                        #endregion
                        #region Left Definitions
                        OffsetLevel2 = 0f;
                        ChainageTop2 = 0f;
                        ChainageMid2 = 0f;
                        double SlopeL = 0;
                        double[] crAr;
                        int sd1 = 0;
                        // The left top line is a flat x,y array. It opens at (0, RL) and adds one
                        // vertex per row, so n rows need 2n+2 slots. Length is used directly as
                        // the vertex x, not added to the previous x.
                        if (crTDL != null && crTDL.Length > 0)
                        {
                            crAr = new double[crTDL.Length * 2 + 2];
                            foreach (CSData.TDLRow dStr in crTDL)
                            {
                                // A '%' value is divided by 100; any other value is used as a
                                // plain gradient.
                                if (dStr.Slope.Contains("%"))
                                    SlopeL = Convert.ToDouble(dStr.Slope.Replace("%", "")) / 100;
                                else
                                    SlopeL = Convert.ToDouble(dStr.Slope);
                                if (sd1 == 0)
                                {
                                    crAr[sd1++] = 00;
                                    crAr[sd1++] = dr1.RL;
                                }
                                crAr[sd1++] = dStr.Length;
                                // Each level is derived from the previous vertex: slope times
                                // horizontal distance, plus the previous y. For RL 100, Length 3.5
                                // and '2%': 0.02 * |3.5 - 0| + 100 = 100.07.
                                double SlopeY = SlopeL * Math.Abs(crAr[sd1 - 1] - crAr[sd1 - 3]) + crAr[sd1 - 2];
                                crAr[sd1++] = SlopeY;
                            }
                        }
                        else
                        {
                            // With no top template, a two-point flat line from x 0 to x -0.001 at
                            // RL is used, so the left top line still has one segment to intersect.
                            crAr = new double[4];
                            crAr[0] = 00;
                            crAr[1] = dr1.RL;
                            crAr[2] = -0.001;
                            crAr[3] = dr1.RL;
                        }
                        try
                        {
                            // The values are copied into a new array, so TopOnLeft does not share
                            // storage with crAr, which is reassigned below.
                            List<double> a = new List<double>();
                            for (int q = 0; q < crAr.Length; q++)
                            {

                                a.Add(crAr[q]);
                            }
                            TopOnLeft = a.ToArray();
                        }
                        catch { }
                        #endregion
                        #region Right Definitions
                        ChainageTop2 = 0f;
                        ChainageMid2 = 0f;
                        OffsetLevel2 = 0f;

                        // The right top line mirrors the left, with two differences: a gradient
                        // without '%' is negated while a '%' value keeps its sign, and the
                        // fallback line runs to +0.001.
                        if (crTDR != null && crTDR.Length > 0)
                        {
                            crAr = new double[crTDR.Length * 2 + 2];
                            sd1 = 0;
                            foreach (CSData.TDRRow dStr in crTDR)
                            {
                                if (dStr.Slope.Contains("%"))
                                    SlopeL = Convert.ToDouble(dStr.Slope.Replace("%", "")) / 100;
                                else
                                    SlopeL = -Convert.ToDouble(dStr.Slope);
                                if (sd1 == 0)
                                {
                                    crAr[sd1++] = 00;
                                    crAr[sd1++] = dr1.RL;
                                }
                                crAr[sd1++] = dStr.Length;
                                double SlopeY = SlopeL * Math.Abs(crAr[sd1 - 1] - crAr[sd1 - 3]) + crAr[sd1 - 2];
                                crAr[sd1++] = SlopeY;
                            }
                        }
                        else
                        {
                            crAr = new double[4];
                            crAr[0] = 00;
                            crAr[1] = dr1.RL;
                            crAr[2] = 0.001;
                            crAr[3] = dr1.RL;
                        }
                        try
                        {
                            List<double> b = new List<double>();
                            for (int q = 0; q < crAr.Length; q++)
                            {
                                b.Add(crAr[q]);
                            }
                            TopOnRite = b.ToArray();
                        }
                        catch { }
                        #endregion
                        Cut_Fill = new double[3];

                        // Berm and slope settings are copied from the project row into form fields
                        // for every chainage.
                        SlopeDefinitionFill = drProj.SlopeDefinitionFill;
                        SlopeDefinitionCut = drProj.SlopeDefinitionCut;
                        BermFillW = drProj.BermFillW;
                        BermCutW = drProj.BermCutW;
                        BermConstraintFill = drProj.BermConstraintFill;
                        BermConstraintCut = drProj.BermConstraintCut;
                        BermSlopeFill = drProj.BermSlopeFill;
                        BermSlopeCut = drProj.BermSlopeCut;
                        double CutArea = 0;
                        double FillArea = 0;
                        double FillArea2 = 0;
                        double CutArea2 = 0;
                        double[] MyCutFillData = new double[3];
                        double[] area = null;
                        List<double> TopLlist = new List<double>();
                        List<double> TopRlist = new List<double>();
                        ArrayList alLeft = new ArrayList();
                        ArrayList alRight = new ArrayList();
                        try
                        {
                            // Only the left ground and top lines pass through Reverse2DPoints
                            // before intersecting; the right lines keep the order built above.
                            ChainageLeft = Reverse2DPoints(ChainageLeft);
                            TopOnLeft = Reverse2DPoints(TopOnLeft);
                            // The left call passes the left ratios in the first slope pair and
                            // zeros in the second; the right call does the reverse. Both use 4 and
                            // FillDown1_CutUp2. The left call's ninth argument fills Cut_Fill and
                            // the right call's tenth fills MyCutFillData. Their first two entries
                            // are read below as the x and y where each drain starts.
                            alLeft = MathFunctions.CrossSectionsOfTwoLines_Mod(ChainageLeft, TopOnLeft,
                                TDSlopeL, SDSlopeL, 0, 0, 4,
                                out CutArea, out FillArea, MathFunctions.CutandFillSlopes.FillDown1_CutUp2, out Cut_Fill, out area);

                            alRight = MathFunctions.CrossSectionsOfTwoLines_Mod(ChainageRite, TopOnRite, 0, 0,
                                TDSlopeR, SDSlopeR, 4,
                                out CutArea2, out FillArea2, MathFunctions.CutandFillSlopes.FillDown1_CutUp2, out area, out MyCutFillData);
                        }
                        catch { throw; }

                        // crAr is reset so each drain array is built only from this chainage's
                        // rows. With an empty drain table it stays null; the copy below then
                        // throws, and the empty catch leaves DrainLeft or DrainRite unchanged.
                        crAr = null;
                        int sd = 0;
                        if (crDDL != null)
                        {
                            if (crDDL.Length > 0)
                            {
                                crAr = new double[crDDL.Length * 2 + 2];
                                foreach (CSData.DDLRow dStr in crDDL)
                                {
                                    if (dStr.Slope.Contains("%"))
                                        SlopeL = Convert.ToDouble(dStr.Slope.Replace("%", "")) / 100;
                                    else
                                        SlopeL = Convert.ToDouble(dStr.Slope);
                                    if (sd == 0)
                                    {
                                        crAr[sd++] = Cut_Fill[0];
                                        crAr[sd++] = Cut_Fill[1];
                                    }
                                    // Each drain vertex x is the side's end x plus Length, with
                                    // levels chained as for the top line. For example, with
                                    // Cut_Fill = (-8, 99.5), Length 1 and '-5%': x = -7 and y =
                                    // -0.05 * 1 + 99.5 = 99.45.
                                    crAr[sd++] = Cut_Fill[0] + dStr.Length;
                                    double SlopeY = SlopeL * Math.Abs(crAr[sd - 1] - crAr[sd - 3]) + crAr[sd - 2];
                                    crAr[sd++] = SlopeY;
                                }
                            }

                            try
                            {
                                List<double> a = new List<double>();
                                for (int q = 0; q < crAr.Length; q++)
                                {
                                    a.Add(crAr[q]);
                                }
                                DrainLeft = a.ToArray();
                            }
                            catch { }
                        }
                        if (crDDR != null)
                        {
                            OffsetLevel2 = 0f;
                            ChainageTop2 = 0f;
                            ChainageMid2 = 0f;
                            if (crDDR.Length > 0)
                            {
                                crAr = new double[crDDR.Length * 2 + 2];
                                sd = 0;
                                foreach (CSData.DDRRow dStr in crDDR)
                                {
                                    // Right drain gradients without '%' are negated, as in the
                                    // right top line.
                                    if (dStr.Slope.Contains("%"))
                                        SlopeL = Convert.ToDouble(dStr.Slope.Replace("%", "")) / 100;
                                    else
                                        SlopeL = -Convert.ToDouble(dStr.Slope);
                                    if (sd == 0)
                                    {
                                        // The right drain starts from MyCutFillData rather than
                                        // from Cut_Fill.
                                        crAr[sd++] = MyCutFillData[0];
                                        crAr[sd++] = MyCutFillData[1];
                                    }
                                    crAr[sd++] = MyCutFillData[0] + dStr.Length;
                                    double SlopeY = SlopeL * Math.Abs(crAr[sd - 1] - crAr[sd - 3]) + crAr[sd - 2];
                                    crAr[sd++] = SlopeY;
                                }
                            }
                            try
                            {
                                List<double> b = new List<double>();
                                for (int q = 0; q < crAr.Length; q++)
                                {
                                    b.Add(crAr[q]);
                                }
                                DrainRite = b.ToArray();
                            }
                            catch { }
                        }
                        #region Ploting Cut Fill partial section
                        // The left design line is rebuilt outer to inner: reversed drain, then the
                        // side's end point, then the top line. The right line runs top line, end
                        // point, drain. Both lists are drawn in blue after the polygons.
                        if (crDDL != null)
                            if (crDDL.Length > 0)
                            {
                                DrainLeft = Reverse2DPoints(DrainLeft);
                                TopLlist.AddRange(DrainLeft);
                            }
                        TopLlist.Add(Cut_Fill[0]);
                        TopLlist.Add(Cut_Fill[1]);

                        TopLlist.AddRange(TopOnLeft);

                        TopOnLeft = TopLlist.ToArray();

                        TopRlist.AddRange(TopOnRite);
                        TopRlist.Add(MyCutFillData[0]);
                        TopRlist.Add(MyCutFillData[1]);

                        if (crDDR != null)
                            if (crDDR.Length > 0)
                                TopRlist.AddRange(DrainRite);
                        
                        TopOnRite = TopRlist.ToArray();

                        // Only a side with drain rows is intersected again, now against the
                        // extended line with every slope ratio zero. Its polygons and areas
                        // replace the first result; a side without drains keeps the first result.
                        if (crDDL != null)
                            if (crDDL.Length > 0)
                                alLeft = MathFunctions.CrossSectionsOfTwoLines_Mod(ChainageLeft, TopOnLeft,
                                    0, 0, 0, 0, 4,
                                    out CutArea, out FillArea, MathFunctions.CutandFillSlopes.FillDown1_CutUp2, out Cut_Fill, out area);

                        if (crDDR != null)
                            if (crDDR.Length > 0)
                                alRight = MathFunctions.CrossSectionsOfTwoLines_Mod(ChainageRite, TopOnRite,
                                    0, 0, 0, 0, 4,
                                    out CutArea2, out FillArea2, MathFunctions.CutandFillSlopes.FillDown1_CutUp2, out area, out MyCutFillData);
                        #endregion
                        // The row's Cut and Fill are the sums of the left and right areas from the
                        // latest intersection run on each side.
                        dr.Cut = CutArea + CutArea2;
                        dr.Fill = FillArea + FillArea2;
                        double BlockAngle = 0.0;
                        double TextHight = .2;
                        AcadText tAcadText = null;
                        // Each polygon is drawn closed, and each vertex is labelled with its level
                        // as red text, height 0.2, three decimals.
                        for (int i1 = 0; i1 < alLeft.Count; i1++)
                        {
                            if (TerrainLib.BL.GetAcadStatus())
                            {
                                TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline((double[])alLeft[i1]).Closed = true;
                            }
                            else
                            {
                                MessageBox.Show("AutoCAD is not open.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                            double[] dt = (double[])alLeft[i1];
                            for (int j = 0; j < dt.Length / 2; j++)
                            {
                                // The label turns -90° when the next vertex has an x no greater
                                // than this one, and +90° otherwise; the last vertex compares with
                                // the first. For example, going from x 2 to x 3 gives +90°.
                                if (dt[2 * j] >= dt[2 * ((j + 1) % (dt.Length / 2))])
                                    BlockAngle = -Math.PI / 2;
                                else
                                    BlockAngle = Math.PI / 2;
                                if (TerrainLib.BL.GetAcadStatus())
                                {
                                    tAcadText = TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddText(dt[j * 2 + 1].ToString("#0.000"),
                                        new double[]{dt[2 * j],dt[2 * j+1],0},TextHight);
                                    tAcadText.Rotate(new double[] { dt[2 * j], dt[2 * j + 1], 0 }, BlockAngle);
                                    tAcadText.color = ACAD_COLOR.acRed;
                                }
                                else
                                {
                                    MessageBox.Show("AutoCAD is not open.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                            }
                        }
                        // The right-side polygons are drawn and labelled the same way.
                        for (int i1 = 0; i1 < alRight.Count; i1++)
                        {
                            if (TerrainLib.BL.GetAcadStatus())
                            {
                                TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline((double[])alRight[i1]).Closed = true;
                            }
                            else
                            {
                                MessageBox.Show("AutoCAD is not open.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                            double[] dt = (double[])alRight[i1];
                            for (int j = 0; j < dt.Length / 2; j++)
                            {
                                if (dt[2 * j] >= dt[2 * ((j + 1) % (dt.Length / 2))])
                                    BlockAngle = -Math.PI / 2;
                                else
                                    BlockAngle = Math.PI / 2;
                                if (TerrainLib.BL.GetAcadStatus())
                                {
                                    tAcadText = TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddText(dt[j * 2 + 1].ToString("#0.000"),
                                        new double[]{dt[2 * j],dt[2 * j+1],0},TextHight);
                                    tAcadText.Rotate(new double[] { dt[2 * j], dt[2 * j + 1], 0 }, BlockAngle);
                                    tAcadText.color = ACAD_COLOR.acRed;
                                }
                                else
                                {
                                    MessageBox.Show("AutoCAD is not open.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                            }
                        }
                        #region write data to file
                        // One line per chainage, in the header's column order with each area to
                        // three decimals, goes to BL.WriteFile using the same path as the header.
                        CutFillDetailsCSV = dr.Chainage + "," + CutArea.ToString("#0.000") + "," + FillArea.ToString("#0.000") + "," + CutArea2.ToString("#0.000") + "," + FillArea2.ToString("#0.000");
                        BL.WriteFile(CutFillDetailsFilePath, CutFillDetailsCSV);
                        #endregion
                        // These two drawing calls do not check AutoCAD status first; a failure
                        // here falls to the per-chainage catch.
                        TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(TopLlist.ToArray()).color = ACAD_COLOR.acBlue;
                        TerrainLib.BL.objACAD.ActiveDocument.ModelSpace.AddLightWeightPolyline(TopRlist.ToArray()).color = ACAD_COLOR.acBlue;

                        TopLlist.Clear();
                        TopRlist.Clear();
                    }
                    catch { }
                }
                // Reached only when no chainage returned early because AutoCAD was closed.
                // Exceptions raised outside the chainage loop are swallowed by the empty outer
                // catch.
                MessageBox.Show("The Cut fill area is saved in file at location:" + CutFillDetailsFilePath, AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            {
            }
            #endregion
        }

        /// <summary>
        /// Plots two layouts to .xps files, each showing layer '0' plus one layer named after a
        /// counter. The counter starts at 56000 and grows by 10 for each layout replaced after a
        /// plot. Layout names, plotted layer names and file names all come from this same counter.
        /// Layout1 is added back at the end.
        /// </summary>
        private void PrintLayers()
        {
            int j = 0;
            string LayoutName = "";
            long layoutNameInc = 56000;
            AcadPlot plot = null;
            object obj = null;
            string[] LayoutNameStrA = new string[1];
            double[] locmin = new double[3];
            locmin[0] = -6.0;
            locmin[1] = 50.0;
            locmin[2] = 0.0;
            TerrainLib.BL.GetAcadStatus();
            // Plotting starts with only layer '0' visible.
            foreach (AcadLayer ADS in TerrainLib.BL.objACAD.ActiveDocument.Layers)
            {
                if (ADS.Name == "0")
                    ADS.LayerOn = true;
                else
                    ADS.LayerOn = false;
            }
            // Every layout except Model is deleted. Before deleting any layout not named Layout1,
            // a layout named after the counter is added; a failed Add is ignored.
            foreach (AcadLayout AL in TerrainLib.BL.objACAD.ActiveDocument.Layouts)
            {
                if (AL.Name != "Model")
                {
                    try
                    {
                        if (AL.Name != "Layout1")
                        {
                            TerrainLib.BL.objACAD.ActiveDocument.Layouts.Add(layoutNameInc.ToString());
                        }
                    }
                    catch { }
                    AL.Delete();
                }
            }

            bool result = false;

            // Two passes, j = 0 and j = 1, each plot one layout.
            for (j = 0; j <= 1; j++)
            {
                foreach (AcadLayer ADS in TerrainLib.BL.objACAD.ActiveDocument.Layers)
                {
                    // Only layer '0' and the layer named after the current counter stay on. Each
                    // match is also made active, so whichever of the two comes later in the Layers
                    // order ends up active.
                    if (ADS.Name == "0" || ADS.Name == layoutNameInc.ToString())
                    {
                        ADS.LayerOn = true;
                        TerrainLib.BL.objACAD.ActiveDocument.ActiveLayer = ADS;
                    }
                    else
                    {
                        ADS.LayerOn = false;
                    }
                }
                // LayoutName ends as the last layout other than Model and Layout1 in the
                // collection. If there is none, it keeps its previous value, which is empty on the
                // first pass.
                foreach (AcadLayout AL in TerrainLib.BL.objACAD.ActiveDocument.Layouts)
                {
                    if (AL.Name != "Model" && AL.Name != "Layout1")
                    {
                        LayoutName = AL.Name;

                    }
                }
                plot = null;
                plot = TerrainLib.BL.objACAD.ActiveDocument.Plot;
                LayoutNameStrA[0] = LayoutName;
                obj = LayoutNameStrA;
                // SetLayoutsToPlot takes a COM variant, so the one-name string array is passed as
                // object.
                plot.SetLayoutsToPlot(obj);
                // The file is named after the counter and placed in ProjectLocation, using the
                // plot device named in the second argument.
                result = plot.PlotToFile(ProjectLocation + "\\" + layoutNameInc.ToString()+".xps", "CutePDF Writer");

                // Each non-Model layout is replaced by a new one named after the counter plus 10,
                // so the next pass shows the layer with that number. For example, starting at
                // 56000 with one layout, pass one plots layer '56000' and pass two plots layer
                // '56010'.
                foreach (AcadLayout AL in TerrainLib.BL.objACAD.ActiveDocument.Layouts)
                {
                    if (AL.Name != "Model")
                    {
                        layoutNameInc += 10;
                        TerrainLib.BL.objACAD.ActiveDocument.Layouts.Add(layoutNameInc.ToString());
                        AL.Delete();
                    }
                }//end foreach
            }//Endfor

            // Layout1 is recreated because the setup loop deleted it.
            TerrainLib.BL.objACAD.ActiveDocument.Layouts.Add("Layout1");

        }//ENd function
        #region Check Box Events
        /// <summary>
        /// The berm panel is editable only while the berm box is ticked.
        /// </summary>
        private void chkbxBerm_CheckedChanged(object sender, EventArgs e)
        {
            this.panelBerms.Enabled = this.chkbxBerm.Checked;
        }
        #endregion
        /// <summary>
        /// Returns every intersection between any segment of the first polyline and any segment of
        /// the second, both given as flat x,y arrays. A polyline with n coordinates has n/2 - 1
        /// segments, so fewer than four coordinates yields an empty array. Results are ordered by
        /// segment of the first line, then of the second. A null from GetIntersectPointTwoLines2D
        /// means that pair has no point and adds nothing.
        /// </summary>
        private static object[] IntersectionofTwoPolylines(double[] LWPL1_Coords2D, double[] LWPL2_Coords2D)
        {
            List<Object> alreturn = new List<object>();
            double[] retValue = new double[3];
            // Loop around all segments of line 1 and line 2:
            for (int i = 0; i < LWPL1_Coords2D.Length / 2 - 1; i++)
            {
                for (int j = 0; j < LWPL2_Coords2D.Length / 2 - 1; j++)
                {

                    // Each segment pair becomes 3D points with z = 0 for the 2D intersection call.
                    double[] LWPL1P1 = new double[] { LWPL1_Coords2D[2 * i], LWPL1_Coords2D[2 * i + 1], 0 };  //  start point  line 1
                    double[] LWPL1P2 = new double[] { LWPL1_Coords2D[2 * i + 2], LWPL1_Coords2D[2 * i + 3], 0 };  //  end     point  line 1
                    double[] LWPL2P1 = new double[] { LWPL2_Coords2D[2 * j], LWPL2_Coords2D[2 * j + 1], 0 };  //  start point  line 2
                    double[] LWPL2P2 = new double[] { LWPL2_Coords2D[2 * j + 2], LWPL2_Coords2D[2 * j + 3], 0 };  //  end     point  line 2
                    retValue = MathFunctions.GetIntersectPointTwoLines2D(LWPL1P1, LWPL1P2, LWPL2P1, LWPL2P2,false);
                    if (retValue != null)
                        alreturn.Add(retValue);
                }
            }
            // Return the result
            return alreturn.ToArray();
        }
        private void frmCrossSec_KeyPress(object sender, KeyPressEventArgs e)
        {

        }
        /// <summary>
        /// The sender is cast to DataGridView, so this handler works only when attached to a grid;
        /// the key event is passed to TerrainLib.BL.DataGridView_FillDown.
        /// </summary>
        private void chinageDataGridView_KeyPress(object sender, KeyPressEventArgs e)
        {
            TerrainLib.BL.DataGridView_FillDown((DataGridView)sender, e);
        }
        #region DataGrid View Events
        /// <summary>
        /// An attached DataError handler, even an empty one, stops the grid from showing its
        /// default error dialog for a bad cell value.
        /// </summary>
        private void dgFL_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }
        /// <summary>
        /// The same suppression applies to the GL grid.
        /// </summary>
        private void dgGL_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }
        #endregion

        #region Menu Events
        /// <summary>
        /// Imports ground levels from a CSV, then decides whether Run can be enabled.
        /// </summary>
        private void groundDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is imported while IsApplicationBusy reports true.
                if (IsApplicationBusy())
                {
                    MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                OpenFileDialog a = new OpenFileDialog();
                a.Filter = "Comma Seperated Values(*.csv)|*.csv";
                a.Title = "Open a CSV file for importing Ground Data";
                // LnType and LvlDesc are set before the dialog opens, so they change even when the
                // user cancels.
                LnType = 1;
                LvlDesc = "GL";
                if (a.ShowDialog() == DialogResult.OK)
                {
                    // GetData receives the chosen file, three fixed numbers, the line type and the
                    // level description. An exception from it is shown by the outer catch, which
                    // returns before Run is re-evaluated.
                    GetData(a.FileName, 1, 2, 3, LnType, LvlDesc);
                    try
                    {
                        // A failure in LoadFLGLPL is ignored, so the success message still
                        // appears.
                        LoadFLGLPL();
                    }
                    catch { }
                    MessageBox.Show("Original Ground Levels (OGLs) imported!\n Set Templates for TOP, SLOPE and DRAIN definitions before giving command RUN to draw CROSS SECTIONS", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            #region Enable RUN command
            // Run is re-evaluated even after a cancelled dialog. It is enabled only when
            // CoordsGroup has more than one row and the Type 1 group exists with a non-null
            // GroupName; with one row or fewer, Run keeps its current state.
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {
                CSData.CoordsGroupRow cgRow = dsCSData.CoordsGroup.FindByType(1);
                if (cgRow != null && cgRow.GroupName != null)
                    runToolStripMenuItem.Enabled = true;
                else
                    runToolStripMenuItem.Enabled = false;
            }
            #endregion
        }
        #endregion
    }
}

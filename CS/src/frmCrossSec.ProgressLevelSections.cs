/*
 * For each chainage in dsCSData, reads two sets of levels from Coords, split at offset zero into
 * left and right halves, gets the area polygons and areas between them per side from
 * MathFunctions, and appends a CSV row. It then draws the section into one shared DXF document on
 * a layer named by the chainage: the polygons, both profiles with drop lines, a level scale from a
 * datum, a four-row table of levels and offsets, and optionally an area summary and a title.
 * Progress runs from 0 to 95 through the loop and reaches 100 after writing. The CSV is recreated
 * first, and the DXF file is written only at the end, unless the run is cancelled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using TerrainLib;
using DXFLibrary;

namespace CS
{
    public partial class frmCrossSec:Form
    {

        /// <summary>
        /// Runs on a BackgroundWorker, and bgw carries both progress and cancellation. Level1_Type
        /// and Level2_Type are compared with the Type column of Coords, so any two level sets can
        /// be paired. Level1 goes first to the area routine and fills the upper two table rows, and
        /// Level2 fills the lower two. Results go to three places: a CSV row for each drawn
        /// chainage, entities in one DXF document written at the end, and the Cut, Fill and
        /// Subgrade fields of each chainage row.
        /// </summary>
        void CrossSectionsCalculationsBetweenTwoProgressLevelsORGroundandProgressLevels(BackgroundWorker bgw, short Level1_Type, short Level2_Type)
        {
            // Vertical exaggeration. Y is drawn at XScale * yxRatio, which equals YScale. For
            // example, XScale 1 and YScale 10 give yxRatio 10, so one unit of level becomes ten
            // drawing units.
            double yxRatio = YScale/XScale;
            // Extents of the drawn section. They start at the opposite extremes so the first
            // compared value always replaces them, and the loop resets them for every chainage.
            double minX = Double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            // Set to the chainage text for each section. Every entity of that section goes on this
            // layer, and the title later parses it back to a number.
            string layerName = "";
            string csvLine = "";
            // Fixed three-decimal format for CSV values and drawn labels. For example, 12.3456
            // becomes 12.346 and 0.5 becomes 0.500.
            const string FmtData = "#0.000";
            // cnt counts the chainages handled so far, skipped ones included, and maxRows is the
            // total; together they give the progress percentage.
            int cnt = 0, maxRows = 0;
            //taking 95 % for calculatons remaing 5% for drawing
            DXF2dPolylineClass pline = null;
            DXFTextClass txEnt = null;

            // One DXF document collects the entities of every chainage and is written once, after
            // the loop.
            DXFObjectClass DXFFile = new DXFObjectClass();

            // Each list holds the closed area polygons for one side, as flat x,y arrays returned
            // by the area routine.
            ArrayList areaDL = new ArrayList();
            ArrayList areaDR = new ArrayList();
            // extPtL becomes the drawing origin for both sides. endPtL and extPtR receive extra
            // outputs of the area routine.
            double[] extPtL = new double[3];
            double[] endPtL = new double[3];
            double[] extPtR = new double[3];
            // Scratch array whose meaning changes through the loop: polygon vertices, an output of
            // the left area call, and later the anchor of the scale and table.
            double[] lineEnd = null;

            double minY = Double.MaxValue;
            // The x of the last labelled point in the current profile. It is reset before each of
            // the four profiles.
            double lastLabelX = 0.0;

            // textHeight is also the basic layout unit. Gaps, row heights and column
            // offsets are multiples of it.
            double textHeight = 0.2;
            // A whole level, in level units rather than drawing units, at which the scale and the
            // table start.
            double drawZeroLevel;

            // Header row. Each drawn chainage adds one row with the four areas in the same order:
            // left cut, left fill from the EMB areas, right cut, right fill.
            csvLine = "Chainage,Cut Area Left,Fill Area Left,Cut Area Right,Fill Area Right";
            // Both outputs go in the project folder under the project name. The CSV gets its
            // extension here, while the DXF path is passed to CreateFile as it is.
            AreasCSSavePath = ProjectLocation + "\\" + ProjectName + ".csv";
            DxfFilePath = ProjectLocation + "\\" + ProjectName;
            // An existing CSV is removed so this run starts a fresh file. Any failure to delete is
            // swallowed, and writing carries on.
            try
            {
                FileInfo fileInfo;
                fileInfo = new FileInfo(AreasCSSavePath);
                if (fileInfo.Exists)
                    fileInfo.Delete();
            }
            catch { }
            // The header is written before any chainage, so a run cancelled early still leaves a
            // CSV with the header and the rows written so far.
            BL.WriteFile(AreasCSSavePath, csvLine);

            // Four profiles per chainage, Level1 and Level2 each split into left and right halves.
            // Each is a flat array of offset then level, as the labels below read index 2*i as
            // offset and 2*i+1 as level.
            double[] extL1Ln = null;
            double[] extL2Ln = null;
            double[] extL1Rn = null;
            double[] extL2Rn = null;
            // Per-side results of the area routine. areaL and areaR go to the Cut columns, and
            // emb_areaL and emb_areaR go to the Fill columns.
            double areaL = 0.0;
            double areaR = 0.0;
            double emb_areaR = 0.0;
            double emb_areaL = 0.0;
            // One view serves all four queries, so Sort and RowFilter must be set again before
            // each GetLines call.
            DataView coordsView = dsCSData.Coords.DefaultView;
            coordsView.Sort = "Offset asc";
            maxRows = dsCSData.Chinage.Count;
            // Chainage rows are handled in table order. Each becomes one drawn section unless one
            // of its profiles is empty.
            foreach (CSData.ChinageRow chinageRow in dsCSData.Chinage)
            {
                minX = Double.MaxValue;
                maxX = Double.MinValue;
                maxY = Double.MinValue;
                minY = Double.MaxValue;
                lastLabelX = 0.0;
                // Cancellation is checked once per chainage. Returning here skips the DXF write,
                // so nothing drawn so far is saved.
                if (bgw.CancellationPending)
                {
                    return;
                }
                // Totals are cleared first so that a skipped chainage keeps zero instead of an old
                // value.
                chinageRow.Cut = 0;
                chinageRow.Fill = 0;
                chinageRow.Subgrade = 0;
                // Integer division gives the loop's share of 0 to 95. For example, with 10 rows
                // and cnt 3, 3 * 95 / 10 = 28. The loop body only runs when maxRows is at least 1,
                // so there is no division by zero. cnt grows before the skip checks, so skipped
                // chainages still advance the bar.
                bgw.ReportProgress((cnt * 95 / maxRows), (cnt * 95 / maxRows).ToString());
                cnt++;
                emb_areaL = 0.0;
                emb_areaR = 0.0;
                areaL = 0.0;
                areaR = 0.0;
                    layerName = chinageRow.Chainage.ToString();
                    coordsView.Sort = "Offset desc";
                    // Left half: offsets at or below zero, sorted from zero outward. Offset 0
                    // passes both this filter and the right one, so a centreline point appears in
                    // both halves.
                    coordsView.RowFilter = "Ch_ID='" + chinageRow.Chainage + "' and Offset<=0 and Type='" + Level1_Type + "' ";
                    extL1Ln = GetLines(coordsView,chinageRow.Chainage,'L');
                    coordsView.Sort = "Offset asc";
                    coordsView.RowFilter = "Ch_ID='" + chinageRow.Chainage + "' and Offset>=0 and Type='" + Level1_Type + "'";
                    extL1Rn = GetLines(coordsView,chinageRow.Chainage,'R');
                    // Only the left list goes through Reverse2DPoints, after it is read in
                    // descending order.
                    extL1Ln = Reverse2DPoints(extL1Ln);
                    // A section is drawn only when both halves of both levels have points.
                    // Otherwise it is skipped with no CSV row and no entities.
                    if (extL1Ln.Length < 1 || extL1Rn.Length < 1)
                    {
                        continue;
                    }
                    layerName = chinageRow.Chainage.ToString();
                    coordsView.Sort = "Offset desc";
                    // Level2 uses the same split and the same order as Level1, so the halves pair
                    // up for the area routine.
                    coordsView.RowFilter = "Ch_ID='" + chinageRow.Chainage + "' and Offset<=0 and Type='" + Level2_Type + "' ";
                    extL2Ln = GetLines(coordsView,chinageRow.Chainage,'L');
                    coordsView.Sort = "Offset asc";
                    coordsView.RowFilter = "Ch_ID='" + chinageRow.Chainage + "' and Offset>=0 and Type='" + Level2_Type + "'";
                    extL2Rn = GetLines(coordsView,chinageRow.Chainage,'R');
                    extL2Ln = Reverse2DPoints(extL2Ln);
                    if (extL2Ln.Length < 1 || extL2Rn.Length < 1)
                    {
                        continue;
                    }
                    // The area routine gets Level1 first and Level2 second for each side. It
                    // returns the area polygons and the two area totals for that side.
                    areaDL = MathFunctions.CrossSectionsOfTwoLines_Mod(extL1Ln, extL2Ln, 0.0, 0.0,
                    0.0, 0.0, 4, out areaL, out emb_areaL, MathFunctions.CutandFillSlopes.PointofIntersection,
                    out endPtL, out lineEnd);
                    // Same call for the right half. It overwrites lineEnd, which is reused as
                    // scratch just below.
                    areaDR = MathFunctions.CrossSectionsOfTwoLines_Mod(extL1Rn, extL2Rn, 0.0, 0.0,
                    0.0, 0.0, 4, out areaR, out emb_areaR, MathFunctions.CutandFillSlopes.PointofIntersection,
                    out lineEnd, out extPtR);
                // The origin search starts at the largest value so that any polygon vertex
                // replaces it.
                extPtL[0] = Double.MaxValue;
                extPtL[1] = Double.MaxValue;
                // Finds the vertex with the smallest x among all left polygons and keeps its y
                // with it. On a tie, the first one found stays.
                foreach (Object objDL in areaDL)
                {
                    lineEnd = (double[])objDL;
                    for (int i = 0; i < lineEnd.Length / 2; i++)
                    {
                        if (extPtL[0] > lineEnd[2 * i])
                        {
                            extPtL[0] = lineEnd[2 * i];
                            extPtL[1] = lineEnd[2 * i + 1];
                        }
                    }
                }

                if (extPtL[0] > extL1Ln[0])// if it is lowest point then include lowest point in origin
                {
                    // The first point of the reversed Level1 left list is also a candidate, so the
                    // origin comes from the profile when it reaches further left than any polygon.
                    extPtL[0] = extL1Ln[0];
                    extPtL[1] = extL1Ln[1];
                }

                    lineEnd = null;
                    for (int i = 0; i < areaDL.Count; i++)
                    {
                        lineEnd = (double[])areaDL[i];
                        // Each polygon is scaled about extPtL and drawn closed on the chainage
                        // layer.
                        double[] ptDL = MathFunctions.ScalingPoints(lineEnd, extPtL, XScale, XScale * yxRatio, 1, false);
                        pline = new DXF2dPolylineClass(ptDL);
                        pline.LayerName = layerName;
                        pline.IsClosed = true;
                        DXFFile.AddEntity(pline);
                    }


                    for (int i = 0; i < areaDR.Count; i++)
                    {
                        lineEnd = (double[])areaDR[i];
                        // Right-side polygons also use the left origin extPtL, so both halves are
                        // placed by one origin in the same drawing.
                        double[] ptDR = MathFunctions.ScalingPoints(lineEnd, extPtL, XScale, XScale * yxRatio, 1, false);
                        pline = new DXF2dPolylineClass(ptDR);
                        pline.LayerName = layerName;
                        pline.IsClosed = true;
                        DXFFile.AddEntity(pline);
                    }
                    // Row values follow the header order. Areas use the three-decimal format, and
                    // the chainage uses its default ToString form.
                    csvLine = chinageRow.Chainage.ToString() + "," + areaL.ToString(FmtData) + ","
                         + emb_areaL.ToString(FmtData) + "," + areaR.ToString(FmtData)
                         + "," + emb_areaR.ToString(FmtData);
                    BL.WriteFile(AreasCSSavePath, csvLine);
                // These extents are gathered in drawing coordinates after scaling. minY is the
                // lowest drawn y and sets the datum.
                minY = Double.MaxValue;
                // ext1 is used as the low corner and ext2 as the high corner of each bounding box.
                double[] ext1, ext2;
                ext1 = null;
                ext2 = null;
                // The extents cover the area polygons of both sides and, below, all four profiles.
                // Each is scaled with the same arguments as when it is drawn.
                foreach (Object objDL in areaDL)
                {
                    lineEnd = (double[])objDL;
                    double[] ptDL = MathFunctions.ScalingPoints(lineEnd, extPtL, XScale, XScale * yxRatio, 1, false);
                    MathFunctions.GetBoundingBox(ptDL, false, out ext1, out ext2);
                    if (minY > ext1[1]) minY = ext1[1];

                    if (maxY < ext2[1]) maxY = ext2[1];
                    if (minX > ext1[0]) minX = ext1[0];
                    if (maxX < ext2[0]) maxX = ext2[0];
                }
                foreach (Object objDR in areaDR)
                {
                    lineEnd = (double[])objDR;
                    double[] ptDR = MathFunctions.ScalingPoints(lineEnd, extPtL, XScale, XScale * yxRatio, 1, false);
                    MathFunctions.GetBoundingBox(ptDR, false, out ext1, out ext2);
                    if (minY > ext1[1]) minY = ext1[1];

                    if (maxY < ext2[1]) maxY = ext2[1];
                    if (minX > ext1[0]) minX = ext1[0];
                    if (maxX < ext2[0]) maxX = ext2[0];
                }
                // The scaled profiles are kept, because the label loops below place each label and
                // drop line at these drawn points.
                double[] ptsL1L = MathFunctions.ScalingPoints(extL1Ln, extPtL, XScale, XScale * yxRatio, 1, false);
                MathFunctions.GetBoundingBox(ptsL1L, false, out ext1, out ext2);
                if (minY > ext1[1]) minY = ext1[1];

                if (maxY < ext2[1]) maxY = ext2[1];
                if (minX > ext1[0]) minX = ext1[0];
                if (maxX < ext2[0]) maxX = ext2[0];

                double[] ptsL2L = MathFunctions.ScalingPoints(extL2Ln, extPtL, XScale, XScale * yxRatio, 1, false);
                MathFunctions.GetBoundingBox(ptsL2L, false, out ext1, out ext2);
                if (minY > ext1[1]) minY = ext1[1];

                if (maxY < ext2[1]) maxY = ext2[1];
                if (minX > ext1[0]) minX = ext1[0];
                if (maxX < ext2[0]) maxX = ext2[0];

                double[] ptsL1R = MathFunctions.ScalingPoints(extL1Rn, extPtL, XScale, XScale * yxRatio, 1, false);
                MathFunctions.GetBoundingBox(ptsL1R, false, out ext1, out ext2);
                if (minY > ext1[1]) minY = ext1[1];

                if (maxY < ext2[1]) maxY = ext2[1];
                if (minX > ext1[0]) minX = ext1[0];
                if (maxX < ext2[0]) maxX = ext2[0];

                double[] ptsL2R = MathFunctions.ScalingPoints(extL2Rn, extPtL, XScale, XScale * yxRatio, 1, false);
                MathFunctions.GetBoundingBox(ptsL2R, false, out ext1, out ext2);
                if (minY > ext1[1]) minY = ext1[1];

                if (maxY < ext2[1]) maxY = ext2[1];
                if (minX > ext1[0]) minX = ext1[0];
                if (maxX < ext2[0]) maxX = ext2[0];

                // Turns the lowest drawn y back into a level, cuts it to a whole number and takes
                // one more off, so the datum sits below everything drawn. The (int) cast cuts
                // toward zero. For example, with extPtL[1] = 100, yxRatio * XScale = 10 and minY =
                // 75: 100 + (75 - 100) / 10 = 97.5, cast gives 97, minus 1 gives a datum level of
                // 96.
                drawZeroLevel = (int)(extPtL[1] + (minY - extPtL[1]) / (yxRatio * XScale)) - 1;
                // lineEnd now becomes the anchor of the scale and the table: x to the left of the
                // drawing, y at the datum.
                lineEnd = new double[3];
                // The scale sits two XScale units left of the leftmost drawn point, and this x is
                // also the left edge of the table.
                lineEnd[0] = minX - 2 * XScale;
                // This is the drawn y of the datum level, measured from the origin level in level
                // steps of yxRatio * XScale. With the numbers above: 100 + (96 - 100) * 10 = 60.
                // Every table row below is placed relative to this y.
                lineEnd[1] = extPtL[1] + (drawZeroLevel - extPtL[1]) * yxRatio * XScale;
                // Vertical scale bar at 0.5 * XScale to the right of the anchor. It runs from the
                // datum y up by whole level steps plus one. With datum y 60, maxY 95 and a step of
                // 10: (95 - 60) / 10 = 3.5, which is cut to 3, so the top is 60 + 30 + 10 = 100.
                double[] lineEndn = { lineEnd[0] + 0.5 * XScale, lineEnd[1],
                                  lineEnd[0] + 0.5 * XScale,lineEnd[1]+
                                  (int)((maxY - lineEnd[1]) / (yxRatio * XScale) ) * yxRatio * XScale + yxRatio * XScale
                              };
                pline = new DXF2dPolylineClass(lineEndn);
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                // One tick and label per whole level, from the datum up to one above the highest
                // drawn level. With origin level 100, maxY 95 and step 10, the top is (int)(100 +
                // (95 - 100) / 10) + 1 = 99 + 1 = 100. Levels 96 to 100 are marked at y 60 to 100,
                // which matches the bar.
                for (double i = drawZeroLevel; i <= (int)(extPtL[1] + (maxY - extPtL[1]) / (yxRatio * XScale)) + 1; i++)
                {
                    lineEndn = new double[3];
                    lineEndn[0] = lineEnd[0] + 0.4 * XScale;
                    lineEndn[1] = extPtL[1] + (i - extPtL[1]) * yxRatio * XScale;
                    double[] position = lineEndn;
                    // Only the datum tick gets the prefix, giving for example Datum96.000. The
                    // others show just the level.
                    txEnt = new DXFTextClass(position, (i == drawZeroLevel ? "Datum" : "") + i.ToString(FmtData), textHeight);
                    txEnt.LayerName = layerName;
                    txEnt.ACIColorIndex = TxLabelsACIColor;
                    txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                    
                    txEnt.AlignmentPoint = position;
                    DXFFile.AddEntity(txEnt);
                    // The tick runs from the bar at 0.5 * XScale left to 0.4 * XScale, where the
                    // right-aligned label ends.
                    lineEndn = new double[4];
                    lineEndn[0] = lineEnd[0] + 0.5 * XScale;
                    lineEndn[1] = position[1];
                    lineEndn[2] = lineEnd[0] + 0.4 * XScale;
                    lineEndn[3] = position[1];
                    pline = new DXF2dPolylineClass(lineEndn);
                    pline.ACIColorIndex = BorderACIColor;
                    pline.LayerName = layerName;
                    DXFFile.AddEntity(pline);
                }
                // ratio is the row height of the table, 10 * 0.2 = 2.0 drawing units, and wdtx is
                // the width of the heading column to its left.
                double ratio = 10 * textHeight;
                // lineEnd[0] is minX - 2 * XScale, so wd = maxX - minX + 4 * XScale. The table
                // spans the drawing with a 2 * XScale margin on each side.
                double wd = (maxX + (2 * XScale) - lineEnd[0]), wdtx = 10 * textHeight;
                // First table row, from the datum y down one row height, closed as a rectangle.
                // Rows two to four follow the same pattern, ending 2, 3 and 4 row heights down.
                lineEndn = new double[8];
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1];
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - ratio;
                lineEndn[4] = lineEnd[0] + wd;
                lineEndn[5] = lineEnd[1] - ratio;
                lineEndn[6] = lineEnd[0] + wd;
                lineEndn[7] = lineEnd[1];
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //for border line on the left
                lineEndn = new double[8];
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1];
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - ratio;
                lineEndn[4] = lineEnd[0] - wdtx;
                lineEndn[5] = lineEnd[1] - ratio;
                lineEndn[6] = lineEnd[0] - wdtx;
                lineEndn[7] = lineEnd[1];
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //show heading text
                lineEndn = new double[3];
                // Headings are right-aligned half a text height left of the table edge, so they
                // fall inside the heading column. Each row has two heading lines, at 1.5 and 3
                // text heights below its top.
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - 1.5 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "LEVEL1", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                // The alignment point equals the insertion point, because DXF places text with a
                // non-left alignment by its alignment point.
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - 1.5 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                lineEndn = new double[3];
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - 3 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "RL", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - 3 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                // Second row: Level1 offsets. Its heading repeats LEVEL1, with OFFSET below it.
                lineEndn = new double[8];
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1] - ratio;
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - 2 * ratio;
                lineEndn[4] = lineEnd[0] + wd;
                lineEndn[5] = lineEnd[1] - 2 * ratio;
                lineEndn[6] = lineEnd[0] + wd;
                lineEndn[7] = lineEnd[1] - ratio;
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //for border line on the left
                lineEndn = new double[8];
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1] - ratio;
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - 2 * ratio;
                lineEndn[4] = lineEnd[0] - wdtx;
                lineEndn[5] = lineEnd[1] - 2 * ratio;
                lineEndn[6] = lineEnd[0] - wdtx;
                lineEndn[7] = lineEnd[1] - ratio;
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //show heading text
                lineEndn = new double[3];
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - ratio - 1.5 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "LEVEL1", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - ratio - 1.5 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                lineEndn = new double[3];
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - ratio - 3 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "OFFSET", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - ratio - 3 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                //second horinzontal row
                lineEndn = new double[8];
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1] - 2 * ratio;
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - 3 * ratio;
                lineEndn[4] = lineEnd[0] + wd;
                lineEndn[5] = lineEnd[1] - 3 * ratio;
                lineEndn[6] = lineEnd[0] + wd;
                lineEndn[7] = lineEnd[1] - 2 * ratio;
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //for border line on the left
                lineEndn = new double[8];
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1] - 2 * ratio;
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - 3 * ratio;
                lineEndn[4] = lineEnd[0] - wdtx;
                lineEndn[5] = lineEnd[1] - 3 * ratio;
                lineEndn[6] = lineEnd[0] - wdtx;
                lineEndn[7] = lineEnd[1] - 2 * ratio;
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //show heading text
                lineEndn = new double[3];
                // Third-row heading, for Level2 levels.
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - 2 * ratio - 1.5 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "LEVEL2", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - 2 * ratio - 1.5 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                lineEndn = new double[3];
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - 2 * ratio - 3 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "RL", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - 2 * ratio - 3 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                //third horinzontal row
                lineEndn = new double[8];
                // The bottom row holds Level2 offsets and ends 4 row heights below the datum.
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1] - 3 * ratio;
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - 4 * ratio;
                lineEndn[4] = lineEnd[0] + wd;
                lineEndn[5] = lineEnd[1] - 4 * ratio;
                lineEndn[6] = lineEnd[0] + wd;
                lineEndn[7] = lineEnd[1] - 3 * ratio;
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //for border line on the left
                lineEndn = new double[8];
                lineEndn[0] = lineEnd[0];
                lineEndn[1] = lineEnd[1] - 3 * ratio;
                lineEndn[2] = lineEnd[0];
                lineEndn[3] = lineEnd[1] - 4 * ratio;
                lineEndn[4] = lineEnd[0] - wdtx;
                lineEndn[5] = lineEnd[1] - 4 * ratio;
                lineEndn[6] = lineEnd[0] - wdtx;
                lineEndn[7] = lineEnd[1] - 3 * ratio;
                pline = new DXF2dPolylineClass(lineEndn);
                pline.IsClosed = true;
                pline.ACIColorIndex = BorderACIColor;
                pline.LayerName = layerName;
                DXFFile.AddEntity(pline);
                //show heading text
                lineEndn = new double[3];
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - 3 * ratio - 1.5 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "LEVEL2", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - 3 * ratio - 1.5 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                lineEndn = new double[3];
                lineEndn[0] = lineEnd[0] - 0.5 * textHeight;
                lineEndn[1] = lineEnd[1] - 3 * ratio - 3 * textHeight;
                txEnt = new DXFTextClass(lineEndn, "OFFSET", textHeight);
                txEnt.LayerName = layerName;
                txEnt.ACIColorIndex = TxLabelsACIColor;
                txEnt.TextAlignment = TextAlignmentOptions.TextMiddleRight;
                txEnt.AlignmentPoint = new double[] { lineEnd[0] - 0.5 * textHeight, lineEnd[1] - 3 * ratio - 3 * textHeight, 0.0 };
                DXFFile.AddEntity(txEnt);
                try
                {
                    double[] extLine = new double[3];

                    lastLabelX = 0.0;
                    // A point is labelled only if its drawn x is at least textHeight away from the
                    // last labelled one, so the rotated labels do not overlap. The first point is
                    // always labelled. Skipped points lose their drop line as well, but the
                    // profile polyline after the loop still uses every point.
                    for (int i = 0; i < extL1Ln.Length / 2; i++)
                    {
                        if (i > 0)
                        {
                            if (System.Math.Abs(ptsL1L[2 * i] - lastLabelX) < textHeight)
                            {
                                continue;
                            }
                        }
                        lastLabelX = ptsL1L[2 * i];
                        // wd is reused as the rotation in degrees, since the table width is not
                        // needed once the rows are drawn.
                        wd = 90;

                        lineEndn = new double[3];
                        // The level text sits on the bottom edge of the first row and is turned 90
                        // degrees, so it reads upward inside that row. The offset text does the
                        // same in the second row. Values come from the unscaled profile, and
                        // positions come from the scaled one.
                        lineEndn[0] = ptsL1L[2 * i];
                        lineEndn[1] = lineEnd[1] - ratio;
                        txEnt = new DXFTextClass(lineEndn, extL1Ln[2 * i + 1].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;
                        DXFFile.AddEntity(txEnt);

                        lineEndn = new double[3];
                        lineEndn[0] = ptsL1L[2 * i];
                        lineEndn[1] = lineEnd[1] - 2 * ratio;
                        txEnt = new DXFTextClass(lineEndn, extL1Ln[2 * i].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;

                        DXFFile.AddEntity(txEnt);

                        // Drop line from the drawn point straight down to the datum y, which is
                        // the top of the table.
                        lineEndn = new double[4];
                        lineEndn[0] = ptsL1L[2 * i];
                        lineEndn[1] = ptsL1L[2 * i + 1];
                        lineEndn[2] = ptsL1L[2 * i];
                        lineEndn[3] = lineEnd[1];
                        pline = new DXF2dPolylineClass(lineEndn);
                        pline.LayerName = layerName;
                        DXFFile.AddEntity(pline);
                    }

                    // The whole profile is drawn as one open polyline through every point,
                    // labelled or not.
                    pline = new DXF2dPolylineClass(ptsL1L);
                    pline.LayerName = layerName;
                    // A Level1 of type 1 gets GLACIColor. Any other type gets PLACIColor.
                    if (Level1_Type == 1)
                        pline.ACIColorIndex = GLACIColor;
                    else
                        pline.ACIColorIndex = PLACIColor;
                    DXFFile.AddEntity(pline);

                    lastLabelX = 0.0;
                    // Right half of Level1, labelled in the same two rows as the left half.
                    for (int i = 0; i < extL1Rn.Length / 2; i++)
                    {
                        if (i > 0)
                        {
                            if (System.Math.Abs(ptsL1R[2 * i] - lastLabelX) < textHeight)
                            {
                                continue;
                            }
                        }
                        lastLabelX = ptsL1R[2 * i];
                        wd = 90;
                        lineEndn = new double[3];
                        lineEndn[0] = ptsL1R[2 * i];
                        lineEndn[1] = lineEnd[1] - ratio;
                        txEnt = new DXFTextClass(lineEndn, extL1Rn[2 * i + 1].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;

                        DXFFile.AddEntity(txEnt);

                        lineEndn = new double[3];
                        lineEndn[0] = ptsL1R[2 * i];
                        lineEndn[1] = lineEnd[1] - 2 * ratio;
                        txEnt = new DXFTextClass(lineEndn, extL1Rn[2 * i].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;

                        DXFFile.AddEntity(txEnt);

                        lineEndn = new double[4];
                        lineEndn[0] = ptsL1R[2 * i];
                        lineEndn[1] = ptsL1R[2 * i + 1];
                        lineEndn[2] = ptsL1R[2 * i];
                        lineEndn[3] = lineEnd[1];
                        pline = new DXF2dPolylineClass(lineEndn);
                        pline.LayerName = layerName;
                        DXFFile.AddEntity(pline);
                    }

                    pline = new DXF2dPolylineClass(ptsL1R);
                    pline.LayerName = layerName;
                    if (Level1_Type == 1)
                        pline.ACIColorIndex = GLACIColor;
                    else
                        pline.ACIColorIndex = PLACIColor;
                    DXFFile.AddEntity(pline);

                    lastLabelX = 0.0;
                    // Level2 labels go in rows three and four, at 3 and 4 row heights below the
                    // datum.
                    for (int i = 0; i < extL2Ln.Length / 2; i++)
                    {
                        if (i > 0)
                        {
                            if (System.Math.Abs(ptsL2L[2 * i] - lastLabelX) < textHeight)
                            {
                                continue;
                            }
                        }
                        lastLabelX = ptsL2L[2 * i];
                        wd = 90;
                        lineEndn = new double[3];
                        lineEndn[0] = ptsL2L[2 * i];
                        lineEndn[1] = lineEnd[1] - 3 * ratio;
                        txEnt = new DXFTextClass(lineEndn, extL2Ln[2 * i + 1].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;

                        DXFFile.AddEntity(txEnt);

                        lineEndn = new double[3];
                        lineEndn[0] = ptsL2L[2 * i];
                        lineEndn[1] = lineEnd[1] - 4 * ratio;
                        txEnt = new DXFTextClass(lineEndn, extL2Ln[2 * i].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;

                        DXFFile.AddEntity(txEnt);

                        lineEndn = new double[4];
                        lineEndn[0] = ptsL2L[2 * i];
                        lineEndn[1] = ptsL2L[2 * i + 1];
                        lineEndn[2] = ptsL2L[2 * i];
                        lineEndn[3] = lineEnd[1];
                        pline = new DXF2dPolylineClass(lineEndn);
                        pline.LayerName = layerName;
                        DXFFile.AddEntity(pline);
                    }

                    pline = new DXF2dPolylineClass(ptsL2L);
                    pline.LayerName = layerName;
                    // Level2 profiles use PLACIColor whatever Level2_Type is.
                    pline.ACIColorIndex = PLACIColor;
                    DXFFile.AddEntity(pline);

                    lastLabelX = 0.0;
                    // Right half of Level2, labelled in rows three and four like the left half.
                    for (int i = 0; i < extL2Rn.Length / 2; i++)
                    {
                        if (i > 0)
                        {
                            if (System.Math.Abs(ptsL2R[2 * i] - lastLabelX) < textHeight)
                            {
                                continue;
                            }
                        }
                        lastLabelX = ptsL2R[2 * i];
                        wd = 90;
                        lineEndn = new double[3];
                        lineEndn[0] = ptsL2R[2 * i];
                        lineEndn[1] = lineEnd[1] - 3 * ratio;
                        txEnt = new DXFTextClass(lineEndn, extL2Rn[2 * i + 1].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;

                        DXFFile.AddEntity(txEnt);

                        lineEndn = new double[3];
                        lineEndn[0] = ptsL2R[2 * i];
                        lineEndn[1] = lineEnd[1] - 4 * ratio;
                        txEnt = new DXFTextClass(lineEndn, extL2Rn[2 * i].ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.Rotation = wd;

                        DXFFile.AddEntity(txEnt);

                        lineEndn = new double[4];
                        lineEndn[0] = ptsL2R[2 * i];
                        lineEndn[1] = ptsL2R[2 * i + 1];
                        lineEndn[2] = ptsL2R[2 * i];
                        lineEndn[3] = lineEnd[1];
                        pline = new DXF2dPolylineClass(lineEndn);
                        pline.LayerName = layerName;
                        DXFFile.AddEntity(pline);
                    }

                    pline = new DXF2dPolylineClass(ptsL2R);
                    pline.LayerName = layerName;
                    pline.ACIColorIndex = PLACIColor;
                    DXFFile.AddEntity(pline);

                }
                catch
                {
                    // Rethrows with the original stack trace. The exception leaves the method
                    // before the DXF write, so no file is produced.
                    throw;
                }

                try
                {
                    // The area summary and the chainage title are drawn only when ShowAreaValues
                    // is set. The CSV and the row totals do not depend on it.
                    if (ShowAreaValues)
                    {
                        double[] copy;
                        // The largest of the four areas sets the width of the LEFT value column.
                        // For example, 123.456 formats to 7 characters, which gives rightColumn = 7 * 2 *
                        // 0.2 = 2.8. The RIGHT column starts at that offset and the LEFT column at
                        // leftColumn = 1.0.
                        copy = new double[] { areaR, emb_areaR, areaL, emb_areaL };
                        Array.Sort(copy);
                        Array.Reverse(copy);
                        double widestValue = copy[0].ToString("#00.000").Length;
                        double dy = 0.0;
                        double leftColumn = 5 * textHeight;
                        double rightColumn = widestValue * 2 * textHeight;
                        lineEndn = new double[3];
                        lineEndn[0] = lineEnd[0];
                        // The summary starts half a row below the bottom of the four-row table, at
                        // the table's left edge.
                        lineEndn[1] = lineEnd[1] - 4.5 * ratio;
                        double[] tableOrigin = lineEndn;
                        // From here on, lineEnd no longer holds the datum anchor. The title below
                        // uses extPtL and maxY instead.
                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0] + leftColumn;
                        lineEnd[1] = tableOrigin[1] - dy;
                        // Column headers: LEFT at leftColumn and RIGHT at rightColumn, both on the
                        // summary's origin row.
                        txEnt = new DXFTextClass(lineEnd, "LEFT", textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);

                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0] + rightColumn;
                        lineEnd[1] = tableOrigin[1] - dy;
                        txEnt = new DXFTextClass(lineEnd, "RIGHT", textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);
                        // Rows step down: Cut sits 1.7 text heights below the header, and EMB sits
                        // a further 1.4 below, at 3.1.
                        dy = 1.7 * textHeight;
                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0];
                        lineEnd[1] = tableOrigin[1] - (dy);
                        txEnt = new DXFTextClass(lineEnd, "Cut:", textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);
                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0] + leftColumn;
                        lineEnd[1] = tableOrigin[1] - (dy);
                        txEnt = new DXFTextClass(lineEnd, areaL.ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);

                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0] + rightColumn;
                        lineEnd[1] = tableOrigin[1] - (dy);
                        txEnt = new DXFTextClass(lineEnd, areaR.ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);
                        dy += 1.4 * textHeight;
                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0];
                        lineEnd[1] = tableOrigin[1] - (dy);
                        txEnt = new DXFTextClass(lineEnd, "EMB:", textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);
                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0] + leftColumn;
                        lineEnd[1] = tableOrigin[1] - (dy);
                        txEnt = new DXFTextClass(lineEnd, emb_areaL.ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);

                        lineEnd = new double[3];
                        lineEnd[0] = tableOrigin[0] + rightColumn;
                        lineEnd[1] = tableOrigin[1] - (dy);
                        txEnt = new DXFTextClass(lineEnd, emb_areaR.ToString(FmtData), textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        DXFFile.AddEntity(txEnt);

                        lineEnd = new double[3];
                        // The title x is offset 0 mapped by the same rule the code uses for
                        // levels, origin + (value - origin) * scale, so it sits at the drawn
                        // centreline. The y is one level step above the highest drawn point. With
                        // extPtL[0] = -12 and XScale 1, x = -12 + 12 * 1 = 0.
                        lineEnd[0] = extPtL[0] + (-extPtL[0]) * XScale;
                        lineEnd[1] = maxY + yxRatio * XScale;
                        // layerName holds the chainage text, so it must parse as a number under the
                        // current culture for this title.
                        txEnt = new DXFTextClass(lineEnd, "CH:-" + Convert.ToDouble(layerName).ToString("#0.0"), 2 * textHeight);
                        txEnt.ACIColorIndex = TxLabelsACIColor;
                        txEnt.LayerName = layerName;
                        txEnt.TextAlignment = TextAlignmentOptions.TextBottomLeft;
                        txEnt.AlignmentPoint = new double[] { extPtL[0] + (-extPtL[0]) * XScale, maxY + yxRatio * XScale, 0.0 };
                        DXFFile.AddEntity(txEnt);
                    }

                    // Totals are stored on the row for every drawn chainage, even when the summary
                    // is hidden. Cut adds both Cut areas, and Fill adds both EMB areas.
                    chinageRow.Cut = areaL + areaR;
                    chinageRow.Fill = emb_areaL + emb_areaR;
                    chinageRow.Subgrade = 0;
                }
                catch
                {
                    throw;
                }
            }
            try
            {
                // Progress jumps to 95 once the loop ends, and the remaining share covers writing
                // the file.
                bgw.ReportProgress(95, 95);
                // A last cancellation check before writing. Returning here writes no DXF file,
                // while the CSV keeps its rows.
                if (bgw.CancellationPending)
                {
                    return;
                }

                // The whole document is written once, with each drawn chainage on its own layer.
                DXFFile.CreateFile(DxfFilePath);
                bgw.ReportProgress(100, 100);
            }
            catch
            {
                throw;
            }
        }

    }
}

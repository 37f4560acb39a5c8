/*
 * Builds one cross section per chainage between a ground level type and a formation level type.
 * Ground points come from the Coords table, and each side's formation line is built from its top,
 * slope and drain definition rows. MathFunctions then cuts the ground and formation lines into
 * cut, fill and subgrade regions. Each chainage's areas go as one CSV line to BL.WriteFile and
 * into the chainage row's Cut, Fill and Subgrade columns. Its regions, ground lines, level grid,
 * label table and optional area table are added to a single DXF object, on a layer named after the
 * chainage. The DXF file is written only after every chainage is processed and no cancellation is
 * pending, and progress reaches 100 only after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using TerrainLib;

namespace CS
{
  public partial class frmCrossSec : Form
  {
    /// <summary>
    /// Reports progress through bgw and returns early, without writing the DXF file, once
    /// cancellation is pending. Level1_Type selects the ground rows in Coords, and Level2_Type
    /// selects the row whose RL sets the formation's centre level. A zero in LeftDrainatToe or
    /// RightDrainatToe starts that side with its drain at the toe. Each chainage's LD and RD flags
    /// replace that choice before any drain is built.
    /// </summary>
    private void CrossSectionCalculationBetweenGroundAndFormationLevels(BackgroundWorker bgw, short Level1_Type, short Level2_Type, int LeftDrainatToe, int RightDrainatToe)
    {
      // Vertical exaggeration: x is scaled by xScale and y by xScale * yxRatio, which equals
      // YScale, both about origin. With XScale 1 and YScale 10, a 1 m rise draws as 10 units while
      // 1 m of offset draws as 1.
      double yxRatio = this.YScale / this.XScale;
      double xScale = this.XScale;
      // Scaling base point shared by every entity drawn for a chainage. It is reset per chainage
      // to the leftmost left-side point, so that point stays fixed and everything else is
      // stretched away from it.
      double[] origin = new double[3];
      double minX = double.MaxValue;
      double maxX = double.MinValue;
      double maxY = double.MinValue;
      string layerName;
      string csvLine = "";
      int processed = 0;
      int totalChainages = 0;
      // Entity holders reused for each polyline and text. dxf collects the entities of all
      // chainages and is written to disk once, after the loop.
      DXFLibrary.DXF2dPolylineClass polyline = (DXFLibrary.DXF2dPolylineClass) null;
      DXFLibrary.DXFTextClass text = (DXFLibrary.DXFTextClass) null;
      DXFLibrary.DXFObjectClass dxf = new DXFLibrary.DXFObjectClass();
      // Each region is a polygon stored as a flat x,y double array. The cut and fill lists come
      // from CrossSectionsOfTwoLines_Mod. The Section lists hold what is summed and drawn after
      // fill regions are split against the subgrade. The med lists come from
      // GetBreakLineSectionAreas.
      ArrayList leftSections = new ArrayList();
      ArrayList rightSections = new ArrayList();
      ArrayList leftCutRegions = new ArrayList();
      ArrayList leftFillRegions = new ArrayList();
      ArrayList rightCutRegions = new ArrayList();
      ArrayList rightFillRegions = new ArrayList();
      ArrayList leftSubgradeExtraRegions = new ArrayList();
      ArrayList leftSubgradeRegions = new ArrayList();
      ArrayList leftCutSectionRegions = new ArrayList();
      ArrayList leftFillSectionRegions = new ArrayList();
      ArrayList medCutLeftRegions = new ArrayList();
      ArrayList medCutRightRegions = new ArrayList();
      ArrayList medSgRegionsA = new ArrayList();
      ArrayList medSgRegionsB = new ArrayList();
      ArrayList rightSubgradeExtraRegions = new ArrayList();
      ArrayList rightSubgradeRegions = new ArrayList();
      ArrayList rightCutSectionRegions = new ArrayList();
      ArrayList rightFillSectionRegions = new ArrayList();
      ArrayList medFillLeftRegions = new ArrayList();
      ArrayList medFillRightRegions = new ArrayList();
      ArrayList medSgLeftRegions = new ArrayList();
      ArrayList medSgRightRegions = new ArrayList();
      // Toe points as x, y, z where the side slopes meet the ground. On every chainage they are
      // replaced by the cross section calls, or by the formation's outer end when a call returns
      // an empty toe.
      double[] leftToe = new double[3];
      double[] rightToe = new double[3];
      double[] scratchPoint = (double[]) null;
      double minY = double.MaxValue;
      // Scaled x of the last point that got a label. A later point closer than textHeight to it is
      // not labelled, so the upright labels do not print over each other.
      double lastLabelX = 0.0;
      // Text height in drawing units. The table row height and header width are both ten times
      // this value, so changing it resizes the whole label table.
      double textHeight = 0.2;
      // Side slopes as horizontal run per unit rise, read from the SDL and SDR rows. They start at
      // zero and are not reset per chainage. A chainage without a slope definition, or lacking a
      // Cut or Fill row, keeps the values last read.
      double leftCutSlope = 0.0;
      double leftFillSlope = 0.0;
      double rightCutSlope = 0.0;
      double rightFillSlope = 0.0;
      bool leftDrainAtToe = false;
      bool rightDrainAtToe = false;
      // Starting values only. At the top of every chainage pass these flags are set from the
      // chainage row's LD and RD columns, where 1 means the drain sits at the toe.
      if (LeftDrainatToe == 0)
        leftDrainAtToe = true;
      if (RightDrainatToe == 0)
        rightDrainAtToe = true;
      bool generateSubgrade = true;
      bool addBreakline = true;
      double subgradeThickness = 0.0;
      double leftSubgradeExtraArea = 0.0;
      double leftSubgradeArea = 0.0;
      double leftSplitValue1 = 0.0;
      double leftSplitValue2 = 0.0;
      double leftSplitValue3 = 0.0;
      double rightSubgradeExtraArea = 0.0;
      double rightSubgradeArea = 0.0;
      double rightSplitValue1 = 0.0;
      double rightSplitValue2 = 0.0;
      double rightSplitValue3 = 0.0;
      double medCutLeft = 0.0;
      double medCutRight = 0.0;
      double medFillLeft = 0.0;
      double medFillRight = 0.0;
      double medSgAreaA = 0.0;
      double medSgAreaB = 0.0;
      double medSgLeft = 0.0;
      double medSgRight = 0.0;
      // generateSubgrade and subgradeThickness decide whether fill regions are split against a
      // line that far below the formation. addBreakline comes from the form's checkbox and turns
      // on the GetBreakLineSectionAreas step and its columns.
      generateSubgrade = drProj.GenerateSubgrade;
      subgradeThickness = drProj.SubgradeThickness;
      addBreakline = this.chkAddBreakline.Checked;
      // The optional header groups are added in the same order, and under the same conditions, as
      // the values in each chainage's line, so the columns stay aligned. With both options off
      // there are five columns; with both on there are thirteen.
      csvLine = "Chainage,Cut Area Left,Cut Area Right,Fill Area Left,Fill Area Right";
      if (generateSubgrade)
        csvLine = csvLine + ",SG Area Left,SG Area Right";
      if (addBreakline)
        csvLine = csvLine + ",Med Cut Area Left,Med Cut Area Right,Med Fill Area Left,Med Fill Area Right";
      if (generateSubgrade && addBreakline)
        csvLine = csvLine + ",Med SG Area Left,Med SG Area Right";
      this.AreasCSSavePath = ProjectLocation + '\\' + ProjectName + ".csv";
      // Starts a fresh CSV. If the old file cannot be deleted, the empty catch ignores the error
      // and the header is still written to the same path.
      try
      {
        FileInfo fileInfo = new FileInfo(this.AreasCSSavePath);
        if (fileInfo.Exists)
          fileInfo.Delete();
      }
      catch
      {
      }
      // The header here and each chainage's line later are all passed to BL.WriteFile with this
      // same path.
      BL.WriteFile(this.AreasCSSavePath, csvLine);
      // Path given to dxf.CreateFile at the end. No extension is added here.
      this.DxfFilePath = ProjectLocation + '\\' + ProjectName;
      // Empty table with the ROW table's columns; this method does not fill it.
      this.dtNewPoitsList = dsCSData.ROW.Clone();
      try
      {
        this.Scale = 4.0;
        introadPts = 0;
        CSData.TDLRow[] tdlRows = (CSData.TDLRow[]) null;
        CSData.TDRRow[] tdrRows = (CSData.TDRRow[]) null;
        CSData.SDLRow[] sdlRows = (CSData.SDLRow[]) null;
        CSData.SDRRow[] sdrRows = (CSData.SDRRow[]) null;
        CSData.DDLRow[] ddlRows = (CSData.DDLRow[]) null;
        CSData.DDRRow[] ddrRows = (CSData.DDRRow[]) null;
        // One view over Coords serves every query below. Its Sort and RowFilter are reassigned
        // before each use, so the order of these assignments decides which rows GetLines and the
        // centre row lookup see.
        DataView coordsView = dsCSData.Coords.DefaultView;
        DataView definitionView = (DataView) null;
        coordsView.Sort = "Offset asc";
        double[] leftGround = (double[]) null;
        double[] rightGround = (double[]) null;
        double[] leftFormation = (double[]) null;
        double[] rightFormation = (double[]) null;
        double[] leftDrain = (double[]) null;
        double[] rightDrain = (double[]) null;
        // Progress denominator. processed counts chainages started, including the current one.
        totalChainages = dsCSData.Chinage.Count;
        foreach (CSData.ChinageRow chainageRow in dsCSData.Chinage)
        {
          // Checked once per chainage. Returning here keeps the CSV lines already written but
          // creates no DXF file.
          if (bgw.CancellationPending)
            return;
          if (chainageRow.LD == 1)
            leftDrainAtToe = true;
          else
            leftDrainAtToe = false;
          if (chainageRow.RD == 1)
            rightDrainAtToe = true;
          else
            rightDrainAtToe = false;
          ++processed;
          // Drawing extents are per chainage, because each chainage is drawn on its own layer
          // about its own origin.
          minX = double.MaxValue;
          maxX = double.MinValue;
          maxY = double.MinValue;
          minY = double.MaxValue;
          lastLabelX = 0.0;
          // The row totals are cleared first, so a chainage that throws before the end keeps zeros
          // rather than values from an earlier run.
          chainageRow.Cut = 0.0;
          chainageRow.Fill = 0.0;
          chainageRow.Subgrade = 0.0;
          leftSplitValue3 = 0.0;
          leftSplitValue2 = 0.0;
          leftSplitValue1 = 0.0;
          leftSubgradeArea = 0.0;
          leftSubgradeExtraArea = 0.0;
          rightSplitValue3 = 0.0;
          rightSplitValue2 = 0.0;
          rightSplitValue1 = 0.0;
          rightSubgradeArea = 0.0;
          rightSubgradeExtraArea = 0.0;
          // Fresh lists per chainage. Split and breakline results are appended to these lists, so
          // reusing them would carry regions into the next chainage.
          leftSubgradeExtraRegions = new ArrayList();
          leftSubgradeRegions = new ArrayList();
          leftCutSectionRegions = new ArrayList();
          leftFillSectionRegions = new ArrayList();
          medCutLeftRegions = new ArrayList();
          medCutRightRegions = new ArrayList();
          medSgRegionsA = new ArrayList();
          medSgRegionsB = new ArrayList();
          rightSubgradeExtraRegions = new ArrayList();
          rightSubgradeRegions = new ArrayList();
          rightCutSectionRegions = new ArrayList();
          rightFillSectionRegions = new ArrayList();
          medFillLeftRegions = new ArrayList();
          medFillRightRegions = new ArrayList();
          medSgLeftRegions = new ArrayList();
          medSgRightRegions = new ArrayList();
          // Every entity of this chainage goes on a layer named after it, with zero written as
          // "000". The title at the end parses this name back into a number.
          layerName = chainageRow.Chainage.ToString();
          if (chainageRow.Chainage == 0.0)
            layerName = "000";
          // Left ground uses rows at this chainage with zero or negative offset, sorted from the
          // centre outwards (descending offset). It is reversed further down so the line runs from
          // the far left to the centre.
          coordsView.Sort = "Offset desc";
          coordsView.RowFilter = "Ch_ID='" + chainageRow.Chainage + "' and Offset<=0 and Type='" + Level1_Type + "' ";
          try
          {
            // The rethrowing catch lets any GetLines error end the whole run.
            leftGround = this.GetLines(coordsView, chainageRow.Chainage, 'L');
          }
          catch
          {
            throw;
          }
          coordsView.Sort = "Offset asc";
          // Right ground uses zero or positive offsets, sorted from the centre outwards. A point
          // at offset 0 passes both filters, so it belongs to both sides.
          coordsView.RowFilter = "Ch_ID='" + chainageRow.Chainage + "' and Offset>=0 and Type='" + Level1_Type + "'";
          try
          {
            rightGround = this.GetLines(coordsView, chainageRow.Chainage, 'R');
          }
          catch
          {
            throw;
          }
          // Same ascending sort, now filtered only by Level2_Type. The loop keeps the last row, so
          // the formation centre level is the RL of that type's row with the largest offset. With
          // no such row, centreRow stays null.
          coordsView.RowFilter = "Ch_ID='" + chainageRow.Chainage + "' and  Type='" + Level2_Type + "'";
          CSData.CoordsRow centreRow = (CSData.CoordsRow) null;
          foreach (DataRowView rowView in coordsView)
            centreRow = (CSData.CoordsRow) rowView.Row;
          // Top definition rows for each side, sorted by Length ascending, which is the order the
          // formation points are built in. When a chainage has no top definition, the arrays keep
          // the rows read for the last chainage that had one.
          if (chainageRow.TopDefinitionRow != null)
          {
            definitionView = new DataView(dsCSData.TDL);
            definitionView.RowFilter = "TID='" + chainageRow.TID.ToString() + "'";
            definitionView.Sort = "Length asc";
            tdlRows = new CSData.TDLRow[definitionView.Count];
            int index = 0;
            foreach (DataRowView rowView in definitionView)
              tdlRows[index++] = (CSData.TDLRow) rowView.Row;
            definitionView = new DataView(dsCSData.TDR);
            definitionView.RowFilter = "TID='" + chainageRow.TID.ToString() + "'";
            definitionView.Sort = "Length asc";
            tdrRows = new CSData.TDRRow[definitionView.Count];
            index = 0;
            foreach (DataRowView rowView in definitionView)
              tdrRows[index++] = (CSData.TDRRow) rowView.Row;
          }
          // Only rows typed Cut or Fill set a slope; rows of any other SlopeType are stored in the
          // array but not read. When several rows share a type, the last one in view order sets
          // the value.
          if (chainageRow.SlopeDefinitionRow != null)
          {
            definitionView = new DataView(dsCSData.SDL);
            definitionView.RowFilter = "SID='" + chainageRow.SID.ToString() + "'";
            sdlRows = new CSData.SDLRow[definitionView.Count];
            int index = 0;
            foreach (DataRowView rowView in definitionView)
            {
              sdlRows[index] = (CSData.SDLRow) rowView.Row;
              if (sdlRows[index].SlopeType == "Cut")
              {
                // The value is always read as a percentage, with or without a % sign, and then
                // inverted to run per unit rise. "50%" gives 0.5 and then 2.0; "2" gives 0.02 and
                // then 50.
                leftCutSlope = Math.Abs(Convert.ToDouble(sdlRows[index].Slope.Replace("%", "").Trim()) / 100.0);
                leftCutSlope = 1.0 / leftCutSlope;
              }
              else if (sdlRows[index].SlopeType == "Fill")
              {
                leftFillSlope = Math.Abs(Convert.ToDouble(sdlRows[index].Slope.Replace("%", "").Trim()) / 100.0);
                leftFillSlope = 1.0 / leftFillSlope;
              }
              ++index;
            }
            // Right side slopes, read the same way from SDR.
            definitionView = new DataView(dsCSData.SDR);
            definitionView.RowFilter = "SID='" + chainageRow.SID.ToString() + "'";
            sdrRows = new CSData.SDRRow[definitionView.Count];
            index = 0;
            foreach (DataRowView rowView in definitionView)
            {
              sdrRows[index] = (CSData.SDRRow) rowView.Row;
              if (sdrRows[index].SlopeType == "Cut")
              {
                rightCutSlope = Math.Abs(Convert.ToDouble(sdrRows[index].Slope.Replace("%", "").Trim()) / 100.0);
                rightCutSlope = 1.0 / rightCutSlope;
              }
              else if (sdrRows[index].SlopeType == "Fill")
              {
                rightFillSlope = Math.Abs(Convert.ToDouble(sdrRows[index].Slope.Replace("%", "").Trim()) / 100.0);
                rightFillSlope = 1.0 / rightFillSlope;
              }
              ++index;
            }
          }
          // Drain definition rows, sorted by Length like the top definitions.
          if (chainageRow.DrainDefinitionRow != null)
          {
            definitionView = new DataView(dsCSData.DDL);
            definitionView.RowFilter = "DID='" + chainageRow.DID.ToString() + "'";
            definitionView.Sort = "Length asc";
            ddlRows = new CSData.DDLRow[definitionView.Count];
            int index = 0;
            foreach (DataRowView rowView in definitionView)
              ddlRows[index++] = (CSData.DDLRow) rowView.Row;
            definitionView = new DataView(dsCSData.DDR);
            definitionView.RowFilter = "DID='" + chainageRow.DID.ToString() + "'";
            definitionView.Sort = "Length asc";
            ddrRows = new CSData.DDRRow[definitionView.Count];
            index = 0;
            foreach (DataRowView rowView in definitionView)
              ddrRows[index++] = (CSData.DDRRow) rowView.Row;
          }
          else
          {
            // A chainage with no DRAIN template has no drain, not the last chainage's.
            ddlRows = null;
            ddrRows = null;
          }
          // Each formation side is built as a flat x,y array. It starts at the centre (0, centre
          // RL) and goes outwards with one point per definition row.
          double slope = 0.0;
          double[] points = (double[]) null;
          int count = 0;
          if (tdlRows != null)
          {
            if (tdlRows.Length > 0)
            {
              // Two doubles per row, plus the centre point.
              points = new double[tdlRows.Length * 2 + 2];
              foreach (CSData.TDLRow tdlRow in tdlRows)
              {
                // A value with % is divided by 100. Any other value is taken as a ratio as
                // written, with no sign change on the left side.
                if (tdlRow.Slope.Contains("%"))
                  slope = Convert.ToDouble(tdlRow.Slope.Replace("%", "")) / 100.0;
                else
                  slope = Convert.ToDouble(tdlRow.Slope);
                // The centre point is written only before the first row.
                if (count == 0)
                {
                  points[count++] = 0.0;
                  points[count++] = centreRow.RL;
                }
                points[count++] = -tdlRow.Length;
                // The new point's level is the slope times the horizontal distance from the
                // previous point, added to the previous level. With centre RL 100 and rows (3.5,
                // -2.5%) and (5.0, -4%), the points are (0, 100), (-3.5, 99.9125) and (-5.0,
                // 99.8525). Length is an offset from the centre, not a segment width.
                double level = slope * Math.Abs(points[count - 1] - points[count - 3]) + points[count - 2];
                points[count++] = level;
              }
            }
            else
            {
              // With no rows, the side becomes a flat stub 0.001 long, so later code that reads
              // two points still finds them.
              points = new double[4];
              points[0] = 0.0;
              points[1] = centreRow.RL;
              points[2] = -0.001;
              points[3] = centreRow.RL;
            }
            // ToArray gives leftFormation its own array, separate from points, which is rebuilt
            // for later lines.
            List<double> doubleList = new List<double>();
            for (int k = 0; k < points.Length; ++k)
              doubleList.Add(points[k]);
            leftFormation = doubleList.ToArray();
          }
          // Right side offsets grow positive. Unlike the left side, a plain ratio slope is negated
          // here, while a % slope keeps its sign.
          if (tdrRows != null)
          {
            if (tdrRows.Length > 0)
            {
              // count is reset here because the left loop left it at the end of its array.
              points = new double[tdrRows.Length * 2 + 2];
              count = 0;
              foreach (CSData.TDRRow tdrRow in tdrRows)
              {
                if (tdrRow.Slope.Contains("%"))
                  slope = Convert.ToDouble(tdrRow.Slope.Replace("%", "")) / 100.0;
                else
                  slope = -Convert.ToDouble(tdrRow.Slope);
                if (count == 0)
                {
                  points[count++] = 0.0;
                  points[count++] = centreRow.RL;
                }
                points[count++] = tdrRow.Length;
                double level = slope * Math.Abs(points[count - 1] - points[count - 3]) + points[count - 2];
                points[count++] = level;
              }
            }
            else
            {
              points = new double[4];
              points[0] = 0.0;
              points[1] = centreRow.RL;
              points[2] = 0.001;
              points[3] = centreRow.RL;
            }
            List<double> doubleList = new List<double>();
            for (int k = 0; k < points.Length; ++k)
              doubleList.Add(points[k]);
            rightFormation = doubleList.ToArray();
          }
          // Berm settings are copied from the project as absolute values on every chainage, so the
          // sign stored in the project does not matter.
          this.SlopeDefinitionFill = Math.Abs(drProj.SlopeDefinitionFill);
          this.SlopeDefinitionCut = Math.Abs(drProj.SlopeDefinitionCut);
          this.BermFillW = Math.Abs(drProj.BermFillW);
          this.BermCutW = Math.Abs(drProj.BermCutW);
          this.BermConstraintFill = Math.Abs(drProj.BermConstraintFill);
          this.BermConstraintCut = Math.Abs(drProj.BermConstraintCut);
          this.BermSlopeFill = Math.Abs(drProj.BermSlopeFill);
          this.BermSlopeCut = Math.Abs(drProj.BermSlopeCut);
          double leftCutArea = 0.0;
          double leftFillArea = 0.0;
          double rightCutArea = 0.0;
          double rightFillArea = 0.0;
          // New toe arrays for each chainage; the cross section calls below replace them.
          leftToe = new double[3];
          rightToe = new double[3];
          scratchPoint = (double[]) null;
          List<double> leftToeLine = new List<double>();
          List<double> rightToeLine = new List<double>();
          List<double> leftEdgeLine = new List<double>();
          List<double> rightEdgeLine = new List<double>();
          leftSections = new ArrayList();
          rightSections = new ArrayList();
          textHeight = 0.2;
          lastLabelX = 0.0;
          try
          {
            double[] intersection = new double[3];
            // Both left lines are reversed in point order. They now run from the far left towards
            // the centre, in increasing x like the right side.
            leftGround = Reverse2DPoints(leftGround);
            leftFormation = Reverse2DPoints(leftFormation);
            List<double> leftSubgradeLine = new List<double>();
            List<double> rightSubgradeLine = new List<double>();
            List<double> leftOffsetLine = new List<double>();
            List<double> rightOffsetLine = new List<double>();
            // The subgrade line is the formation moved down by subgradeThickness. The offset line,
            // moved down by only 0.001, is used later to test whether a fill region's outline
            // crosses just under the formation.
            if (generateSubgrade && subgradeThickness != 0.0)
            {
              double angle;
              double[] reversed;
              for (int k = 0; k < leftFormation.Length / 2; ++k)
              {
                leftSubgradeLine.Add(leftFormation[2 * k]);
                leftSubgradeLine.Add(leftFormation[2 * k + 1] - subgradeThickness);
                leftOffsetLine.Add(leftFormation[2 * k]);
                leftOffsetLine.Add(leftFormation[2 * k + 1] - 0.001);
              }
              // The outer end of the left subgrade line goes where a line falling from the
              // formation edge at the fill slope meets the first subgrade segment. That line runs
              // 1000 out and 1000 / leftFillSlope down, so with leftFillSlope 2 it drops 500 over
              // 1000, the 50% the slope row gave.
              intersection = MathFunctions.GetIntersectPointTwoLines2D(new double[3]{ leftFormation[0], leftFormation[1], 0.0 }, new double[3]{ leftFormation[0] - 1000.0, leftFormation[1] + -1000.0 / leftFillSlope, 0.0 }, new double[3]{ leftSubgradeLine[0], leftSubgradeLine[1], 0.0 }, new double[3]{ leftSubgradeLine[2], leftSubgradeLine[3], 0.0 }, true);
              angle = MathFunctions.GetAngleinRadiansOfLine2D(new double[3]{ leftSubgradeLine[2], leftSubgradeLine[3], 0.0 }, new double[3]{ leftSubgradeLine[0], leftSubgradeLine[1], 0.0 });
              // The end is placed 0.01 past that intersection, along the angle of the line from
              // the second point towards the first. This carries the subgrade line just beyond the
              // fill slope.
              leftSubgradeLine[0] = intersection[0] + Math.Cos(angle) * 0.01;
              leftSubgradeLine[1] = intersection[1] + Math.Sin(angle) * 0.01;
              // The inner end is extended by 1.0 along the last segment's direction, which carries
              // it past the centreline.
              angle = MathFunctions.GetAngleinRadiansOfLine2D(new double[3]{ leftSubgradeLine[leftSubgradeLine.Count - 4], leftSubgradeLine[leftSubgradeLine.Count - 3], 0.0 }, new double[3]{ leftSubgradeLine[leftSubgradeLine.Count - 2], leftSubgradeLine[leftSubgradeLine.Count - 1], 0.0 });
              leftSubgradeLine[leftSubgradeLine.Count - 2] = leftSubgradeLine[leftSubgradeLine.Count - 2] + Math.Cos(angle) * 1.0;
              leftSubgradeLine[leftSubgradeLine.Count - 1] = leftSubgradeLine[leftSubgradeLine.Count - 1] + Math.Sin(angle) * 1.0;
              // Reversed, so the left subgrade line runs from its centre end to its outer end.
              reversed = Reverse2DPoints(leftSubgradeLine.ToArray());
              leftSubgradeLine.Clear();
              leftSubgradeLine.AddRange((IEnumerable<double>) reversed);
              // The right side mirrors this. The outer end is the last point and is set 0.01
              // beyond the fill slope line; the centre end is the first point and is pushed 1.0
              // past the centre. The line is then reversed to run from the outer end inwards.
              for (int k = 0; k < rightFormation.Length / 2; ++k)
              {
                rightSubgradeLine.Add(rightFormation[2 * k]);
                rightSubgradeLine.Add(rightFormation[2 * k + 1] - subgradeThickness);
                rightOffsetLine.Add(rightFormation[2 * k]);
                rightOffsetLine.Add(rightFormation[2 * k + 1] - 0.001);
              }
              intersection = MathFunctions.GetIntersectPointTwoLines2D(new double[3]{ rightFormation[rightFormation.Length - 2], rightFormation[rightFormation.Length - 1], 0.0 }, new double[3]{ rightFormation[rightFormation.Length - 2] + 1000.0, rightFormation[rightFormation.Length - 1] + -1000.0 / rightFillSlope, 0.0 }, new double[3]{ rightSubgradeLine[rightSubgradeLine.Count - 4], rightSubgradeLine[rightSubgradeLine.Count - 3], 0.0 }, new double[3]{ rightSubgradeLine[rightSubgradeLine.Count - 2], rightSubgradeLine[rightSubgradeLine.Count - 1], 0.0 }, true);
              angle = MathFunctions.GetAngleinRadiansOfLine2D(new double[3]{ rightSubgradeLine[rightSubgradeLine.Count - 4], rightSubgradeLine[rightSubgradeLine.Count - 3], 0.0 }, new double[3]{ rightSubgradeLine[rightSubgradeLine.Count - 2], rightSubgradeLine[rightSubgradeLine.Count - 1], 0.0 });
              rightSubgradeLine[rightSubgradeLine.Count - 2] = intersection[0] + Math.Cos(angle) * 0.01;
              rightSubgradeLine[rightSubgradeLine.Count - 1] = intersection[1] + Math.Sin(angle) * 0.01;
              angle = MathFunctions.GetAngleinRadiansOfLine2D(new double[3]{ rightSubgradeLine[2], rightSubgradeLine[3], 0.0 }, new double[3]{ rightSubgradeLine[0], rightSubgradeLine[1], 0.0 });
              rightSubgradeLine[0] = rightSubgradeLine[0] + Math.Cos(angle) * 1.0;
              rightSubgradeLine[1] = rightSubgradeLine[1] + Math.Sin(angle) * 1.0;
              reversed = Reverse2DPoints(rightSubgradeLine.ToArray());
              rightSubgradeLine.Clear();
              rightSubgradeLine.AddRange((IEnumerable<double>) reversed);
            }
            // Edge drain case: the drain starts at the formation edge and is joined to the
            // formation before the side slopes are found.
            if (!leftDrainAtToe)
            {
              leftEdgeLine.Clear();
              if (ddlRows != null)
              {
                if (ddlRows.Length > 0)
                {
                  points = new double[ddlRows.Length * 2 + 2];
                  count = 0;
                  foreach (CSData.DDLRow ddlRow in ddlRows)
                  {
                    if (ddlRow.Slope.Contains("%"))
                      slope = Convert.ToDouble(ddlRow.Slope.Replace("%", "")) / 100.0;
                    else
                      slope = Convert.ToDouble(ddlRow.Slope);
                    if (count == 0)
                    {
                      // The drain starts where the fill slope line from the formation edge meets
                      // the first formation segment lowered by subgradeThickness. With no
                      // intersection it starts at the formation edge; with zero thickness the two
                      // are the same point.
                      intersection = MathFunctions.GetIntersectPointTwoLines2D(new double[3]{ leftFormation[0], leftFormation[1], 0.0 }, new double[3]{ leftFormation[0] - 1000.0, leftFormation[1] + -1000.0 / leftFillSlope, 0.0 }, new double[3]{ leftFormation[0], leftFormation[1] - subgradeThickness, 0.0 }, new double[3]{ leftFormation[2], leftFormation[3] - subgradeThickness, 0.0 }, true);
                      if (intersection != null)
                      {
                        points[count++] = intersection[0];
                        points[count++] = intersection[1];
                      }
                      else
                      {
                        points[count++] = leftFormation[0];
                        points[count++] = leftFormation[1];
                      }
                    }
                    // Each drain point sits Length out from the drain start, not from the previous
                    // point. Its level follows from the previous point, as for the formation.
                    points[count++] = points[0] - ddlRow.Length;
                    double level = slope * Math.Abs(points[count - 1] - points[count - 3]) + points[count - 2];
                    points[count++] = level;
                  }
                }
                // leftDrain is joined to the formation below only when ddlRows has rows.
                try
                {
                  List<double> drainList = new List<double>();
                  for (int k = 0; k < points.Length; ++k)
                    drainList.Add(points[k]);
                  leftDrain = drainList.ToArray();
                }
                catch
                {
                }
              }
            }
            // Right edge drain: the start comes from the right formation edge and its last
            // segment, and the points go out to positive offsets.
            if (!rightDrainAtToe)
            {
              rightEdgeLine.Clear();
              if (ddrRows != null)
              {
                if (ddrRows.Length > 0)
                {
                  points = new double[ddrRows.Length * 2 + 2];
                  count = 0;
                  foreach (CSData.DDRRow ddrRow in ddrRows)
                  {
                    if (ddrRow.Slope.Contains("%"))
                      slope = Convert.ToDouble(ddrRow.Slope.Replace("%", "")) / 100.0;
                    else
                      slope = -Convert.ToDouble(ddrRow.Slope);
                    if (count == 0)
                    {
                      intersection = MathFunctions.GetIntersectPointTwoLines2D(new double[3]{ rightFormation[rightFormation.Length - 2], rightFormation[rightFormation.Length - 1], 0.0 }, new double[3]{ rightFormation[rightFormation.Length - 2] + 1000.0, rightFormation[rightFormation.Length - 1] + -1000.0 / rightFillSlope, 0.0 }, new double[3]{ rightFormation[rightFormation.Length - 4], rightFormation[rightFormation.Length - 3] - subgradeThickness, 0.0 }, new double[3]{ rightFormation[rightFormation.Length - 2], rightFormation[rightFormation.Length - 1] - subgradeThickness, 0.0 }, true);
                      if (intersection != null)
                      {
                        points[count++] = intersection[0];
                        points[count++] = intersection[1];
                      }
                      else
                      {
                        points[count++] = rightFormation[rightFormation.Length - 2];
                        points[count++] = rightFormation[rightFormation.Length - 1];
                      }
                    }
                    points[count++] = points[0] + ddrRow.Length;
                    double level = slope * Math.Abs(points[count - 1] - points[count - 3]) + points[count - 2];
                    points[count++] = level;
                  }
                }
                try
                {
                  List<double> drainList = new List<double>();
                  for (int k = 0; k < points.Length; ++k)
                    drainList.Add(points[k]);
                  rightDrain = drainList.ToArray();
                }
                catch
                {
                }
              }
            }
            // The left edge line is the drain, reversed so it runs from its outer end inwards,
            // followed by the formation. The result is one line from the drain's outer end to the
            // centre.
            if (!leftDrainAtToe)
            {
              if (ddlRows != null && ddlRows.Length > 0)
              {
                leftDrain = Reverse2DPoints(leftDrain);
                leftEdgeLine.AddRange((IEnumerable<double>) leftDrain);
              }
              leftEdgeLine.AddRange((IEnumerable<double>) leftFormation);
              leftFormation = leftEdgeLine.ToArray();
              if (ddlRows != null && ddlRows.Length > 0)
              {
                // With a drain, the sections are found here against the extended formation. When
                // berms are on, the berm routine receives these sections and toes by ref.
                leftSections = MathFunctions.CrossSectionsOfTwoLines_Mod(leftGround, leftFormation, leftCutSlope, leftFillSlope, 0.0, 0.0, 4, out leftCutArea, out leftFillArea, MathFunctions.CutandFillSlopes.Projected_Slope, out leftToe, out scratchPoint, out leftCutRegions, out leftFillRegions);
                // An empty toe means the call found none, so the formation's outer end is used
                // instead.
                if (leftToe.Length == 0)
                  leftToe = new double[3]{ leftFormation[0], leftFormation[1], 0.0 };
              }
            }
            // Right edge line: the formation first, then the drain in its built order, so the line
            // runs from the centre outwards.
            if (!rightDrainAtToe)
            {
              rightEdgeLine.AddRange((IEnumerable<double>) rightFormation);
              if (ddrRows != null && ddrRows.Length > 0)
                rightEdgeLine.AddRange((IEnumerable<double>) rightDrain);
              rightFormation = rightEdgeLine.ToArray();
              if (ddrRows != null && ddrRows.Length > 0)
              {
                // The right side passes its slopes as the third and fourth slope arguments and
                // takes its toe from the second toe output. The left side uses the first two slope
                // arguments and the first toe output.
                rightSections = MathFunctions.CrossSectionsOfTwoLines_Mod(rightGround, rightFormation, 0.0, 0.0, rightCutSlope, rightFillSlope, 4, out rightCutArea, out rightFillArea, MathFunctions.CutandFillSlopes.Projected_Slope, out scratchPoint, out rightToe, out rightCutRegions, out rightFillRegions);
                if (rightToe.Length == 0)
                  rightToe = new double[3]{ rightFormation[rightFormation.Length - 2], rightFormation[rightFormation.Length - 1], 0.0 };
              }
            }
            // With berms, the berm routine carries the formation lines out through ref arguments,
            // adding a berm wherever a slope rises or falls past the berm limit.
            if (this.chkbxBerm.Checked)
              this.CrossSectionWithBermsAndToePoints(ref leftSections, ref rightSections, ref leftToe, ref rightToe, ref scratchPoint, leftCutSlope, leftFillSlope, rightCutSlope, rightFillSlope, leftGround, rightGround, ref leftFormation, ref rightFormation, ref leftCutArea, ref leftFillArea, ref rightCutArea, ref rightFillArea, intersection);
            // The sections are recomputed in every case from the current formation lines,
            // which already include the berms and an edge drain when there are any; this gives
            // the cut and fill regions the areas below are summed from.
            leftSections = MathFunctions.CrossSectionsOfTwoLines_Mod(leftGround, leftFormation, leftCutSlope, leftFillSlope, 0.0, 0.0, 4, out leftCutArea, out leftFillArea, MathFunctions.CutandFillSlopes.Projected_Slope, out leftToe, out scratchPoint, out leftCutRegions, out leftFillRegions);
            // Both toe fallbacks use the formation's outer end: index 0 on the left, the last pair
            // on the right.
            if (leftToe.Length == 0)
              leftToe = new double[3]{ leftFormation[0], leftFormation[1], 0.0 };
            rightSections = MathFunctions.CrossSectionsOfTwoLines_Mod(rightGround, rightFormation, 0.0, 0.0, rightCutSlope, rightFillSlope, 4, out rightCutArea, out rightFillArea, MathFunctions.CutandFillSlopes.Projected_Slope, out scratchPoint, out rightToe, out rightCutRegions, out rightFillRegions);
            if (rightToe.Length == 0)
              rightToe = new double[3]{ rightFormation[rightFormation.Length - 2], rightFormation[rightFormation.Length - 1], 0.0 };
            // Drain at toe case: the drain is built from the toe found by the sections above, then
            // joined to the formation, and the sections are found again.
            if (leftDrainAtToe)
            {
              leftToeLine.Clear();
              if (ddlRows != null)
              {
                if (ddlRows.Length > 0)
                {
                  points = new double[ddlRows.Length * 2 + 2];
                  count = 0;
                  foreach (CSData.DDLRow ddlRow in ddlRows)
                  {
                    if (ddlRow.Slope.Contains("%"))
                      slope = Convert.ToDouble(ddlRow.Slope.Replace("%", "")) / 100.0;
                    else
                      slope = Convert.ToDouble(ddlRow.Slope);
                    if (count == 0)
                    {
                      // The drain starts at the toe, and each point sits Length out from the toe.
                      points[count++] = leftToe[0];
                      points[count++] = leftToe[1];
                    }
                    points[count++] = leftToe[0] - ddlRow.Length;
                    double level = slope * Math.Abs(points[count - 1] - points[count - 3]) + points[count - 2];
                    points[count++] = level;
                  }
                }
                try
                {
                  List<double> drainList = new List<double>();
                  for (int k = 0; k < points.Length; ++k)
                    drainList.Add(points[k]);
                  leftDrain = drainList.ToArray();
                }
                catch
                {
                  throw;
                }
              }
            }
            if (rightDrainAtToe)
            {
              rightToeLine.Clear();
              if (ddrRows != null)
              {
                if (ddrRows.Length > 0)
                {
                  points = new double[ddrRows.Length * 2 + 2];
                  count = 0;
                  foreach (CSData.DDRRow ddrRow in ddrRows)
                  {
                    if (ddrRow.Slope.Contains("%"))
                      slope = Convert.ToDouble(ddrRow.Slope.Replace("%", "")) / 100.0;
                    else
                      slope = -Convert.ToDouble(ddrRow.Slope);
                    if (count == 0)
                    {
                      points[count++] = rightToe[0];
                      points[count++] = rightToe[1];
                    }
                    points[count++] = rightToe[0] + ddrRow.Length;
                    double level = slope * Math.Abs(points[count - 1] - points[count - 3]) + points[count - 2];
                    points[count++] = level;
                  }
                }
                try
                {
                  List<double> drainList = new List<double>();
                  for (int k = 0; k < points.Length; ++k)
                    drainList.Add(points[k]);
                  rightDrain = drainList.ToArray();
                }
                catch
                {
                  throw;
                }
              }
            }
            // The left toe line is the reversed drain followed by the formation. Duplicate points
            // are removed, for instance when the toe fell back to the formation edge, so the
            // drain's first point repeats a formation point.
            if (leftDrainAtToe)
            {
              if (ddlRows != null && ddlRows.Length > 0)
              {
                leftDrain = Reverse2DPoints(leftDrain);
                leftToeLine.AddRange((IEnumerable<double>) leftDrain);
              }
              leftToeLine.AddRange((IEnumerable<double>) leftFormation);
              leftFormation = leftToeLine.ToArray();
              leftFormation = RemoveDuplicatePoints(leftFormation, false);
              if (ddlRows != null && ddlRows.Length > 0)
              {
                // This pass gives zero for all four slopes and 3 instead of 4 as the integer
                // argument. Its regions, areas and toe replace those from the earlier pass.
                leftSections = MathFunctions.CrossSectionsOfTwoLines_Mod(leftGround, leftFormation, 0.0, 0.0, 0.0, 0.0, 3, out leftCutArea, out leftFillArea, MathFunctions.CutandFillSlopes.Projected_Slope, out leftToe, out scratchPoint, out leftCutRegions, out leftFillRegions);
                if (leftToe.Length == 0)
                  leftToe = new double[3]{ leftFormation[0], leftFormation[1], 0.0 };
              }
            }
            if (rightDrainAtToe)
            {
              rightToeLine.AddRange((IEnumerable<double>) rightFormation);
              if (ddrRows != null && ddrRows.Length > 0)
                rightToeLine.AddRange((IEnumerable<double>) rightDrain);
              rightFormation = rightToeLine.ToArray();
              // Same dedupe on the right, where the drain follows the formation.
              rightFormation = RemoveDuplicatePoints(rightFormation, false);
              if (ddrRows != null && ddrRows.Length > 0)
              {
                rightSections = MathFunctions.CrossSectionsOfTwoLines_Mod(rightGround, rightFormation, 0.0, 0.0, 0.0, 0.0, 3, out rightCutArea, out rightFillArea, MathFunctions.CutandFillSlopes.Projected_Slope, out scratchPoint, out rightToe, out rightCutRegions, out rightFillRegions);
                if (rightToe.Length == 0)
                  rightToe = new double[3]{ rightFormation[rightFormation.Length - 2], rightFormation[rightFormation.Length - 1], 0.0 };
              }
            }
            // Sorts each left fill region into the subgrade-extra, subgrade or fill lists; cut
            // regions pass through unchanged.
            try
            {
              ArrayList belowRegions = new ArrayList();
              ArrayList subgradeRegions = new ArrayList();
              ArrayList fillRegions = new ArrayList();
              for (int k = 0; k < leftFillRegions.Count; ++k)
              {
                if (generateSubgrade && subgradeThickness != 0.0)
                {
                  // Regions that Is2DPolygoninCCW reports as counter-clockwise are reversed first,
                  // so SubGradeRegionSeperation always receives the other winding.
                  double[] region = (double[]) leftFillRegions[k];
                  double[] reversedRegion = new double[region.Length / 2];
                  if (MathFunctions.Is2DPolygoninCCW(region))
                    MathFunctions.Reverse2DPolyline(ref region, ref reversedRegion);
                  // The three out values are overwritten for each region. Only leftSplitValue2 is
                  // read, to choose the fallback below.
                  ArrayList splitRegions = SubGradeRegionSeperation(region, leftSubgradeLine.ToArray(), out leftSplitValue1, out leftSplitValue2, out leftSplitValue3, out belowRegions, out subgradeRegions, out fillRegions);
                  if (splitRegions.Count > 0)
                  {
                    foreach (double[] part in belowRegions)
                      leftSubgradeExtraRegions.Add(part);
                    foreach (double[] part in subgradeRegions)
                      leftSubgradeRegions.Add(part);
                    foreach (double[] part in fillRegions)
                      leftFillSectionRegions.Add(part);
                  }
                  if (leftSplitValue2 == 0.0)
                  {
                    double[] closedRegion = (double[]) leftFillRegions[k];
                    // Closes the outline by repeating its first point when the last point differs,
                    // so the crossing test also covers the closing edge.
                    if (closedRegion[0] != closedRegion[closedRegion.Length - 2] || closedRegion[1] != closedRegion[closedRegion.Length - 1])
                    {
                      List<double> closedList = new List<double>();
                      closedList.AddRange((IEnumerable<double>) closedRegion);
                      closedList.AddRange((IEnumerable<double>) new double[2]{ closedRegion[0], closedRegion[1] });
                      closedRegion = closedList.ToArray();
                    }
                    if (MathFunctions.PointOfInterSectionOfTwoLWPolylines(closedRegion, 0.0, leftOffsetLine.ToArray(), 0.0).Length > 0)
                      leftSubgradeRegions.Add((double[]) leftFillRegions[k]);
                    else
                      leftFillSectionRegions.Add((double[]) leftFillRegions[k]);
                  }
                }
                else
                  leftFillSectionRegions.Add((double[]) leftFillRegions[k]);
              }
              // Cut regions are not split against the subgrade.
              for (int k = 0; k < leftCutRegions.Count; ++k)
                leftCutSectionRegions.Add((double[]) leftCutRegions[k]);
            }
            catch
            {
              // Any failure in the left split is replaced by an exception that names this segment.
              throw new Exception("Error in: 'Writing to DXF File Left side regions and Grade Cut Fill regions and Calculating Grade Cut Fill Areas' segment.");
            }
            // Right fill regions are split the same way against the right subgrade and offset
            // lines.
            try
            {
              ArrayList belowRegions = new ArrayList();
              ArrayList subgradeRegions = new ArrayList();
              ArrayList fillRegions = new ArrayList();
              for (int k = 0; k < rightFillRegions.Count; ++k)
              {
                if (generateSubgrade && subgradeThickness != 0.0)
                {
                  double[] region = (double[]) rightFillRegions[k];
                  double[] reversedRegion = new double[region.Length / 2];
                  if (MathFunctions.Is2DPolygoninCCW(region))
                    MathFunctions.Reverse2DPolyline(ref region, ref reversedRegion);
                  ArrayList splitRegions = SubGradeRegionSeperation(region, rightSubgradeLine.ToArray(), out rightSplitValue1, out rightSplitValue2, out rightSplitValue3, out belowRegions, out subgradeRegions, out fillRegions);
                  if (splitRegions.Count > 0)
                  {
                    foreach (double[] part in belowRegions)
                      rightSubgradeExtraRegions.Add(part);
                    foreach (double[] part in subgradeRegions)
                      rightSubgradeRegions.Add(part);
                    foreach (double[] part in fillRegions)
                      rightFillSectionRegions.Add(part);
                  }
                  if (rightSplitValue2 == 0.0)
                  {
                    double[] closedRegion = (double[]) rightFillRegions[k];
                    if (closedRegion[0] != closedRegion[closedRegion.Length - 2] || closedRegion[1] != closedRegion[closedRegion.Length - 1])
                    {
                      List<double> closedList = new List<double>();
                      closedList.AddRange((IEnumerable<double>) closedRegion);
                      closedList.AddRange((IEnumerable<double>) new double[2]{ closedRegion[0], closedRegion[1] });
                      closedRegion = closedList.ToArray();
                    }
                    if (MathFunctions.PointOfInterSectionOfTwoLWPolylines(closedRegion, 0.0, rightOffsetLine.ToArray(), 0.0).Length > 0)
                      rightSubgradeRegions.Add((double[]) rightFillRegions[k]);
                    else
                      rightFillSectionRegions.Add((double[]) rightFillRegions[k]);
                  }
                }
                else
                  rightFillSectionRegions.Add((double[]) rightFillRegions[k]);
              }
              for (int k = 0; k < rightCutRegions.Count; ++k)
                rightCutSectionRegions.Add((double[]) rightCutRegions[k]);
            }
            catch
            {
              throw new Exception("Error in: 'Writing to DXF File Right side regions and Grade Cut Fill regions and Calculating Grade Cut Fill Areas' segment.");
            }
            // GetBreakLineSectionAreas takes the section lists by ref, so they may change before
            // the areas below are summed from them. Its med areas go to the CSV, and its med
            // regions are drawn.
            if (addBreakline)
            {
              GetBreakLineSectionAreas(ref leftCutSectionRegions, ref leftFillSectionRegions, ref rightCutSectionRegions, ref rightFillSectionRegions, leftGround, rightGround, out medCutLeft, out medCutRight, out medFillLeft, out medFillRight, out medCutLeftRegions, out medCutRightRegions, out medFillLeftRegions, out medFillRightRegions);
              // The second call reuses the routine for subgrade, with the extra and subgrade lists
              // in the cut and fill slots. So medSgAreaA and medSgAreaB come from the left and
              // right extra regions, and medSgLeft and medSgRight from the subgrade regions. Only
              // the last two reach the CSV.
              GetBreakLineSectionAreas(ref leftSubgradeExtraRegions, ref leftSubgradeRegions, ref rightSubgradeExtraRegions, ref rightSubgradeRegions, leftGround, rightGround, out medSgAreaA, out medSgAreaB, out medSgLeft, out medSgRight, out medSgRegionsA, out medSgRegionsB, out medSgLeftRegions, out medSgRightRegions);
            }
            // Origin is the point with the smallest x among all left section points, or the first
            // left ground point if that lies further left. Only x is compared; y comes with the
            // chosen point.
            origin[0] = double.MaxValue;
            origin[1] = double.MaxValue;
            foreach (double[] section in (IEnumerable) leftSections)
            {
              for (int k = 0; k < section.Length / 2; ++k)
              {
                if (origin[0] > section[2 * k])
                {
                  origin[0] = section[2 * k];
                  origin[1] = section[2 * k + 1];
                }
              }
            }
            if (origin[0] > leftGround[0])
            {
              origin[0] = leftGround[0];
              origin[1] = leftGround[1];
            }
            // Areas are summed again from the final region lists, replacing the values returned by
            // the cross section calls, so the drawn regions and the reported numbers agree.
            leftCutArea = 0.0;
            foreach (double[] region in (IEnumerable) leftCutSectionRegions)
            {
              leftCutArea += MathFunctions.GetAreaOfPolygon2D(region);
              // Each region is scaled about origin, x by xScale and y by xScale * yxRatio, and
              // drawn as a closed polyline whose color marks its kind.
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = CutAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            rightCutArea = 0.0;
            foreach (double[] region in (IEnumerable) rightCutSectionRegions)
            {
              rightCutArea += MathFunctions.GetAreaOfPolygon2D(region);
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = CutAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            leftFillArea = 0.0;
            foreach (double[] region in (IEnumerable) leftFillSectionRegions)
            {
              leftFillArea += MathFunctions.GetAreaOfPolygon2D(region);
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = FillAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            rightFillArea = 0.0;
            foreach (double[] region in (IEnumerable) rightFillSectionRegions)
            {
              rightFillArea += MathFunctions.GetAreaOfPolygon2D(region);
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = FillAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            // Subgrade-extra areas are summed but not drawn; they are used only in sizing the area
            // table's columns.
            leftSubgradeExtraArea = 0.0;
            foreach (double[] region in (IEnumerable) leftSubgradeExtraRegions)
              leftSubgradeExtraArea += MathFunctions.GetAreaOfPolygon2D(region);
            rightSubgradeExtraArea = 0.0;
            foreach (double[] region in (IEnumerable) rightSubgradeExtraRegions)
              rightSubgradeExtraArea += MathFunctions.GetAreaOfPolygon2D(region);
            leftSubgradeArea = 0.0;
            foreach (double[] region in (IEnumerable) leftSubgradeRegions)
            {
              leftSubgradeArea += MathFunctions.GetAreaOfPolygon2D(region);
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = SGAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            rightSubgradeArea = 0.0;
            foreach (double[] region in (IEnumerable) rightSubgradeRegions)
            {
              rightSubgradeArea += MathFunctions.GetAreaOfPolygon2D(region);
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = SGAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            // Med regions are drawn in the BK color and med subgrade regions in the SG color.
            // Neither adds to any area summed in this step.
            foreach (double[] region in (IEnumerable) medCutRightRegions)
            {
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = BKAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            foreach (double[] region in (IEnumerable) medFillRightRegions)
            {
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = BKAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            foreach (double[] region in (IEnumerable) medCutLeftRegions)
            {
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.ACIColorIndex = BKAreaACIColor;
              polyline.LayerName = layerName;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            foreach (double[] region in (IEnumerable) medFillLeftRegions)
            {
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = BKAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            foreach (double[] region in (IEnumerable) medSgRegionsB)
            {
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = SGAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            foreach (double[] region in (IEnumerable) medSgRightRegions)
            {
              double[] scaled = MathFunctions.ScalingPoints(region, origin, xScale, xScale * yxRatio, 1.0, false);
              polyline = new DXFLibrary.DXF2dPolylineClass(scaled);
              polyline.LayerName = layerName;
              polyline.ACIColorIndex = SGAreaACIColor;
              polyline.IsClosed = true;
              dxf.AddEntity(polyline);
            }
            // Values follow the header order, each written with three decimals.
            csvLine = chainageRow.Chainage.ToString() + "," + leftCutArea.ToString("#0.000") + "," + rightCutArea.ToString("#0.000") + "," + leftFillArea.ToString("#0.000") + "," + rightFillArea.ToString("#0.000");
            if (generateSubgrade)
              csvLine = csvLine + "," + leftSubgradeArea.ToString("#0.000") + "," + rightSubgradeArea.ToString("#0.000");
            if (addBreakline)
              csvLine = csvLine + "," + medCutLeft.ToString("#0.000") + "," + medCutRight.ToString("#0.000") + "," + medFillLeft.ToString("#0.000") + "," + medFillRight.ToString("#0.000");
            if (generateSubgrade && addBreakline)
              csvLine = csvLine + "," + medSgLeft.ToString("#0.000") + "," + medSgRight.ToString("#0.000");
            BL.WriteFile(this.AreasCSSavePath, csvLine);
            // Chainage totals add both sides; med areas are not included.
            chainageRow.Cut = leftCutArea + rightCutArea;
            chainageRow.Fill = leftFillArea + rightFillArea;
            chainageRow.Subgrade = leftSubgradeArea + rightSubgradeArea;
          }
          catch
          {
            throw;
          }
          // Drawing stage: extents, level grid, label table, point labels and the optional area
          // table, all on this chainage's layer.
          try
          {
            // Extents come only from the scaled sections and ground lines. maxY and the x extents
            // were reset at the start of the chainage.
            minY = double.MaxValue;
            double[] boxMin = (double[]) null;
            double[] boxMax = (double[]) null;
            foreach (double[] section in (IEnumerable) leftSections)
            {
              double[] scaled = MathFunctions.ScalingPoints(section, origin, xScale, xScale * yxRatio, 1.0, false);
              MathFunctions.GetBoundingBox(scaled, false, out boxMin, out boxMax);
              if (minY > boxMin[1])
                minY = boxMin[1];
              if (maxY < boxMax[1])
                maxY = boxMax[1];
              if (minX > boxMin[0])
                minX = boxMin[0];
              if (maxX < boxMax[0])
                maxX = boxMax[0];
            }
            foreach (double[] section in (IEnumerable) rightSections)
            {
              double[] scaled = MathFunctions.ScalingPoints(section, origin, xScale, xScale * yxRatio, 1.0, false);
              MathFunctions.GetBoundingBox(scaled, false, out boxMin, out boxMax);
              if (minY > boxMin[1])
                minY = boxMin[1];
              if (maxY < boxMax[1])
                maxY = boxMax[1];
              if (minX > boxMin[0])
                minX = boxMin[0];
              if (maxX < boxMax[0])
                maxX = boxMax[0];
            }
            double[] leftGroundScaled = MathFunctions.ScalingPoints(leftGround, origin, xScale, xScale * yxRatio, 1.0, false);
            MathFunctions.GetBoundingBox(leftGroundScaled, false, out boxMin, out boxMax);
            if (minY > boxMin[1])
              minY = boxMin[1];
            if (maxY < boxMax[1])
              maxY = boxMax[1];
            if (minX > boxMin[0])
              minX = boxMin[0];
            if (maxX < boxMax[0])
              maxX = boxMax[0];
            double[] rightGroundScaled = MathFunctions.ScalingPoints(rightGround, origin, xScale, xScale * yxRatio, 1.0, false);
            MathFunctions.GetBoundingBox(rightGroundScaled, false, out boxMin, out boxMax);
            if (minY > boxMin[1])
              minY = boxMin[1];
            if (maxY < boxMax[1])
              maxY = boxMax[1];
            if (minX > boxMin[0])
              minX = boxMin[0];
            if (maxX < boxMax[0])
              maxX = boxMax[0];
            // The datum is the lowest scaled y turned back into a level, truncated to a whole
            // number and lowered by 1. With origin y 100, xScale * yxRatio 10 and minY 80, the
            // level is 98 and the datum 97.
            double datumLevel = (double) ((int) (origin[1] + (minY - origin[1]) / (yxRatio * xScale)) - 1);
            double[] labelBase = new double[3];
            labelBase[0] = minX - 2.0 * xScale;
            // Scaled y of the datum, which is also the label table's top edge: in the example, 100
            // + (97 - 100) * 10 = 70. The axis and table start 2 * xScale left of the drawing.
            labelBase[1] = origin[1] + (datumLevel - origin[1]) * yxRatio * xScale;
            // Vertical level axis 0.5 * xScale right of labelBase, running from the datum up to a
            // whole number of level steps above maxY, plus one step.
            polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ labelBase[0] + 0.5 * xScale, labelBase[1], labelBase[0] + 0.5 * xScale, labelBase[1] + (double) (int) ((maxY - labelBase[1]) / (yxRatio * xScale)) * yxRatio * xScale + yxRatio * xScale });
            polyline.LayerName = layerName;
            polyline.ACIColorIndex = BorderACIColor;
            dxf.AddEntity(polyline);
            // One label and tick for each whole level, from the datum up to maxY's level truncated
            // plus 1. Labels are right-aligned just left of the axis, and the first reads like
            // Datum97.000.
            for (double gridLevel = datumLevel; gridLevel <= (double) ((int) (origin[1] + (maxY - origin[1]) / (yxRatio * xScale)) + 1); ++gridLevel)
            {
              double[] position = new double[3]{ labelBase[0] + 0.4 * xScale, origin[1] + (gridLevel - origin[1]) * yxRatio * xScale, 0.0 };
              text = new DXFLibrary.DXFTextClass(position, (gridLevel == datumLevel ? "Datum" : "") + gridLevel.ToString("#0.000"), textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.TextAlignment = DXFLibrary.TextAlignmentOptions.BottomRight;
              text.AlignmentPoint = position;
              dxf.AddEntity(text);
              polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ labelBase[0] + 0.5 * xScale, position[1], labelBase[0] + 0.4 * xScale, position[1] });
              polyline.ACIColorIndex = BorderACIColor;
              polyline.LayerName = layerName;
              dxf.AddEntity(polyline);
            }
            // Four table rows of rowHeight below the datum: formation RL, formation offset,
            // existing RL, existing offset.
            double rowHeight = 10.0 * textHeight;
            double tableWidth = maxX + 2.0 * xScale - labelBase[0];
            double headerWidth = 10.0 * textHeight;
            string[] rowTitles = new string[4]{ "FORMATION", "FORMATION", "EXISTING", "EXISTING" };
            string[] rowUnits = new string[4]{ "RL", "OFFSET", "RL", "OFFSET" };
            for (int row = 0; row < 4; ++row)
            {
              double top = labelBase[1] - (double) row * rowHeight;
              double bottom = labelBase[1] - (double) (row + 1) * rowHeight;
              // Row box from the table's left edge to maxX + 2 * xScale, matching the 2 * xScale
              // margin on the left.
              polyline = new DXFLibrary.DXF2dPolylineClass(new double[8]{ labelBase[0], top, labelBase[0], bottom, labelBase[0] + tableWidth, bottom, labelBase[0] + tableWidth, top });
              polyline.IsClosed = true;
              polyline.ACIColorIndex = BorderACIColor;
              polyline.LayerName = layerName;
              dxf.AddEntity(polyline);
              // Header box, headerWidth wide, left of the row box. The title and unit are
              // right-aligned 0.5 text heights inside its right edge, 1.5 and 3 text heights below
              // the row top.
              polyline = new DXFLibrary.DXF2dPolylineClass(new double[8]{ labelBase[0], top, labelBase[0], bottom, labelBase[0] - headerWidth, bottom, labelBase[0] - headerWidth, top });
              polyline.IsClosed = true;
              polyline.ACIColorIndex = BorderACIColor;
              polyline.LayerName = layerName;
              dxf.AddEntity(polyline);
              text = new DXFLibrary.DXFTextClass(new double[3]{ labelBase[0] - 0.5 * textHeight, top - 1.5 * textHeight, 0.0 }, rowTitles[row], textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.TextAlignment = DXFLibrary.TextAlignmentOptions.BottomRight;
              text.AlignmentPoint = new double[3]{ labelBase[0] - 0.5 * textHeight, top - 1.5 * textHeight, 0.0 };
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ labelBase[0] - 0.5 * textHeight, top - 3.0 * textHeight, 0.0 }, rowUnits[row], textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.TextAlignment = DXFLibrary.TextAlignmentOptions.BottomRight;
              text.AlignmentPoint = new double[3]{ labelBase[0] - 0.5 * textHeight, top - 3.0 * textHeight, 0.0 };
              dxf.AddEntity(text);
            }
            // Ground labels put existing RL in the third row and offset in the fourth. Each text
            // starts at its row's bottom edge and is rotated 90 degrees, so it reads upwards
            // inside that row. A leader runs from the point down to the datum line.
            lastLabelX = 0.0;
            for (int k = 0; k < leftGround.Length / 2; ++k)
            {
              // Skips a point whose scaled x is within textHeight of the last labelled one; the
              // first point is always labelled. With textHeight 0.2 and points at 10.0, 10.15 and
              // 10.5, the middle point gets no label.
              if (k > 0 && Math.Abs(leftGroundScaled[2 * k] - lastLabelX) < textHeight)
                continue;
              lastLabelX = leftGroundScaled[2 * k];
              // Label values are the real level and offset, not the scaled coordinates.
              text = new DXFLibrary.DXFTextClass(new double[3]{ leftGroundScaled[2 * k], labelBase[1] - 3.0 * rowHeight, 0.0 }, leftGround[2 * k + 1].ToString("#0.000"), textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ leftGroundScaled[2 * k], labelBase[1] - 4.0 * rowHeight, 0.0 }, leftGround[2 * k].ToString("#0.000"), textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ leftGroundScaled[2 * k], leftGroundScaled[2 * k + 1], leftGroundScaled[2 * k], labelBase[1] });
              polyline.LayerName = layerName;
              dxf.AddEntity(polyline);
            }
            // The ground line itself, drawn in the ground color.
            polyline = new DXFLibrary.DXF2dPolylineClass(leftGroundScaled);
            polyline.LayerName = layerName;
            polyline.ACIColorIndex = GLACIColor;
            dxf.AddEntity(polyline);
            lastLabelX = 0.0;
            for (int k = 0; k < rightGround.Length / 2; ++k)
            {
              if (k > 0 && Math.Abs(rightGroundScaled[2 * k] - lastLabelX) < textHeight)
                continue;
              lastLabelX = rightGroundScaled[2 * k];
              text = new DXFLibrary.DXFTextClass(new double[3]{ rightGroundScaled[2 * k], labelBase[1] - 3.0 * rowHeight, 0.0 }, rightGround[2 * k + 1].ToString("#0.000"), textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ rightGroundScaled[2 * k], labelBase[1] - 4.0 * rowHeight, 0.0 }, rightGround[2 * k].ToString("#0.000"), textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ rightGroundScaled[2 * k], rightGroundScaled[2 * k + 1], rightGroundScaled[2 * k], labelBase[1] });
              polyline.LayerName = layerName;
              dxf.AddEntity(polyline);
            }
            polyline = new DXFLibrary.DXF2dPolylineClass(rightGroundScaled);
            polyline.ACIColorIndex = GLACIColor;
            polyline.LayerName = layerName;
            dxf.AddEntity(polyline);
            // Formation labels use the first two rows, with the same spacing rule. The formation
            // here already includes any drain joined above.
            double[] leftFormationScaled = MathFunctions.ScalingPoints(leftFormation, origin, xScale, xScale * yxRatio, 1.0, false);
            lastLabelX = 0.0;
            for (int k = 0; k < leftFormation.Length / 2; ++k)
            {
              if (k > 0 && Math.Abs(leftFormationScaled[2 * k] - lastLabelX) < textHeight)
                continue;
              lastLabelX = leftFormationScaled[2 * k];
              text = new DXFLibrary.DXFTextClass(new double[3]{ leftFormationScaled[2 * k], labelBase[1] - rowHeight, 0.0 }, leftFormation[2 * k + 1].ToString("#0.000"), textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ leftFormationScaled[2 * k], labelBase[1] - 2.0 * rowHeight, 0.0 }, leftFormation[2 * k].ToString("#0.000"), textHeight);
              text.LayerName = layerName;
              text.ACIColorIndex = TxLabelsACIColor;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ leftFormationScaled[2 * k], leftFormationScaled[2 * k + 1], leftFormationScaled[2 * k], labelBase[1] });
              polyline.LayerName = layerName;
              dxf.AddEntity(polyline);
            }
            double[] rightFormationScaled = MathFunctions.ScalingPoints(rightFormation, origin, xScale, xScale * yxRatio, 1.0, false);
            lastLabelX = 0.0;
            for (int k = 0; k < rightFormation.Length / 2; ++k)
            {
              if (k > 0 && Math.Abs(rightFormationScaled[2 * k] - lastLabelX) < textHeight)
                continue;
              lastLabelX = rightFormationScaled[2 * k];
              text = new DXFLibrary.DXFTextClass(new double[3]{ rightFormationScaled[2 * k], labelBase[1] - rowHeight, 0.0 }, rightFormation[2 * k + 1].ToString("#0.000"), textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ rightFormationScaled[2 * k], labelBase[1] - 2.0 * rowHeight, 0.0 }, rightFormation[2 * k].ToString("#0.000"), textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              text.Rotation = 90.0;
              dxf.AddEntity(text);
              polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ rightFormationScaled[2 * k], rightFormationScaled[2 * k + 1], rightFormationScaled[2 * k], labelBase[1] });
              polyline.LayerName = layerName;
              dxf.AddEntity(polyline);
            }
            // Toe x uses the ScalingPoints scaling written out: origin x plus the distance from it
            // times xScale. The toe's level and offset go into the formation rows.
            double leftToeX = origin[0] + (leftToe[0] - origin[0]) * xScale;
            text = new DXFLibrary.DXFTextClass(new double[3]{ leftToeX, labelBase[1] - 1.0 * rowHeight, 0.0 }, leftToe[1].ToString("#0.000"), textHeight);
            text.ACIColorIndex = TxLabelsACIColor;
            text.LayerName = layerName;
            text.Rotation = 90.0;
            dxf.AddEntity(text);
            text = new DXFLibrary.DXFTextClass(new double[3]{ leftToeX, labelBase[1] - 2.0 * rowHeight, 0.0 }, leftToe[0].ToString("#0.000"), textHeight);
            text.ACIColorIndex = TxLabelsACIColor;
            text.LayerName = layerName;
            text.Rotation = 90.0;
            dxf.AddEntity(text);
            // Leader from the toe's scaled level down to the datum line, with y scaled by xScale *
            // yxRatio like every other level.
            polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ leftToeX, origin[1] + (leftToe[1] - origin[1]) * yxRatio * xScale, leftToeX, labelBase[1] });
            polyline.LayerName = layerName;
            dxf.AddEntity(polyline);
            double rightToeX = origin[0] + (rightToe[0] - origin[0]) * xScale;
            text = new DXFLibrary.DXFTextClass(new double[3]{ rightToeX, labelBase[1] - 1.0 * rowHeight, 0.0 }, rightToe[1].ToString("#0.000"), textHeight);
            text.ACIColorIndex = TxLabelsACIColor;
            text.LayerName = layerName;
            text.Rotation = 90.0;
            dxf.AddEntity(text);
            text = new DXFLibrary.DXFTextClass(new double[3]{ rightToeX, labelBase[1] - 2.0 * rowHeight, 0.0 }, rightToe[0].ToString("#0.000"), textHeight);
            text.ACIColorIndex = TxLabelsACIColor;
            text.LayerName = layerName;
            text.Rotation = 90.0;
            dxf.AddEntity(text);
            polyline = new DXFLibrary.DXF2dPolylineClass(new double[4]{ rightToeX, origin[1] + (rightToe[1] - origin[1]) * yxRatio * xScale, rightToeX, labelBase[1] });
            polyline.LayerName = layerName;
            dxf.AddEntity(polyline);
            // Area table half a row under the label table, with LEFT and RIGHT columns. Its rows
            // are cut, fill (EMB), subgrade when enabled, and the summed med areas when breaklines
            // are on.
            if (ShowAreaValues)
            {
              double[] areas = new double[8]{ leftSubgradeExtraArea, rightSubgradeExtraArea, leftSubgradeArea, rightSubgradeArea, leftFillArea, rightFillArea, leftCutArea, rightCutArea };
              Array.Sort<double>(areas);
              Array.Reverse((Array) areas);
              // The right column's offset comes from the largest of the eight areas, formatted:
              // its character count times 2 * textHeight. For 123.456 that is 7 characters, so the
              // column sits 2.8 from the table's left edge.
              double widestValue = (double) areas[0].ToString("#00.000").Length;
              double rowOffset = 0.0;
              double leftColumn = 5.0 * textHeight;
              double rightColumn = widestValue * 2.0 * textHeight;
              double[] tableOrigin = new double[3]{ labelBase[0], labelBase[1] - 4.5 * rowHeight, 0.0 };
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + leftColumn, tableOrigin[1] - rowOffset, 0.0 }, "LEFT", textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + rightColumn, tableOrigin[1] - rowOffset, 0.0 }, "RIGHT", textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              // The first value row sits 1.7 text heights below the heading, and each further row
              // 1.4 below the one before.
              rowOffset = 1.7 * textHeight;
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0], tableOrigin[1] - rowOffset, 0.0 }, "Cut:", textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + leftColumn, tableOrigin[1] - rowOffset, 0.0 }, leftCutArea.ToString("#0.000"), textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + rightColumn, tableOrigin[1] - rowOffset, 0.0 }, rightCutArea.ToString("#0.000"), textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              rowOffset += 1.4 * textHeight;
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0], tableOrigin[1] - rowOffset, 0.0 }, "EMB:", textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + leftColumn, tableOrigin[1] - rowOffset, 0.0 }, leftFillArea.ToString("#0.000"), textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + rightColumn, tableOrigin[1] - rowOffset, 0.0 }, rightFillArea.ToString("#0.000"), textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              dxf.AddEntity(text);
              if (generateSubgrade)
              {
                rowOffset += 1.4 * textHeight;
                text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0], tableOrigin[1] - rowOffset, 0.0 }, "SG:", textHeight);
                text.ACIColorIndex = TxLabelsACIColor;
                text.LayerName = layerName;
                dxf.AddEntity(text);
                text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + leftColumn, tableOrigin[1] - rowOffset, 0.0 }, leftSubgradeArea.ToString("#0.000"), textHeight);
                text.ACIColorIndex = TxLabelsACIColor;
                text.LayerName = layerName;
                dxf.AddEntity(text);
                text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + rightColumn, tableOrigin[1] - rowOffset, 0.0 }, rightSubgradeArea.ToString("#0.000"), textHeight);
                text.ACIColorIndex = TxLabelsACIColor;
                text.LayerName = layerName;
                dxf.AddEntity(text);
              }
              if (addBreakline)
              {
                rowOffset += 1.4 * textHeight;
                text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0], tableOrigin[1] - rowOffset, 0.0 }, "BL:", textHeight);
                text.ACIColorIndex = TxLabelsACIColor;
                text.LayerName = layerName;
                dxf.AddEntity(text);
                // Each side's BL value sums its four med areas: cut, subgrade-extra, fill and
                // subgrade.
                text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + leftColumn, tableOrigin[1] - rowOffset, 0.0 }, (medCutLeft + medSgAreaA + medFillLeft + medSgLeft).ToString("#0.000"), textHeight);
                text.ACIColorIndex = TxLabelsACIColor;
                text.LayerName = layerName;
                dxf.AddEntity(text);
                text = new DXFLibrary.DXFTextClass(new double[3]{ tableOrigin[0] + rightColumn, tableOrigin[1] - rowOffset, 0.0 }, (medCutRight + medSgAreaB + medFillRight + medSgRight).ToString("#0.000"), textHeight);
                text.ACIColorIndex = TxLabelsACIColor;
                text.LayerName = layerName;
                dxf.AddEntity(text);
              }
              // Chainage title at twice the text height, one level step above maxY, at the scaled
              // position of offset 0. It is drawn only when area values are shown.
              text = new DXFLibrary.DXFTextClass(new double[3]{ origin[0] + -origin[0] * xScale, maxY + yxRatio * xScale, 0.0 }, "CH:-" + Convert.ToDouble(layerName).ToString("#0.0"), 2.0 * textHeight);
              text.ACIColorIndex = TxLabelsACIColor;
              text.LayerName = layerName;
              text.TextAlignment = DXFLibrary.TextAlignmentOptions.BottomLeft;
              text.AlignmentPoint = new double[3]{ origin[0] + -origin[0] * xScale, maxY + yxRatio * xScale, 0.0 };
              dxf.AddEntity(text);
            }
          }
          catch
          {
            // Any error while drawing is replaced by this message.
            throw new Exception("Error while creating DXF objects.");
          }
          // Progress runs up to 99 across the chainages. The 3rd of 7 gives 3 * 99 / 7 = 42 in
          // integer division.
          bgw.ReportProgress(processed * 99 / totalChainages, (processed * 99 / totalChainages).ToString());
        }
        // After the loop, progress stays at 99 until the file is written. One more cancellation
        // check runs, then the single DXF file holding every chainage's layer is created, and
        // progress goes to 100.
        bgw.ReportProgress(99, 99);
        if (bgw.CancellationPending)
          return;
        dxf.CreateFile(this.DxfFilePath);
        bgw.ReportProgress(100, 100);
      }
      catch
      {
        // Any failure ends the run and propagates to the caller.
        throw;
      }
    }
  }
}

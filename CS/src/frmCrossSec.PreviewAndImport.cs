/*
 * Draws a preview of the selected cross-section template (top, slope or drain) on a WinForms
 * panel. It also imports comma-separated chainage, offset and level points into the form's typed
 * dataset, and prepares a layer in an AutoCAD drawing. Graph reads the template rows for the
 * chosen definition, fits their widths to the panel and draws each side outward from the centre
 * line, with slope labels and dimension lines showing cumulative distance. The two GetData
 * overloads read a file line by line, create or reuse a coordinate group and one chainage row per
 * distinct chainage, then either add points or overwrite existing ones when the user agrees to
 * replace. ManagerLayer finds or creates a prefixed layer in the active AutoCAD document and makes
 * it current. Graph leaves its results in the form's gr, Scale, OX, OY, Chainage, dvLeft and
 * dvRight fields, and these keep the values from the last preview.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Autodesk.AutoCAD.Interop.Common;

namespace CS
{
    public partial class frmCrossSec : System.Windows.Forms.Form
    {
        /// <summary>
        /// Redraws the preview for the ddlDefinition choice ("TOP", "SLOPE" or "DRAIN") and the
        /// template in ddlTemplate. It draws on a new Graphics taken from the panel. Any exception
        /// ends the drawing silently and leaves on screen whatever was already drawn.
        /// </summary>
        private void Graph(System.Windows.Forms.Panel pnlVal)
        {
            try
            {
                decimal Ysc;
                decimal Xsc;
                decimal Cxr;
                decimal Cyr;

                Xsc = (pnlVal.Width / 25);
                Ysc = (pnlVal.Height / 25);
                Cxr = (pnlVal.Width / 2);
                Cyr = (pnlVal.Height / 2);
                // OX and OY hold the panel centre in pixels using integer division, so a panel 501
                // px wide gives OX 250.
                this.OX = pnlVal.Width / 2;
                this.OY = pnlVal.Height / 2;
                float Ymin = pnlVal.Width / 100;
                float Xmin = pnlVal.Height / 100;
                // Scale starts at 25 px per unit. TOP and DRAIN replace it with a width fitted to
                // the template, and SLOPE with a fifth of the panel width.
                this.Scale = 25;
                float Ly = 1;
                // The previous Graphics is disposed before a new one is taken, so repeated redraws
                // release the old one.
                if (this.gr != null) this.gr.Dispose();
                this.gr = pnlVal.CreateGraphics();
                this.gr.Clear(System.Drawing.Color.Black);
                // A vertical reference line in OtherPen runs at the panel centre, from two thirds
                // of the height up to the top edge.
                gr.DrawLine(this.OtherPen, pnlVal.Width / 2, (pnlVal.Height * 2) / 3, pnlVal.Width / 2, 0);
                string strVal = "";
                int i = 0;
                int y = 0;
                if (Ly >= 1) y = System.Convert.ToInt32(pnlVal.Height * Ly); else y = System.Convert.ToInt32((pnlVal.Height * Ly) * 10);
                // Height * 3 / 3 is integer arithmetic and equals Height, so TopLevel sits 75 px
                // above the bottom edge. SLOPE moves it to mid-height, which is also where its
                // slope lines start.
                float TopLevel = (pnlVal.Height * 3) / 3 - 75;
                if (ddlDefinition.SelectedItem.ToString() == "TOP") TopLevel = (pnlVal.Height * 3) / 3 - 75;
                else if (ddlDefinition.SelectedItem.ToString() == "SLOPE") TopLevel = pnlVal.Height / 2;
                else if (ddlDefinition.SelectedItem.ToString() == "DRAIN") TopLevel = (pnlVal.Height * 3) / 3 - 75;
                for (int k = 0; k <= y;k+= System.Convert.ToInt32(this.Scale))
                {
                    strVal = System.Convert.ToString(i * Ly);
                    i++;
                 }
                i = 0;
                for (int k = 0; k < y;k += System.Convert.ToInt32(this.Scale))
                {
                    strVal = System.Convert.ToString((Ly * i));
                    i++;
                }
                this.penlines.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // The dotted line marks the top level across the panel, and penl drops the centre
                // line from that level to the bottom edge.
                gr.DrawLine(this.penlines, pnlVal.Width / 100, System.Convert.ToInt32(TopLevel), pnlVal.Width, System.Convert.ToInt32(TopLevel));
                gr.DrawLine(this.penl, pnlVal.Width / 2, System.Convert.ToInt32(TopLevel), pnlVal.Width / 2, pnlVal.Height);


                // yellowPen draws template segments, dashPen the arrow-headed dimension and
                // extension lines, and drOverPen the median breaklines. All three are disposed at
                // the end of a run that throws nothing.
                Pen yellowPen = new Pen(Color.Yellow);
                yellowPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                yellowPen.Width = 3;

              
                Pen dashPen = new Pen(Color.White);
                dashPen.Width = 0.75F;
                dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                dashPen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                dashPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                Pen drOverPen = new Pen(Color.DarkRed);
                drOverPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                drOverPen.Width = 3;

                if (ddlDefinition.SelectedItem.ToString() == "TOP")
                {
                    // The widest left and right lengths of the template bound the drawing width.
                    // Rows are matched on the template's SelectedValue in the TID filter, and with
                    // no rows the maximum stays 0.
                    DataRow[] rLeft = dsCSData.TDL.Select("TID='" + this.ddlTemplate.SelectedValue + "'");
                    double Lval = 0.0;
                    foreach (DataRow r in rLeft)
                    {
                        CSData.TDLRow rl = (CSData.TDLRow)r;
                        if (Lval < rl.Length)
                        {
                            Lval = rl.Length;
                        }
                    }
                    DataRow[] rRight = dsCSData.TDR.Select("TID='" + this.ddlTemplate.SelectedValue + "'");
                    double Rval = 0.0;
                    foreach (DataRow r in rRight)
                    {
                        CSData.TDRRow rr = (CSData.TDRRow)r;
                        if (Rval < rr.Length)
                        {
                            Rval = rr.Length;
                        }
                    }

                    // Each side is drawn out from the centreline, so the total width is twice the
                    // wider side, with 10% extra margin, and twice the wider breakline offset. For
                    // example, left 7.5 and right 5 give 15 + 1.5 = 16.5 units.
                    float TotalWidth = (float)(2 * Math.Max(Rval, Lval) * 110 / 100);

                    // The breakline offsets widen the fit even when chkAddBreakline is unchecked.
                    // A text that is not a number throws here and ends the drawing.
                    TotalWidth += (float)(2 * Math.Max(System.Convert.ToDouble(this.txtBLeftBreaklineOffset.Text), System.Convert.ToDouble(this.txtBRightBreaklineOffset.Text)));

                    // Scale is pixels per length unit: a 660 px panel and a total width of 16.5
                    // give 40 px per unit.
                    this.Scale = pnlVal.Width / TotalWidth;

                    // These are the tables' shared DefaultView objects, so the sort and TID filter
                    // set here stay on those tables after the preview. When ddlTemplate has no
                    // text, the filter is left as it was, which may be from an earlier call.
                    this.dvLeft = dsCSData.TDL.DefaultView;
                    this.dvRight = dsCSData.TDR.DefaultView;
                    this.dvLeft.Sort = "Length ASC";
                    this.dvRight.Sort = "Length ASC";
                    if (this.ddlTemplate.Text != "")
                    {
                        this.dvLeft.RowFilter = "TID='" + this.ddlTemplate.SelectedValue + "'";
                        this.dvRight.RowFilter = "TID='" + this.ddlTemplate.SelectedValue + "'";
                    }
                    int linex;
                    int xlinex ;
                    int lx = pnlVal.Width;
                    float ly = TopLevel;

                    // k counts dimension rows. Each dimension line is drawn 25 * k px above the
                    // current level, so successive dimensions stack upward.
                    int k = 1;

                    this.Chainage = 0;
                    float slopeRise = 0;
                    int offsetx = 0;
                    float segmentWidth = 0;

                      // The left side starts 2 px left of centre and the right side 2 px right of
                      // it, leaving a gap at the centre line.
                      linex = pnlVal.Width / 2 -2;
                      xlinex = pnlVal.Width / 2 +2;
                        
               
                        // The median breakline is drawn flat (slopeRise is 0 here) before
                        // the left segments. Its dimension uses row k = 1, which pushes the
                        // segment dimensions up one row.
                        if (chkAddBreakline.Checked)
                        {
                            segmentWidth = (float)System.Convert.ToDouble(this.txtBLeftBreaklineOffset.Text);
                            gr.DrawLine(drOverPen, linex, ly, System.Convert.ToInt32(linex - (segmentWidth * Scale)), ly - slopeRise);
                           
                            	    gr.DrawString("Median", stringFont, textBrush, System.Convert.ToInt32(linex - (segmentWidth * Scale)), ly - 15);
                            ly -= slopeRise;
                            this.Chainage += segmentWidth;
                         
                            strVal = Chainage.ToString("0.00");
                            offsetx = (pnlVal.Width / 2 -5 + System.Convert.ToInt32(linex - (segmentWidth * Scale)))/2;
                            gr.DrawLine(dashPen, pnlVal.Width / 2 - 5, System.Convert.ToInt32(ly - 25 * k), offsetx +20, System.Convert.ToInt32(ly - 25 * k));

                            gr.DrawLine(dashPen, offsetx-5, System.Convert.ToInt32(ly - 25 * k), System.Convert.ToInt32(linex - (segmentWidth * Scale)), System.Convert.ToInt32(ly - 25 * k));
                            gr.DrawString(strVal, stringFont, textBrush, offsetx-5, System.Convert.ToInt32(ly - 25 * k)-7);
                            linex = System.Convert.ToInt32((linex - (segmentWidth * Scale)-2));
                            gr.DrawLine(dashPen, linex, System.Convert.ToInt32(ly - 25 * k), linex, ly);
                            k++;
                        }
                        // Chainage is reset after the breakline. Left row widths are therefore
                        // measured from the centre, not from the breakline end, even though
                        // drawing continues from linex beyond it.
                        this.Chainage = 0;
                        foreach (DataRowView r in dvLeft)
                        {
                            CSData.TDLRow rl = (CSData.TDLRow)r.Row;
                            // The "%" is removed, so "2%" parses as 2. The vertical rise depends on
                            // the current y (ly) rather than the segment width. With ly 325 and
                            // "2%", the rise is 325 * 0.02 / 2 = 3.25 px. A text that is not a
                            // number throws, and the whole drawing is dropped.
                            slopeRise = ly * ((float)System.Convert.ToDecimal(rl.Slope.Replace("%", "")) / 100) / 2;
                            // Lengths are cumulative from the centre and sorted ascending, so a
                            // segment's width is its Length minus the running Chainage. For
                            // example, lengths 3 and 7.5 give widths 3 and 4.5.
                            segmentWidth = (float)rl.Length - (float)Chainage;
                            // Each segment runs left from linex by width times Scale and ends
                            // slopeRise higher, because screen y grows downward.
                            gr.DrawLine(yellowPen, linex, ly, System.Convert.ToInt32(linex - (segmentWidth  * Scale)), ly - slopeRise);
                            gr.DrawString(rl.Slope, stringFont, textBrush, System.Convert.ToInt32(linex - (segmentWidth  * Scale)), ly - slopeRise);
                            ly -= slopeRise;
                            this.Chainage += segmentWidth;
                          
                            strVal = Chainage.ToString("0.00");
                            // offsetx lies midway between centre less 5 px and the segment end.
                            // With centre 330 and end 250 it is (325 + 250) / 2 = 287. The
                            // dimension is drawn as two dashed pieces, leaving a gap from offsetx
                            // - 5 to offsetx + 20 where the cumulative Chainage text sits.
                            offsetx = (pnlVal.Width / 2 - 5 + System.Convert.ToInt32(linex - (segmentWidth * Scale))) / 2;
                            gr.DrawLine(dashPen, pnlVal.Width / 2 - 5, System.Convert.ToInt32(ly - 25 * k), offsetx + 20, System.Convert.ToInt32(ly - 25 * k));

                            gr.DrawLine(dashPen, offsetx - 5, System.Convert.ToInt32(ly - 25 * k), System.Convert.ToInt32(linex - (segmentWidth * Scale)), System.Convert.ToInt32(ly - 25 * k));
                            gr.DrawString(strVal, stringFont, textBrush, offsetx - 5, System.Convert.ToInt32(ly - 25 * k) - 7);
                            // The next segment starts 2 px further left, and a dashed extension
                            // line drops from the dimension row to the new level at that x.
                            linex = System.Convert.ToInt32((linex - (segmentWidth * Scale)-2));
                            gr.DrawLine(dashPen, linex, System.Convert.ToInt32(ly - 25 * k), linex, ly);
                            k++;
                        }
                        // The right side restarts from TopLevel with k at 1 and no rise, so both
                        // sides share the same base level and dimension rows.
                        k = 1;
                        ly = TopLevel;
                        this.Chainage = 0;
                        slopeRise = 0;
                        if (chkAddBreakline.Checked)
                        {
                            // The right breakline is drawn flat like the left one but without a
                            // "Median" label. Its text gap runs from offsetx - 5 to offsetx + 10.
                            segmentWidth = (float)System.Convert.ToDouble(this.txtBRightBreaklineOffset.Text);
                            gr.DrawLine(drOverPen, xlinex, ly, System.Convert.ToInt32(xlinex + (segmentWidth * Scale)), ly - slopeRise);
                            ly -= slopeRise;
                            this.Chainage += segmentWidth;
                         
                            strVal = Chainage.ToString("0.00");
                            offsetx = (pnlVal.Width / 2 + 5 + System.Convert.ToInt32(xlinex + (segmentWidth * Scale))) / 2;
                            gr.DrawLine(dashPen, pnlVal.Width / 2 + 5, System.Convert.ToInt32(ly - 25 * k), offsetx - 5, System.Convert.ToInt32(ly - 25 * k));

                            gr.DrawLine(dashPen, offsetx + 10, System.Convert.ToInt32(ly - 25 * k), System.Convert.ToInt32(xlinex + (segmentWidth * Scale)), System.Convert.ToInt32(ly - 25 * k));
                            gr.DrawString(strVal, stringFont, textBrush, offsetx - 5, System.Convert.ToInt32(ly - 25 * k) - 7);
                            xlinex = System.Convert.ToInt32(xlinex + (segmentWidth  * Scale + 2));
                            gr.DrawLine(dashPen, xlinex, System.Convert.ToInt32(ly - 25 * k), xlinex, ly);
                            k++;
                        }
                        this.Chainage = 0;
                        foreach (DataRowView r in dvRight)
                        {
                            CSData.TDRRow rl = (CSData.TDRRow)r.Row;
                            // The right rows use the same slope rule and cumulative widths as the
                            // left, mirrored to grow rightward from xlinex.
                            slopeRise = ly * ((float)System.Convert.ToDecimal(rl.Slope.Replace("%", "")) / 100) / 2;
                            segmentWidth = (float)rl.Length - (float)Chainage;
                            gr.DrawLine(yellowPen, xlinex, ly, System.Convert.ToInt32(xlinex + (segmentWidth * Scale)), ly - slopeRise);
                            // On this side the slope text is placed at the segment start, whereas
                            // the left side places it at the segment end.
                            gr.DrawString(rl.Slope, stringFont, textBrush, xlinex, ly - slopeRise);
                            ly -= slopeRise;
                            this.Chainage += segmentWidth;
                 
                            strVal = Chainage.ToString("0.00");
                            offsetx = (pnlVal.Width / 2 + 5 + System.Convert.ToInt32(xlinex + (segmentWidth * Scale))) / 2;
                            // Here the label at offsetx + 5 sits in the gap between the piece
                            // ending at offsetx + 5 and the piece starting at offsetx + 30.
                            gr.DrawLine(dashPen, pnlVal.Width / 2 + 5, System.Convert.ToInt32(ly - 25 * k), offsetx + 5, System.Convert.ToInt32(ly - 25 * k));

                            gr.DrawLine(dashPen, offsetx + 30, System.Convert.ToInt32(ly - 25 * k), System.Convert.ToInt32(xlinex + (segmentWidth * Scale)), System.Convert.ToInt32(ly - 25 * k));
                            gr.DrawString(strVal, stringFont, textBrush, offsetx + 5, System.Convert.ToInt32(ly - 25 * k) - 7);
                            xlinex = System.Convert.ToInt32((xlinex + (segmentWidth * Scale +2)));
                            gr.DrawLine(dashPen, xlinex, System.Convert.ToInt32(ly - 25 * k), xlinex, ly);
                            k++;
                        }

                        System.Drawing.Font fontLabel = new System.Drawing.Font("Verdana", 10, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

                        // Side captions sit at a quarter and three quarters of the panel width, 25
                        // px below the top level.
                        gr.DrawString("Left", fontLabel, textBrush, (pnlVal.Width/4)-5, TopLevel + 25);
                        gr.DrawString("Right", fontLabel, textBrush, (pnlVal.Width*3/4)-5, TopLevel + 25);
                        fontLabel.Dispose();

                }
                else if (ddlDefinition.SelectedItem.ToString() == "SLOPE")
                {
                    // Each slope line spans one Scale horizontally. A 500 px panel gives Scale
                    // 100, so every left line ends at x 150 and every right line at x 350.
                    this.Scale = pnlVal.Width / 5;

                    this.dvLeft = dsCSData.SDL.DefaultView;
                    this.dvRight = dsCSData.SDR.DefaultView;

                    // The end cap puts the arrowhead at the outer end, since every line is drawn
                    // from the centre outward.
                    yellowPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                    System.Drawing.Font labelsFont = new System.Drawing.Font("Verdana", 10, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

                    // Without ddlTemplate text only the base lines appear; the SID filter, sort
                    // and both loops run only for a selected template.
                    if (ddlTemplate.Text!="")
                    {
                        this.dvLeft.RowFilter = "SID='" + this.ddlTemplate.SelectedValue + "'";
                        this.dvRight.RowFilter = "SID='" + this.ddlTemplate.SelectedValue + "'";
                        this.dvLeft.Sort = "Length ASC";
                        this.dvRight.Sort = "Length ASC";

                        float Rise = 0;
                        float EndY = 0;
                        float CentreX = pnlVal.Width / 2;
                        float CentreY = pnlVal.Height / 2;
                        
                        foreach (DataRowView r in this.dvLeft)
                        {
                            // Scale * 100 / 100 equals Scale, so NextX does not depend on the row.
                            // All rows on one side share one end x and differ only in EndY.
                            int NextX = Convert.ToInt32(pnlVal.Width / 2 - (this.Scale * (100) / 100));
                            CSData.SDLRow rl = (CSData.SDLRow)r.Row;
                            // The "%" is removed, so "50%" gives half of Scale in pixels.
                            Rise = (float)(this.Scale * Convert.ToDouble(rl.Slope.Replace("%", "")) / 100);
                            // Cut is drawn upward from the midpoint and Fill downward. Any other
                            // SlopeType keeps the previous row's EndY, or 0 for the first
                            // row.
                            if (rl.SlopeType == "Cut") EndY = Convert.ToInt32(pnlVal.Height / 2 - Rise);
                            else if (rl.SlopeType == "Fill") EndY = Convert.ToInt32(pnlVal.Height / 2 + Rise);
                            // Every line starts at the panel centre, which in this mode is also
                            // TopLevel.
                            gr.DrawLine(yellowPen, Convert.ToInt32(CentreX), Convert.ToInt32(CentreY), NextX, Convert.ToInt32(EndY));
                            gr.DrawString(rl.SlopeType + " >> " + rl.Slope.ToString(), labelsFont, textBrush, NextX, Convert.ToInt32(EndY));
                          

                        }
                        // Only Rise is reset here. EndY carries over from the last left row, so a
                        // first right row whose SlopeType is neither Cut nor Fill reuses that
                        // value.
                        Rise = 0;
                        foreach (DataRowView r in this.dvRight)
                        {
                            int NextX = Convert.ToInt32(pnlVal.Width / 2 + (this.Scale * (100) / 100));
                            CSData.SDRRow rr = (CSData.SDRRow)r.Row;
                            Rise = (float)(this.Scale * Convert.ToDouble(rr.Slope.Replace("%", "")) / 100);
                            if (rr.SlopeType == "Cut") EndY = Convert.ToInt32(pnlVal.Height / 2 - Rise);
                            else if (rr.SlopeType == "Fill") EndY = Convert.ToInt32(pnlVal.Height / 2 + Rise);
                            gr.DrawLine(yellowPen, Convert.ToInt32(CentreX), Convert.ToInt32(CentreY), NextX, Convert.ToInt32(EndY));
                            gr.DrawString(rr.SlopeType + " >> " + rr.Slope.ToString(), labelsFont, textBrush, NextX, Convert.ToInt32(EndY));
                       
                        }
                        // In slope mode the side captions sit 30 px above the bottom edge.
                        gr.DrawString("Left", labelsFont, textBrush, (pnlVal.Width/4)-5, pnlVal.Height-30);
                        gr.DrawString("Right", labelsFont, textBrush, (pnlVal.Width*3/4)-5, pnlVal.Height-30);
                    }
                    // The label font is disposed whether or not a template was drawn.
                    labelsFont.Dispose();
                }
                else if (ddlDefinition.SelectedItem.ToString() == "DRAIN")
                {
                    // The drain template is fitted like the top template, from the widest
                    // DID-matching left and right lengths plus 10% margin, but with no breakline
                    // allowance.
                    DataRow[] rLeft = dsCSData.DDL.Select("DID='" + this.ddlTemplate.SelectedValue + "'");
                    double Lval = 0.0;
                    foreach (DataRow r in rLeft)
                    {
                        CSData.DDLRow rl = (CSData.DDLRow)r;
                        if (Lval < rl.Length)
                        {
                            Lval = rl.Length;
                        }
                    }
                    DataRow[] rRight = dsCSData.DDR.Select("DID='" + this.ddlTemplate.SelectedValue + "'");
                    double Rval = 0.0;
                    foreach (DataRow r in rRight)
                    {
                        CSData.DDRRow rr = (CSData.DDRRow)r;
                        if (Rval < rr.Length)
                        {
                            Rval = rr.Length;
                        }
                    }

                    float TotalWidth = (float)(2 * Math.Max(Rval, Lval) * 110 / 100);

                    this.Scale = pnlVal.Width / TotalWidth;

                    // As in TOP, the sort and DID filter stay on the tables' shared default views.
                    this.dvLeft = dsCSData.DDL.DefaultView;
                    this.dvRight = dsCSData.DDR.DefaultView;
                    this.dvLeft.Sort = "Length ASC";
                    this.dvRight.Sort = "Length ASC";
                    if (ddlTemplate.Text != "")
                    {
                        this.dvLeft.RowFilter = "DID='" + this.ddlTemplate.SelectedValue + "'";
                        this.dvRight.RowFilter = "DID='" + this.ddlTemplate.SelectedValue + "'";
                    }
                    // No breakline is drawn here, so segments start right beside the centre gap.
                    int linex = pnlVal.Width / 2 -2;
                    int xlinex = pnlVal.Width / 2 +2;
                    int lx = pnlVal.Width;
                    float ly = TopLevel;

                    int k = 1;

                    this.Chainage = 0;
                    float slopeRise = 0;
                    int offsetx = 0;
                    float segmentWidth = 0;

                        this.Chainage = 0;
                        foreach (DataRowView r in dvLeft)
                        {
                            CSData.DDLRow rl = (CSData.DDLRow)r.Row;
                            // Drain slopes rise a tenth as much as top slopes. With ly 325 and
                            // "2%", slopeRise is 325 * 0.02 / 20 = 0.325 px.
                            slopeRise = ly * ((float)System.Convert.ToDecimal(rl.Slope.Replace("%", "")) / 100) / 20;
                            segmentWidth = (float)rl.Length - (float)Chainage;
                            gr.DrawLine(yellowPen, linex, ly, System.Convert.ToInt32(linex - (segmentWidth * Scale)), ly - slopeRise);

                            gr.DrawString(rl.Slope, stringFont, textBrush, System.Convert.ToInt32(linex - (segmentWidth  * Scale)), ly - slopeRise);
                            ly -= slopeRise;
                            this.Chainage += segmentWidth;
                         
                            strVal = Chainage.ToString("0.00");
                            offsetx = (pnlVal.Width / 2 - 5 + System.Convert.ToInt32(linex - (segmentWidth * Scale))) / 2;
                            // The two dashed pieces are drawn in the reverse order from TOP. The
                            // centre piece reaches offsetx + 22, so the text gap runs from offsetx
                            // - 5 to offsetx + 22.
                            gr.DrawLine(dashPen,  offsetx - 5, System.Convert.ToInt32(ly - 25 * k), System.Convert.ToInt32(linex - (segmentWidth * Scale)) , System.Convert.ToInt32(ly - 25 * k));

                            gr.DrawLine(dashPen, pnlVal.Width / 2 - 5, System.Convert.ToInt32(ly - 25 * k), offsetx +22, System.Convert.ToInt32(ly - 25 * k));
                            gr.DrawString(strVal, stringFont, textBrush, offsetx-5, System.Convert.ToInt32(ly - 25 * k)-7);

                            linex = System.Convert.ToInt32((linex - (segmentWidth * Scale)-2));                            
                            gr.DrawLine(dashPen, linex, System.Convert.ToInt32(ly - 25 * k), linex, ly);
                            k++;
                        }
                        // The right side restarts from TopLevel, with k at 1 and Chainage at 0.
                        k = 1;
                        ly = TopLevel;
                        this.Chainage = 0;
                        slopeRise = 0;                       
                      
                        this.Chainage = 0;
                        foreach (DataRowView r in dvRight)
                        {
                            CSData.DDRRow rl = (CSData.DDRRow)r.Row;
                            // Right drain rows use the same divide-by-20 rise and cumulative
                            // widths, growing rightward from xlinex.
                            slopeRise = ly * ((float)System.Convert.ToDecimal(rl.Slope.Replace("%", "")) / 100) / 20;
                            segmentWidth = (float)rl.Length - (float)Chainage;
                            gr.DrawLine(yellowPen, xlinex, ly, System.Convert.ToInt32(xlinex + (segmentWidth * Scale)), ly - slopeRise);
                            gr.DrawString(rl.Slope, stringFont, textBrush, xlinex, ly - slopeRise);
                            ly -= slopeRise;
                            this.Chainage += segmentWidth;
                          
                            strVal = Chainage.ToString("0.00");
                            offsetx = (pnlVal.Width / 2 + 5 + System.Convert.ToInt32(xlinex + (segmentWidth * Scale))) / 2;
                            gr.DrawLine(dashPen, pnlVal.Width / 2 + 5, System.Convert.ToInt32(ly - 25 * k), offsetx + 5, System.Convert.ToInt32(ly - 25 * k));

                            gr.DrawLine(dashPen, offsetx + 30, System.Convert.ToInt32(ly - 25 * k), System.Convert.ToInt32(xlinex + (segmentWidth* Scale)), System.Convert.ToInt32(ly - 25 * k));
                            gr.DrawString(strVal, stringFont, textBrush, offsetx + 5, System.Convert.ToInt32(ly - 25 * k)-7);                          
                            xlinex = System.Convert.ToInt32(xlinex + (segmentWidth * Scale +2));
                            gr.DrawLine(dashPen, xlinex, System.Convert.ToInt32(ly - 25 * k), xlinex, ly);
                            k++;
                        }

                        System.Drawing.Font fontLabel = new System.Drawing.Font("Verdana", 10, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

                        // Drain captions sit 20 px above the bottom edge.
                        gr.DrawString("Left", fontLabel, textBrush, (pnlVal.Width/4)-5, pnlVal.Height-20);
                        gr.DrawString("Right", fontLabel, textBrush, (pnlVal.Width*3/4)-5, pnlVal.Height-20);
                        fontLabel.Dispose();

                }
                // The pens are freed only on this normal path; an exception skips straight to the
                // empty catch.
                yellowPen.Dispose(); dashPen.Dispose(); drOverPen.Dispose();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Imports points from a comma-separated file into the Coords table under a group named
        /// from LineType: 1 gives "GL", 2 gives "FL" and any other value gives "L". Each line is
        /// read as chainage, offset and RL from its first three fields, in that order.
        /// </summary>
        private void GetData(string Path, int ChainageColIndex, int OffsetColIndex, int RLColIndex, System.Int16 LineType)
        {
            
            System.IO.StreamReader iFile = null;
            string strdata = null;
            string[] str = null;
            CSData.ChinageRow dRow = null;
            CSData.CoordsGroupRow gDataRow = null;
            string LineDescription = "L";
            if (LineType==1)
                LineDescription = "GL";
            else if (LineType==2)
                    LineDescription = "FL";
            
          
             // If a group with that name already exists, the user chooses between replacing its
             // points and abandoning the import. Answering No returns before the file is opened.
             DataRow[] drs = dsCSData.CoordsGroup.Select("GroupName='" + LineDescription + "'");
            bool IsNew = true;
            if (drs.Length > 0)
            {
                if (MessageBox.Show(LineDescription + " data already exists. do you want replace", AppName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                     gDataRow = (CSData.CoordsGroupRow)drs[0];

                     IsNew = false;
                }
                else
                {
                    return;
                }

            }
            else
            {
                // A new group's Type is the group count + 1, so here LineType only picks the name.
                // With two groups present, the new one gets Type 3.
                LineType = System.Convert.ToInt16(dsCSData.CoordsGroup.Rows.Count + 1);
                gDataRow = dsCSData.CoordsGroup.AddCoordsGroupRow(LineDescription, LineType);
            }
            CSData.TopDefinitionRow defTop = null;
            CSData.SlopeDefinitionRow defSlope = null;
            CSData.DrainDefinitionRow defDrain = null;
            try
            {
                // The first row of each definition table becomes the default for chainages the
                // import creates. The three reads share one try, so an empty table leaves that
                // default and every one after it null.
                defTop = (CSData.TopDefinitionRow)dsCSData.TopDefinition.Rows[0];
                defSlope = (CSData.SlopeDefinitionRow)dsCSData.SlopeDefinition.Rows[0];
                defDrain = (CSData.DrainDefinitionRow)dsCSData.DrainDefinition.Rows[0];
            }
            catch { }
            try
            {
                iFile = new System.IO.StreamReader(Path);
                // ReadLine returns null at end of file, which ends the loop. A blank line splits
                // to one empty field, fails to parse and ends the import.
                while ((((strdata = iFile.ReadLine())) != null))
                {

                    str = strdata.Split(',');
                    // Chainages are looked up by value, so lines sharing a chainage attach points
                    // to one Chinage row. A missing chainage gets a new row with the default
                    // definitions, zeros, and 1 for the last two values.
                    dRow = dsCSData.Chinage.FindByChainage(Convert.ToDouble(str[0]));
                    if (dRow == null)
                        dRow = dsCSData.Chinage.AddChinageRow(Convert.ToDouble(str[0]), 0, 0, defTop, defSlope, defDrain, 0, 0, 0, 0, 0, 0, 1, 1);
                    DataRow[] dr;
                    if (IsNew)
                    {
                        // In a new group every line adds a point, duplicates included.
                        dsCSData.Coords.AddCoordsRow(dRow, Convert.ToDouble(str[1]), Convert.ToDouble(str[2]), gDataRow);
                    }
                    else
                    {

                        try
                        {
                            // In replace mode the first Coords row for this chainage and group is
                            // overwritten. Only one point per chainage can be updated. An error in
                            // this step stops the import as any other does.
                            dr = dsCSData.Coords.Select("Ch_ID='" + dRow.Chainage + "' and Type='" + gDataRow.Type + "'");
                            if (dr.Length > 0)
                            {
                                // Offset is parsed before it is written, so a non-numeric offset
                                // throws with the row unchanged. A bad RL throws only after the
                                // offset has been written.
                                dr[0]["offset"] = Convert.ToDouble(str[1]).ToString();                               
                                dr[0]["RL"] = Convert.ToDouble(str[2]).ToString();
                            }
                            else
                            {
                                dsCSData.Coords.AddCoordsRow(dRow, Convert.ToDouble(str[1]), Convert.ToDouble(str[2]), gDataRow);
                            }

                        }
                        catch { throw; } 
                    }



                }
            }
            catch (Exception e)
            {
                // Any read or parse failure is rethrown as a plain Exception with its cause. Rows
                // added before the failure stay in the dataset.
                throw new System.Exception(e.Message, e);
            }
            finally
            {
                // The reader is closed whether the loop ends normally or by an exception.
                if (iFile != null)
                    iFile.Close();
            }
        }
        /// <summary>
        /// Runs the same import as the other overload, but takes the group name as a parameter and
        /// matches replaced points by offset as well. The first line may be a header: a failure on
        /// row 1 is ignored, while a failure on any later row ends the import with that row number.
        /// </summary>
        private void GetData(string Path, int ChainageColIndex, int OffsetColIndex, int RLColIndex, System.Int16 LineType, string LineDescription)
        {
            
            System.IO.StreamReader iFile = null;
            string strdata = null;
            string[] str = null;

            CSData.ChinageRow dRow = null;

            CSData.CoordsGroupRow gDataRow = null;
            bool IsNew = true;

            DataRow[] drs;
            try
            {
                 // Any exception while looking up the group, showing the prompt or adding the
                 // group is reported with the "already exists" message, whatever its cause.
                 drs = dsCSData.CoordsGroup.Select("GroupName='" + LineDescription + "'");
                if (drs.Length > 0)
                {
                    if (MessageBox.Show(LineDescription + " data already exists. do you want replace", AppName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        gDataRow = (CSData.CoordsGroupRow)drs[0];

                        IsNew = false;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // A new ground (1) or formation (2) group keeps its LineType while no group
                    // holds it; any other new group's LineType is the group count + 1.
                    if (LineType > 2 || dsCSData.CoordsGroup.FindByType(LineType) != null)
                        LineType = System.Convert.ToInt16(dsCSData.CoordsGroup.Rows.Count + 1);
                    gDataRow = dsCSData.CoordsGroup.AddCoordsGroupRow(LineDescription, LineType);
                }
            }
            catch
            {
                throw new System.Exception(LineDescription + " data already exists.");
            }


            // RowCount is the 1-based number of the line being processed. It is used to excuse the
            // first line and to name the failing one.
            long RowCount = 0;

            CSData.TopDefinitionRow defTop = null;
            CSData.SlopeDefinitionRow defSlope = null;
            CSData.DrainDefinitionRow defDrain = null;
            try
            {
                defTop = (CSData.TopDefinitionRow)dsCSData.TopDefinition.Rows[0];
                defSlope = (CSData.SlopeDefinitionRow)dsCSData.SlopeDefinition.Rows[0];
                defDrain = (CSData.DrainDefinitionRow)dsCSData.DrainDefinition.Rows[0];
            }
            catch { ;}
            try
            {

                iFile = new System.IO.StreamReader(Path);
                while ((((strdata = iFile.ReadLine())) != null))
                {
                    RowCount += 1;

                    str = strdata.Split(',');
                    try
                    {
                        dRow = dsCSData.Chinage.FindByChainage(Convert.ToDouble(str[0]));
                        if (dRow==null)
                            dRow = dsCSData.Chinage.AddChinageRow(Convert.ToDouble(str[0]), 0, 0,defTop,defSlope,defDrain, 0, 0, 0, 0, 0, 0, 1, 1);

                        DataRow[] dr;
                        if (IsNew)
                        {
                            // In a new group every line adds a point, as in the other overload.
                            dsCSData.Coords.AddCoordsRow(dRow, Convert.ToDouble(str[1]), Convert.ToDouble(str[2]), gDataRow);
                        }
                        else
                        {

                            try
                            {
                                // The offset is a number literal in the filter, so it is written in
                                // the invariant format. An error here stops the import at its row.
                                dr = dsCSData.Coords.Select("Ch_ID='" + dRow.Chainage + "' and Type='" + gDataRow.Type + "' and Offset=" + Convert.ToDouble(str[1]).ToString(System.Globalization.CultureInfo.InvariantCulture) + "");
                                // A match on chainage, group and offset is overwritten; otherwise
                                // a point is added. A replace import can therefore add new offsets
                                // to an existing chainage.
                                if (dr.Length > 0)
                                {
                                    dr[0]["offset"] = Convert.ToDouble(str[1]).ToString();
                                    dr[0]["RL"] = Convert.ToDouble(str[2]).ToString();
                                }
                                else
                                {
                                    dsCSData.Coords.AddCoordsRow(dRow, Convert.ToDouble(str[1]), Convert.ToDouble(str[2]), gDataRow);
                                }

                            }
                            catch { throw; } 
                        }

                   }
                    catch
                    {
                        // A header of column names fails to parse at row 1 and is skipped. A bad
                        // field, or a line with fewer than three fields, at row 5 gives "...at
                        // row: 5". A chainage row added before an offset or RL failure stays in
                        // the dataset.
                        if (RowCount > 1)throw new System.Exception("Input data was not in a correct format at row: " + RowCount);
                        
                     
                    }

                }
            }
            catch (Exception exe)
            {
                // Errors from the read loop, including the formatted row errors, pass on to the
                // caller with their message.
                throw exe;
            }
            finally
            {
                if (iFile!= null)
                    iFile.Close();
            }
        }
        /// <summary>
        /// Makes the layer named by the fixed prefix plus LayerName current in the active document
        /// of the given AutoCAD application. An existing layer is turned on if it is off; otherwise
        /// a new layer is added with the CONTINUOUS linetype and the acLnWt000 lineweight.
        /// </summary>
        public static void ManagerLayer(ref Autodesk.AutoCAD.Interop.AcadApplication objACAD, string LayerName)
        {
            try
            {
                Autodesk.AutoCAD.Interop.Common.AcadLayer lyr = null;
                bool LayerExist = false;
                foreach (Autodesk.AutoCAD.Interop.Common.AcadLayer l in objACAD.ActiveDocument.Layers)
                {
                    // An empty LayerName never matches an existing layer, so that case always goes
                    // to the add step.
                    if (l.Name == "ProEST_" + LayerName && LayerName != "")
                    {
                        if (!l.LayerOn)
                            l.LayerOn = true;
                        LayerExist = true;
                        lyr = l;
                        break;
                    }
                }
                try
                {
                    if (!LayerExist)
                    {
                        // Errors from adding the layer or setting its linetype and lineweight are
                        // ignored. If the add itself succeeded, lyr still refers to the new layer.
                        lyr = objACAD.ActiveDocument.Layers.Add("ProEST_" + LayerName);
                        lyr.Linetype = "CONTINUOUS";
                        lyr.Lineweight = ACAD_LWEIGHT.acLnWt000;
                    }
                }
                catch { }

                // lyr is the existing layer or the one just added. When the add failed,
                // ActiveLayer is given null.
                objACAD.ActiveDocument.ActiveLayer = lyr;
            }
            catch (Exception e)
            {
                // Errors from the layer scan or from setting ActiveLayer are rethrown to the
                // caller.
                throw e;
            }
        }
    }

}

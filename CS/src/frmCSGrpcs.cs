/*
 * Opens a window that draws one cross-section profile on a black panel. A kind text (TOP, SLOPE or
 * DRAIN) picks the profile, and an ID filters rows of the shared frmCrossSec.dsCSData tables. The
 * constructor only stores its arguments; Load maximizes the form and calls Graph, and every Paint
 * of the panel calls Graph again, so the whole picture is redrawn from the data each time. Graph
 * clears the panel and draws guide lines. It then walks the left rows from the centre to the left
 * and the right rows to the right, drawing each segment with its slope label and a dimension span
 * above it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;


namespace CS
{
	public class frmCSGrpcs : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel pnlGrp;
		private System.Windows.Forms.Button btnClose;
		public string TextValfrm;
		public int IDValfrm;
		public bool drawMedianfrm;
		public double leftMedianWidthfrm;
		public double rightMedianWidthfrm;
		
		private System.ComponentModel.IContainer components = null;
		private SolidBrush textBrush = new SolidBrush(Color.White);
		private System.Drawing.Font str = new System.Drawing.Font("Verdana", 7, FontStyle.Bold, GraphicsUnit.Point);
		System.Drawing.Font stringFont = new System.Drawing.Font("Verdana", 7, FontStyle.Bold, GraphicsUnit.Point);
		System.Drawing.Font headFont = new System.Drawing.Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);
		/// <summary>
		/// These drawing tools are kept for the life of the form and reused on every redraw. Graph
		/// sets penlines to dotted each call, and it creates and disposes its own other pens.
		/// </summary>
		private Pen penlines = new Pen(Color.Orange);
		private Pen OtherPen = new Pen(Color.Yellow);
		private Pen penl = new Pen(Color.Red);
		private float OX;
		private float OY;
		
		private System.Drawing.Graphics gr;
		/// <summary>
		/// Scale is the number of pixels per unit of Length. Graph resets it to 25 at the start of
		/// each call, then sets it from the data for the chosen kind.
		/// </summary>
		private double Scale;

		/// <summary>
		/// These point at the DefaultView of the chosen tables, so the Sort and RowFilter set in
		/// Graph stay on those views for any other code that reads them.
		/// </summary>
		System.Data.DataView dvLeft;
		System.Data.DataView dvRight;


		/// <summary>
		/// TextValSend picks the profile kind, IDValSend filters the rows, drawMedianSend turns on the
		/// median, and leftMedianWidthSend/rightMedianWidthSend are its left and right widths.
		/// </summary>
		public frmCSGrpcs(string TextValSend, int IDValSend, bool drawMedianSend, double leftMedianWidthSend, double rightMedianWidthSend)
		{
			InitializeComponent();
			TextValfrm = TextValSend;
			IDValfrm = IDValSend;
			drawMedianfrm = drawMedianSend;
			leftMedianWidthfrm = leftMedianWidthSend;
			rightMedianWidthfrm = rightMedianWidthSend;
		}
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.pnlGrp = new System.Windows.Forms.Panel();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pnlGrp
			// 
			this.pnlGrp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlGrp.BackColor = System.Drawing.Color.Black;
			this.pnlGrp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlGrp.Location = new System.Drawing.Point(10, 10);
			this.pnlGrp.Name = "pnlGrp";
			this.pnlGrp.Size = new System.Drawing.Size(262, 225);
			this.pnlGrp.TabIndex = 0;
			this.pnlGrp.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlGrp_Paint);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(197, 237);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// frmCSGrpcs
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.pnlGrp);
			this.Name = "frmCSGrpcs";
			this.Text = "Graph";
			this.Load += new System.EventHandler(this.frmCSGrpcs_Load);
			this.ResumeLayout(false);

		}

		private void frmCSGrpcs_Load(object sender, System.EventArgs e)
		{
			// Maximizing first matters because Graph sizes everything from the panel's current
			// width and height, and the panel is anchored on all four sides, so it grows with the
			// form.
			this.WindowState = FormWindowState.Maximized;
			Graph(this.pnlGrp, TextValfrm, IDValfrm, drawMedianfrm, leftMedianWidthfrm, rightMedianWidthfrm);
		}
		
		// function to draw a graph
		private void Graph(System.Windows.Forms.Panel pnlVal, string TextVal, int IDVal, bool drawMedian, double leftMedianWidth, double rightMedianWidth)
		{
			// Any exception inside, such as a Slope text that is not a number, ends drawing at
			// that point. The catch below reports nothing, and whatever was already drawn stays on
			// screen.
			try
			{
				decimal H = pnlVal.Width / 25;
				decimal V = pnlVal.Height / 25;
				decimal oldOX = pnlVal.Width / 2;
				decimal oldOY = pnlVal.Height / 2;

				OX = pnlVal.Width / 2;
				OY = pnlVal.Height / 2;

				float Hd = pnlVal.Width / 100;
				float Vt = pnlVal.Height / 100;

				Scale = 25;
				float fScale = 1f;
				// Draws straight onto the panel through a Graphics of its own, released at the end
				// of the try. The guide lines below follow the panel size, not the data.
				gr = pnlVal.CreateGraphics();
				gr.Clear(Color.Black);
				gr.DrawLine(OtherPen, pnlVal.Width / 2, pnlVal.Height * 2 / 3, pnlVal.Width / 2, 0);

				string strText = "";
				int cntr = 0;
				int cnty = 0;

				if (fScale >= 1) {
					cntr = System.Convert.ToInt32(pnlVal.Height * fScale);
				} else {
					cntr = System.Convert.ToInt32(pnlVal.Height * fScale * 10);
				}

				// Y1 is the pixel row where both sides start. It is two thirds down for TOP, DRAIN
				// and any other text, and half way down for SLOPE; a 600 px panel gives 400 or
				// 300.
				float Y1 = pnlVal.Height * 2 / 3;
				if (TextVal.ToString() == "TOP") {
					Y1 = pnlVal.Height * 2 / 3;
				} else if (TextVal.ToString() == "SLOPE") {
					Y1 = pnlVal.Height / 2;
				} else if (TextVal.ToString() == "DRAIN") {
					Y1 = pnlVal.Height * 2 / 3;
				}

				for (int iy = 0; iy <= cntr; iy += System.Convert.ToInt32(Scale))
				{
					strText = System.Convert.ToString(cnty * fScale);
					cnty++;
				}
				cnty = 0;
				for (int iy = 0; iy < cntr; iy += System.Convert.ToInt32(Scale))
				{
					strText = System.Convert.ToString(fScale * cnty);
					cnty++;
				}

				penlines.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				// An orange dotted baseline runs across the panel at Y1, then a red line runs from
				// the centre of that baseline down to the bottom edge.
				gr.DrawLine(penlines, pnlVal.Width / 100, Convert.ToInt32(Y1), pnlVal.Width, Convert.ToInt32(Y1));
				gr.DrawLine(penl, pnlVal.Width / 2, Convert.ToInt32(Y1), pnlVal.Width / 2, pnlVal.Height);


				Pen penY = new Pen(Color.Yellow);
				penY.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				penY.Width = 3;
				Pen penDash = new Pen(Color.White);
				penDash.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				
				// Both caps are arrows, so each dashed span drawn with this pen has an arrowhead
				// at either end.
				penDash.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
				penDash.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

				Pen penM = new Pen(Color.DarkRed);
				penM.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				penM.Width = 3;

				if (TextVal.ToString() == "TOP")
				{
					// The rows for this TID are read here only to find the widest Length on each
					// side for the scale. With no rows, both maxima stay 0.
					System.Data.DataRow[] Leftrows = frmCrossSec.dsCSData.TDL.Select("TID='" + IDVal + "'");

					double tempLeftMax = 0;
					foreach (System.Data.DataRow drLeft in Leftrows)
					{
						CSData.TDLRow RowLeftcount = (CSData.TDLRow)drLeft;

						if (tempLeftMax < RowLeftcount.Length)
							tempLeftMax = RowLeftcount.Length;
					}

					System.Data.DataRow[] Rigtrows = frmCrossSec.dsCSData.TDR.Select("TID='" + IDVal + "'");

					double tempRightMax = 0;
					foreach (System.Data.DataRow drRight in Rigtrows)
					{
						CSData.TDRRow RowRightcount = (CSData.TDRRow)drRight;

						if (tempRightMax < RowRightcount.Length)
							tempRightMax = RowRightcount.Length;
					}

					// Each side is drawn out from the centre, so the total width is twice the wider
					// side plus 10%, plus twice the wider median. For example, 10 and 8 give 20, plus
					// 2 gives 22, plus medians 2 and 2 gives 26. With a 950 px panel, Scale is about
					// 36.5 px per unit.
					System.Single X = System.Convert.ToSingle(2 * Math.Max(tempLeftMax, tempRightMax) * 110 / 100);

					X = X + System.Convert.ToSingle(2 * Math.Max(leftMedianWidth, rightMedianWidth));

					Scale = pnlVal.Width / X;

					dvLeft = frmCrossSec.dsCSData.TDL.DefaultView;
					dvRight = frmCrossSec.dsCSData.TDR.DefaultView;
					// Sorting by Length ascending matters: each row's Length is a distance from
					// the start of its side, and the loops below subtract the previous row's
					// Length to get each segment.
					dvLeft.Sort = "Length ASC";
					dvRight.Sort = "Length ASC";

					dvLeft.RowFilter = "TID='" + IDVal + "'";
					dvRight.RowFilter = "TID='" + IDVal + "'";

					// X1 and X2 start 2 px either side of the centre and move outward by each
					// drawn segment plus a 2 px gap. Y starts at Y1 and rises by each segment's
					// Slope, so segments join end to start.
					int X1 = pnlVal.Width / 2 - 2;
					int X2 = pnlVal.Width / 2 + 2;
					int X3 = pnlVal.Width;

					float Y = Y1;
					// C1 counts the segments drawn on a side. Each dimension span sits 25*C1 px
					// above the current Y, so each later span is placed 25 px higher than the one
					// before it.
					int C1 = 1;
					double CLength = 0;

					float Slope = 0;
					int tempC = 0;
					float length = 0;

					// When on, the median is the first left segment. It is drawn flat in dark red,
					// because Slope is still 0, with its width as the first dimension label; X1
					// then moves to its outer end.
					if (drawMedian == true) {
						length = System.Convert.ToSingle(leftMedianWidth);
						gr.DrawLine(penM, X1, Y, Convert.ToInt32(X1 - (length * Scale)), Y - Slope);
						gr.DrawString("Median", stringFont, textBrush, Convert.ToInt32(X1 - (length * Scale)), Y - 15f);
						Y = Y - Slope;
						CLength += length;

						strText = CLength.ToString("0.00");

						// tempC is the midpoint between the centre and the segment's outer end.
						// The dashed span is drawn as two pieces, leaving a gap from tempC-5 to
						// tempC+20 where the distance text is written.
						tempC = (pnlVal.Width / 2 - 5 + Convert.ToInt32(X1 - (length * Scale))) / 2;
						gr.DrawLine(penDash, pnlVal.Width / 2 - 5, Convert.ToInt32(Y - 25 * C1), tempC + 20, Convert.ToInt32(Y - 25 * C1));
						gr.DrawLine(penDash, tempC - 5, Convert.ToInt32(Y - 25 * C1), Convert.ToInt32(X1 - (length * Scale)), Convert.ToInt32(Y - 25 * C1));
						gr.DrawString(strText, stringFont, textBrush, tempC - 5, Convert.ToInt32(Y - 25 * C1) - 7);
						X1 = Convert.ToInt32(X1 - (length * Scale) - 2);
						gr.DrawLine(penDash, X1, Convert.ToInt32(Y - 25 * C1), X1, Y);
						C1 += 1;
					}

					// CLength restarts here, so left row Lengths are measured from the median's
					// outer edge when a median is drawn, and from the centre otherwise. The
					// printed totals leave out the median.
					CLength = 0;
					foreach (System.Data.DataRowView drl in dvLeft) {
						CSData.TDLRow RowLeft = (CSData.TDLRow)(drl.Row);
						
						// The drop is in proportion to the current Y pixel position, not the
						// width. For example, with Y = 400 and "2%", Slope = 400*2/100/2 = 4 px.
						Slope = Y * System.Convert.ToSingle(System.Convert.ToDecimal(RowLeft.Slope.Replace("%", ""))) / 100 / 2;
						// Segment width is this row's Length minus the running total. For example,
						// sorted Lengths 3 and 7 give segments of 3 and 4 with labels 3.00 and
						// 7.00; at Scale 36.5 the widths are about 110 and 146 px.
						length = System.Convert.ToSingle(RowLeft.Length) - System.Convert.ToSingle(CLength);

						gr.DrawLine(penY, X1, Y, Convert.ToInt32(X1 - (length * Scale)), Y - Slope);
						gr.DrawString(RowLeft.Slope, stringFont, textBrush, Convert.ToInt32(X1 - (length * Scale)), Y - Slope);

						Y = Y - Slope;
						CLength += length;

						strText = CLength.ToString("0.00");
						tempC = (pnlVal.Width / 2 - 5 + Convert.ToInt32(X1 - (length * Scale))) / 2;
						gr.DrawLine(penDash, pnlVal.Width / 2 - 5, Convert.ToInt32(Y - 25 * C1), tempC + 20, Convert.ToInt32(Y - 25 * C1));
						gr.DrawLine(penDash, tempC - 5, Convert.ToInt32(Y - 25 * C1), Convert.ToInt32(X1 - (length * Scale)), Convert.ToInt32(Y - 25 * C1));
						gr.DrawString(strText, stringFont, textBrush, tempC - 5, Convert.ToInt32(Y - 25 * C1) - 7);
						// Moving X1 2 px past the segment's end leaves a small break before the
						// next segment. The vertical dash then joins the span to the profile line
						// at that point.
						X1 = Convert.ToInt32(X1 - (length * Scale) - 2);
						gr.DrawLine(penDash, X1, Convert.ToInt32(Y - 25 * C1), X1, Y);
						C1 += 1;
					}
					// Resetting C1, Y and CLength starts the right side again from the centre at
					// Y1, no matter how far the left side rose.
					C1 = 1;
					Y = Y1;
					CLength = 0;

					Slope = 0;

					if (drawMedian == true) {
						// The right median mirrors the left one: flat, dark red, drawn outward
						// from X2 with its width as the first right label. No "Median" text is
						// written on this side.
						length = System.Convert.ToSingle(rightMedianWidth);
						gr.DrawLine(penM, X2, Y, Convert.ToInt32(X2 + (length * Scale)), Y - Slope);
						Y = Y - Slope;
						CLength += length;

						strText = CLength.ToString("0.00");
						tempC = (pnlVal.Width / 2 + 5 + Convert.ToInt32(X2 + (length * Scale))) / 2;
						gr.DrawLine(penDash, pnlVal.Width / 2 + 5, Convert.ToInt32(Y - 25 * C1), tempC - 5, Convert.ToInt32(Y - 25 * C1));
						gr.DrawLine(penDash, tempC + 10, Convert.ToInt32(Y - 25 * C1), Convert.ToInt32(X2 + (length * Scale)), Convert.ToInt32(Y - 25 * C1));
						gr.DrawString(strText, stringFont, textBrush, tempC - 5, Convert.ToInt32(Y - 25 * C1) - 7);
						X2 = Convert.ToInt32(X2 + (length * Scale) + 2);
						gr.DrawLine(penDash, X2, Convert.ToInt32(Y - 25 * C1), X2, Y);
						C1 += 1;
					}

					CLength = 0;
					foreach (System.Data.DataRowView drr in dvRight)
					{
						CSData.TDRRow RowRight = (CSData.TDRRow)(drr.Row);

						Slope = Y * System.Convert.ToSingle(System.Convert.ToDecimal(RowRight.Slope.Replace("%", ""))) / 100 / 2;
						length = System.Convert.ToSingle(RowRight.Length) - System.Convert.ToSingle(CLength);

						gr.DrawLine(penY, X2, Y, Convert.ToInt32(X2 + (length * Scale)), Y - Slope);
						// Right slope labels are placed at the segment's inner end, X2 before it
						// moves, while left labels are placed at the outer end.
						gr.DrawString(RowRight.Slope, stringFont, textBrush, X2, Y - Slope);
						Y = Y - Slope;
						CLength += length;


						strText = CLength.ToString("0.00");

						tempC = (pnlVal.Width / 2 + 5 + Convert.ToInt32(X2 + (length * Scale))) / 2;
						// This is the mirrored split span, with its text gap from tempC+5 to
						// tempC+30.
						gr.DrawLine(penDash, pnlVal.Width / 2 + 5, Convert.ToInt32(Y - 25 * C1), tempC + 5, Convert.ToInt32(Y - 25 * C1));
						gr.DrawLine(penDash, tempC + 30, Convert.ToInt32(Y - 25 * C1), Convert.ToInt32(X2 + (length * Scale)), Convert.ToInt32(Y - 25 * C1));
						gr.DrawString(strText, stringFont, textBrush, tempC + 5, Convert.ToInt32(Y - 25 * C1) - 7);
						X2 = Convert.ToInt32(X2 + (length * Scale) + 2);
						gr.DrawLine(penDash, X2, Convert.ToInt32(Y - 25 * C1), X2, Y);
						C1 += 1;
					}

					Font stringFontTemp = headFont;
					// The side titles go a quarter and three quarters of the way across, 25 px
					// below the baseline.
					gr.DrawString("Left", stringFontTemp, textBrush, pnlVal.Width / 4 - 5, Y1 + 25);
					gr.DrawString("Right", stringFontTemp, textBrush, pnlVal.Width * 3 / 4 - 5, Y1 + 25);
				}
				else if (TextVal.ToString() == "SLOPE")
				{
					// Here Scale is a fixed fifth of the width, from integer division, so a 950 px
					// panel gives 190 px.
					Scale = pnlVal.Width / 5;

					dvLeft = frmCrossSec.dsCSData.SDL.DefaultView;
					dvRight = frmCrossSec.dsCSData.SDR.DefaultView;
					penY.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
					Font stringFontTemp = headFont;

					if (TextVal != "")
					{
						dvLeft.RowFilter = "SID='" + IDVal + "'";
						dvRight.RowFilter = "SID='" + IDVal + "'";

						dvLeft.Sort = "Length ASC";
						dvRight.Sort = "Length ASC";

						System.Single length = 0;

						System.Single dsSlope = 0;
						System.Single X1 = pnlVal.Width / 2;
						System.Single YCenter = pnlVal.Height / 2;

						foreach (System.Data.DataRowView ddl in dvLeft)
						{
							// Each row's line runs from the centre to a point Scale px out.
							// Scale*100/100 is just Scale, so every left row ends at the same x.
							System.Single X2 = Convert.ToInt32(pnlVal.Width / 2 - Scale * 100 / 100);
							CSData.SDLRow SlpRowLeft = (CSData.SDLRow)(ddl.Row);

							// draw the slope by its type, (36 -> 36/100 -> 36%)
							dsSlope = System.Convert.ToSingle(Scale * Convert.ToDouble(SlpRowLeft.Slope.Replace("%", "")) / 100);

							// Cut raises the end by the rise and Fill lowers it. Example: with
							// Scale 190, "36%" and a 500 px panel, the rise is 68.4, so Cut ends
							// at y 182 and Fill at 318. Any other type keeps the end y of the last
							// row drawn, or 0 if none was drawn.
							if (SlpRowLeft.SlopeType == "Cut") {
								length = Convert.ToInt32(pnlVal.Height / 2 - dsSlope);
							} else if (SlpRowLeft.SlopeType == "Fill") {
								length = Convert.ToInt32(pnlVal.Height / 2 + dsSlope);
							}

							gr.DrawLine(penY, Convert.ToInt32(X1 - 0), Convert.ToInt32(YCenter), Convert.ToInt32(X2 - 0), Convert.ToInt32(length));
							gr.DrawString(SlpRowLeft.SlopeType + " >> " + SlpRowLeft.Slope.ToString(), stringFontTemp, textBrush, Convert.ToInt32(X2 - 0), Convert.ToInt32(length));
						}

						dsSlope = 0;

						foreach (System.Data.DataRowView sdrr in dvRight)
						{
							System.Single X2 = Convert.ToInt32(pnlVal.Width / 2 + Scale * 100 / 100);

							CSData.SDRRow SlpRowRight = (CSData.SDRRow)(sdrr.Row);

							// draw the slope by its type, (36 -> 36/100 -> 36%)
							dsSlope = System.Convert.ToSingle(Scale * Convert.ToDouble(SlpRowRight.Slope.Replace("%", "")) / 100);

							if (SlpRowRight.SlopeType == "Cut") {
								length = Convert.ToInt32(pnlVal.Height / 2 - dsSlope);
							} else if (SlpRowRight.SlopeType == "Fill") {
								length = Convert.ToInt32(pnlVal.Height / 2 + dsSlope);
							}

							gr.DrawLine(penY, Convert.ToInt32(X1 + 0), Convert.ToInt32(YCenter), Convert.ToInt32(X2 + 0), Convert.ToInt32(length));
							gr.DrawString(SlpRowRight.SlopeType + " >> " + SlpRowRight.Slope.ToString(), stringFontTemp, textBrush, Convert.ToInt32(X2 + 0), Convert.ToInt32(length));
						}
						// On this kind the side titles sit 30 px above the bottom edge, not below
						// a baseline.
						gr.DrawString("Left", stringFontTemp, textBrush, pnlVal.Width / 4 - 5, pnlVal.Height - 30);
						gr.DrawString("Right", stringFontTemp, textBrush, pnlVal.Width * 3 / 4 - 5, pnlVal.Height - 30);
					}
				}
				else if (TextVal.ToString() == "DRAIN")
				{
					// DRAIN follows the TOP steps on the DDL and DDR tables filtered by DID, with
					// no median. The width is twice the wider side plus 10%, so sides of 10 and 8
					// give 22 units.
					System.Data.DataRow[] Leftrows = frmCrossSec.dsCSData.DDL.Select("DID='" + IDVal + "'");
					
					double tempLeftMax = 0;
					foreach (System.Data.DataRow drLeft in Leftrows)
					{
						CSData.DDLRow RowLeftcount = (CSData.DDLRow)drLeft;

						if (tempLeftMax < RowLeftcount.Length)
							tempLeftMax = RowLeftcount.Length;
					}

					System.Data.DataRow[] Rigtrows = frmCrossSec.dsCSData.DDR.Select("DID='" + IDVal + "'");

					double tempRightMax = 0;
					foreach (System.Data.DataRow drRight in Rigtrows)
					{
						CSData.DDRRow RowRightcount = (CSData.DDRRow)drRight;

						if (tempRightMax < RowRightcount.Length)
							tempRightMax = RowRightcount.Length;
					}

					System.Single X = System.Convert.ToSingle(2 * Math.Max(tempLeftMax, tempRightMax) * 110 / 100);

					Scale = pnlVal.Width / X;

					dvLeft = frmCrossSec.dsCSData.DDL.DefaultView;
					dvRight = frmCrossSec.dsCSData.DDR.DefaultView;
					dvLeft.Sort = "Length ASC";
					dvRight.Sort = "Length ASC";

					if (TextVal != "")
					{
						dvLeft.RowFilter = "DID='" + IDVal + "'";
						dvRight.RowFilter = "DID='" + IDVal + "'";
					}

					int X1 = pnlVal.Width / 2 - 2;
					int X2 = pnlVal.Width / 2 + 2;
					int X3 = pnlVal.Width;

					float Y = Y1;
					int C1 = 1;
					double CLength = 0;
					float Slope = 0;
					int tempC = 0;
					float length = 0;
					CLength = 0;
					
					foreach (System.Data.DataRowView drl in dvLeft)
					{
						CSData.DDLRow RowLeft = (CSData.DDLRow)(drl.Row);

						// The drop here is a tenth of TOP's for the same percent: Y 400 with "2%"
						// gives 400*2/100/20 = 0.4 px.
						Slope = Y * System.Convert.ToSingle(System.Convert.ToDecimal(RowLeft.Slope.Replace("%", ""))) / 100 / 20;
						length = System.Convert.ToSingle(RowLeft.Length) - System.Convert.ToSingle(CLength);
						
						gr.DrawLine(penY, X1, Y, Convert.ToInt32(X1 - (length * Scale)), Y - Slope);
						gr.DrawString(RowLeft.Slope, stringFont, textBrush, Convert.ToInt32(X1 - (length * Scale)), Y - Slope);
						Y = Y - Slope;
						CLength += length;

						strText = CLength.ToString("0.00");
						tempC = (pnlVal.Width / 2 - 5 + Convert.ToInt32(X1 - (length * Scale))) / 2;
						// This is the same split span as in TOP, but with the text gap from
						// tempC-5 to tempC+22.
						gr.DrawLine(penDash, tempC - 5, Convert.ToInt32(Y - 25 * C1), Convert.ToInt32(X1 - (length * Scale)), Convert.ToInt32(Y - 25 * C1));
						gr.DrawLine(penDash, pnlVal.Width / 2 - 5, Convert.ToInt32(Y - 25 * C1), tempC + 22, Convert.ToInt32(Y - 25 * C1));
						gr.DrawString(strText, stringFont, textBrush, tempC - 5, Convert.ToInt32(Y - 25 * C1) - 7);
						X1 = Convert.ToInt32(X1 - (length * Scale) - 2);
						gr.DrawLine(penDash, X1, Convert.ToInt32(Y - 25 * C1), X1, Y);
						C1 += 1;
					}

					C1 = 1;
					Y = Y1;
					CLength = 0;
					Slope = 0;
					CLength = 0;
					foreach (System.Data.DataRowView drr in dvRight)
					{
						CSData.DDRRow RowRight = (CSData.DDRRow)(drr.Row);

						Slope = Y * System.Convert.ToSingle(System.Convert.ToDecimal(RowRight.Slope.Replace("%", ""))) / 100 / 20;
						length = System.Convert.ToSingle(RowRight.Length) - System.Convert.ToSingle(CLength);
						
						gr.DrawLine(penY, X2, Y, Convert.ToInt32(X2 + (length * Scale)), Y - Slope);
						gr.DrawString(RowRight.Slope, stringFont, textBrush, X2, Y - Slope);
						Y = Y - Slope;
						CLength += length;

						strText = CLength.ToString("0.00");
						tempC = (pnlVal.Width / 2 + 5 + Convert.ToInt32(X2 + (length * Scale))) / 2;
						gr.DrawLine(penDash, pnlVal.Width / 2 + 5, Convert.ToInt32(Y - 25 * C1), tempC + 5, Convert.ToInt32(Y - 25 * C1));
						gr.DrawLine(penDash, tempC + 30, Convert.ToInt32(Y - 25 * C1), Convert.ToInt32(X2 + (length * Scale)), Convert.ToInt32(Y - 25 * C1));
						gr.DrawString(strText, stringFont, textBrush, tempC + 5, Convert.ToInt32(Y - 25 * C1) - 7);
						X2 = Convert.ToInt32(X2 + (length * Scale) + 2);
						gr.DrawLine(penDash, X2, Convert.ToInt32(Y - 25 * C1), X2, Y);
						C1 += 1;
					}

					Font stringFontTemp = headFont;
					// The side titles sit 20 px above the panel's bottom edge.
					gr.DrawString("Left", stringFontTemp, textBrush, pnlVal.Width / 4 - 5, pnlVal.Height - 20);
					gr.DrawString("Right", stringFontTemp, textBrush, pnlVal.Width * 3 / 4 - 5, pnlVal.Height - 20);
				}
				// Only the pens made in this call and the Graphics are disposed here. The field
				// pens and fonts are kept for the next Paint.
				penY.Dispose();
				penDash.Dispose();
				penM.Dispose();
				gr.Dispose();
			}
			catch {
			}
		}
		
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		
		private void pnlGrp_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Every repaint of the panel redraws the whole graph from the data, using the panel's
			// size at that moment.
			Graph(pnlGrp, TextValfrm, IDValfrm, drawMedianfrm, leftMedianWidthfrm, rightMedianWidthfrm);
		}
	}
}

/*
 * Handles part of the cross-section form's interface: deleting coordinate rows for the selected
 * input type, opening help files, zooming the drawing, and opening a plot dialog. FlagS and FlagG
 * choose which drawing object the mouse wheel rescales, and hovering over the section view sets
 * FlagS. Painting pnlGrp calls Graph, and each zoom step invalidates the panel so it repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using CS;
namespace CS
{
	public partial class frmCrossSec : System.Windows.Forms.Form
	{
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				DialogResult ms = MessageBox.Show("Do you want continue !", AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if(ms==DialogResult.Yes)
				{
					// Doubling single quotes keeps the filter valid, so O'Neil becomes 'O''Neil'.
					// Select returns an array, so removing rows inside the loop does not disturb
					// the iteration.
					DataRow[] rows=dsCSData.Coords.Select("Type='"+Convert.ToString(cBoxInputData.SelectedValue).Replace("'","''")+"'");
					foreach (CSData.CoordsRow objCSDataRow in rows)
					{
						dsCSData.Coords.RemoveCoordsRow(objCSDataRow);
					}
					cBoxInputData.SelectedIndex=SeclecIndex;
				}
			}
			catch(Exception Ex)
			{
				MessageBox.Show(Ex.Message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		

		private void tutorialToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// If the PDF cannot be opened, the failure is ignored with no message.
				Process.Start(Application.StartupPath + "//tutorial.pdf");
			}
			catch
			{
				
			}
			
		}

		private void helpToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Keeps the executable path up to and including its last backslash, so
				// C:\App\x.exe gives C:\App\, then adds the help file name.
				Process.Start(Application.ExecutablePath.Substring(0,Application.ExecutablePath.LastIndexOf(@"\")+1) + "ProBID.chm");
			}
			catch {}
		}

		

		private void pnlGrp_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graph(pnlGrp);
		}

		private void pnlSecnalView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void pnlSecnalView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if(FlagS )
			{
				// Rolling the wheel forward (positive Delta) passes -0.05 to SetScale, and rolling
				// it back passes +0.05. When neither flag is set, the wheel does nothing.
				if(e.Delta >0)
					objDrawing.SetScale(-0.05f, -0.05f);
				else
					objDrawing.SetScale(0.05f, 0.05f);
				pnlGrp.Invalidate();
			}
			else if (FlagG)
			{
				if(e.Delta >0)
					objDrawings.SetScale(-0.05f, -0.05f);
				else
					objDrawings.SetScale(0.05f, 0.05f);
				pnlGrp.Invalidate();
			}


		}

		private void Grp()
		{
			Graphics gf=pnlGrp.CreateGraphics();
			Pen objPen=new Pen(Color.Red,1);
			objPen.EndCap=System.Drawing.Drawing2D.LineCap.ArrowAnchor;
			float width=pnlGrp.Width/20;
			float height=pnlGrp.Height*2/3;
			objPen.Dispose();
			gf.Dispose();
		}

		private void pnlSecnalView_MouseHover(object sender, System.EventArgs e)
		{
			// Makes the wheel rescale objDrawing instead of objDrawings.
			FlagS=true;
			FlagG=false;
			pnlGrp.Focus();
		}

	

		private void lnkView_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			frmCSGrpcs objfrmPlotW;
			try
			{
				// A FormatException from any conversion shows the message and returns without
				// opening the dialog; other exceptions are not caught here.
				objfrmPlotW=new frmCSGrpcs(ddlDefinition.SelectedItem.ToString(),Convert.ToInt32(ddlTemplate.SelectedValue),chkAddBreakline.Checked,Convert.ToDouble(txtBLeftBreaklineOffset.Text),Convert.ToDouble(txtBRightBreaklineOffset.Text));
			}
			catch(FormatException)
			{
				MessageBox.Show("Invalid data." + "\n" + "Enter real number.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			objfrmPlotW.ShowDialog(this);
		}

		private void dgvLeft_RowsAdded(object sender, System.Windows.Forms.DataGridViewRowsAddedEventArgs e)
		{
			try
			{
				rowAdded=true;
			}
			catch {}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}

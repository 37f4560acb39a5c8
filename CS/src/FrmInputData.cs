/*
 * Shows every Coords row of frmCrossSec.dsCSData in a read-only grid, copying each row into a new
 * DataTable along with the name of its group. The copy is a snapshot, so changes made to Coords
 * after the form opens do not appear in it.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// Data > Show data: the project's imported points with their group, read-only.
    /// </summary>
    public class FrmInputData : Form
    {
        internal readonly DataGridView dgvPoints = new DataGridView();

        public FrmInputData(int selectedGroup)
        {
            Text = "Input data";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 400);
            DataTable points = new DataTable("Points");
            points.Columns.Add("Chainage", typeof(double));
            points.Columns.Add("Offset", typeof(double));
            points.Columns.Add("RL", typeof(double));
            points.Columns.Add("Group", typeof(string));
            // The empty filter selects all rows, sorted by Type, then Ch_ID, then Offset. This
            // loop expects every Type to have a matching CoordsGroup row.
            foreach (CSData.CoordsRow row in frmCrossSec.dsCSData.Coords.Select("", "Type, Ch_ID, Offset"))
                points.Rows.Add(row.Ch_ID, row.Offset, row.RL, frmCrossSec.dsCSData.CoordsGroup.FindByType(row.Type).GroupName);
            dgvPoints.Dock = DockStyle.Fill;
            dgvPoints.ReadOnly = true;
            dgvPoints.AllowUserToAddRows = false;
            dgvPoints.AllowUserToDeleteRows = false;
            dgvPoints.DataSource = points;
            Controls.Add(dgvPoints);
        }
    }
}

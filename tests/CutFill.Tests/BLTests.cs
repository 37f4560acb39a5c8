using System.IO;
using System.Windows.Forms;
using TerrainLib;
using Xunit;

namespace CutFill.Tests
{
    public class BLTests
    {
        [Fact]
        public void WriteFile_AppendsOneLinePerCall()
        {
            string path = Path.GetTempFileName();
            try
            {
                BL.WriteFile(path, "Chainage,Cut");
                BL.WriteFile(path, "10,1.500");
                Assert.Equal(new[] { "Chainage,Cut", "10,1.500" }, File.ReadAllLines(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Ctrl+D copies the topmost selected cell of the column into the other selected ones.
        [Fact]
        public void FillDown_CtrlD_CopiesTopmostSelectedValue()
        {
            using (DataGridView grid = new DataGridView { AllowUserToAddRows = false })
            {
                grid.Columns.Add("TOP", "TOP");
                grid.Rows.Add("A");
                grid.Rows.Add("B");
                grid.Rows.Add("C");
                grid.Rows.Add("D");
                grid.ClearSelection();
                grid.Rows[1].Cells[0].Selected = true;
                grid.Rows[2].Cells[0].Selected = true;

                KeyPressEventArgs e = new KeyPressEventArgs((char)4);
                BL.DataGridView_FillDown(grid, e);

                Assert.Equal(new object[] { "A", "B", "B", "D" }, new[] { grid.Rows[0].Cells[0].Value, grid.Rows[1].Cells[0].Value, grid.Rows[2].Cells[0].Value, grid.Rows[3].Cells[0].Value });
                Assert.True(e.Handled);
            }
        }
    }
}

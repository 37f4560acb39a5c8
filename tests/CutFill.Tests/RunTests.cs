using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CutFill.Tests
{
    // Sections of two chainages on flat ground at RL 100, offsets -12 to 12. The TOP template is
    // level, 4 out each side; the SLOPE template is the new one's: cut 100 % (1 out per 1 up), fill
    // 50 % (2 out per 1 down). Chainage 0 has its formation at 102 (fill), chainage 10 at 98 (cut).
    [Collection("Program")]
    public class RunTests
    {
        private readonly ProgramFixture program;

        public RunTests(ProgramFixture program)
        {
            this.program = program;
        }

        private void Import(string folder, string name, string lines)
        {
            string path = Path.Combine(folder, name + ".csv");
            File.WriteAllText(path, lines);
            ProgramFixture.Call(program.Form, "GetData", path, 1, 2, 3, (short)1, name);
        }

        private string Setup(string name)
        {
            string folder = program.NewProject(name);
            program.Run(() =>
            {
                CSData data = frmCrossSec.dsCSData;
                TemplateTests.AddTemplate(program.Form, "TOP", "Level");
                data.TDL.AddTDLRow(data.TopDefinition[0], 4, "0%");
                data.TDR.AddTDRRow(data.TopDefinition[0], 4, "0%");
                TemplateTests.AddTemplate(program.Form, "SLOPE", "Default");
                Import(folder, "GL", "0,-12,100\n0,0,100\n0,12,100\n10,-12,100\n10,0,100\n10,12,100\n");
                Import(folder, "FL", "0,0,102\n10,0,98\n");
            });
            return folder;
        }

        /// <summary>Run > Start process: picks the levels in FrmStartProcess, starts, pumps the
        /// UI loop until the worker is done and returns the message it ends with.</summary>
        private string StartProcess(Action<Form> pick)
        {
            string message = null;
            program.Run(() =>
            {
                frmCrossSec form = program.Form;
                ProgramFixture.Answer(dialog =>
                {
                    pick(dialog);
                    ((Button)ProgramFixture.Field(dialog, "btnStart")).PerformClick();
                });
                ProgramFixture.Call(form, "startProcessToolStripMenuItem_Click", null, EventArgs.Empty);
                ProgramFixture.Answer(shown => message = (string)ProgramFixture.Field(shown, "msgbox_text"));
                BackgroundWorker worker = (BackgroundWorker)ProgramFixture.Field(form, "bgWorkerCSGeneration");
                for (DateTime end = DateTime.Now.AddSeconds(30); (worker.IsBusy || message == null) && DateTime.Now < end; Thread.Sleep(10))
                    Application.DoEvents();
                Assert.True(((ProgressBar)ProgramFixture.Field(form, "progressBarCS")).Value == 100, message);
            });
            return message;
        }

        private void RunDirect()
        {
            program.Run(() => ProgramFixture.Call(program.Form, "CrossSectionCalculations",
                new BackgroundWorker { WorkerReportsProgress = true }, (short)1, (short)2, 0, 0));
        }

        private static string[] Layers(string dxf)
        {
            string[] lines = File.ReadAllLines(dxf).Select(l => l.Trim()).ToArray();
            return Enumerable.Range(0, lines.Length - 3)
                .Where(i => lines[i] == "0" && lines[i + 1] == "LAYER" && lines[i + 2] == "2")
                .Select(i => lines[i + 3]).ToArray();
        }

        private static double[] Totals(string column)
        {
            return frmCrossSec.dsCSData.Chinage.Select(r => Math.Round((double)r[column], 6)).ToArray();
        }

        /// <summary>An item picked in a combo box cell as a user does: the cell clicked, its editor
        /// opened on the item, then another cell clicked.</summary>
        private static void Pick(DataGridView grid, int column, int row, string item)
        {
            grid.CurrentCell = grid[column, row];
            grid.BeginEdit(false);
            grid.EditingControl.Text = item;
            grid.CurrentCell = grid[0, row == 0 ? 1 : 0];
        }

        // The chainage grid's combo boxes keep the template and drain position picked, and Ctrl+D
        // fills them down over the selection, whose last cell is being edited.
        [Fact]
        public void ChainageGrid_PicksTemplatesAndDrains_CtrlDFillsDown()
        {
            Setup("Chainages");
            program.Run(() =>
            {
                CSData data = frmCrossSec.dsCSData;
                TemplateTests.AddTemplate(program.Form, "DRAIN", "Ditch");
                TemplateTests.AddTemplate(program.Form, "TOP", "Wide");
                DataGridView grid = TemplateTests.Grid(program.Form, "chinageDataGridView");
                int tid = ((DataGridViewColumn)ProgramFixture.Field(program.Form, "tIDDataGridViewComboBoxColumn")).Index;
                int did = ((DataGridViewColumn)ProgramFixture.Field(program.Form, "dIDDataGridViewComboBoxColumn")).Index;
                int ld = ((DataGridViewColumn)ProgramFixture.Field(program.Form, "Column1")).Index;
                Pick(grid, tid, 0, "Wide");
                Pick(grid, did, 0, "Ditch");
                Pick(grid, ld, 0, "At formation edge");
                Assert.Equal("Wide", data.Chinage[0].TopDefinitionRow.Name);
                Assert.Equal("Ditch", data.Chinage[0].DrainDefinitionRow.Name);
                Assert.Equal((short)0, data.Chinage[0].LD);

                grid.CurrentCell = grid[ld, 1];
                grid.BeginEdit(false);
                foreach (int column in new[] { tid, did, ld })
                    grid.Rows[0].Cells[column].Selected = grid.Rows[1].Cells[column].Selected = true;
                ProgramFixture.Call(program.Form, "chinageDataGridView_KeyPress", grid, new KeyPressEventArgs((char)4));
                grid.CurrentCell = grid[0, 0];
                Assert.Equal(new[] { "Wide", "Wide" }, data.Chinage.Select(r => r.TopDefinitionRow.Name));
                Assert.Equal(new[] { "Ditch", "Ditch" }, data.Chinage.Select(r => r.DrainDefinitionRow.Name));
                Assert.Equal(new short[] { 0, 0 }, data.Chinage.Select(r => r.LD));
                Assert.Equal(new short[] { 1, 1 }, data.Chinage.Select(r => r.RD));
            });
        }

        // Chainage 0, fill 2: the fill slope reaches the ground 4 beyond the edge, toe at -8;
        // each side 4 * 2 + 4 * 2 / 2 = 12. Chainage 10, cut 2: toe 2 beyond the edge;
        // 4 * 2 + 2 * 2 / 2 = 10 a side.
        [Fact]
        public void GroundFormationRun_WritesAreasAndALayerPerChainage()
        {
            string folder = Setup("Road");
            string message = StartProcess(dialog => ((RadioButton)ProgramFixture.Field(dialog, "radioBtn_GLFL")).Checked = true);

            Assert.StartsWith("Cross Sections generated.", message);
            Assert.Equal(new[] { "Chainage,Cut Area Left,Cut Area Right,Fill Area Left,Fill Area Right",
                "0,0.000,0.000,12.000,12.000", "10,10.000,10.000,0.000,0.000" }, File.ReadAllLines(Path.Combine(folder, "Road.csv")));
            Assert.Equal(new[] { "000", "10" }, Layers(Path.Combine(folder, "Road.dxf")).Where(l => l != "0" && l != "Defpoints"));
            program.Run(() =>
            {
                Assert.Equal(new[] { 0.0, 20 }, Totals("Cut"));
                Assert.Equal(new[] { 24.0, 0 }, Totals("Fill"));
            });
        }

        // A 1 m drain at -100 % at each toe, a 0.5 subgrade and the breaklines 1 m from the centre.
        // Chainage 0: the drain leaves the toe (-8,100) for (-9,99) under the ground: cut 1 * 1 / 2.
        // The subgrade line at 101.5 meets the fill slope at -5: subgrade (4 + 5) / 2 * 0.5 = 2.25
        // and embankment 12 - 2.25 = 9.75, of which the strip inside the breakline holds 0.5 and
        // 1 * 1.5. Chainage 10: drain cut 0.5 + 10, the strip inside the breakline 1 * 2.
        [Fact]
        public void GroundFormationRun_ToeDrainSubgradeAndBreakline()
        {
            string folder = Setup("Drained");
            program.Run(() =>
            {
                CSData data = frmCrossSec.dsCSData;
                TemplateTests.AddTemplate(program.Form, "DRAIN", "Ditch");
                data.DDL.AddDDLRow(data.DrainDefinition[0], 1, "-100%");
                data.DDR.AddDDRRow(data.DrainDefinition[0], 1, "-100%");
                foreach (CSData.ChinageRow row in data.Chinage)
                    row.DID = data.DrainDefinition[0].DID;
                ((TabControl)ProgramFixture.Field(program.Form, "tabControl1")).SelectedIndex = 2;
                ((CheckBox)ProgramFixture.Field(program.Form, "chkAddBreakline")).Checked = true;
            });
            // Run > Start process straight after the tick: the subgrade the dialog sets edits the
            // project row, which must not untick "Add breaklines".
            StartProcess(dialog =>
            {
                ((CheckBox)ProgramFixture.Field(dialog, "chkbxSGThnkness")).Checked = true;
                ((RadioButton)ProgramFixture.Field(dialog, "radioBtn_GLFL")).Checked = true;
            });

            Assert.Equal(new[] { "0,0.500,0.500,8.250,8.250,1.750,1.750,0.000,0.000,1.500,1.500,0.500,0.500",
                "10,8.500,8.500,0.000,0.000,0.000,0.000,2.000,2.000,0.000,0.000,0.000,0.000" },
                File.ReadAllLines(Path.Combine(folder, "Drained.csv")).Skip(1));
            program.Run(() =>
            {
                ((CheckBox)ProgramFixture.Field(program.Form, "chkAddBreakline")).Checked = false;
                Assert.Equal(new[] { 1.0, 17 }, Totals("Cut"));
                Assert.Equal(new[] { 3.5, 0 }, Totals("Subgrade"));
            });
        }

        // The drain is given to chainage 0 only: chainage 10, which has none, keeps the plain
        // cut of 10 a side.
        [Fact]
        public void GroundFormationRun_DrainOnlyWhereGiven()
        {
            string folder = Setup("OneDrain");
            program.Run(() =>
            {
                CSData data = frmCrossSec.dsCSData;
                TemplateTests.AddTemplate(program.Form, "DRAIN", "Ditch");
                data.DDL.AddDDLRow(data.DrainDefinition[0], 1, "-100%");
                data.DDR.AddDDRRow(data.DrainDefinition[0], 1, "-100%");
                data.Chinage[0].DID = data.DrainDefinition[0].DID;
            });
            RunDirect();

            Assert.Equal(new[] { "0,0.500,0.500,12.000,12.000", "10,10.000,10.000,0.000,0.000" },
                File.ReadAllLines(Path.Combine(folder, "OneDrain.csv")).Skip(1));
        }

        // Berms 2 wide and level, one wherever a slope passes 1 m. Chainage 0: the fill slope
        // falls 1 to (-6,101), the berm runs to (-8,101), the slope goes on to the toe (-10,100):
        // 1 + 2 + 3 + 8 = 14 a side. Chainage 10: (-5,99), berm to (-7,99), toe (-8,100):
        // 0.5 + 2 + 1.5 + 8 = 12 a side.
        [Fact]
        public void GroundFormationRun_WithBerms()
        {
            string folder = Setup("Bermed");
            program.Run(() =>
            {
                CSData.ProjectRow project = frmCrossSec.drProj;
                project.BermConstraintCut = project.BermConstraintFill = 1;
                project.BermSlopeCut = project.BermSlopeFill = 0;
                ((CheckBox)ProgramFixture.Field(program.Form, "chkbxBerm")).Checked = true;
            });
            try
            {
                RunDirect();
            }
            finally
            {
                program.Run(() => ((CheckBox)ProgramFixture.Field(program.Form, "chkbxBerm")).Checked = false);
            }

            Assert.Equal(new[] { "0,0.000,0.000,14.000,14.000", "10,12.000,12.000,0.000,0.000" },
                File.ReadAllLines(Path.Combine(folder, "Bermed.csv")).Skip(1));
        }

        // Two progress levels: PL1 flat at 100, PL2 a ridge 1 above it at the centre line
        // (chainage 0) or a trough 1 below (chainage 10). Each side is a triangle 10 * 1 / 2.
        [Fact]
        public void ProgressLevelRun_ComparesTwoSurveyedLevels()
        {
            string folder = Setup("Progress");
            program.Run(() =>
            {
                Import(folder, "PL1", "0,-10,100\n0,0,100\n0,10,100\n10,-10,100\n10,0,100\n10,10,100\n");
                Import(folder, "PL2", "0,-10,100\n0,0,101\n0,10,100\n10,-10,100\n10,0,99\n10,10,100\n");
            });
            string message = StartProcess(dialog =>
            {
                ((RadioButton)ProgramFixture.Field(dialog, "radioBtn_PL1PL2")).Checked = true;
                ((ComboBox)ProgramFixture.Field(dialog, "cBoxProgressLevel1")).SelectedIndex = 0;
                ((ComboBox)ProgramFixture.Field(dialog, "cBoxProgressLevel2")).SelectedIndex = 1;
            });

            Assert.StartsWith("Cross Sections generated.", message);
            Assert.Equal(new[] { "Chainage,Cut Area Left,Fill Area Left,Cut Area Right,Fill Area Right",
                "0,0.000,5.000,0.000,5.000", "10,5.000,0.000,5.000,0.000" }, File.ReadAllLines(Path.Combine(folder, "Progress.csv")));
            // Chainage 0 is drawn on the layer named "0".
            Assert.Equal(new[] { "0", "10" }, Layers(Path.Combine(folder, "Progress.dxf")));
            program.Run(() =>
            {
                Assert.Equal(new[] { 0.0, 10 }, Totals("Cut"));
                Assert.Equal(new[] { 10.0, 0 }, Totals("Fill"));
            });
        }
    }
}

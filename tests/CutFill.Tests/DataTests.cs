/*
 * Drives the main form's Data menu handlers by name, feeding them small CSV files written into the
 * folder NewProject returns, and then checks the data set frmCrossSec.dsCSData. Each dialog a
 * handler opens is answered by an action registered before the call that opens it, and an action
 * can register the next one, so nested dialogs are answered in the order they appear. The tests
 * share the "Program" collection, so xUnit runs them one after another rather than in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CutFill.Tests
{
    /// <summary>
    /// Data menu: the three imports, Show data, the input data tab and Clear data.
    /// </summary>
    [Collection("Program")]
    public class DataTests
    {
        /// <summary>
        /// Its Form is the window whose handlers and fields the tests reach by name through
        /// ProgramFixture.Call and ProgramFixture.Field.
        /// </summary>
        private readonly ProgramFixture program;

        public DataTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// File.WriteAllLines overwrites any file of that name, so a test can write the same name
        /// again; the full path is returned to hand to a file dialog answer.
        /// </summary>
        private static string Csv(string folder, string name, params string[] lines)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>Runs a Data > Import handler on the UI thread: the CSV picked in its file
        /// dialog, its closing message answered.</summary>
        private void Import(string handler, string csv)
        {
            // The answer must be registered before Call, because the dialog opens while the
            // handler is still running; the empty action accepts the closing message without
            // checking its text.
            ProgramFixture.AnswerFile(csv, message => { });
            ProgramFixture.Call(program.Form, handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Coords rows carry a group's Type, not its name, so the group's Type is looked up first.
        /// For example, in the third test GL has Type 1, so Points("GL") selects rows with
        /// Type='1'. Single throws when no group or more than one has the name, so a missing group
        /// fails the test instead of counting 0.
        /// </summary>
        private static int Points(string group)
        {
            return frmCrossSec.dsCSData.Coords.Select("Type='" + frmCrossSec.dsCSData.CoordsGroup.Single(g => g.GroupName == group).Type + "'").Length;
        }

        [Fact]
        public void ImportGroundAndFormation_MakeChainagesAndGroupsAndEnableRun()
        {
            string folder = program.NewProject("Imp");
            // The header line of gl.csv is not a number row and is skipped, leaving four points at
            // chainages 0 and 10; fl.csv has no header, so all five of its rows count.
            string gl = Csv(folder, "gl.csv", "chainage,offset,RL", "0,-5,100", "0,5,100.5", "10,-5,101", "10,5,101.5");
            string fl = Csv(folder, "fl.csv", "0,-4,101", "0,4,101", "10,-4,102", "10,4,102", "20,0,103");
            program.Run(() =>
            {
                Import("groundDataToolStripMenuItem_Click", gl);
                Assert.Equal(4, Points("GL"));
                Assert.Equal(new[] { 0.0, 10.0 }, frmCrossSec.dsCSData.Chinage.Select(c => c.Chainage));
                // With ground levels alone there is nothing to compute against, and Run stays
                // disabled.
                Assert.False(((ToolStripMenuItem)ProgramFixture.Field(program.Form, "runToolStripMenuItem")).Enabled);

                Import("formationLevelToolStripMenuItem_Click", fl);
                Assert.Equal(5, Points("FL"));
                // Chainage 20 comes only from fl.csv, so 0, 10 and 20 make three chainages.
                Assert.Equal(3, frmCrossSec.dsCSData.Chinage.Count);
                Assert.True(((ToolStripMenuItem)ProgramFixture.Field(program.Form, "runToolStripMenuItem")).Enabled);
            });
        }

        [Fact]
        public void GetData_SkipsABadFirstLineAndReportsTheRowOfALaterOne()
        {
            string folder = program.NewProject("Bad");
            // The first line fails to parse and is skipped; "10,x,101" fails on "x" and is
            // reported. Rows count from 1 with the header included, which makes it row 3.
            string csv = Csv(folder, "bad.csv", "ch,off,rl", "0,-5,100", "10,x,101");
            program.Run(() =>
            {
                // The exception thrown inside GetData arrives wrapped in
                // TargetInvocationException, as with any reflection call, so its message is read
                // from InnerException.
                TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => ProgramFixture.Call(program.Form, "GetData", csv, 1, 2, 3, (short)1, "GL"));
                Assert.Equal("Input data was not in a correct format at row: 3", e.InnerException.Message);
                // The good row before the bad one stays in the data, so GL holds one point.
                Assert.Equal(1, Points("GL"));
            });
        }

        // Formation levels imported before ground levels keep type 2, so Clear data > GL clears the
        // ground; replacing the ground stops at a bad line and says so.
        [Fact]
        public void ImportFormationFirst_KeepsTheTypes_ReplaceReportsABadLine()
        {
            string folder = program.NewProject("Order");
            string fl = Csv(folder, "fl.csv", "0,0,101", "10,0,102");
            string gl = Csv(folder, "gl.csv", "0,-5,100", "0,5,100");
            string again = Csv(folder, "gl2.csv", "0,-5,99", "0,5,x");
            program.Run(() =>
            {
                Import("formationLevelToolStripMenuItem_Click", fl);
                Import("groundDataToolStripMenuItem_Click", gl);
                // FL, imported first, has Type 2 and GL Type 1, so the types follow the kind of
                // data rather than the order of import.
                Assert.Equal(new short[] { 2, 1 }, frmCrossSec.dsCSData.CoordsGroup.Select(g => g.Type));

                string said = null;
                // The file answer also says Yes to the question about replacing the ground, then
                // registers a reader for the text of the message that follows.
                ProgramFixture.AnswerFile(again, replace =>
                {
                    replace.DialogResult = DialogResult.Yes;
                    ProgramFixture.Answer(message => said = (string)ProgramFixture.Field(message, "msgbox_text"));
                });
                ProgramFixture.Call(program.Form, "groundDataToolStripMenuItem_Click", null, EventArgs.Empty);
                // gl2.csv has no header and fails on its second line, "0,5,x", which is reported
                // as row 2.
                Assert.Equal("Input data was not in a correct format at row: 2", said);
                // The first line was read before the bad one, so the point at offset -5 now has RL
                // 99 instead of 100.
                Assert.Equal(99.0, frmCrossSec.dsCSData.Coords.Single(c => c.Type == 1 && c.Offset == -5).RL);

                // Clear data > GL removes the group of Type 1, so FL is left.
                ProgramFixture.Call(program.Form, "gLToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "FL" }, frmCrossSec.dsCSData.CoordsGroup.Select(g => g.GroupName));
            });
        }

        [Fact]
        public void ImportProgress_AsksANameAndRefusesAnEmptyOrDuplicateOne()
        {
            string folder = program.NewProject("Prog");
            string gl = Csv(folder, "gl.csv", "0,-5,100", "0,5,100");
            string pl = Csv(folder, "pl.csv", "0,-5,99", "0,0,99.5", "0,5,99");
            program.Run(() =>
            {
                Import("groundDataToolStripMenuItem_Click", gl);
                // A blank name and the existing name GL are each refused with their own message;
                // the name box answer sets up the answer to the message it leads to.
                foreach (string name in new[] { " ", "GL" })
                {
                    string said = null;
                    ProgramFixture.Answer(box =>
                    {
                        box.Controls.OfType<TextBox>().Single().Text = name;
                        ProgramFixture.Answer(message => said = (string)ProgramFixture.Field(message, "msgbox_text"));
                    });
                    ProgramFixture.Call(program.Form, "progressLevelsToolStripMenuItem_Click", null, EventArgs.Empty);
                    Assert.StartsWith(name == "GL" ? "Progress Level with similar description already exists" : "Please enter description", said);
                }
                // Neither refused name added a group, so only GL is there.
                Assert.Equal(1, frmCrossSec.dsCSData.CoordsGroup.Count);

                // With a new name the file dialog follows the name box, so its answer is
                // registered from inside the name box answer.
                ProgramFixture.Answer(box =>
                {
                    box.Controls.OfType<TextBox>().Single().Text = "PL 1";
                    ProgramFixture.AnswerFile(pl, message => { });
                });
                ProgramFixture.Call(program.Form, "progressLevelsToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(3, Points("PL 1"));
            });
        }

        [Fact]
        public void ShowData_ListsTheImportedPointsWithTheirGroup()
        {
            string folder = program.NewProject("Show");
            string gl = Csv(folder, "gl.csv", "0,-5,100", "0,5,100", "10,0,101");
            program.Run(() =>
            {
                Import("groundDataToolStripMenuItem_Click", gl);
                DataGridView points = null;
                int rows = 0;
                // The row count is taken while the dialog is shown; the grid object is kept for
                // the checks after it closes.
                ProgramFixture.Answer(dialog => { points = (DataGridView)ProgramFixture.Field(dialog, "dgvPoints"); rows = points.Rows.Count; });
                ProgramFixture.Call(program.Form, "showDataToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(3, rows);
                // All three lines are number rows, so none is skipped; row 2 is "10,0,101", with
                // chainage 10 in group GL.
                Assert.Equal("GL", points.Rows[2].Cells["Group"].Value);
                Assert.Equal(10.0, points.Rows[2].Cells["Chainage"].Value);
            });
        }

        [Fact]
        public void InputDataTab_ShowsOneGroupAndDeleteRemovesItsPoints()
        {
            string folder = program.NewProject("Tab");
            string gl = Csv(folder, "gl.csv", "0,-5,100", "0,5,100", "10,0,101");
            string fl = Csv(folder, "fl.csv", "0,0,101", "10,0,102");
            program.Run(() =>
            {
                Import("groundDataToolStripMenuItem_Click", gl);
                Import("formationLevelToolStripMenuItem_Click", fl);
                ComboBox groups = (ComboBox)ProgramFixture.Field(program.Form, "cBoxInputData");
                DataGridView grid = (DataGridView)ProgramFixture.Field(program.Form, "dGVInputData");
                // After both imports the combo shows FL, and the grid holds its two points.
                Assert.Equal("FL", groups.Text);
                Assert.Equal(2, grid.Rows.Count);
                // Index 0 selects GL, whose three points fill the grid.
                groups.SelectedIndex = 0;
                Assert.Equal(3, grid.Rows.Count);

                // The delete confirmation is answered Yes before the button's handler runs.
                ProgramFixture.Answer(message => message.DialogResult = DialogResult.Yes);
                ProgramFixture.Call(program.Form, "btnDelete_Click", null, EventArgs.Empty);
                Assert.Equal(0, Points("GL"));
                Assert.Equal(0, grid.Rows.Count);
                // Only GL's points go; FL keeps its two.
                Assert.Equal(2, Points("FL"));
            });
        }

        [Fact]
        public void ClearData_RemovesTheGroupItsPointsAndChainagesLeftWithNone()
        {
            string folder = program.NewProject("Clear");
            // GL has chainages 0, 10 and 20; FL has only 0 and 10.
            string gl = Csv(folder, "gl.csv", "0,-5,100", "10,0,101", "20,0,102");
            string fl = Csv(folder, "fl.csv", "0,0,101", "10,0,102");
            program.Run(() =>
            {
                Import("groundDataToolStripMenuItem_Click", gl);
                Import("formationLevelToolStripMenuItem_Click", fl);
                // Clearing GL removes its three points and chainage 20, which only GL had, and Run
                // disables again.
                ProgramFixture.Call(program.Form, "gLToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "FL" }, frmCrossSec.dsCSData.CoordsGroup.Select(g => g.GroupName));
                Assert.Equal(2, frmCrossSec.dsCSData.Coords.Count);
                Assert.Equal(new[] { 0.0, 10.0 }, frmCrossSec.dsCSData.Chinage.Select(c => c.Chainage));
                Assert.False(((ToolStripMenuItem)ProgramFixture.Field(program.Form, "runToolStripMenuItem")).Enabled);

                // Clearing FL as well empties groups, points and chainages, as the single sum of 0
                // checks.
                ProgramFixture.Call(program.Form, "fLToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(0, frmCrossSec.dsCSData.CoordsGroup.Count + frmCrossSec.dsCSData.Coords.Count + frmCrossSec.dsCSData.Chinage.Count);
            });
        }
    }
}

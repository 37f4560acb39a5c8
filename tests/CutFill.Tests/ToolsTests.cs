/*
 * Tests for the settings dialog, printing to the CAD document and the triangulation form, each run
 * in the shared program after a new project is made. The settings test picks a colour through the
 * dialog and checks that the project row and the main window's static colour change together and
 * that Cancel puts both back. The print tests go through the Print menu handler with its dialog
 * answered OK, then read the CAD document's layers or layouts. The triangulation test writes a
 * ground file of five points, clicks Form1's button and counts the closed polylines added to model
 * space.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using CS;
using Xunit;

namespace CutFill.Tests
{
    /// <summary>
    /// Tools > Settings, File > Print and the triangulation form.
    /// </summary>
    [Collection("Program")]
    public class ToolsTests
    {
        private readonly ProgramFixture program;

        public ToolsTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void Settings_APickedColourLandsInTheProjectRowAndCancelUndoesIt()
        {
            program.NewProject("Colours");
            program.Run(() =>
            {
                // A berm width typed in the main window before the dialog opens stays through Cancel.
                ((TabControl)ProgramFixture.Field(program.Form, "tabControl1")).SelectedIndex = 2;
                TextBox width = (TextBox)ProgramFixture.Field(program.Form, "bermCutWTextBox");
                width.Text = "3";
                // Pushes "3" into the bound project row at once, so BermCutW is already 3 when the
                // dialog opens and Cancel can be checked against it.
                width.DataBindings[0].WriteValue();
                // Kept so Cancel can be checked to bring the colour back to what it was before the
                // pick.
                int before = frmCrossSec.drProj.GLACI;
                ProgramFixture.Call(program.Form, "settingsToolStripMenuItem_Click", null, EventArgs.Empty);
                FrmSettings settings = Application.OpenForms.OfType<FrmSettings>().Single();

                // The colour picker the click opens is answered by selecting index 30, as a user's
                // pick would be.
                ProgramFixture.Answer(picker => ProgramFixture.Call(picker, "Select", 30));
                ProgramFixture.Call(settings, "ColorChange_OnClick", ProgramFixture.Field(settings, "txtGLColor"), EventArgs.Empty);
                Assert.Equal(30, frmCrossSec.drProj.GLACI);
                // The main window's static copy must follow the row, or drawings would keep the
                // old colour.
                Assert.Equal(30, (int)ProgramFixture.Field(typeof(frmCrossSec), "GLACIColor"));

                ProgramFixture.Call(settings, "btnCancel_Click", null, EventArgs.Empty);
                Assert.Equal(before, frmCrossSec.drProj.GLACI);
                Assert.Equal(before, (int)ProgramFixture.Field(typeof(frmCrossSec), "GLACIColor"));
                Assert.Equal(3, frmCrossSec.drProj.BermCutW);
                // Cancel also closes the dialog, so no FrmSettings is left open for later tests.
                Assert.True(settings.IsDisposed);
            });
        }

        [Fact]
        public void Print_OkPrintsTheLayersThroughTheCadStandIn()
        {
            program.NewProject("Print");
            program.Run(() =>
            {
                // Cleared first, so the check after printing shows that printing itself set it.
                TerrainLib.BL.objACAD = null;
                AcadLayer section = new AcadApplicationClass().ActiveDocument.Layers.Add("Section 10");
                section.LayerOn = true;
                ProgramFixture.Answer(dialog => dialog.DialogResult = DialogResult.OK);
                ProgramFixture.Call(program.Form, "printToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.NotNull(TerrainLib.BL.objACAD);
                Assert.False(section.LayerOn);
                Assert.True(TerrainLib.BL.objACAD.ActiveDocument.Layers.Item("0").LayerOn);
            });
        }

        // A layout beside Model and Layout1 is replaced by a numbered one and deleted once:
        // AutoCAD refuses a second delete.
        [Fact]
        public void Print_ReplacesALayoutOtherThanLayout1()
        {
            program.NewProject("Layouts");
            program.Run(() =>
            {
                AcadLayouts layouts = new AcadApplicationClass().ActiveDocument.Layouts;
                layouts.Add("Sheet 2");
                ProgramFixture.Answer(dialog => dialog.DialogResult = DialogResult.OK);
                ProgramFixture.Call(program.Form, "printToolStripMenuItem_Click", null, EventArgs.Empty);
                // The layout added beside Model and Layout1 has been replaced by one named with a
                // number, in the second place.
                Assert.Equal(new[] { "Model", "56020", "Layout1" }, layouts.Cast<AcadLayout>().Select(l => l.Name));
                // The numbered layout is deleted once here, so later tests find only Model and
                // Layout1.
                layouts.Cast<AcadLayout>().ElementAt(1).Delete();
            });
        }

        [Fact]
        public void Form1_DrawsTheTrianglesOfTheGroundPointsAsClosedPolylines()
        {
            string current = Environment.CurrentDirectory;
            // A fresh folder per run, so files left by another run cannot be read.
            string folder = Path.Combine(Path.GetTempPath(), "cutfill-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            try
            {
                // Form1 reads this fixed path, which Mono resolves below the current folder.
                string ground = @"H:\Products\ProEST+ CS\Contr1.xml";
                // The folder is made first, because WriteAllText does not create it.
                Directory.CreateDirectory(Path.GetDirectoryName(ground));
                File.WriteAllText(ground, "<Ground>" + string.Concat(new[] { "0,0", "10,1", "11,9", "1,10", "5,4" }.Select(p =>
                    "<ROW><EASTING>" + p.Split(',')[0] + "</EASTING><NORTHING>" + p.Split(',')[1] + "</NORTHING></ROW>")) + "</Ground>");
                program.Run(() =>
                {
                    List<AcadEntity> space = (List<AcadEntity>)ProgramFixture.Field(new AcadApplicationClass().ActiveDocument.ModelSpace, "Entities");
                    // Entities already in model space from earlier tests are counted and skipped,
                    // so only this click's polylines are checked.
                    int before = space.Count;
                    using (Form1 form = new Form1())
                        ProgramFixture.Call(form, "button1_Click", null, EventArgs.Empty);
                    AcadLWPolyline[] drawn = space.Skip(before).Cast<AcadLWPolyline>().ToArray();
                    // Four hull points round one inside: four triangles, each with the inside point (5,4).
                    Assert.Equal(4, drawn.Length);
                    Assert.All(drawn, p => Assert.True(p.Closed));
                    // Coordinates holds x,y pairs one after another, so vertex i is at 2i and 2i +
                    // 1; each of the three vertices is formatted as "x,y" for the search.
                    Assert.All(drawn, p => Assert.Contains("5,4", Enumerable.Range(0, 3).Select(i => ((double[])p.Coordinates)[2 * i] + "," + ((double[])p.Coordinates)[2 * i + 1])));
                });
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave the other tests
                // working in the deleted folder.
                Environment.CurrentDirectory = current;
                Directory.Delete(folder, true);
            }
        }
    }
}

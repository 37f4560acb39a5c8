using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CutFill.Tests
{
    /// <summary>
    /// File menu: Open, Save, Save As and Exit.
    /// </summary>
    [Collection("Program")]
    public class FileTests
    {
        private readonly ProgramFixture program;

        public FileTests(ProgramFixture program)
        {
            this.program = program;
        }

        private void Menu(string handler)
        {
            ProgramFixture.Call(program.Form, handler, null, EventArgs.Empty);
        }

        [Fact]
        public void SaveThenOpen_ASlashPathReadsTheProjectBackAndSavesInPlace()
        {
            string folder = program.NewProject("Road1");
            string pcs = folder + "/Road1.pcs";
            program.Run(() =>
            {
                frmCrossSec.dsCSData.Chinage.AddChinageRow(25, 0, 0, null, null, null, 0, 0, 0, 0, 0, 0, 1, 1);
                Menu("saveToolStripMenuItem_Click");
                Assert.True(File.Exists(pcs));
            });
            program.NewProject("Other");
            program.Run(() =>
            {
                ProgramFixture.Answer(message =>
                {
                    message.DialogResult = DialogResult.No;
                    ProgramFixture.AnswerFile(pcs);
                });
                Menu("openToolStripMenuItem_Click");
                Assert.Equal("Road1", ProgramFixture.Field(typeof(frmCrossSec), "ProjectName"));
                Assert.Equal(folder.Replace('/', '\\') + "\\", ProgramFixture.Field(typeof(frmCrossSec), "ProjectLocation"));
                Assert.Equal("Contoso CutFill [Road1]", program.Form.Text);
                Assert.Equal(25.0, frmCrossSec.dsCSData.Chinage[0].Chainage);
                Assert.Same(frmCrossSec.dsCSData, ((BindingSource)ProgramFixture.Field(program.Form, "chinageBindingSource")).DataSource);
                Assert.Contains(frmCrossSec.dsApplicationSettings.RecentProjects, r => r.ProjectName == "Road1");

                File.Delete(pcs);
                Menu("saveToolStripMenuItem_Click");
                Assert.True(File.Exists(pcs));
            });
        }

        [Serializable]
        public class NotAProject
        {
            public static bool Built;
            [OnDeserialized] private void Read(StreamingContext context) { Built = true; }
        }

        // A project whose ground group was cleared holds formation and a progress level, neither
        // of type 1, and opens with Run off. A file holding another type is refused unbuilt.
        [Fact]
        public void Open_AProjectWithoutGround_AndRefusesAFileOfAnotherType()
        {
            string folder = program.NewProject("NoGround");
            string csv = Path.Combine(folder, "l.csv"), other = Path.Combine(folder, "Other.pcs");
            File.WriteAllText(csv, "0,-5,100\n0,5,100\n");
            using (FileStream fs = File.Create(other))
                new BinaryFormatter().Serialize(fs, new NotAProject());
            program.Run(() =>
            {
                foreach (string group in new[] { "GL", "FL", "PL" })
                    ProgramFixture.Call(program.Form, "GetData", csv, 1, 2, 3, (short)1, group);
                Menu("gLToolStripMenuItem_Click");
                Menu("saveToolStripMenuItem_Click");
                ProgramFixture.Call(program.Form, "OpenFile", Path.Combine(folder, "NoGround.pcs"));
                Assert.Equal(new[] { "FL", "PL" }, frmCrossSec.dsCSData.CoordsGroup.Select(g => g.GroupName));
                Assert.False(((ToolStripMenuItem)ProgramFixture.Field(program.Form, "runToolStripMenuItem")).Enabled);

                Assert.Throws<TargetInvocationException>(() => ProgramFixture.Call(program.Form, "OpenFile", other));
                Assert.False(NotAProject.Built);
            });
        }

        [Fact]
        public void Save_SaysWhenTheProjectIsNotWritten()
        {
            string folder = program.NewProject("Gone");
            Directory.Delete(folder);
            program.Run(() =>
            {
                string said = null;
                ProgramFixture.Answer(message => said = (string)ProgramFixture.Field(message, "msgbox_text"));
                Menu("saveToolStripMenuItem_Click");
                Assert.StartsWith("The project was not saved.", said);
            });
        }

        [Fact]
        public void SaveAs_WritesTheProjectUnderTheNewName()
        {
            string folder = program.NewProject("Road1");
            program.Run(() =>
            {
                ProgramFixture.AnswerFile(folder + "/Road2.pcs");
                Menu("saveAsToolStripMenuItem_Click");
                Assert.True(File.Exists(Path.Combine(folder, "Road2.pcs")));
                Assert.False(File.Exists(Path.Combine(folder, "Road1.pcs")));
                Assert.Equal("Road2", frmCrossSec.drProj.Name);
                Assert.Equal("Contoso CutFill [Road2]", program.Form.Text);
                Assert.Contains(frmCrossSec.dsApplicationSettings.RecentProjects, r => r.ProjectName == "Road2");
            });
        }

        [Fact]
        public void Exit_AsksToSaveUnsavedChangesAndWritesPrj1()
        {
            string folder = program.NewProject("Exit1");
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                program.Run(() =>
                {
                    FormClosingEventArgs closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                    ProgramFixture.Answer(message => message.DialogResult = DialogResult.Cancel);
                    ProgramFixture.Call(program.Form, "frmCrossSec_FormClosing", program.Form, closing);
                    Assert.True(closing.Cancel);
                    Assert.False(File.Exists(Path.Combine(folder, "Prj1.xml")));

                    closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                    ProgramFixture.Answer(message => message.DialogResult = DialogResult.Yes);
                    ProgramFixture.Call(program.Form, "frmCrossSec_FormClosing", program.Form, closing);
                    Assert.False(closing.Cancel);
                    Assert.True(File.Exists(Path.Combine(folder, "Exit1.pcs")));
                    CSData written = new CSData();
                    written.ReadXml(Path.Combine(folder, "Prj1.xml"));
                    Assert.Contains(written.RecentProjects, r => r.ProjectName == "Exit1");
                });
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }
    }
}

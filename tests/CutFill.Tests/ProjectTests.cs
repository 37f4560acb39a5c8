using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CutFill.Tests
{
    [Collection("Program")]
    public class ProjectTests
    {
        private readonly ProgramFixture program;

        public ProjectTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void NewProject_StartsFromPrj1DefaultsAndBindsTheTables()
        {
            // Road0 is opened first, so the checks show Road1 taking the title, settings and
            // bindings from Prj1 rather than keeping what Road0 left.
            program.NewProject("Road0");
            program.NewProject("Road1");
            program.Run(() =>
            {
                Assert.Equal("Contoso CutFill [Road1]", program.Form.Text);
                Assert.Equal("Road1", frmCrossSec.drProj.Name);
                Assert.Equal(frmCrossSec.dsApplicationSettings.Project[0].FLACI, frmCrossSec.drProj.FLACI);
                Assert.Same(frmCrossSec.dsCSData, ((BindingSource)ProgramFixture.Field(program.Form, "chinageBindingSource")).DataSource);
                Assert.Equal("TOP", ((ComboBox)ProgramFixture.Field(program.Form, "ddlDefinition")).Text);
            });
        }
    

        // Started as the README starts it, with a .pcs on the command line: frmCrossSec_Load reads
        // Prj1.xml beside the exe, opens the project instead of the start page and shows its name.
        [Fact]
        public void Start_WithAProjectOnTheCommandLine_OpensItInTheTitle()
        {
            string folder = program.NewProject("Start1");
            program.Run(() => ProgramFixture.Call(program.Form, "SaveProject"));
            // This window's title moves on, so only the started program can show Start1.
            program.NewProject("Start0");
            // The executable is run from the test's base directory, so it finds Prj1.xml beside it
            // as a real start does.
            ProcessStartInfo start = new ProcessStartInfo("mono", "CS.exe \"" + Path.Combine(folder, "Start1.pcs") + "\"");
            start.WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            // MONO_IOMAP=all lets Mono resolve paths whose case or separators differ from the
            // files on disk.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process cs = Process.Start(start))
            {
                try
                {
                    string windows = "";
                    // Up to 60 polls 500 ms apart, about 30 s in all; xwininfo lists every window
                    // title on the X display.
                    for (int i = 0; i < 60 && !windows.Contains("Contoso CutFill [Start1]"); i++)
                    {
                        Thread.Sleep(500);
                        Process tree = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
                        windows = tree.StandardOutput.ReadToEnd();
                        tree.WaitForExit();
                    }
                    Assert.Contains("Contoso CutFill [Start1]", windows);
                }
                finally
                {
                    // Killed in finally, so the started program never outlives the test, pass or
                    // fail.
                    cs.Kill();
                }
            }
        }
    }
}

using System.IO;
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
            program.NewProject("Road1");
            program.Run(() =>
            {
                Assert.Equal("Road1", frmCrossSec.drProj.Name);
                Assert.Equal(frmCrossSec.dsApplicationSettings.Project[0].FLACI, frmCrossSec.drProj.FLACI);
                BindingSource chainages = (BindingSource)ProgramFixture.Field(program.Form, "chinageBindingSource");
                Assert.Same(frmCrossSec.dsCSData, chainages.DataSource);
                Assert.Equal("TOP", ((ComboBox)ProgramFixture.Field(program.Form, "ddlDefinition")).Text);
            });
        }
    }
}

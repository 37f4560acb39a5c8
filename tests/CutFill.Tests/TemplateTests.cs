using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CS;
using Xunit;

namespace CutFill.Tests
{
    [Collection("Program")]
    public class TemplateTests
    {
        private readonly ProgramFixture program;

        public TemplateTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Picks the definition in ddlDefinition and adds a template of that name through
        /// btnAddTemplate, answering its InputBox; then answers the message that follows, if any
        /// is expected, and returns its text.</summary>
        internal static string AddTemplate(frmCrossSec form, string definition, string name, bool refused = false)
        {
            string message = null;
            ((ComboBox)ProgramFixture.Field(form, "ddlDefinition")).SelectedItem = definition;
            ProgramFixture.Answer(box =>
            {
                box.Controls.OfType<TextBox>().First().Text = name;
                if (refused)
                    ProgramFixture.Answer(shown => message = (string)ProgramFixture.Field(shown, "msgbox_text"));
            });
            ProgramFixture.Call(form, "btnAddTemplate_Click", null, EventArgs.Empty);
            return message;
        }

        [Fact]
        public void Templates_AddEachKind_DuplicateRefused_CopyLeftToRight()
        {
            program.NewProject("Templates");
            program.Run(() =>
            {
                frmCrossSec form = program.Form;
                CSData data = frmCrossSec.dsCSData;
                Assert.Null(AddTemplate(form, "TOP", "Urban"));
                Assert.Null(AddTemplate(form, "DRAIN", "Ditch"));
                Assert.Null(AddTemplate(form, "SLOPE", "Steep"));
                Assert.Equal("Steep already exists", AddTemplate(form, "SLOPE", "Steep", true));
                Assert.Equal(new[] { "Urban" }, data.TopDefinition.Select(r => r.Name));
                Assert.Equal(new[] { "Ditch" }, data.DrainDefinition.Select(r => r.Name));
                Assert.Equal(new[] { "Steep" }, data.SlopeDefinition.Select(r => r.Name));

                // A new slope template has a Cut and a Fill row a side. With the definition picked
                // again (the grid lists both rows then), the left Cut slope is edited in dgvLeft
                // (its Slope column found by name)
                // and the left side copied over the right one.
                ProgramFixture.Call(form, "ddlDefinition_SelectedIndexChanged", null, EventArgs.Empty);
                DataGridView left = (DataGridView)ProgramFixture.Field(form, "dgvLeft");
                Assert.Equal(2, left.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                left.Rows[0].Cells[left.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "Slope").Index].Value = "150%";
                left.EndEdit();
                ProgramFixture.Call(form, "btnCopy_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "Cut 150%", "Fill 50%" }, data.SDR.Select(r => r.SlopeType + " " + r.Slope).OrderBy(s => s));
            });
        }

        // View opens the selected template in a window of its own, which draws it: a TOP
        // template 4 out each side at 2 % on black, its lines in yellow (about 500 pixels; with one side
        // undrawn, about 160).
        [Fact]
        public void TemplatePreview_ViewOpensTheTemplateDrawn()
        {
            program.NewProject("Preview");
            program.Run(() =>
            {
                frmCrossSec form = program.Form;
                CSData data = frmCrossSec.dsCSData;
                AddTemplate(form, "TOP", "Urban");
                data.TDL.AddTDLRow(data.TopDefinition[0], 4, "2%");
                data.TDR.AddTDRRow(data.TopDefinition[0], 4, "2%");
                string shown = null;
                int yellow = 0;
                ProgramFixture.Answer(dialog =>
                {
                    shown = ProgramFixture.Field(dialog, "TextValfrm") + " " + ProgramFixture.Field(dialog, "IDValfrm");
                    Panel panel = (Panel)ProgramFixture.Field(dialog, "pnlGrp");
                    panel.Refresh();
                    using (Bitmap screen = new Bitmap(panel.Width, panel.Height))
                    {
                        using (Graphics g = Graphics.FromImage(screen))
                            g.CopyFromScreen(panel.PointToScreen(Point.Empty), Point.Empty, panel.Size);
                        for (int x = 0; x < screen.Width; x++)
                            for (int y = 0; y < screen.Height; y++)
                            {
                                Color c = screen.GetPixel(x, y);
                                if (c.R > 200 && c.G > 200 && c.B < 80) yellow++;
                            }
                    }
                });
                ProgramFixture.Call(form, "lnkView_LinkClicked", null, null);
                Assert.Equal("TOP " + data.TopDefinition[0].TID, shown);
                Assert.True(yellow > 300, yellow + " yellow pixels");
            });
        }
    }
}

using System;
using System.Drawing;
using System.IO;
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
            ComboBox definitions = (ComboBox)ProgramFixture.Field(form, "ddlDefinition");
            form.ActiveControl = definitions;
            definitions.SelectedItem = definition;
            ProgramFixture.Answer(box =>
            {
                box.Controls.OfType<TextBox>().First().Text = name;
                if (refused)
                    ProgramFixture.Answer(shown => message = (string)ProgramFixture.Field(shown, "msgbox_text"));
            });
            Click(form, "btnAddTemplate");
            return message;
        }

        internal static DataGridView Grid(frmCrossSec form, string name)
        {
            return (DataGridView)ProgramFixture.Field(form, name);
        }

        /// <summary>The button takes the focus, as a click gives it, and is clicked.</summary>
        internal static void Click(frmCrossSec form, string button)
        {
            Button clicked = (Button)ProgramFixture.Field(form, button);
            form.ActiveControl = clicked;
            clicked.PerformClick();
        }

        /// <summary>A key pressed in control, passed on as the keyboard's are.</summary>
        internal static void Key(Control control, Keys key)
        {
            Message down = Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            control.PreProcessControlMessage(ref down);
            Application.DoEvents();
        }

        /// <summary>Characters typed into control, each passed on as the keyboard's are.</summary>
        internal static void Press(Control control, string keys)
        {
            foreach (char key in keys)
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(control, new object[] { Message.Create(control.Handle, 0x102, (IntPtr)key, IntPtr.Zero) });
        }

        /// <summary>Text typed into the grid's current cell: its editor opened and filled.</summary>
        internal static void Type(DataGridView grid, string text)
        {
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
        }

        /// <summary>A row typed as a user does: the new row's first cell clicked, the offset typed,
        /// Tab, the slope typed, Return.</summary>
        private static void TypeRow(frmCrossSec form, DataGridView grid, string offset, string slope)
        {
            form.ActiveControl = grid;
            grid.CurrentCell = grid[1, grid.NewRowIndex];
            Application.DoEvents();
            Type(grid, offset);
            Key(grid.EditingControl, Keys.Tab);
            Type(grid, slope);
            Key(grid.EditingControl, Keys.Enter);
        }

        private static string[] Lines(System.Collections.Generic.IEnumerable<CSData.LineRow> rows)
        {
            return rows.Select(r => r.Length + " " + r.Slope).ToArray();
        }

        // Rows typed into each side's new row are kept, copied to the other side, and read back
        // after Save and Open; the first SLOPE template sets up its grid on its two rows.
        [Fact]
        public void Templates_TypedIntoBothSides_CopiedAndKeptThroughSaveAndOpen()
        {
            string folder = program.NewProject("Templates");
            program.Run(() =>
            {
                frmCrossSec form = program.Form;
                DataGridView left = Grid(form, "dgvLeft"), right = Grid(form, "dgvRight");
                TabControl sides = (TabControl)ProgramFixture.Field(form, "tbSelection");
                Assert.Null(AddTemplate(form, "TOP", "Urban"));
                TypeRow(form, left, "4", "2%");
                TypeRow(form, left, "7.5", "-3%");
                // Keys typed into a slope cell: the letter is refused, the sign and number kept.
                left.CurrentCell = left[2, 1];
                Type(left, "");
                Press(left.EditingControl, "-3x%");
                string typed = left.EditingControl.Text;
                left.CancelEdit();
                Assert.Equal("-3%", typed);
                Click(form, "btnCopy");
                Assert.Null(AddTemplate(form, "DRAIN", "Ditch"));
                sides.SelectedIndex = 1;
                TypeRow(form, right, "1", "-100%");
                Click(form, "btnCopy");
                sides.SelectedIndex = 0;

                Assert.Null(AddTemplate(form, "SLOPE", "Steep"));
                Assert.Equal("Slope", left.Columns[2].HeaderText);
                Assert.False(left.AllowUserToAddRows);
                left.CurrentCell = left[2, 0];
                Type(left, "150%");
                Key(left.EditingControl, Keys.Enter);
                Click(form, "btnCopy");
                Assert.Equal("Steep already exists", AddTemplate(form, "SLOPE", "Steep", true));

                ProgramFixture.Call(form, "SaveProject");
                ProgramFixture.Call(form, "OpenFile", Path.Combine(folder, "Templates.pcs"));
                CSData data = frmCrossSec.dsCSData;
                Assert.Equal(new[] { "4 2.00%", "7.5 -3.00%" }, Lines(data.TDL));
                Assert.Equal(new[] { "4 2.00%", "7.5 -3.00%" }, Lines(data.TDR));
                Assert.Equal(new[] { "1 -100.00%" }, Lines(data.DDL));
                Assert.Equal(new[] { "1 -100.00%" }, Lines(data.DDR));
                Assert.Equal(new[] { "Cut 150.00%", "Fill 50%" }, data.SDR.Select(r => r.SlopeType + " " + r.Slope));
            });
        }

        // A project opened from its file in a window started anew: Copy To Right copies the second
        // TOP template, the pick kept; the right SLOPE grid, first shown then, shows its rows without
        // its key column.
        [Fact]
        public void OpenedProject_CopiesTheSecondTemplate_RightSlopeGridHidesItsKey()
        {
            string folder = program.NewProject("Opened");
            frmCrossSec form = null;
            program.Run(() =>
            {
                DataGridView typed = Grid(program.Form, "dgvLeft");
                AddTemplate(program.Form, "TOP", "Std");
                TypeRow(program.Form, typed, "4", "2%");
                AddTemplate(program.Form, "TOP", "Wide");
                TypeRow(program.Form, typed, "6", "3%");
                AddTemplate(program.Form, "SLOPE", "Steep");
                ProgramFixture.Call(program.Form, "SaveProject");
                form = new frmCrossSec();
                // Its splash, shown modally on a thread that is aborted, leaves disabled the windows
                // open before it, which only a test has.
                program.Form.Enabled = true;
                form.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "frmCrossSec_Load");
                form.Show();
            });
            try
            {
                program.Run(() =>
                {
                    ProgramFixture.Call(form, "OpenFile", Path.Combine(folder, "Opened.pcs"));
                    ComboBox templates = (ComboBox)ProgramFixture.Field(form, "ddlTemplate");
                    templates.SelectedIndex = 1;
                    Click(form, "btnCopy");
                    Assert.Equal("Wide", templates.Text);
                    Assert.Equal(new[] { "6 3.00%" }, Lines(frmCrossSec.dsCSData.TDR));

                    ((ComboBox)ProgramFixture.Field(form, "ddlDefinition")).SelectedItem = "SLOPE";
                    ((TabControl)ProgramFixture.Field(form, "tbSelection")).SelectedIndex = 1;
                    DataGridView right = Grid(form, "dgvRight");
                    right.Refresh();
                    Assert.False(right.Columns["SID"].Visible);
                    Assert.Equal(new[] { "Cut", "Fill" }, right.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["SlopeType"].Value));
                });
            }
            finally
            {
                program.Run(() =>
                {
                    form.Dispose();
                    typeof(frmCrossSec).GetField("ME", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, program.Form);
                });
            }
        }

        /// <summary>The yellow pixels a panel shows on screen left and right of its centre line, and
        /// on its left edge.</summary>
        private static int[] Yellow(Panel panel)
        {
            int[] yellow = new int[3];
            panel.Refresh();
            using (Bitmap screen = new Bitmap(panel.Width, panel.Height))
            {
                using (Graphics g = Graphics.FromImage(screen))
                    g.CopyFromScreen(panel.PointToScreen(Point.Empty), Point.Empty, panel.Size);
                for (int x = 0; x < screen.Width; x++)
                    for (int y = 0; y < screen.Height; y++)
                    {
                        Color c = screen.GetPixel(x, y);
                        if (c.R > 200 && c.G > 200 && c.B < 80 && Math.Abs(x - panel.Width / 2) > 1)
                            yellow[x < 3 ? 2 : x < panel.Width / 2 ? 0 : 1]++;
                    }
            }
            return yellow;
        }

        // View opens the selected template in a window of its own, which draws it: a TOP
        // template 4 then 12 out on the left and 4 on the right at 2 % on black, its lines in yellow
        // (about 390 pixels left of the centre line, 120 right), the wider left side inside the
        // panel, as in the main window's preview.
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
                data.TDL.AddTDLRow(data.TopDefinition[0], 12, "2%");
                data.TDR.AddTDRRow(data.TopDefinition[0], 4, "2%");
                string shown = null;
                int[] yellow = null;
                ProgramFixture.Answer(dialog =>
                {
                    shown = ProgramFixture.Field(dialog, "TextValfrm") + " " + ProgramFixture.Field(dialog, "IDValfrm");
                    yellow = Yellow((Panel)ProgramFixture.Field(dialog, "pnlGrp"));
                });
                ProgramFixture.Call(form, "lnkView_LinkClicked", null, null);
                Assert.Equal("TOP " + data.TopDefinition[0].TID, shown);
                foreach (int[] drawn in new[] { yellow, Yellow((Panel)ProgramFixture.Field(form, "pnlGrp")) })
                    Assert.True(drawn[0] > 200 && drawn[1] > 60 && drawn[2] == 0, string.Join(" ", drawn) + " yellow pixels left, right, on the left edge");
            });
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// What InputBox.Show hands back: the button pressed and the text typed.
    /// </summary>
    public class InputBoxResult
    {
        public DialogResult ReturnCode;
        public string Text;
    }

    /// <summary>
    /// A one-line text prompt with OK and Cancel.
    /// </summary>
    public static class InputBox
    {
        public static InputBoxResult Show(string prompt, string title, string defaultText)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, Location = new Point(12, 12), Size = new Size(330, 20) };
                TextBox textBox = new TextBox { Text = defaultText, Location = new Point(12, 36), Size = new Size(330, 20) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(186, 68) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(267, 68) };
                form.Text = title;
                form.ClientSize = new Size(354, 102);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                InputBoxResult result = new InputBoxResult();
                Control focused = frmCrossSec.ME == null ? null : frmCrossSec.ME.ActiveControl;
                result.ReturnCode = form.ShowDialog();
                // Mono does not give the keyboard back to the main window when a dialog closes.
                if (focused != null)
                    focused.Focus();
                result.Text = textBox.Text;
                return result;
            }
        }
    }
}

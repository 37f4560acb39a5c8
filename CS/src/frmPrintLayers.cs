/*
 * A fixed-size dialog with one question and an OK and a Cancel button; each button's DialogResult
 * is given to the form when it is clicked, which closes a modal form with that result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// The Print dialog: OK prints the section layers, Cancel leaves them.
    /// </summary>
    public class frmPrintLayers : Form
    {
        public frmPrintLayers()
        {
            Text = "Print";
            ClientSize = new Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(132, 64) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(213, 64) };
            Controls.Add(new Label { Text = "Print the cross-section layers?", Location = new Point(12, 20), Size = new Size(276, 20) });
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter then acts as OK and Escape as Cancel, so the keyboard gives the same two
            // results as the buttons.
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}

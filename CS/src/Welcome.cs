using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// The splash frmCrossSec shows on a thread of its own while it starts.
    /// </summary>
    public class Welcome : Form
    {
        public Welcome()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(360, 140);
            BackColor = Color.White;
            Controls.Add(new Label
            {
                Text = "Contoso CutFill",
                Font = new Font("Verdana", 16, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill
            });
        }
    }
}

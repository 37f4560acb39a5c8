using System;
using System.Windows.Forms;

namespace CS
{
    static class Program
    {
        /// <summary>
        /// The program's start: runs the main window. A .pcs path on the command line is read by
        /// frmCrossSec_Load itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmCrossSec());
        }
    }
}

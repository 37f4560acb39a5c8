/*
 * Lets the user start a new project from a name and a folder, or open an existing .pcs file from
 * the recent list or a file dialog. Both paths finish by setting DialogResult to OK, which closes
 * the form when it is shown modally. Creating a project builds a new CSData from the first Project
 * row of frmCrossSec.dsApplicationSettings. Opening a project hands the path to
 * frmCrossSec.ME.OpenFile. The form reads the static state of frmCrossSec and writes dsCSData,
 * ProjectName and ProjectLocation there, while Cancel leaves all of that state untouched.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// The start page: a new project (a name and a folder) or an existing .pcs, from the recent
    /// projects or a file dialog. It closes with OK once frmCrossSec.dsCSData holds the project.
    /// </summary>
    public class FirstPage : Form
    {
        /// <summary>
        /// These inputs are fields because the click handlers read them after the constructor has
        /// returned.
        /// </summary>
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtFolder = new TextBox();
        private readonly ListBox lstRecent = new ListBox();

        public FirstPage()
        {
            Text = "Contoso CutFill";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(460, 330);

            GroupBox gbNew = new GroupBox { Text = "New project", Location = new Point(12, 12), Size = new Size(436, 110) };
            gbNew.Controls.Add(new Label { Text = "Name", Location = new Point(10, 26), AutoSize = true });
            txtName.Location = new Point(70, 22);
            txtName.Size = new Size(270, 20);
            gbNew.Controls.Add(txtName);
            gbNew.Controls.Add(new Label { Text = "Folder", Location = new Point(10, 54), AutoSize = true });
            txtFolder.Location = new Point(70, 50);
            txtFolder.Size = new Size(270, 20);
            // The folder box starts at Project[0].OpenFileLocation, so the settings must hold at
            // least one Project row before this form is constructed.
            txtFolder.Text = frmCrossSec.dsApplicationSettings.Project[0].OpenFileLocation;
            gbNew.Controls.Add(txtFolder);
            Button btnFolder = new Button { Text = "Browse...", Location = new Point(348, 48) };
            btnFolder.Click += btnFolder_Click;
            gbNew.Controls.Add(btnFolder);
            Button btnCreate = new Button { Text = "Create", Location = new Point(348, 78) };
            btnCreate.Click += btnCreate_Click;
            gbNew.Controls.Add(btnCreate);

            GroupBox gbOpen = new GroupBox { Text = "Open project", Location = new Point(12, 130), Size = new Size(436, 150) };
            lstRecent.Location = new Point(10, 20);
            lstRecent.Size = new Size(330, 120);
            // Binding to the RecentProjects table makes each list item a DataRowView, which
            // btnOpenRecent_Click depends on when it unwraps the selection.
            lstRecent.DataSource = frmCrossSec.dsApplicationSettings.RecentProjects;
            lstRecent.DisplayMember = "ProjectLocation";
            // A double-click runs the same handler as the Open button, so it applies the same
            // selection and existence checks.
            lstRecent.DoubleClick += btnOpenRecent_Click;
            gbOpen.Controls.Add(lstRecent);
            Button btnOpenRecent = new Button { Text = "Open", Location = new Point(348, 20) };
            btnOpenRecent.Click += btnOpenRecent_Click;
            gbOpen.Controls.Add(btnOpenRecent);
            Button btnBrowse = new Button { Text = "Browse...", Location = new Point(348, 50) };
            btnBrowse.Click += btnBrowse_Click;
            gbOpen.Controls.Add(btnBrowse);

            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(373, 292) };
            Controls.AddRange(new Control[] { gbNew, gbOpen, btnCancel });
            // With CancelButton set, Escape presses btnCancel, and its DialogResult of Cancel
            // closes the form without changing any project state.
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Starts a project named name in folder: one Project row from the application's defaults.
        /// </summary>
        internal void CreateProject(string name, string folder)
        {
            // ImportRow copies the defaults row into the new dataset, so renaming Project[0] below
            // changes only the copy and not the application settings.
            CSData ds = new CSData();
            ds.Project.ImportRow(frmCrossSec.dsApplicationSettings.Project[0]);
            ds.Project[0].Name = name;
            // The shared state is set before DialogResult, so the caller finds the new project in
            // place as soon as ShowDialog returns OK.
            frmCrossSec.dsCSData = ds;
            frmCrossSec.ProjectName = name;
            frmCrossSec.ProjectLocation = folder;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Opens an existing .pcs through the main window.
        /// </summary>
        internal void OpenProject(string fileName)
        {
            // DialogResult is set only after OpenFile returns, so an exception from OpenFile
            // leaves this dialog open.
            frmCrossSec.ME.OpenFile(fileName);
            DialogResult = DialogResult.OK;
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // Browsing starts at the folder already typed, and a cancelled browse keeps that
                // text.
                dlg.SelectedPath = txtFolder.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    txtFolder.Text = dlg.SelectedPath;
            }
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // The name is checked after trimming, so a name of only spaces is rejected. The folder
            // must already exist, because nothing here creates it.
            if (txtName.Text.Trim() == "" || !Directory.Exists(txtFolder.Text))
            {
                TerrainLib.BL.iMsgBox("Enter a project name and an existing folder.");
                return;
            }
            CreateProject(txtName.Text.Trim(), txtFolder.Text);
        }

        private void btnOpenRecent_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when the list is empty or has no selection; otherwise the typed
            // row is taken from the DataRowView's Row.
            CSData.RecentProjectsRow row = lstRecent.SelectedItem == null ? null : (CSData.RecentProjectsRow)((System.Data.DataRowView)lstRecent.SelectedItem).Row;
            // A recent entry whose file has been deleted only shows the message and stays in the
            // list.
            if (row == null || !File.Exists(row.ProjectLocation))
            {
                TerrainLib.BL.iMsgBox("Select a project that exists.");
                return;
            }
            OpenProject(row.ProjectLocation);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // Cancelling the file dialog leaves the start page open.
                dlg.Filter = "Contoso CutFill File (*.pcs)|*.pcs";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    OpenProject(dlg.FileName);
            }
        }
    }
}

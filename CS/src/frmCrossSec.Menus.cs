/*
 * Menu and control handlers for the cross-section form: they import level data from CSV files into
 * the shared dsCSData set, gate the RUN command on which coordinate groups exist, and start or
 * cancel the background section generator. Projects are written whole as one binary-serialized
 * CSData (SaveProject → PCSSerialize, then RecentProjectsData) and read back through
 * PCSDeserialize under a binder that admits only the project's own types, after which OpenFile
 * copies the project row's colour settings into form fields. The rest edits template grids,
 * mirrors template rows between left and right sides, and keeps the input-data view filtered by
 * the chosen group. Most handlers first check IsApplicationBusy and refuse to act while work is
 * running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Xml.XPath;
using System.Runtime.Serialization.Formatters.Binary;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        private void formationLevelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Errors from the import itself are reported and end the handler before the RUN check
            // below; errors from refreshing the group list are swallowed so the success message
            // still shows.
            try 
            {
                if (IsApplicationBusy())
                {
                    MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                OpenFileDialog objDlg = new OpenFileDialog();
                objDlg.Filter = "Comma Seperated Values(*.csv)|*.csv";
                objDlg.Title = "Open a CSV file for importing Formation Level Data";
                // LnType and LvlDesc are fields, set before the dialog opens, so they keep these
                // values even if the user cancels.
                LnType = 2;
                LvlDesc = "FL";
                if (objDlg.ShowDialog() == DialogResult.OK)
                {
                    GetData(objDlg.FileName,1,2,3,LnType,LvlDesc);
                    try
                    {
                        LoadFLGLPL();
                    }
                    catch { }
                    MessageBox.Show("Formation Levels (FLs) imported! \n Set Templates for TOP, SLOPE and DRAIN definitions before giving command RUN to draw CROSS SECTIONS ", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (System.Exception eMes)
            {
                TerrainLib.BL.iMsgBox(eMes.Message);
                return;
            }
            // With more than one group, RUN ends up enabled exactly when some group has Type 1.
            // Earlier rows set it false, and the first Type 1 row sets it true and stops the loop.
            // With one group or none, the menu is left as it was.
            if (dsCSData.CoordsGroup.Rows.Count>1)
            {
                foreach (CSData.CoordsGroupRow CGRow in dsCSData.CoordsGroup.Rows)
                {
                    if(CGRow.Type ==1)
                        {
                            this.runToolStripMenuItem.Enabled = true;
                        break;
                        }
                    this.runToolStripMenuItem.Enabled = false ;
                }
            }
        }

        private void progressLevelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsApplicationBusy())
                {
                    MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                OpenFileDialog objDlg = new OpenFileDialog();
                objDlg.Filter = "Comma Seperated Values(*.csv)|*.csv";
                // The suggested description counts the groups already loaded. For example, with 2
                // groups it offers "Progress Level 3".
                InputBoxResult r = InputBox.Show("Enter brief description for Progress Level.", TerrainLib.BL.App_Name, "Progress Level " + (dsCSData.CoordsGroup.Rows.Count + 1).ToString());
                if (r.ReturnCode != DialogResult.OK)
                {
                    return;
                }
                if (string.IsNullOrEmpty(r.Text.Trim()))
                {
                    MessageBox.Show("Please enter description for Progress Level.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Duplicates are found by exact, case-sensitive comparison of the trimmed text
                // with each GroupName. The check runs before the file dialog, so a clash costs no
                // file pick.
                for (int iStr = 0; iStr < dsCSData.CoordsGroup.Rows.Count; iStr++)
                {
                    if (r.Text.Trim() == dsCSData.CoordsGroup[iStr].GroupName)
                    {
                        MessageBox.Show("Progress Level with similar description already exists. Retry with different description.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }
                
                objDlg.Title = "Open a CSV file for importing Progress Level Data";
                if (objDlg.ShowDialog() == DialogResult.OK)
                {
                    // ProgressLevelCount is passed where the formation import passes its type. It
                    // is only incremented after a successful import, so each imported progress
                    // level gets the next number.
                    GetData(objDlg.FileName, 1, 2, 3, ProgressLevelCount,r.Text);
                    try
                    {
                        LoadFLGLPL();
                    }
                    catch { }
                    MessageBox.Show("Progress Levels (PLs) imported!", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    ProgressLevelCount++;
                }
            }
            catch (System.Exception eMes)
            {
                TerrainLib.BL.iMsgBox(eMes.Message);
                return;
            }

            // Same RUN gating as after a formation import: enabled only if, with more than one
            // group, some group has Type 1.
            if (dsCSData.CoordsGroup.Rows.Count > 1)
            {
                foreach (CSData.CoordsGroupRow CGRow in dsCSData.CoordsGroup.Rows)
                {
                    if (CGRow.Type == 1)
                    {
                        this.runToolStripMenuItem.Enabled = true;
                        break;
                    }
                    this.runToolStripMenuItem.Enabled = false;
                }
            }
        }

        private void showDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Modal, so the main form stays blocked until the data dialog closes.
            FrmInputData NewDlg = new FrmInputData(0);
            NewDlg.ShowDialog();
        }

        private void startProcessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                XScale = Convert.ToDouble(this.txtbHScale.Text);
            }
            catch
            {
                MessageBox.Show("Invalid value at X Scale. Only positive numeric values allowed.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtbHScale.Focus();
                txtbHScale.SelectAll();
                return;
            }
            try
            {
                YScale = Convert.ToDouble(this.txtbVScale.Text);
            }
            catch
            {
                MessageBox.Show("Invalid value at Y Scale. Only positive numeric values allowed.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtbVScale.Focus();
                txtbVScale.SelectAll();
                return;
            }
            // The message is built from both results. X = -1 and Y = 2 gives "Invalid value at X
            // Scale...", while both at zero gives "Invalid values at X & Y Scale...". When both
            // are bad, focus goes to X.
            if (XScale <= 0 || YScale <= 0)
            {
                MessageBox.Show("Invalid value" + ((XScale <= 0 && YScale <= 0) ? "s" : "") + " at " + ((XScale <= 0) ? "X " : "") + ((XScale <= 0 && YScale <= 0) ? "& " : "") + ((YScale <= 0) ? "Y " : "") + "Scale. Only positive numeric values allowed.");
                if (XScale <= 0)
                {
                    txtbHScale.Focus();
                    txtbHScale.SelectAll();
                }
                else
                {
                    txtbVScale.Focus();
                    txtbVScale.SelectAll();
                }
                return;
            }
            try
            {
                // Reading SID on a row where it is null throws from the typed row, which counts
                // that row. The template warning stops the run only once a second row lacks SID,
                // so one such row does not block it. Any other error in the scan is ignored and
                // the run proceeds.
                int iTag = 0;
                foreach (CSData.ChinageRow dr in dsCSData.Chinage.Rows)
                {
                    try
                    {
                        string s = dr.SID;
                    }
                    catch
                    {
                        iTag++;
                    }
                    if (iTag > 1)
                    {
                        MessageBox.Show("Set Templates for TOP, SLOPE and DRAIN definitions before giving command RUN to draw CROSS SECTIONS ", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }
            }
            catch { }

            FrmStartProcess frmDlg = new FrmStartProcess();
            if (frmDlg.ShowDialog(this) == DialogResult.OK)
            {
                // The worker gets two zeros and the two level types chosen in the dialog. Start is
                // disabled and Stop shown until the worker's own completion handling changes them.
                bgWorkerCSGeneration.RunWorkerAsync(new object[] { 0, 0, frmDlg.Level1_Type, frmDlg.Level2_Type });
                this.startProcessToolStripMenuItem1.Enabled = false;
                this.stopProcessToolStripMenuItem.Visible = true;
                // Grid columns 1, 2, 3 and 6 are shown only when either chosen level type is 2,
                // and hidden otherwise.
                if (frmDlg.Level1_Type != 2 && frmDlg.Level2_Type != 2)
                {
                    chinageDataGridView.Columns[1].Visible = false;
                    chinageDataGridView.Columns[2].Visible = false;
                    chinageDataGridView.Columns[3].Visible = false;
                    chinageDataGridView.Columns[6].Visible = false;
                }
                else
                {
                    chinageDataGridView.Columns[1].Visible = true;
                    chinageDataGridView.Columns[2].Visible = true;
                    chinageDataGridView.Columns[3].Visible = true;
                    chinageDataGridView.Columns[6].Visible = true;
                }
                LABEL_PGBARCS1.Visible = true;
                LABEL_PGBARCS2.Visible  = true;
                progressBarCS.Visible = true;
            }
        }

        private void stopProcessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // BackgroundWorker.CancelAsync throws InvalidOperationException unless
            // WorkerSupportsCancellation is true, so the flag is set first. Cancelling only raises
            // a request that the worker must check.
            this.bgWorkerCSGeneration.WorkerSupportsCancellation = true;
            this.bgWorkerCSGeneration.CancelAsync();
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dsCSData != null)
            {
                // Yes saves before starting over, No discards the changes, and Cancel leaves the
                // current project open. HasChanges stays accurate because SaveProject and OpenFile
                // call AcceptChanges.
                if (dsCSData.HasChanges())
                {
                    DialogResult dlResult = MessageBox.Show("Do you wish to save the changes you have made?", AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (dlResult == DialogResult.Yes)
                    {
                        SaveProject();
                    }
                    else if (dlResult == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }
            GetFirstPage();
            this.Text = "Contoso CutFill [" + ProjectName + "]";
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            SaveProject();
        }

        private void PCSSerialize(string path, CSData ds)
        {
            try
            {
                // FileMode.Create replaces any existing file of that name. A failure goes to the
                // caller; SaveProject catches it and shows it.
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(fs, ds);
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        private CSData PCSDeserialize(string path)
        {
            CSData ds = new CSData();
            try
            {
                // FileMode.Open requires the file to exist. Any failure, including a type refused
                // by the binder, reaches the caller, which for OpenFile means its own caller.
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // Only the types a saved project holds are built; a file naming any other is refused.
                    bf.Binder = new PCSBinder();
                    ds = (CSData)bf.Deserialize(fs);
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return ds;
        }

        /// <summary>
        /// What PCSDeserialize lets BinaryFormatter build: the CSData and the Version its DataSet
        /// records with it.
        /// </summary>
        private class PCSBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Only the type name is compared; assemblyName is not checked. Any other type stops
            /// deserialization with a SerializationException that names the type found.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(CSData).FullName) return typeof(CSData);
                if (typeName == typeof(Version).FullName) return typeof(Version);
                throw new System.Runtime.Serialization.SerializationException("Not a Contoso CutFill project: it holds " + typeName);
            }
        }

        private void bermSlopeTextBox_Leave(object sender, EventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                // A percent entry becomes a fraction. "2.5%" loses its last "%" and becomes 0.025.
                // Text without "%" is left alone, and text that still fails to parse, such as
                // "2%%", is left as typed because the error is swallowed.
                if (tb.Text.Contains("%"))
                {
                    string sSlope = tb.Text;
                    sSlope = sSlope.Remove(sSlope.LastIndexOf("%"), 1);
                    double dSlope = Convert.ToDouble(sSlope)/100;
                    tb.Text = dSlope.ToString();
                }
            }
            catch { }
        }

        private void SaveProject()
        {
            try
            {
                // The project's own RecentProjects table is emptied so the list is not stored
                // inside the project file. AcceptChanges then clears HasChanges, which the New and
                // Open prompts rely on.
                dsCSData.RecentProjects.Clear();
                dsCSData.AcceptChanges();
                // A trailing backslash is added so the folder and file name join into one path.
                if (ProjectLocation[ProjectLocation.Length - 1] != '\\') ProjectLocation += '\\';
                PCSSerialize(ProjectLocation + ProjectName + ".pcs", dsCSData);
                RecentProjectsData();
            }
            catch (Exception ex)
            {
                // Every failure, from path building to writing, is reported here and not passed
                // on. The recent-projects update is skipped when the write fails.
                TerrainLib.BL.eMsgBox("The project was not saved. " + ex.Message);
            }

        }

        /// <summary>
        /// Updates the application-wide recent list, not the project's copy. The current project is
        /// always appended first, and an older entry with the same name and path is then removed.
        /// </summary>
        protected internal static void RecentProjectsData()
        {
            CSData.RecentProjectsRow[] drr = null;
            dsApplicationSettings.RecentProjects.AddRecentProjectsRow(drProj.PrjID.ToString(), ProjectName, ProjectLocation + ProjectName + ".pcs");
            if (dsApplicationSettings.RecentProjects.Rows.Count > 1)
            {
                // Single quotes are doubled because the values go inside quoted literals of a
                // DataTable.Select filter. Without that, a name like O'Neil would break the
                // expression.
                string sName = ProjectName == null ? null : ProjectName.Replace("'", "''");
                string sLocation = ProjectLocation == null ? null : ProjectLocation.Replace("'", "''");
                drr = (CSData.RecentProjectsRow[])dsApplicationSettings.RecentProjects.Select("ProjectName='" + sName + "' AND ProjectLocation='" + sLocation + sName + ".pcs'");
                // A match count above one means the new row plus an earlier entry for the same
                // file. The first match that Select returns is removed.
                if (drr.Length > 1)
                    dsApplicationSettings.RecentProjects.RemoveRecentProjectsRow(drr[0]);
            }
            // The list is capped at 7 rows by dropping row 0. With 8 rows, one pass removes the
            // first row.
            while (dsApplicationSettings.RecentProjects.Rows.Count > 7)
            {
                dsApplicationSettings.RecentProjects.RemoveRecentProjectsRow((CSData.RecentProjectsRow)dsApplicationSettings.RecentProjects.Rows[0]);
            }
            dsApplicationSettings.AcceptChanges();
        }

        private void OpenFile()
        {
            // Element 0 of GetCommandLineArgs is the program itself, so index 1 is the first real
            // argument. Only that one is opened.
            string[] sArgs = Environment.GetCommandLineArgs();
            if (sArgs.Length > 1)
            {
                OpenFile(sArgs[1]);
            }
        }

        protected internal void OpenFile(string FileName)
        {
            // The name is taken between the last backslash and the last dot. "C:/jobs/road.pcs"
            // becomes "C:\jobs\road.pcs", giving ProjectName "road" and ProjectLocation
            // "C:\jobs\". The path needs a dot after its last backslash, or Substring throws.
            FileName = FileName.Replace('/', '\\');
            dsCSData = new CSData();
            dsCSData = PCSDeserialize(FileName);
            // The loaded set is marked unchanged, so opening alone does not trigger a save prompt.
            dsCSData.AcceptChanges();
            ProjectName = FileName.Substring(FileName.LastIndexOf('\\') + 1, FileName.LastIndexOf('.') - FileName.LastIndexOf('\\') - 1);
            ProjectLocation = FileName.Substring(0, FileName.LastIndexOf('\\') + 1);
            // The project must have at least one Project row. Its Name is overwritten with the
            // file name, so a renamed file takes the new name.
            drProj = (CSData.ProjectRow)dsCSData.Project.Rows[0];
            drProj.Name = ProjectName;
            ME.FormControlsSettings();
            // The ACI colour fields are shared with the drawing code and must be loaded from the
            // project row before any drawing.
            GLACIColor = drProj.GLACI;
            FLACIColor = drProj.FLACI;
            PLACIColor = drProj.PLACI;
            BorderACIColor = drProj.BDACI;
            CutAreaACIColor = drProj.CAACI;
            FillAreaACIColor = drProj.FAACI;
            SGAreaACIColor = drProj.SGACI;
            BKAreaACIColor = drProj.BKACI;
            TxLabelsACIColor = drProj.TXACI;
            this.Text = "Contoso CutFill [" + ProjectName + "]";
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult dr;
            // Same save prompt as New: Cancel keeps the current project and skips the file dialog.
            if (dsCSData != null)
            {
                if (dsCSData.HasChanges())
                {
                    dr = MessageBox.Show("Do you wish to save the changes you have made?", AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (dr == DialogResult.Yes) SaveProject();
                    else if (dr == DialogResult.Cancel) return;
                }
            }
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Contoso CutFill File (*.pcs)|*.pcs";
            dlg.CheckPathExists = true;
            // The dialog starts in the last folder a project was opened from, or the user's Recent
            // folder when that folder no longer exists.
            if (Directory.Exists(dsApplicationSettings.Project[0].OpenFileLocation))
                dlg.InitialDirectory = dsApplicationSettings.Project[0].OpenFileLocation;
            else
                dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Recent);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                OpenFile(dlg.FileName);
                // After loading, the folder is remembered, the data menu and main panel are
                // enabled, and the file is added to the recent list.
                drProj = dsCSData.Project[0];
                dsApplicationSettings.Project[0].OpenFileLocation = ProjectLocation;
                this.dataToolStripMenuItem.Enabled = true;
                this.panelMainForm.Enabled = true;
                ME.FormControlsSettings();
                RecentProjectsData();
             }
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Contoso CutFill File (*.pcs)|*.pcs";
            // The current project name is offered as the default file name.
            dlg.FileName = ProjectName;
            if (dlg.ShowDialog(this) == DialogResult.OK)
                SaveProjectAs(dlg.FileName);
        }

        private void SaveProjectAs(string FileName)
        {
            FileName = FileName.Replace('/', '\\');
            // The new name and folder are parsed the same way as in OpenFile and written to the
            // project row before SaveProject writes the file at the new path.
            ProjectName = FileName.Substring(FileName.LastIndexOf('\\') + 1, FileName.LastIndexOf('.') - FileName.LastIndexOf('\\') - 1);
            ProjectLocation = FileName.Substring(0, FileName.LastIndexOf('\\') + 1);
            drProj.Name = ProjectName;
            SaveProject();
            this.Text = "Contoso CutFill [" + ProjectName + "]";
        }

        /// <summary>
        /// An empty DataError handler stops the DataGridView from showing its default error dialog
        /// for a bad cell value. The cell's error is dropped without a message.
        /// </summary>
        private void dgvLeft_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void dgvRight_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void dgvLeft_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Handles edits in a template grid. Column 2 holds a percentage and column 1 a value that
        /// defaults to 1. The grid's last row is handled only when the definition box reports
        /// SLOPE.
        /// </summary>
        private void dgvTemplate_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell dc = ((DataGridView)sender)[e.ColumnIndex, e.RowIndex];
            double dTemp=-0.02;
            // && binds tighter than ||, so this reads as: column 2 on any row but the last, or
            // column 2 on the last row while SLOPE is selected.
            if (e.ColumnIndex == 2 && e.RowIndex != ((DataGridView)sender).RowCount - 1 || (e.ColumnIndex == 2 && e.RowIndex == ((DataGridView)sender).RowCount - 1 && ddlDefinition.SelectedItem ==  "SLOPE"))
            {
                try
                {
                    // An empty entry is first set to 0.0%. A "%" is accepted only as the last
                    // character, so "2.5%" and "2.5" both become "2.50%". Input such as "2%5"
                    // throws, shows the message, and leaves dTemp at its starting -0.02, so the
                    // cell becomes "-0.02%".
                    if (dc.EditedFormattedValue.ToString().Trim() == "")
                        dc.Value = "0.0%";
                    if (dc.EditedFormattedValue.ToString().Trim().Contains("%"))
                    {
                        if (dc.EditedFormattedValue.ToString().Trim().LastIndexOf("%") == dc.EditedFormattedValue.ToString().Trim().Length - 1)
                            dTemp = Convert.ToDouble(dc.EditedFormattedValue.ToString().Trim().Substring(0, dc.EditedFormattedValue.ToString().Trim().LastIndexOf("%")));
                        else
                            throw new Exception();
                    }
                    else
                        dTemp = Convert.ToDouble(dc.EditedFormattedValue.ToString().Trim());
                }
                catch
                {
                    MessageBox.Show("Input string was not in a correct format.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                dc.Value = (dTemp.ToString("#0.00") + "%");
            }
            else if (e.ColumnIndex == 1 && e.RowIndex != ((DataGridView)sender).RowCount - 1 || (e.ColumnIndex == 1 && e.RowIndex == ((DataGridView)sender).RowCount - 1 && ddlDefinition.SelectedItem == "SLOPE"))
            {
                if (dc.EditedFormattedValue.ToString().Trim() == string.Empty)
                    dc.Value = 1;
            }
            // The template preview is redrawn after every edit, whatever column was edited.
            Graph(pnlGrp);

        }

        private void chkAddBreakline_CheckedChanged(object sender, EventArgs e)
        {
            // Both offset boxes follow the checkbox, and the preview is redrawn at once.
            txtBLeftBreaklineOffset.Enabled = chkAddBreakline.Checked;
            txtBRightBreaklineOffset.Enabled = chkAddBreakline.Checked;
            Graph(pnlGrp);
        }

        private void gLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearData(1);
            // After Type 1 data is cleared, RUN is disabled unless at least two groups with Type
            // above 2 remain.
            CSData.CoordsGroupRow[] drGR = (CSData.CoordsGroupRow[])dsCSData.CoordsGroup.Select("Type>'" + 2 + "'");
            if (drGR.Length < 2)
                this.runToolStripMenuItem.Enabled = false;
        }
        /// <summary>
        /// Removes all coordinates and groups of the given type, then every chainage left with no
        /// coordinates. Failures in either block are swallowed, so a clear can stop partway.
        /// </summary>
        private static void ClearData(short Type)
        {
            CSData.CoordsRow[] cr = (CSData.CoordsRow[])dsCSData.Coords.Select("Type='" + Type + "'");
            int i;
            try
            {
                for (i = 0; i < cr.Length; i++)
                {
                    dsCSData.Coords.RemoveCoordsRow(cr[i]);
                }
            }
            catch
            {
            }
            

            try
            {
                CSData.CoordsGroupRow[] cgr = (CSData.CoordsGroupRow[])dsCSData.CoordsGroup.Select("Type='" + Type + "'");
                for (i = 0; i < cgr.Length; i++)
                {
                    dsCSData.CoordsGroup.RemoveCoordsGroupRow(cgr[i]);
                }
                for (i = 0; i < dsCSData.Chinage.Rows.Count; i++)
                {
                    // Chainages are matched to coordinates by the text of Chainage against Ch_ID.
                    // After a removal, i is stepped back so the row that moved into slot i is also
                    // checked.
                    cr = (CSData.CoordsRow[])dsCSData.Coords.Select("Ch_ID='" + dsCSData.Chinage[i].Chainage.ToString() + "'");
                    if (cr.Length == 0)
                    {
                        dsCSData.Chinage.RemoveChinageRow(dsCSData.Chinage[i]);
                        i--;
                    }
                }
            }
            catch
            {
            }
        }

        private void fLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After Type 2 data is cleared, RUN is enabled only if more than one group of any type
            // remains.
            ClearData(2);
            if (dsCSData.CoordsGroup.Rows.Count > 1)
                this.runToolStripMenuItem.Enabled = true;
            else
                this.runToolStripMenuItem.Enabled = false;
        }

        private void stopProcessToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            // Cancellation is offered only while the worker is running, and only after the user
            // confirms.
            if (bgWorkerCSGeneration.IsBusy)
            {
                if (MessageBox.Show("Are you sure you want cancel the process?", AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
                bgWorkerCSGeneration.CancelAsync();
            }
        }
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsApplicationBusy())
            {
                MessageBox.Show("Application is busy.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                 return;
             }
             FrmSettings frmCSSettings = new FrmSettings();
             // Show(this) opens the settings as an owned, modeless window, so the main form stays
             // usable.
             frmCSSettings.Show(this);
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmPrintLayers frmDlg = new frmPrintLayers();
            if (frmDlg.ShowDialog(this) == DialogResult.OK)
            {
                // Layers are printed only if the layer dialog closes with OK.
                PrintLayers();
            }


        }

        private void clearDataToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void gbDefTemplate_Enter(object sender, EventArgs e)
        {

        }
        private void LoadFLGLPL()
        {
            // Binds the group box to CoordsGroup, using Type as the value and GroupName as the
            // text; each selection then filters the input grid.
            this.cBoxInputData.DataSource = dsCSData.CoordsGroup;
            this.cBoxInputData.ValueMember = dsCSData.CoordsGroup.TypeColumn.ColumnName;
            this.cBoxInputData.DisplayMember = dsCSData.CoordsGroup.GroupNameColumn.ColumnName;
            try
            {
                if (dsCSData.CoordsGroup.Rows.Count > 0)
                {
                    try
                    {
                        // Both assignments fire SelectedIndexChanged, which records SeclecIndex.
                        // The second one leaves the newest group selected. An out-of-range stored
                        // index throws here and skips the second assignment as well.
                        cBoxInputData.SelectedIndex = SeclecIndex;
                        cBoxInputData.SelectedIndex = dsCSData.CoordsGroup.Rows.Count - 1;
                    }
                    catch { }
                }
            }
            catch { }
        }
        private void cBoxInputData_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // DefaultView is the single shared view of the Coords table, so this filter and
                // sort also affect anything else bound to it.
                DataView dv = dsCSData.Coords.DefaultView;
                dv.RowFilter =  "Type='" + cBoxInputData.SelectedValue + "'";
                dv.Sort = "Ch_ID Asc";
                dGVInputData.DataSource = dv;
                // The grid is assumed to have at least three columns plus one named Type. Any
                // failure, including before binding is complete, is swallowed.
                dGVInputData.Columns[0].HeaderText = "Chainage";
                dGVInputData.Columns[0].Width = 90;
                dGVInputData.Columns[1].Width = 90;
                dGVInputData.Columns[2].Width = 90;
                dGVInputData.Columns[1].DefaultCellStyle.Format = "#0.00";
                dGVInputData.Columns[2].DefaultCellStyle.Format = "#0.00";
                dGVInputData.Columns["Type"].Visible = false;
                dGVInputData.ReadOnly = true;
                // The choice is stored so that LoadFLGLPL and a tab change can restore it.
                SeclecIndex = cBoxInputData.SelectedIndex;
            }
            catch { }

        }


        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // LoadFLGLPL picks the last group, as an import wants; a tab change keeps the pick made
            // among this project's groups.
            int iSelected = cBoxInputData.DataSource == dsCSData.CoordsGroup ? SeclecIndex : -1;
            LoadFLGLPL();
            // The restored index is range-checked because the group list may have shrunk since it
            // was stored.
            if (iSelected >= 0 && iSelected < cBoxInputData.Items.Count) cBoxInputData.SelectedIndex = iSelected;
        }


        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Under Mono the template box loses its pick when AcceptChanges resets the table's view.
            object template = ddlTemplate.SelectedValue;
            // AcceptChanges commits every pending edit in the project, not just template rows, so
            // HasChanges afterwards reports only later edits.
            dsCSData.AcceptChanges();
            ddlTemplate.SelectedValue = template;
            DataRow[] drCollections, drCollectionsReverse;
            // Tag "0", set by tbSelection, copies the left rows onto the right side; any other tag
            // copies right onto left. The target side's rows for the chosen template are deleted
            // first, then rebuilt from the source rows already collected.
            if (btnCopy.Tag.ToString() == "0")//From left to right
            {
                switch (ddlDefinition.Text)
                {
                    case "TOP":
                        if (ddlTemplate.Text != "")
                        {
                            drCollections = dsCSData.TDL.Select("TID='" + ddlTemplate.SelectedValue + "'");
                            drCollectionsReverse = dsCSData.TDR.Select("TID='" + ddlTemplate.SelectedValue + "'");
                            foreach (DataRow dr in drCollectionsReverse)
                            {
                                dsCSData.TDR.Rows.Remove(dr);
                            }
                            CSData.TopDefinitionRow[] TD = (CSData.TopDefinitionRow[])dsCSData.TopDefinition.Select("TID='" + ddlTemplate.SelectedValue + "'");
                            // Rows are added only if the template's definition row exists, since
                            // the new rows are attached to it. Without it, the target side is left
                            // empty.
                            if (TD.Length > 0)
                            {
                                CSData.TDLRow TDL;
                                foreach (DataRow dr in drCollections)
                                {
                                    TDL = (CSData.TDLRow)dr;
                                    dsCSData.TDR.AddTDRRow(TD[0], TDL.Length, TDL.Slope);
                                }
                            }
                        }
                        break;
                    case "SLOPE":
                        if (ddlTemplate.Text != "")
                        {
                            drCollections = dsCSData.SDL.Select("SID='" + ddlTemplate.SelectedValue + "'");
                            drCollectionsReverse = dsCSData.SDR.Select("SID='" + ddlTemplate.SelectedValue + "'");
                            foreach (DataRow dr in drCollectionsReverse)
                            {
                                dsCSData.SDR.Rows.Remove(dr);
                            }
                            CSData.SlopeDefinitionRow[] SD = (CSData.SlopeDefinitionRow[])dsCSData.SlopeDefinition.Select("SID='" + ddlTemplate.SelectedValue + "'");
                            if (SD.Length > 0)
                            {
                                CSData.SDLRow SDL;
                                foreach (DataRow dr in drCollections)
                                {
                                    SDL = (CSData.SDLRow)dr;
                                    // Slope rows also carry SlopeType; top and drain rows copy
                                    // only Length and Slope.
                                    dsCSData.SDR.AddSDRRow(SD[0], SDL.Length, SDL.Slope, SDL.SlopeType);
                                }
                            }

                        }
                        break;
                    case "DRAIN":
                        if (ddlTemplate.Text != "")
                        {
                            drCollections = dsCSData.DDL.Select("DID='" + ddlTemplate.SelectedValue + "'");
                            drCollectionsReverse = dsCSData.DDR.Select("DID='" + ddlTemplate.SelectedValue + "'");
                            foreach (DataRow dr in drCollectionsReverse)
                            {
                                dsCSData.DDR.Rows.Remove(dr);
                            }
                            CSData.DrainDefinitionRow[] DD = (CSData.DrainDefinitionRow[])dsCSData.DrainDefinition.Select("DID='" + ddlTemplate.SelectedValue + "'");
                            if (DD.Length > 0)
                            {
                                CSData.DDLRow DDL;
                                foreach (DataRow dr in drCollections)
                                {
                                    DDL = (CSData.DDLRow)dr;
                                    dsCSData.DDR.AddDDRRow(DD[0], DDL.Length, DDL.Slope);
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (ddlDefinition.Text)
                {
                    case "TOP":
                        if (ddlTemplate.Text != "")
                        {
                            drCollections = dsCSData.TDL.Select("TID='" + ddlTemplate.SelectedValue + "'");
                            drCollectionsReverse = dsCSData.TDR.Select("TID='" + ddlTemplate.SelectedValue + "'");
                            foreach (DataRow dr in drCollections)
                            {
                                dsCSData.TDL.Rows.Remove(dr);
                            }
                            CSData.TopDefinitionRow[] TD = (CSData.TopDefinitionRow[])dsCSData.TopDefinition.Select("TID='" + ddlTemplate.SelectedValue + "'");
                            if (TD.Length > 0)
                            {
                                CSData.TDRRow TDR;
                                foreach (DataRow dr in drCollectionsReverse)
                                {
                                    TDR = (CSData.TDRRow)dr;
                                    dsCSData.TDL.AddTDLRow(TD[0], TDR.Length, TDR.Slope);
                                }
                            }

                        }
                        break;
                    case "SLOPE":
                        if (ddlTemplate.Text != "")
                        {
                            drCollections = dsCSData.SDL.Select("SID='" + ddlTemplate.SelectedValue + "'");
                            drCollectionsReverse = dsCSData.SDR.Select("SID='" + ddlTemplate.SelectedValue + "'");
                            foreach (DataRow dr in drCollections)
                            {
                                dsCSData.SDL.Rows.Remove(dr);
                            }
                            CSData.SlopeDefinitionRow[] SD = (CSData.SlopeDefinitionRow[])dsCSData.SlopeDefinition.Select("SID='" + ddlTemplate.SelectedValue + "'");
                            if (SD.Length > 0)
                            {
                                CSData.SDRRow SDR;
                                foreach (DataRow dr in drCollectionsReverse)
                                {
                                    SDR = (CSData.SDRRow)dr;
                                    dsCSData.SDL.AddSDLRow(SD[0], SDR.Length, SDR.Slope, SDR.SlopeType);
                                }
                            }
                        }
                        break;
                    case "DRAIN":
                        if (ddlTemplate.Text != "")
                        {
                            drCollections = dsCSData.DDL.Select("DID='" + ddlTemplate.SelectedValue + "'");
                            drCollectionsReverse = dsCSData.DDR.Select("DID='" + ddlTemplate.SelectedValue + "'");
                            foreach (DataRow dr in drCollections)
                            {
                                dsCSData.DDL.Rows.Remove(dr);
                            }
                            CSData.DrainDefinitionRow[] DD = (CSData.DrainDefinitionRow[])dsCSData.DrainDefinition.Select("DID='" + ddlTemplate.SelectedValue + "'");
                            if (DD.Length > 0)
                            {
                                CSData.DDRRow DDR;
                                foreach (DataRow dr in drCollectionsReverse)
                                {
                                    DDR = (CSData.DDRRow)dr;
                                    dsCSData.DDL.AddDDLRow(DD[0], DDR.Length, DDR.Slope);
                                }
                            }
                        }
                        break;
                }
            }
            // The preview is redrawn even when no template was chosen and nothing was copied.
            Graph(pnlGrp);
        }

        private void tbSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The first tab sets the copy direction to left to right with Tag "0"; any other tab
            // sets right to left with Tag "1".
            if (tbSelection.SelectedIndex == 0)
            {
                this.btnCopy.Text = "Copy To Right";
                this.btnCopy.Tag = "0";
            }
            else
            {
                this.btnCopy.Text = "Copy To Left";
                this.btnCopy.Tag = "1";
            }
        }

        /// <summary>
        /// An empty handler, like the template grids' ones, keeps the grid from raising its default
        /// error dialog.
        /// </summary>
        private void chinageDataGridView_DataError_1(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void dGVInputData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        


    }
}

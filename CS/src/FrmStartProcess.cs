/*
 * A dialog for choosing which two coordinate-group types cross-sections are generated between: two
 * progress levels, the ground with one progress level, or the fixed pair 1 and 2. On load it reads
 * the shared frmCrossSec.dsCSData, enables the two ground options only when a group of type 1
 * exists, and fills the three combo boxes from groups whose Type is above 2. Start checks the
 * active option, stores the chosen pair in Level1_Type and Level2_Type, and closes with OK, so
 * callers read those fields after the dialog returns. The subgrade check box and text box are
 * bound to the first Project row.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using TerrainLib;

namespace CS
{
	public partial class FrmStartProcess : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cBoxProgressLevel1;
		private System.Windows.Forms.ComboBox cBoxProgressLevel2;
		private System.Windows.Forms.Label lblSelectPL1;
		private System.Windows.Forms.Label lblSelectPL2;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ComboBox cBoxProgressLevel;
		private System.Windows.Forms.Label lblSelectPL;
		private System.Windows.Forms.RadioButton radioBtn_PL1PL2;
		private System.Windows.Forms.RadioButton radioBtn_GLPL;
		private System.Windows.Forms.RadioButton radioBtn_GLFL;
        private System.Windows.Forms.CheckBox chkbxSGThnkness;
        private TextBox txtSGThckness;
        private BindingSource projectBindingSource;
        private CSData cSData;
        #region class properties
        /// <summary>
        /// Default 1 and 2 match the pair the third option sets, so a caller reading these after
        /// Cancel still gets that pair.
        /// </summary>
        internal protected short Level1_Type = 1;
        internal protected short Level2_Type = 2;
        #endregion class properties
		
		public FrmStartProcess()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The designer also makes this the form's CancelButton, so pressing Esc runs this same
		/// handler.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
            this.Close();
            this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Nothing happens, and the form stays open, when no option is checked or a required combo
		/// box has no selection.
		/// </summary>
		private void btnStart_Click(object sender, System.EventArgs e)
		{
			if (radioBtn_PL1PL2.Checked)
			{
				if (cBoxProgressLevel1.SelectedIndex!= -1 && cBoxProgressLevel2.SelectedIndex != -1)
				{
					// Types are compared as text. For example, choosing type 3 in both boxes shows
					// the message and keeps the dialog open.
					if (cBoxProgressLevel1.SelectedValue.ToString() != cBoxProgressLevel2.SelectedValue.ToString())
					{
						Level1_Type = Convert.ToInt16(cBoxProgressLevel1.SelectedValue);
						Level2_Type = Convert.ToInt16(cBoxProgressLevel2.SelectedValue);
                        this.DialogResult = DialogResult.OK;
						Close();
					}
					else if (cBoxProgressLevel1.SelectedValue.ToString() == cBoxProgressLevel2.SelectedValue.ToString())
					{
						BL.eMsgBox("Both the levels cannot be same. Retry!");
					}
				}
			}
			else if (radioBtn_GLPL.Checked)
			{
				if (cBoxProgressLevel.SelectedIndex != -1)
				{
					Level1_Type = 1;
					Level2_Type = Convert.ToInt16(cBoxProgressLevel.SelectedValue);
                    this.DialogResult = DialogResult.OK;
					Close();
				}
			}
			else if (radioBtn_GLFL.Checked)
			{
				Level1_Type = 1;
				Level2_Type = 2;
                this.DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void FrmStartProcess_Load(object sender, System.EventArgs e)
		{

            // Both options that fix Level1_Type to 1 depend on a type-1 group existing.
            CSData.CoordsGroupRow csCGRow = frmCrossSec.dsCSData.CoordsGroup.FindByType(1);
			if (csCGRow != null)
			{
				radioBtn_GLFL.Enabled = true;
				radioBtn_GLPL.Enabled = true;
			}
			else
			{
				radioBtn_GLFL.Enabled = false;
				radioBtn_GLPL.Enabled = false;
			}

            // This points the designer's bindings away from the form's own empty cSData and onto
            // the shared Project table.
            this.projectBindingSource.DataSource = frmCrossSec.dsCSData;
            this.projectBindingSource.DataMember = frmCrossSec.dsCSData.Project.TableName;

            // Each combo box gets its own copy of the table. Combo boxes bound to the same list
            // share one position, so they would change selection together.
            CSData tmpDS1 = new CSData();
            CSData tmpDS2 = new CSData();
            CSData tmpDS3 = new CSData();
			
			
			// The CheckedChanged handlers do not run at load, so the enabled states are matched to
			// the starting radio state here.
			cBoxProgressLevel.Enabled = radioBtn_GLPL.Checked;
			cBoxProgressLevel1.Enabled = radioBtn_PL1PL2.Checked;
			cBoxProgressLevel2.Enabled = radioBtn_PL1PL2.Checked;
            // This overrides the bound GenerateSubgrade value with the state of the third option.
            chkbxSGThnkness.Checked = radioBtn_GLFL.Checked;
            chkbxSGThnkness.Enabled = radioBtn_GLFL.Checked;
            txtSGThckness.Enabled = radioBtn_GLFL.Checked;
			try
			{
                foreach (CSData.CoordsGroupRow r in frmCrossSec.dsCSData.CoordsGroup.Rows)
				{
					// Types 1 and 2 are supplied by the other options. With groups of types 1, 2,
					// 3 and 5, each list shows 3 and 5.
					if (r.Type > 2)
					{
						tmpDS1.CoordsGroup.AddCoordsGroupRow(r.GroupName,
                            r.Type);
						tmpDS2.CoordsGroup.AddCoordsGroupRow(r.GroupName,
                            r.Type);
						tmpDS3.CoordsGroup.AddCoordsGroupRow(r.GroupName,
                            r.Type);
					}
				}
				cBoxProgressLevel.DataSource = tmpDS1.CoordsGroup;
				cBoxProgressLevel1.DataSource = tmpDS2.CoordsGroup;
				cBoxProgressLevel2.DataSource = tmpDS3.CoordsGroup;

				cBoxProgressLevel.DisplayMember = tmpDS1.CoordsGroup.GroupNameColumn.ColumnName;
				cBoxProgressLevel1.DisplayMember = tmpDS2.CoordsGroup.GroupNameColumn.ColumnName;
				cBoxProgressLevel2.DisplayMember = tmpDS3.CoordsGroup.GroupNameColumn.ColumnName;
				
				cBoxProgressLevel.ValueMember = tmpDS1.CoordsGroup.TypeColumn.ColumnName;
				cBoxProgressLevel1.ValueMember = tmpDS2.CoordsGroup.TypeColumn.ColumnName;
				cBoxProgressLevel2.ValueMember = tmpDS3.CoordsGroup.TypeColumn.ColumnName;
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void radioBtn_GLPL_CheckedChanged(object sender, System.EventArgs e)
		{
			cBoxProgressLevel.Enabled = radioBtn_GLPL.Checked;
		}

		private void radioBtn_PL1PL2_CheckedChanged(object sender, System.EventArgs e)
		{
			cBoxProgressLevel1.Enabled = radioBtn_PL1PL2.Checked;
			cBoxProgressLevel2.Enabled = radioBtn_PL1PL2.Checked;
		}

        private void chkbxSGThnkness_CheckedChanged(object sender, EventArgs e)
        {
            // The thickness can be edited only while the subgrade is shown.
            txtSGThckness.Enabled = chkbxSGThnkness.Checked;
        }

        private void radioBtn_GLFL_CheckedChanged(object sender, EventArgs e)
        {
            chkbxSGThnkness.Enabled = radioBtn_GLFL.Checked;
            // Project must hold at least one row, or indexing row 0 throws.
            frmCrossSec.dsCSData.Project[0].GenerateSubgrade = chkbxSGThnkness.Checked;
        }
	}
}

/*
 * A settings dialog for choosing the colour-index values used for each drawing element and for
 * turning the display of area values on or off. On load it reads the project-info row with PID 1
 * and the colour fields of the shared project row `frmCrossSec.drProj`, and shows each colour as
 * the background of a small read-only swatch box. Clicking a swatch opens `ACIDialogBox` with the
 * current value. A confirmed pick is written at once to both the project row and the matching
 * static colour on `frmCrossSec`. Ok stores the checkbox and accepts the Project table's changes,
 * while Cancel copies each colour column back from its original row version.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CS
{
	/// <summary>
	/// Summary description for FrmSettings.
	/// </summary>
	public class FrmSettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// The `txt...Color` boxes are colour swatches: each is read-only and 20 by 20, and only
		/// its `BackColor` carries meaning. Each box's `Name` is matched as a string in
		/// `ColorChange_OnClick`, so renaming a box in the designer also means changing both
		/// switches there.
		/// </summary>
		private System.Windows.Forms.TabControl tabCtrlSettings;
		private System.Windows.Forms.TabPage tbDXFOutput;
		private System.Windows.Forms.TextBox txtBorderColor;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtLabelsColor;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtPLColor;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtFLColor;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtGLColor;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btOkay;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtSGAreaColor;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtFillAreaColor;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtCutAreaColor;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.CheckBox chkBxShowAreas;
		private System.Windows.Forms.TextBox txtBKAreaColor;
		private System.Windows.Forms.Label label9;
        private System.Windows.Forms.BindingSource projectBindingSource;
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if (components != null) 
				{
                    components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSettings));
            this.tabCtrlSettings = new System.Windows.Forms.TabControl();
            this.tbDXFOutput = new System.Windows.Forms.TabPage();
            this.txtBKAreaColor = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.chkBxShowAreas = new System.Windows.Forms.CheckBox();
            this.txtSGAreaColor = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtFillAreaColor = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtCutAreaColor = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtBorderColor = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtLabelsColor = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPLColor = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFLColor = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtGLColor = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.projectBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btOkay = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabCtrlSettings.SuspendLayout();
            this.tbDXFOutput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tabCtrlSettings
            // 
            this.tabCtrlSettings.Controls.Add(this.tbDXFOutput);
            this.tabCtrlSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabCtrlSettings.Location = new System.Drawing.Point(0, 0);
            this.tabCtrlSettings.Name = "tabCtrlSettings";
            this.tabCtrlSettings.SelectedIndex = 0;
            this.tabCtrlSettings.Size = new System.Drawing.Size(387, 233);
            this.tabCtrlSettings.TabIndex = 0;
            // 
            // tbDXFOutput
            // 
            this.tbDXFOutput.Controls.Add(this.txtBKAreaColor);
            this.tbDXFOutput.Controls.Add(this.label9);
            this.tbDXFOutput.Controls.Add(this.chkBxShowAreas);
            this.tbDXFOutput.Controls.Add(this.txtSGAreaColor);
            this.tbDXFOutput.Controls.Add(this.label6);
            this.tbDXFOutput.Controls.Add(this.txtFillAreaColor);
            this.tbDXFOutput.Controls.Add(this.label7);
            this.tbDXFOutput.Controls.Add(this.txtCutAreaColor);
            this.tbDXFOutput.Controls.Add(this.label8);
            this.tbDXFOutput.Controls.Add(this.txtBorderColor);
            this.tbDXFOutput.Controls.Add(this.label5);
            this.tbDXFOutput.Controls.Add(this.txtLabelsColor);
            this.tbDXFOutput.Controls.Add(this.label4);
            this.tbDXFOutput.Controls.Add(this.txtPLColor);
            this.tbDXFOutput.Controls.Add(this.label2);
            this.tbDXFOutput.Controls.Add(this.txtFLColor);
            this.tbDXFOutput.Controls.Add(this.label1);
            this.tbDXFOutput.Controls.Add(this.txtGLColor);
            this.tbDXFOutput.Controls.Add(this.label3);
            this.tbDXFOutput.Location = new System.Drawing.Point(4, 22);
            this.tbDXFOutput.Name = "tbDXFOutput";
            this.tbDXFOutput.Padding = new System.Windows.Forms.Padding(3);
            this.tbDXFOutput.Size = new System.Drawing.Size(379, 207);
            this.tbDXFOutput.TabIndex = 0;
            this.tbDXFOutput.Text = "DXF Output";
            this.tbDXFOutput.UseVisualStyleBackColor = true;
            // 
            // txtBKAreaColor
            // 
            this.txtBKAreaColor.BackColor = System.Drawing.Color.White;
            this.txtBKAreaColor.Location = new System.Drawing.Point(219, 84);
            this.txtBKAreaColor.Name = "txtBKAreaColor";
            this.txtBKAreaColor.ReadOnly = true;
            this.txtBKAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtBKAreaColor.TabIndex = 185;
            this.txtBKAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBKAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(114, 87);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(99, 13);
            this.label9.TabIndex = 186;
            this.label9.Text = "Median  Separation";
            // 
            // chkBxShowAreas
            // 
            this.chkBxShowAreas.AutoSize = true;
            this.chkBxShowAreas.Checked = true;
            this.chkBxShowAreas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBxShowAreas.Location = new System.Drawing.Point(11, 110);
            this.chkBxShowAreas.Name = "chkBxShowAreas";
            this.chkBxShowAreas.Size = new System.Drawing.Size(113, 17);
            this.chkBxShowAreas.TabIndex = 184;
            this.chkBxShowAreas.Text = "Show Area Values";
            this.chkBxShowAreas.UseVisualStyleBackColor = true;
            // 
            // txtSGAreaColor
            // 
            this.txtSGAreaColor.BackColor = System.Drawing.Color.White;
            this.txtSGAreaColor.Location = new System.Drawing.Point(219, 58);
            this.txtSGAreaColor.Name = "txtSGAreaColor";
            this.txtSGAreaColor.ReadOnly = true;
            this.txtSGAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtSGAreaColor.TabIndex = 182;
            this.txtSGAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSGAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(131, 61);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(83, 13);
            this.label6.TabIndex = 183;
            this.label6.Text = "Sub Grade Area";
            // 
            // txtFillAreaColor
            // 
            this.txtFillAreaColor.BackColor = System.Drawing.Color.White;
            this.txtFillAreaColor.Location = new System.Drawing.Point(219, 32);
            this.txtFillAreaColor.Name = "txtFillAreaColor";
            this.txtFillAreaColor.ReadOnly = true;
            this.txtFillAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtFillAreaColor.TabIndex = 180;
            this.txtFillAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtFillAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(131, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 13);
            this.label7.TabIndex = 181;
            this.label7.Text = "Fill Area";
            // 
            // txtCutAreaColor
            // 
            this.txtCutAreaColor.BackColor = System.Drawing.Color.White;
            this.txtCutAreaColor.Location = new System.Drawing.Point(219, 6);
            this.txtCutAreaColor.Name = "txtCutAreaColor";
            this.txtCutAreaColor.ReadOnly = true;
            this.txtCutAreaColor.Size = new System.Drawing.Size(20, 20);
            this.txtCutAreaColor.TabIndex = 178;
            this.txtCutAreaColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCutAreaColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(131, 9);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(48, 13);
            this.label8.TabIndex = 179;
            this.label8.Text = "Cut Area";
            // 
            // txtBorderColor
            // 
            this.txtBorderColor.BackColor = System.Drawing.Color.White;
            this.txtBorderColor.Location = new System.Drawing.Point(347, 32);
            this.txtBorderColor.Name = "txtBorderColor";
            this.txtBorderColor.ReadOnly = true;
            this.txtBorderColor.Size = new System.Drawing.Size(20, 20);
            this.txtBorderColor.TabIndex = 176;
            this.txtBorderColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBorderColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(259, 35);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(68, 13);
            this.label5.TabIndex = 177;
            this.label5.Text = "Table Border";
            // 
            // txtLabelsColor
            // 
            this.txtLabelsColor.BackColor = System.Drawing.Color.White;
            this.txtLabelsColor.Location = new System.Drawing.Point(347, 6);
            this.txtLabelsColor.Name = "txtLabelsColor";
            this.txtLabelsColor.ReadOnly = true;
            this.txtLabelsColor.Size = new System.Drawing.Size(20, 20);
            this.txtLabelsColor.TabIndex = 174;
            this.txtLabelsColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtLabelsColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(259, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(28, 13);
            this.label4.TabIndex = 175;
            this.label4.Text = "Text";
            // 
            // txtPLColor
            // 
            this.txtPLColor.BackColor = System.Drawing.Color.White;
            this.txtPLColor.Location = new System.Drawing.Point(96, 58);
            this.txtPLColor.Name = "txtPLColor";
            this.txtPLColor.ReadOnly = true;
            this.txtPLColor.Size = new System.Drawing.Size(20, 20);
            this.txtPLColor.TabIndex = 172;
            this.txtPLColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPLColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 13);
            this.label2.TabIndex = 173;
            this.label2.Text = "Progress Levels";
            // 
            // txtFLColor
            // 
            this.txtFLColor.BackColor = System.Drawing.Color.White;
            this.txtFLColor.Location = new System.Drawing.Point(96, 32);
            this.txtFLColor.Name = "txtFLColor";
            this.txtFLColor.ReadOnly = true;
            this.txtFLColor.Size = new System.Drawing.Size(20, 20);
            this.txtFLColor.TabIndex = 170;
            this.txtFLColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtFLColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 171;
            this.label1.Text = "Formation Level";
            // 
            // txtGLColor
            // 
            this.txtGLColor.BackColor = System.Drawing.Color.White;
            this.txtGLColor.Location = new System.Drawing.Point(96, 6);
            this.txtGLColor.Name = "txtGLColor";
            this.txtGLColor.ReadOnly = true;
            this.txtGLColor.Size = new System.Drawing.Size(20, 20);
            this.txtGLColor.TabIndex = 168;
            this.txtGLColor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtGLColor.Click += new System.EventHandler(this.ColorChange_OnClick);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 13);
            this.label3.TabIndex = 169;
            this.label3.Text = "Gound Level";
            // 
            // projectBindingSource
            // 
            this.projectBindingSource.DataMember = "Project";
            // 
            // btOkay
            // 
            this.btOkay.Location = new System.Drawing.Point(226, 242);
            this.btOkay.Name = "btOkay";
            this.btOkay.Size = new System.Drawing.Size(75, 23);
            this.btOkay.TabIndex = 1;
            this.btOkay.Text = "Ok";
            this.btOkay.UseVisualStyleBackColor = true;
            this.btOkay.Click += new System.EventHandler(this.btOkay_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(307, 242);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(387, 275);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btOkay);
            this.Controls.Add(this.tabCtrlSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmSettings";
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.FrmSettings_Load);
            this.tabCtrlSettings.ResumeLayout(false);
            this.tbDXFOutput.ResumeLayout(false);
            this.tbDXFOutput.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Holds `projectBindingSource`, which is created with this container, so `Dispose`
		/// releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FrmSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the checkbox and swatches from shared data before the form is shown, and each of
		/// the two blocks swallows its own errors.
		/// </summary>
		private void FrmSettings_Load(object sender, System.EventArgs e)
		{
            try
            {
                // The project-info row is always looked up by the fixed key 1.
                CSData.dtPrjInfoRow localdtPrjInfoRow = frmCrossSec.dsCSData.dtPrjInfo.FindByPID(1);
                if (localdtPrjInfoRow != null)
                {
                    this.chkBxShowAreas.Checked = localdtPrjInfoRow.ShowArea;
                }
                else
                {
                    // With no row present, one is created with `ShowArea` set to true. This
                    // matches the checkbox, which the designer leaves checked.
                    frmCrossSec.dsCSData.dtPrjInfo.AdddtPrjInfoRow(1, true, 1, "");
                }
            }
            catch { }

            // Each value is turned into an RGB triple that is read as red, green and blue in that
            // order. An out-of-range component makes `Color.FromArgb` throw, and the catch then
            // leaves that swatch and all later ones white.
            try
            {
                int[] localRGBVals = new int[3];
                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.GLACI);
                txtGLColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);
                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.FLACI);
                txtFLColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);
                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.PLACI);
                txtPLColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);

                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.TXACI);
                txtLabelsColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);
                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.BDACI);
                txtBorderColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);

                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.CAACI);
                txtCutAreaColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);
                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.FAACI);
                txtFillAreaColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);
                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.SGACI);
                txtSGAreaColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);
                localRGBVals = ColorIndex.ACIDialogBox.GetRGBFromACI(frmCrossSec.drProj.BKACI);
                txtBKAreaColor.BackColor = Color.FromArgb(localRGBVals[0], localRGBVals[1], localRGBVals[2]);

            }
            catch { }
		}

        /// <summary>
        /// Every swatch's `Click` event is wired to this one handler, so `sender` is always one of
        /// the swatch text boxes.
        /// </summary>
        private void ColorChange_OnClick(object sender, System.EventArgs e)
        {
            System.Windows.Forms.TextBox localTxtBox = (System.Windows.Forms.TextBox)sender;
            ColorIndex.ACIDialogBox setColor;
            // Seeds the picker with the clicked element's current value. An unknown name falls
            // through to a picker with no starting colour, and the second switch then writes
            // nothing.
            switch (localTxtBox.Name)
            {
                case "txtGLColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.GLACI);
                    break;
                case "txtFLColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.FLACI);
                    break;
                case "txtPLColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.PLACI);
                    break;
                case "txtLabelsColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.TXACI);
                    break;
                case "txtBorderColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.BDACI);
                    break;
                case "txtCutAreaColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.CAACI);
                    break;
                case "txtFillAreaColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.FAACI);
                    break;
                case "txtSGAreaColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.SGACI);
                    break;
                case "txtBKAreaColor":
                    setColor = new ColorIndex.ACIDialogBox(frmCrossSec.drProj.BKACI);
                    break;
                default:
                    setColor = new ColorIndex.ACIDialogBox();
                    break;
            }
            // If the picker is dismissed in any other way, neither the swatch nor the shared data
            // changes.
            if (setColor.ShowDialog(this) == DialogResult.OK)
            {
                // The choice goes straight into the Project row before Ok or Cancel is pressed, so
                // Cancel restores it from the row's last accepted values.
                localTxtBox.BackColor = Color.FromArgb(setColor.R, setColor.G, setColor.B);
                // The static colour on `frmCrossSec` is refreshed from the row right after the
                // write, so the drawing uses the new colour without waiting for Ok.
                switch (localTxtBox.Name)
                {
                    case "txtGLColor":
                        frmCrossSec.drProj.GLACI = setColor.Color;
                        frmCrossSec.GLACIColor = frmCrossSec.drProj.GLACI;
                        break;
                    case "txtFLColor":
                        frmCrossSec.drProj.FLACI = setColor.Color;
                        frmCrossSec.FLACIColor = frmCrossSec.drProj.FLACI;
                        break;
                    case "txtPLColor":
                        frmCrossSec.drProj.PLACI = setColor.Color;
                        frmCrossSec.PLACIColor = frmCrossSec.drProj.PLACI;
                        break;
                    case "txtLabelsColor":
                        frmCrossSec.drProj.TXACI = setColor.Color;
                        frmCrossSec.TxLabelsACIColor = frmCrossSec.drProj.TXACI;
                        break;
                    case "txtBorderColor":
                        frmCrossSec.drProj.BDACI = setColor.Color;
                        frmCrossSec.BorderACIColor = frmCrossSec.drProj.BDACI;
                        break;
                    case "txtCutAreaColor":
                        frmCrossSec.drProj.CAACI = setColor.Color;
                        frmCrossSec.CutAreaACIColor = frmCrossSec.drProj.CAACI;
                        break;
                    case "txtFillAreaColor":
                        frmCrossSec.drProj.FAACI = setColor.Color;
                        frmCrossSec.FillAreaACIColor = frmCrossSec.drProj.FAACI;
                        break;
                    case "txtSGAreaColor":
                        frmCrossSec.drProj.SGACI = setColor.Color;
                        frmCrossSec.SGAreaACIColor = frmCrossSec.drProj.SGACI;
                        break;
                    case "txtBKAreaColor":
                        frmCrossSec.drProj.BKACI = setColor.Color;
                        frmCrossSec.BKAreaACIColor = frmCrossSec.drProj.BKACI;
                        break;
                }
            }
            // A form shown with `ShowDialog` is not disposed when it closes, so it is disposed
            // here on both paths.
            setColor.Dispose();
        }

        /// <summary>
        /// Commits the dialog by saving the area-values flag to the project-info row and then
        /// accepting the colour edits already written to the Project table.
        /// </summary>
        private void btOkay_Click(object sender, EventArgs e)
        {

            try
            {
                CSData.dtPrjInfoRow localdtPrjInfoRow = frmCrossSec.dsCSData.dtPrjInfo.FindByPID(1);
                if (localdtPrjInfoRow != null)
                {
                    localdtPrjInfoRow.ShowArea = this.chkBxShowAreas.Checked;
                }
                else
                {
                    // A missing row is created with the same values as in `Load`, so in that case
                    // the checkbox state is not stored in the row.
                    frmCrossSec.dsCSData.dtPrjInfo.AdddtPrjInfoRow(1, true, 1, "");
                }
            }
            catch { }

            // Marks the Project rows unchanged, so a later Cancel (in the next dialog) can no
            // longer undo these colours.
            frmCrossSec.dsCSData.Project.AcceptChanges();
            
            // The flag is pushed to the main form separately from the row, for the main form's own
            // use.
            frmCrossSec.ShowAreaValues = this.chkBxShowAreas.Checked;
            this.Close();
        }

        /// <summary>
        /// Besides the colours, nothing is undone: the area-values checkbox was never written,
        /// because only Ok stores it.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Rolls the project's colours back to their last accepted values (Ok accepts them),
            // which undoes colours written by ColorChange_OnClick during this dialog and leaves the
            // project's other values as they are; the drawing colours are read back from the row.
            foreach (string aci in new[] { "GLACI", "FLACI", "PLACI", "TXACI", "BDACI", "CAACI", "FAACI", "SGACI", "BKACI" })
                frmCrossSec.drProj[aci] = frmCrossSec.drProj[aci, System.Data.DataRowVersion.Original];
            // These fields were changed directly by `ColorChange_OnClick`, so each one is read
            // back from the restored row to match it again.
            frmCrossSec.GLACIColor = frmCrossSec.drProj.GLACI;
            frmCrossSec.FLACIColor = frmCrossSec.drProj.FLACI;
            frmCrossSec.PLACIColor = frmCrossSec.drProj.PLACI;
            frmCrossSec.TxLabelsACIColor = frmCrossSec.drProj.TXACI;
            frmCrossSec.BorderACIColor = frmCrossSec.drProj.BDACI;
            frmCrossSec.CutAreaACIColor = frmCrossSec.drProj.CAACI;
            frmCrossSec.FillAreaACIColor = frmCrossSec.drProj.FAACI;
            frmCrossSec.SGAreaACIColor = frmCrossSec.drProj.SGACI;
            frmCrossSec.BKAreaACIColor = frmCrossSec.drProj.BKACI;
            // The form closes without accepting changes, so the restored values remain the row's
            // current values.
            this.Close();
        }
	}
}

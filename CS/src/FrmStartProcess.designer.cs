using System;
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
	partial class FrmStartProcess : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label7;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStartProcess));
            this.cBoxProgressLevel1 = new System.Windows.Forms.ComboBox();
            this.cBoxProgressLevel2 = new System.Windows.Forms.ComboBox();
            this.lblSelectPL1 = new System.Windows.Forms.Label();
            this.lblSelectPL2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioBtn_GLFL = new System.Windows.Forms.RadioButton();
            this.radioBtn_PL1PL2 = new System.Windows.Forms.RadioButton();
            this.txtSGThckness = new System.Windows.Forms.TextBox();
            this.projectBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.cSData = new CSData();
            this.chkbxSGThnkness = new System.Windows.Forms.CheckBox();
            this.radioBtn_GLPL = new System.Windows.Forms.RadioButton();
            this.lblSelectPL = new System.Windows.Forms.Label();
            this.cBoxProgressLevel = new System.Windows.Forms.ComboBox();
            label7 = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).BeginInit();
            this.SuspendLayout();
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(156, 190);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(108, 13);
            label7.TabIndex = 49;
            label7.Text = "Subgrade Thickness:";
            // 
            // cBoxProgressLevel1
            // 
            this.cBoxProgressLevel1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxProgressLevel1.FormattingEnabled = true;
            this.cBoxProgressLevel1.Location = new System.Drawing.Point(178, 100);
            this.cBoxProgressLevel1.Name = "cBoxProgressLevel1";
            this.cBoxProgressLevel1.Size = new System.Drawing.Size(232, 21);
            this.cBoxProgressLevel1.TabIndex = 1;
            // 
            // cBoxProgressLevel2
            // 
            this.cBoxProgressLevel2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxProgressLevel2.FormattingEnabled = true;
            this.cBoxProgressLevel2.Location = new System.Drawing.Point(178, 124);
            this.cBoxProgressLevel2.Name = "cBoxProgressLevel2";
            this.cBoxProgressLevel2.Size = new System.Drawing.Size(232, 21);
            this.cBoxProgressLevel2.TabIndex = 2;
            // 
            // lblSelectPL1
            // 
            this.lblSelectPL1.AutoSize = true;
            this.lblSelectPL1.Location = new System.Drawing.Point(27, 103);
            this.lblSelectPL1.Name = "lblSelectPL1";
            this.lblSelectPL1.Size = new System.Drawing.Size(131, 13);
            this.lblSelectPL1.TabIndex = 3;
            this.lblSelectPL1.Text = "Select First Progress level:";
            // 
            // lblSelectPL2
            // 
            this.lblSelectPL2.AutoSize = true;
            this.lblSelectPL2.Location = new System.Drawing.Point(27, 127);
            this.lblSelectPL2.Name = "lblSelectPL2";
            this.lblSelectPL2.Size = new System.Drawing.Size(149, 13);
            this.lblSelectPL2.TabIndex = 4;
            this.lblSelectPL2.Text = "Select Second Progress level:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(343, 213);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(67, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(270, 213);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(67, 23);
            this.btnStart.TabIndex = 6;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.radioBtn_GLFL);
            this.panel2.Controls.Add(label7);
            this.panel2.Controls.Add(this.radioBtn_PL1PL2);
            this.panel2.Controls.Add(this.txtSGThckness);
            this.panel2.Controls.Add(this.lblSelectPL2);
            this.panel2.Controls.Add(this.chkbxSGThnkness);
            this.panel2.Controls.Add(this.radioBtn_GLPL);
            this.panel2.Controls.Add(this.lblSelectPL1);
            this.panel2.Controls.Add(this.lblSelectPL);
            this.panel2.Controls.Add(this.cBoxProgressLevel2);
            this.panel2.Controls.Add(this.cBoxProgressLevel1);
            this.panel2.Controls.Add(this.cBoxProgressLevel);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnStart);
            this.panel2.Location = new System.Drawing.Point(10, 10);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(442, 254);
            this.panel2.TabIndex = 8;
            // 
            // radioBtn_GLFL
            // 
            this.radioBtn_GLFL.AutoSize = true;
            this.radioBtn_GLFL.Location = new System.Drawing.Point(31, 163);
            this.radioBtn_GLFL.Name = "radioBtn_GLFL";
            this.radioBtn_GLFL.Size = new System.Drawing.Size(277, 17);
            this.radioBtn_GLFL.TabIndex = 7;
            this.radioBtn_GLFL.TabStop = true;
            this.radioBtn_GLFL.Text = "Cross-Sections between Ground and Formation levels";
            this.radioBtn_GLFL.UseVisualStyleBackColor = true;
            this.radioBtn_GLFL.CheckedChanged += new System.EventHandler(this.radioBtn_GLFL_CheckedChanged);
            // 
            // radioBtn_PL1PL2
            // 
            this.radioBtn_PL1PL2.AutoSize = true;
            this.radioBtn_PL1PL2.Location = new System.Drawing.Point(31, 76);
            this.radioBtn_PL1PL2.Name = "radioBtn_PL1PL2";
            this.radioBtn_PL1PL2.Size = new System.Drawing.Size(237, 17);
            this.radioBtn_PL1PL2.TabIndex = 9;
            this.radioBtn_PL1PL2.TabStop = true;
            this.radioBtn_PL1PL2.Text = "Cross-Sections between two Progress Levels";
            this.radioBtn_PL1PL2.UseVisualStyleBackColor = true;
            this.radioBtn_PL1PL2.CheckedChanged += new System.EventHandler(this.radioBtn_PL1PL2_CheckedChanged);
            // 
            // txtSGThckness
            // 
            this.txtSGThckness.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.projectBindingSource, "SubgradeThickness", true));
            this.txtSGThckness.Location = new System.Drawing.Point(270, 187);
            this.txtSGThckness.Name = "txtSGThckness";
            this.txtSGThckness.Size = new System.Drawing.Size(35, 20);
            this.txtSGThckness.TabIndex = 50;
            // 
            // projectBindingSource
            // 
            this.projectBindingSource.DataMember = "Project";
            this.projectBindingSource.DataSource = this.cSData;
            // 
            // cSData
            // 
            this.cSData.DataSetName = "CSData";
            this.cSData.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // chkbxSGThnkness
            // 
            this.chkbxSGThnkness.AutoSize = true;
            this.chkbxSGThnkness.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.projectBindingSource, "GenerateSubgrade", true));
            this.chkbxSGThnkness.Location = new System.Drawing.Point(32, 189);
            this.chkbxSGThnkness.Name = "chkbxSGThnkness";
            this.chkbxSGThnkness.Size = new System.Drawing.Size(102, 17);
            this.chkbxSGThnkness.TabIndex = 51;
            this.chkbxSGThnkness.Text = "Show Subgrade";
            this.chkbxSGThnkness.UseVisualStyleBackColor = true;
            this.chkbxSGThnkness.CheckedChanged += new System.EventHandler(this.chkbxSGThnkness_CheckedChanged);
            // 
            // radioBtn_GLPL
            // 
            this.radioBtn_GLPL.AutoSize = true;
            this.radioBtn_GLPL.Location = new System.Drawing.Point(31, 18);
            this.radioBtn_GLPL.Name = "radioBtn_GLPL";
            this.radioBtn_GLPL.Size = new System.Drawing.Size(269, 17);
            this.radioBtn_GLPL.TabIndex = 8;
            this.radioBtn_GLPL.TabStop = true;
            this.radioBtn_GLPL.Text = "Cross-Sections between Ground and Progess levels";
            this.radioBtn_GLPL.UseVisualStyleBackColor = true;
            this.radioBtn_GLPL.CheckedChanged += new System.EventHandler(this.radioBtn_GLPL_CheckedChanged);
            // 
            // lblSelectPL
            // 
            this.lblSelectPL.AutoSize = true;
            this.lblSelectPL.Location = new System.Drawing.Point(27, 42);
            this.lblSelectPL.Name = "lblSelectPL";
            this.lblSelectPL.Size = new System.Drawing.Size(109, 13);
            this.lblSelectPL.TabIndex = 11;
            this.lblSelectPL.Text = "Select Progress level:";
            // 
            // cBoxProgressLevel
            // 
            this.cBoxProgressLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxProgressLevel.FormattingEnabled = true;
            this.cBoxProgressLevel.Location = new System.Drawing.Point(178, 39);
            this.cBoxProgressLevel.Name = "cBoxProgressLevel";
            this.cBoxProgressLevel.Size = new System.Drawing.Size(232, 21);
            this.cBoxProgressLevel.TabIndex = 10;
            // 
            // FrmStartProcess
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.OldLace;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(464, 276);
            this.Controls.Add(this.panel2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmStartProcess";
            this.Text = "Select an option for generation of Cross-Sections";
            this.Load += new System.EventHandler(this.FrmStartProcess_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cSData)).EndInit();
            this.ResumeLayout(false);

		}

	}
}

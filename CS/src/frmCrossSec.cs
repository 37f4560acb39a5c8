/*
 * This form is the main window of a road cross-section cut and fill tool built over the AutoCAD
 * COM interop types. On load it reads default colour settings from Prj1.xml in the start-up
 * folder. It then calls OpenFile when the program has a command-line argument, or shows the
 * FirstPage dialog otherwise. Both paths end with drProj pointing at the first Project row of
 * dsCSData, and FormControlsSettings rebinds every grid and binding source to that dataset and
 * decides whether the Run menu is enabled. DrawingCut takes the chainage selected in the grid and
 * collects the left and right line rows of its top, slope and drain definitions. It walks each
 * side in that order through DrawGraphLines, carrying the previous row's length and a running dx
 * and dy.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.AutoCAD.Interop.Common;

namespace CS
{
    public partial class frmCrossSec : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shows the Welcome dialog modally, so the calling thread is blocked until the dialog
        /// closes or the thread ends; the constructor runs it on its own thread so the form can
        /// keep building.
        /// </summary>
        void DoSplash()
        {
            Welcome objWelcome= new Welcome();
            objWelcome.ShowDialog();
        }

        #region Global Variables & Arrays
            private double[] RoadPts;
            
            private double[] intPtL =null;
            private double[] IntPtR = null;
            private double[] CodsGL=null;
            private double[] CodsGR=null;
            private double[] CodsFR=null;
            private double[] CodsFL=null;

            private double[] tempGLPts=null;
            private double[] tempGRPts=null;
            
            private double rAngle;
            /// <summary>
            /// Three doubles, the x, y, z layout the AutoCAD COM API uses for a point; MovePt2 and
            /// RotatePts follow the same layout.
            /// </summary>
            private double[] MovePt1 = new double[3];

            private double[] MovePt2 = new double[3];
            
            private double[] RotatePts = new double[3];
            
            private AcadPoint objPoint;
            
            private AcadLWPolyline polyRoad;
            
            private Acad3DPolyline poly3D;
            
            private AcadLine[] linePL;

            private List<double> RoadLPts = new List<double>();
            
            private List<double> RoadRPts = new List<double>();
            
            /// <summary>
            /// In-memory table named "NewList", created empty with the form and given no columns
            /// here.
            /// </summary>
            private System.Data.DataTable dtNewPoitsList = new System.Data.DataTable("NewList");
            
            private System.Data.DataRow drNew = null;
            
            private int count = 1;
            
            private object oMV = null;
            
            //Working Values
            
            private double Chainage;
            
            private double CamberTD;
            
            private double SlopeDefinitionFill;
            
            private double SlopeDefinitionCut;
            
            //Variables from setup page
            
            private double BermFillW;
            
            private double BermCutW;
            
            private double BermConstraintFill;
            
            private double BermConstraintCut;
            
            private double BermSlopeFill;
            
            private double BermSlopeCut;

            /// <summary>
            /// These four grid columns are built in the constructor, not in InitializeComponent,
            /// and each grid gets its own pair.
            /// </summary>
            private System.Windows.Forms.DataGridViewTextBoxColumn lengthDataGridViewTextBoxColumnL;

            private System.Windows.Forms.DataGridViewTextBoxColumn slopeDataGridViewTextBoxColumnL;

            private System.Windows.Forms.DataGridViewTextBoxColumn lengthDataGridViewTextBoxColumnR;

            private System.Windows.Forms.DataGridViewTextBoxColumn slopeDataGridViewTextBoxColumnR;

            /// <summary>
            /// Set by FormControlsSettings to the DefaultView of TDL and TDR, so they are the same
            /// view objects that DrawingCut filters and sorts.
            /// </summary>
            private System.Data.DataView dvLeft;

            private System.Data.DataView dvRight;

            /// <summary>
            /// Holds the chainage row last looked up by DrawingCut; it stays at that row after the
            /// method returns.
            /// </summary>
            private CSData.ChinageRow drChinageRow;
            
            private System.IO.FileInfo fi;
            
            /// <summary>
            /// Static, so code that only reaches the form through ME or the class can read the open
            /// project; it is reassigned to Project row 0 whenever a project is opened or created.
            /// </summary>
            public static CSData.ProjectRow drProj;
            
            /// <summary>
            /// Static copy of the defaults read from Prj1.xml in frmCrossSec_Load, kept apart from
            /// the project dataset so the defaults survive opening another project.
            /// </summary>
            public static CSData dsApplicationSettings;
            
            private double MaxLefetOffset;
            
            private double MaxRightOffset;
            
            private System.Drawing.Size FormActualsize = new System.Drawing.Size(545,555);
            
            private System.Drawing.Size FormModifdsize = new System.Drawing.Size(545,588);
            
            private float OX;

            private float OY;

            /// <summary>
            /// Static and internal, so other forms can set the folder and name of the current
            /// project; frmCrossSec_Load puts ProjectName in the window title.
            /// </summary>
            internal static string ProjectLocation;

            internal static string ProjectName;

            private string AreasCSSavePath;

            private string DxfFilePath;
            
            private double YScale = 1;
            
            private double XScale = 1;
            
            /// <summary>
            /// DrawingCut sets this to 4 on each run before any drawing call.
            /// </summary>
            private double Scale;
            
            private double VarScale;
            
            private bool isflg = false;
            
            private System.Drawing.Graphics gr;

            System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);

            System.Drawing.Font str = new System.Drawing.Font("Verdana", 7, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

            System.Drawing.Font stringFont = new System.Drawing.Font("Verdana", 7, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

            System.Drawing.Font headFont = new System.Drawing.Font("Verdana", 10, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

            System.Drawing.Pen penlines = new System.Drawing.Pen(System.Drawing.Color.Orange);

            System.Drawing.Pen OtherPen = new System.Drawing.Pen(System.Drawing.Color.Yellow);

            System.Drawing.Pen penl = new System.Drawing.Pen(System.Drawing.Color.Red);
            
            private int Val = 0;
            
            public bool IsBindingCompleted = false;
            
            private short ProgressLevelCount = 3;
            
            private string LvlDesc = "";
            
            private short LnType = 0;
            
            private bool rowAdded = false;
            
            /// <summary>
            /// Static handle to the one live form, assigned at the end of the constructor, so other
            /// classes and GetFirstPage can call its members without a reference being passed in.
            /// </summary>
            static protected internal frmCrossSec ME;
            
            public string AppName = "Contoso CutFill";

            private int SeclecIndex = 0;
            
            private System.Drawing.Point LastPoint;

            private System.Drawing.Point LastPoints;

            private System.Collections.ArrayList PointsX = new System.Collections.ArrayList();

            private System.Collections.ArrayList PointsY = new System.Collections.ArrayList();

            private ProESTPlus.DrawingFunctions objDrawing;

            private ProESTPlus.DrawingFunctions objDrawings;

            private bool FlagS = false;
            
            private bool FlagG = false;

            private System.ComponentModel.IContainer components = null;
        #endregion
            
            #region[CutFillDataBindingSources]

            private CSData cSData;

            private System.Windows.Forms.BindingSource projectBindingSource;

            private System.Windows.Forms.BindingSource coordsBindingSource;

            private System.Windows.Forms.BindingSource chinageBindingSource;

            private System.Windows.Forms.BindingSource topDefinitionBindingSource;

            private System.Windows.Forms.BindingSource slopeDefinitionBindingSource;

            private System.Windows.Forms.BindingSource drainDefinitionBindingSource;

            private System.Windows.Forms.BindingSource tDLBindingSource;

            private System.Windows.Forms.BindingSource sDLBindingSource;

            private System.Windows.Forms.BindingSource tDRBindingSource;

            private System.Windows.Forms.BindingSource dDLBindingSource;

            private System.Windows.Forms.BindingSource dDRBindingSource;

            private System.Windows.Forms.BindingSource sDRBindingSource;

            private System.Windows.Forms.BindingSource fKChinageCoordsBindingSource;

            private System.ComponentModel.BackgroundWorker bgWorkerCSGeneration;
            
            private System.Windows.Forms.ProgressBar progressBarCS;

            private System.Windows.Forms.Label LABEL_PGBARCS1;

            private System.Windows.Forms.Label LABEL_PGBARCS2;

            private System.Windows.Forms.MenuStrip menuStripCS;
            
            private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;

            private System.ComponentModel.BackgroundWorker bgWorkerImportData;

            private System.Windows.Forms.ToolStripMenuItem dataToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem groundDataToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem formationLevelToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem progressLevelsToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem showDataToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;

            private System.Windows.Forms.GroupBox gbDefTemplate;

            private System.Windows.Forms.ComboBox ddlDefinition;

            private System.Windows.Forms.ComboBox ddlTemplate;

            private System.Windows.Forms.TabControl tbSelection;

            private System.Windows.Forms.TabPage tbLeft;

            private System.Windows.Forms.DataGridView dgvLeft;

            private System.Windows.Forms.TabPage tbRight;

            private System.Windows.Forms.DataGridView dgvRight;

            internal System.Windows.Forms.Button btnCopyToRight;

            private System.Windows.Forms.Button btnAddTemplate;

            private System.Windows.Forms.Panel panelBerms;

            private System.Windows.Forms.TextBox bermFillWTextBox;

            private System.Windows.Forms.TextBox bermCutWTextBox;

            private System.Windows.Forms.TextBox bermConstraintFillTextBox;

            private System.Windows.Forms.TextBox bermConstraintCutTextBox;

            private System.Windows.Forms.TextBox bermSlopeFillTextBox;

            private System.Windows.Forms.TextBox bermSlopeCutTextBox;

            private System.Windows.Forms.CheckBox chkbxBerm;

            private System.Windows.Forms.GroupBox groupBox1;

            private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;

            private System.Windows.Forms.Panel panelMainForm;

            private System.Windows.Forms.DataGridView chinageDataGridView;

            private System.Windows.Forms.ToolStripMenuItem runToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem startProcessToolStripMenuItem1;

            private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;

            private System.Windows.Forms.GroupBox groupBox3;

            private System.Windows.Forms.TextBox txtBRightBreaklineOffset;

            private System.Windows.Forms.TextBox txtBLeftBreaklineOffset;

            private System.Windows.Forms.CheckBox chkAddBreakline;

            private System.Windows.Forms.ToolStripMenuItem clearDataToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem gLToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem fLToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem progressLevelsToolStripMenuItem1;

            private System.Windows.Forms.TextBox txtbVScale;

            private System.Windows.Forms.TextBox txtbHScale;

            private System.Windows.Forms.ToolStripMenuItem stopProcessToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;

            private System.ComponentModel.BackgroundWorker bgWorkerLoadAcad;

            private System.Windows.Forms.TabControl tabControl1;

            private System.Windows.Forms.TabPage tabPage1;

            private System.Windows.Forms.TabPage tabPage2;

            private System.Windows.Forms.TabPage tabPage3;

            private System.Windows.Forms.DataGridView dGVInputData;

            private System.Windows.Forms.ComboBox cBoxInputData;

            private System.Windows.Forms.Button btnCopy;

            private System.Windows.Forms.ToolStripMenuItem groundLevelsOGLsToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem formationLevelsFLsToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem progressLevelsPLsToolStripMenuItem;

            private System.Windows.Forms.BindingSource bsDrain;

            private System.Windows.Forms.Button btnDelete;

            private System.Windows.Forms.Label label11;

            private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem1;

            private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        
            private System.Windows.Forms.DataGridViewTextBoxColumn chainageDataGridViewTextBoxColumn;

            private System.Windows.Forms.DataGridViewComboBoxColumn tIDDataGridViewComboBoxColumn;

            private System.Windows.Forms.DataGridViewComboBoxColumn sIDDataGridViewComboBoxColumn;

            private System.Windows.Forms.DataGridViewComboBoxColumn dIDDataGridViewComboBoxColumn;

            private System.Windows.Forms.DataGridViewTextBoxColumn Cut;

            private System.Windows.Forms.DataGridViewTextBoxColumn Fill;

            private System.Windows.Forms.DataGridViewTextBoxColumn Subgrade;

            private System.Windows.Forms.DataGridViewComboBoxColumn Column1;

            private System.Windows.Forms.DataGridViewComboBoxColumn Column2;

            private System.Windows.Forms.ToolStripMenuItem tutorialToolStripMenuItem;

            private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;

            private System.Windows.Forms.HelpProvider helpProvider1;

            private System.Windows.Forms.Panel pnlGrp;

            private System.Windows.Forms.LinkLabel lnkView;
        #endregion
        
        #region [frmCrossSec - Constructor & Events]
            /// <summary>
            /// Construction takes at least three seconds. The splash runs for two seconds on its
            /// own thread and is then ended with Abort, and this thread waits one more second
            /// before building the controls.
            /// </summary>
            public frmCrossSec()
        {
                System.Threading.Thread splashThread = new System.Threading.Thread(DoSplash);

                splashThread.Start();

                // Sleep blocks the constructing thread, so the main form does not exist yet while
                // the splash is up.
                System.Threading.Thread.Sleep(2000);

                splashThread.Abort();

                System.Threading.Thread.Sleep(1000);

                // dgvLeft and dgvRight are read just below, so the designer-built controls have to
                // exist before the extra columns are added.
                InitializeComponent();
            
                // DataPropertyName "Length" and "Slope" bind by column name to whatever source the
                // grid later gets, so these columns fill from any of the line tables that has
                // those columns.
                lengthDataGridViewTextBoxColumnL = new System.Windows.Forms.DataGridViewTextBoxColumn();

                slopeDataGridViewTextBoxColumnL = new System.Windows.Forms.DataGridViewTextBoxColumn();

                lengthDataGridViewTextBoxColumnR = new System.Windows.Forms.DataGridViewTextBoxColumn();

                slopeDataGridViewTextBoxColumnR = new System.Windows.Forms.DataGridViewTextBoxColumn();

                lengthDataGridViewTextBoxColumnL.DataPropertyName = "Length";

                lengthDataGridViewTextBoxColumnL.HeaderText = "Length";

                lengthDataGridViewTextBoxColumnL.Name = "lengthDataGridViewTextBoxColumnL";

                slopeDataGridViewTextBoxColumnL.DataPropertyName = "Slope";

                slopeDataGridViewTextBoxColumnL.HeaderText = "Slope";

                slopeDataGridViewTextBoxColumnL.Name = "slopeDataGridViewTextBoxColumnL";

                // A grid column can belong to only one DataGridView, which is why the right grid
                // gets its own pair below instead of these two.
                this.dgvLeft.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {

                    this.lengthDataGridViewTextBoxColumnL,

                    this.slopeDataGridViewTextBoxColumnL});

                lengthDataGridViewTextBoxColumnR.DataPropertyName = "Length";

                lengthDataGridViewTextBoxColumnR.HeaderText = "Length";

                lengthDataGridViewTextBoxColumnR.Name = "lengthDataGridViewTextBoxColumnR";

                slopeDataGridViewTextBoxColumnR.DataPropertyName = "Slope";

                slopeDataGridViewTextBoxColumnR.HeaderText = "Slope";

                slopeDataGridViewTextBoxColumnR.Name = "slopeDataGridViewTextBoxColumnR";

                this.dgvRight.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {

                    this.lengthDataGridViewTextBoxColumnR,

                    this.slopeDataGridViewTextBoxColumnR});
                // ME is set last, after the controls exist, so anything reaching the form through
                // ME sees a fully built form.
                ME = this;
        }

            /// <summary>
            /// Shows FirstPage modally with this form as owner. Any result other than OK leaves the
            /// Run menu, the Data menu and the main panel disabled. On OK, Data and the panel are
            /// enabled, Run is cleared here, and FormControlsSettings may turn it back on.
            /// </summary>
            private void GetFirstPage()
            {
                FirstPage firstPage = new FirstPage();

                firstPage.ShowDialog(this);

                if (firstPage.DialogResult != DialogResult.OK)
                {
                    this.runToolStripMenuItem.Enabled = false;
                    this.dataToolStripMenuItem.Enabled = false;
                    this.panelMainForm.Enabled = false;
                }
                else if (firstPage.DialogResult == DialogResult.OK)
                {
                    this.runToolStripMenuItem.Enabled = false;
                    this.dataToolStripMenuItem.Enabled = true;
                    this.panelMainForm.Enabled = true;
                    // Needs at least one row in the Project table of dsCSData; with none, Rows[0]
                    // throws.
                    drProj = (CSData.ProjectRow)dsCSData.Project.Rows[0];
                    // Runs after drProj is set because FormControlsSettings writes
                    // drProj.AddBreakline.
                    ME.FormControlsSettings();

                    // The project's own ACI colours replace the defaults read from Prj1.xml in
                    // frmCrossSec_Load.
                    GLACIColor = drProj.GLACI;
                    FLACIColor = drProj.FLACI;
                    PLACIColor = drProj.PLACI;
                    BorderACIColor = drProj.BDACI;
                    CutAreaACIColor = drProj.CAACI;
                    FillAreaACIColor = drProj.FAACI;
                    SGAreaACIColor = drProj.SGACI;
                    BKAreaACIColor = drProj.BKACI;
                    TxLabelsACIColor = drProj.TXACI;

                    // ShowAreaValues starts at true and is replaced by the ShowArea of the info
                    // row keyed 1. If that row is absent, a row keyed 1 is added so later lookups
                    // find it. Any exception in this block is dropped, leaving whatever
                    // ShowAreaValues held at that point.
                    try
                    {
                        ShowAreaValues = true;
                        CSData.dtPrjInfoRow PrjRow = dsCSData.dtPrjInfo.FindByPID(1);
                        if (PrjRow != null)
                            ShowAreaValues = PrjRow.ShowArea;
                        else
                            dsCSData.dtPrjInfo.AdddtPrjInfoRow(1, true, 1, "");
                    }
                    catch 
                    {
                    }
                }
            }

            /// <summary>
            /// This event occurs when the Form is being loaded in the memory
            /// Reads the Xml File and configures the Settings
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <remarks></remarks>

            private void frmCrossSec_Load(Object sender, System.EventArgs e)
            {
                // Gives TerrainLib the product name from the application settings before any other
                // set-up step.
                TerrainLib.BL.App_Name = CS.Properties.Settings.Default.Product;

                dsApplicationSettings = new CSData();
                // ReadXml throws if Prj1.xml is not in the start-up folder, and the form then does
                // not finish loading.
                dsApplicationSettings.ReadXml(System.Windows.Forms.Application.StartupPath + "\\Prj1.xml");
                // AcceptChanges marks the rows just read as unchanged, so they are not reported as
                // new additions to the settings dataset.
                dsApplicationSettings.AcceptChanges();

                // These colours come from the defaults file; GetFirstPage overwrites all nine with
                // the opened project's values when the user confirms.
                GLACIColor = dsApplicationSettings.Project[0].GLACI;
                FLACIColor = dsApplicationSettings.Project[0].FLACI;
                PLACIColor = dsApplicationSettings.Project[0].PLACI;
                BorderACIColor = dsApplicationSettings.Project[0].BDACI;
                CutAreaACIColor = dsApplicationSettings.Project[0].CAACI;
                FillAreaACIColor = dsApplicationSettings.Project[0].FAACI;
                SGAreaACIColor = dsApplicationSettings.Project[0].SGACI;
                BKAreaACIColor = dsApplicationSettings.Project[0].BKACI;
                TxLabelsACIColor = dsApplicationSettings.Project[0].TXACI;

                chkAddBreakline.Checked = false;

                LABEL_PGBARCS1.Visible = false;

                LABEL_PGBARCS2.Visible = false;

                progressBarCS.Visible = false;

                // Run stays off until FormControlsSettings finds a coordinate group it accepts.
                this.runToolStripMenuItem.Enabled = false;
                // The form is shown first so it is on screen as the owner of the FirstPage dialog
                // and of anything OpenFile shows.
                this.Show();
                // Element 0 of GetCommandLineArgs is the program itself, so a length above 1 means
                // at least one argument was passed, and the project is opened from it without the
                // first page.
                if (System.Environment.GetCommandLineArgs().Length > 1)
                {
                    this.OpenFile();
                    drProj = (CSData.ProjectRow)dsCSData.Project.Rows[0];
                    RecentProjectsData();
                }
                else
                    this.GetFirstPage();

                // The berm inputs are only editable while the berm checkbox is ticked.
                panelBerms.Enabled = chkbxBerm.Checked;

                // ProjectName is static and set elsewhere; if it was never set, the title shows
                // empty brackets.
                this.Text = "Contoso CutFill [" + ProjectName + "]";

            }

            /// <summary>A template line row gets the picked template's key as it is made, so the
            /// grid's key filter keeps the row the user is typing into.</summary>
            private void LineRow_New(object sender, DataTableNewRowEventArgs e)
            {
                // Column 0 of TDL, TDR, SDL, SDR, DDL and DDR is the key the grids filter on. For
                // example, with the view filtered to TID '5' and template 5 picked, the new row
                // gets 5 and stays visible.
                e.Row[0] = ddlTemplate.SelectedValue;
            }

            /// <summary>
            /// Rebinds every binding source and grid to the current dsCSData, hooks LineRow_New on
            /// the six line tables, selects the first definition type and sets the Run menu. It is
            /// called after each project is opened or created, so it must be safe to run more than
            /// once on the same tables.
            /// </summary>
            private void FormControlsSettings()
            {
                    // The grids are unhooked while their sources are rebound: Mono's grid reads the
                    // new list at the old row position and throws when the list is shorter.
                    object leftSource = this.dgvLeft.DataSource, rightSource = this.dgvRight.DataSource;
                    // The grids' old sources were saved just above and are put back after the
                    // binding sources point at the new dataset.
                    this.chinageDataGridView.DataSource = this.dgvLeft.DataSource = this.dgvRight.DataSource = null;
                    this.projectBindingSource.DataSource = dsCSData;
                    this.projectBindingSource.DataMember = dsCSData.Project.TableName;

                    this.topDefinitionBindingSource.DataSource = dsCSData;
                    this.topDefinitionBindingSource.DataMember = dsCSData.TopDefinition.TableName;

                    this.slopeDefinitionBindingSource.DataSource = dsCSData;
                    this.slopeDefinitionBindingSource.DataMember = dsCSData.SlopeDefinition.TableName;

                    this.drainDefinitionBindingSource.DataSource = dsCSData;
                    this.drainDefinitionBindingSource.DataMember = dsCSData.DrainDefinition.TableName;

                    this.chinageBindingSource.DataSource = dsCSData;
                    this.chinageBindingSource.DataMember = dsCSData.Chinage.TableName;

                    this.bsDrain.DataSource = dsCSData;
                    this.bsDrain.DataMember = dsCSData.dtDrain.TableName;

                    // These binding sources wrap the tables' DefaultView objects. So the RowFilter
                    // and Sort that DrawingCut sets on those views also change what anything bound
                    // through tDLBindingSource and tDRBindingSource shows.
                    this.dvLeft = dsCSData.TDL.DefaultView;
                    this.dvRight = dsCSData.TDR.DefaultView;
                    this.tDLBindingSource.DataSource = dvLeft;
                    this.tDRBindingSource.DataSource = dvRight;
                    foreach (DataTable lines in new DataTable[] { dsCSData.TDL, dsCSData.TDR, dsCSData.SDL, dsCSData.SDR, dsCSData.DDL, dsCSData.DDR })
                    {
                        // Once for each table, though Open binds the same tables twice.
                        lines.TableNewRow -= LineRow_New;
                        // Removing a handler that is not attached does nothing, so this pair
                        // leaves exactly one LineRow_New subscription however many times this
                        // method runs.
                        lines.TableNewRow += LineRow_New;
                    }
                    this.chinageDataGridView.DataSource = this.chinageBindingSource;
                    this.dgvLeft.DataSource = leftSource;
                    this.dgvRight.DataSource = rightSource;

                // Each rebind resets the project's breakline flag to off, matching the checkbox
                // that frmCrossSec_Load clears.
                drProj.AddBreakline = false;

                // Selects the first definition type, so ddlDefinition must already hold at least
                // one item. It is unselected first, so that its handler binds the template box and
                // grids to this project even when TOP was already selected.
                this.ddlDefinition.SelectedIndex = -1;
                this.ddlDefinition.SelectedIndex = 0;

                // Both checks only run with more than one coordinate group; with one or none, Run
                // keeps the state set before this call, which GetFirstPage and frmCrossSec_Load
                // leave off.
                if (dsCSData.CoordsGroup.Rows.Count > 1)
                {
                    CSData.CoordsGroupRow coordsGroupRow = dsCSData.CoordsGroup.FindByType(1);
                    if (coordsGroupRow != null && coordsGroupRow.GroupName != null)
                        this.runToolStripMenuItem.Enabled = true;
                    else
                        this.runToolStripMenuItem.Enabled = false;
                }
                // This loop runs after the check above and sets the flag on every row it visits
                // until it meets a Type 1 row, so its result is the one that stays. With rows of
                // Type 0 then 1 it goes false, then true.
                if (dsCSData.CoordsGroup.Rows.Count > 1)
                {
                    foreach (CSData.CoordsGroupRow coordsGroupR in dsCSData.CoordsGroup.Rows)
                    {
                        if (coordsGroupR.Type == 1)
                        {
                            this.runToolStripMenuItem.Enabled = true;
                            break;
                        }
                        else
                            this.runToolStripMenuItem.Enabled = false;
                    }
                }
            }

        #endregion

            /// <summary>
            /// Finds the chainage row for the selected grid row and gathers the line rows of its
            /// top, slope and drain definitions for each side. Every row is then passed to
            /// DrawGraphLines, left side with sign 1 and right side with sign -1. Any exception,
            /// such as no selected cell or no matching chainage, ends the method silently with
            /// nothing drawn.
            /// </summary>
            private void DrawingCut()
            {
                try
                {
                    float ddx = 0;
                    float ddy = 0;
                    Scale = 4;
                    double prev = 0;
                    CSData.TDLRow[] tdlRow = { };
                    CSData.TDRRow[] tdrRow = { };
                    CSData.SDLRow[] sdlRow = { };
                    CSData.SDRRow[] sdrRow = { };
                    CSData.DDLRow[] ddlRow = { };
                    CSData.DDRRow[] ddrRow = { };
                    // SelectedCells[0] needs at least one selected cell; the row used is the one
                    // holding that first cell.
                    DataGridViewRow dgvr = this.chinageDataGridView.Rows[chinageDataGridView.SelectedCells[0].RowIndex];
                    System.Data.DataView dv = null;
                    // The first cell must hold a boxed double; FindByChainage returns null when no
                    // chainage has that value, and the next line then throws into the catch.
                    drChinageRow = dsCSData.Chinage.FindByChainage((double)dgvr.Cells[0].Value);

                    if (drChinageRow.TopDefinitionRow != null)
                    {
                        #region Left Top Definition
                        dv = dsCSData.TDL.DefaultView;
                        // The TID value is quoted inside the filter text, so only rows whose TID
                        // equals the chainage's top definition key stay in the view.
                        dv.RowFilter = "TID='" + drChinageRow.TID.ToString() + "'";
                        // The left side is read longest first and the right side shortest first;
                        // for lengths 3.5 and 7 the left order is 7, 3.5 and the right order is
                        // 3.5, 7.
                        dv.Sort = "Length desc";
                        // The array is sized after the filter is applied, so it holds exactly the
                        // filtered rows.
                        tdlRow = new CSData.TDLRow[dv.Count];
                        int i = 0;
                        foreach (DataRowView rowView in dv)
                        {
                            tdlRow[i++] = (CSData.TDLRow)rowView.Row;
                        }
                        #endregion
                        #region Right Top Definition
                        dv = dsCSData.TDR.DefaultView;
                        dv.RowFilter = "TID='" + drChinageRow.TID.ToString() + "'";
                        dv.Sort = "Length asc";
                        tdrRow = new CSData.TDRRow[dv.Count];
                        i = 0;
                        foreach (DataRowView rowView in dv)
                        {
                            tdrRow[i++] = (CSData.TDRRow)rowView.Row;
                        }
                        #endregion
                    }
                    #region[Left And Right Slope And Drain Definition]
                    // Slope and drain rows come from the dataset relations in the order those
                    // return them, with no sort applied here.
                    if (drChinageRow.SlopeDefinitionRow != null)
                    {
                        sdlRow = drChinageRow.SlopeDefinitionRow.GetSDLRows();
                        sdrRow = drChinageRow.SlopeDefinitionRow.GetSDRRows();
                    }
                    if (drChinageRow.DrainDefinitionRow != null)
                    {
                        ddlRow = drChinageRow.DrainDefinitionRow.GetDDLRows();
                        ddrRow = drChinageRow.DrainDefinitionRow.GetDDRRows();
                    }
                    #endregion
                    #region draw graph lines for Left Side

                    // Each side starts from zero, so the right side does not carry on from where
                    // the left side ended.
                    prev = 0;
                    ddx = 0;
                    ddy = 0;
                    // prev hands each call the length of the row before it, across the top, slope
                    // and drain lists. With left top lengths 7 then 3.5 and a slope row of 2, the
                    // calls get (7, 0), (3.5, 7) and (2, 3.5). ddx and ddy are passed by ref so
                    // one running pair is shared by all calls of a side.
                    foreach (CSData.TDLRow i in tdlRow)
                    {
                        DrawGraphLines(i.Length, prev, i.Slope, ref ddx, ref ddy, 1);
                        prev = i.Length;
                    }
                    foreach (CSData.SDLRow i in sdlRow)
                    {
                        DrawGraphLines(i.Length, prev, i.Slope, ref ddx, ref ddy, 1);
                        prev = i.Length;
                    }
                    foreach (CSData.DDLRow i in ddlRow)
                    {
                        DrawGraphLines(i.Length, prev, i.Slope, ref ddx, ref ddy, 1);
                        prev = i.Length;
                    }
                    #endregion
                    #region Draw Graph lines for Right Side
                    prev = 0;
                    ddx = 0;
                    ddy = 0;
                    foreach (CSData.TDRRow i in tdrRow)
                    {
                        // The same walk as the left side with sign -1, which tells DrawGraphLines
                        // the row belongs to the right side.
                        DrawGraphLines(i.Length, prev, i.Slope, ref ddx, ref ddy, -1);
                        prev = i.Length;
                    }
                    foreach (CSData.SDRRow i in sdrRow)
                    {
                        DrawGraphLines(i.Length, prev, i.Slope, ref ddx, ref ddy, -1);
                        prev = i.Length;
                    }
                    foreach (CSData.DDRRow i in ddrRow)
                    {
                        DrawGraphLines(i.Length, prev, i.Slope, ref ddx, ref ddy, -1);
                        prev = i.Length;
                    }
                    #endregion
                }
                catch
                {
                }
            }

            /// <summary>
            /// Called once for each line row by DrawingCut. It receives the row's length, the
            /// previous row's length, the row's slope as text, the running offsets shared by one
            /// side, and 1 for left or -1 for right.
            /// </summary>
            private void DrawGraphLines(double Length, double Prev, string sSlope, ref float dx1, ref float dy1, float Sign)
            {
            }
    }
}

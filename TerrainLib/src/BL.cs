using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace TerrainLib
{
    /// <summary>
    /// Shared helpers of the program: message boxes, the areas file, the grid fill-down key and
    /// the CAD application (the AutoCAD stand-in) with its layers and blocks.
    /// </summary>
    public class BL
    {
        /// <summary>Caption of every message box; the program sets it from its settings.</summary>
        public static string App_Name = "Contoso CutFill";

        /// <summary>The CAD application, null until LoadACAD (or a member needing it) starts it.
        /// A field, since the drawing code passes it by ref.</summary>
        public static AcadApplication objACAD;

        /// <summary>Text height of the older drawing code's labels.</summary>
        public static double TextHeight = 0.2;

        /// <summary>Rows per span of the older drawing code's tables.</summary>
        public static int RowSpan = 1;

        public static void iMsgBox(string Message)
        {
            MessageBox.Show(Message, App_Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void eMsgBox(string Message)
        {
            MessageBox.Show(Message, App_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Appends Line and a line break to the file at FilePath, creating the file if needed.
        /// </summary>
        public static void WriteFile(string FilePath, string Line)
        {
            using (StreamWriter Writer = new StreamWriter(FilePath, true))
            {
                Writer.WriteLine(Line);
            }
        }

        /// <summary>
        /// Key handler of a grid: Ctrl+D (KeyChar 4) fills the selected cells of each column with
        /// the value of the topmost selected cell of that column, as a spreadsheet's fill-down.
        /// </summary>
        public static void DataGridView_FillDown(DataGridView Grid, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)4 || Grid.SelectedCells.Count < 2)
                return;
            // A cell being edited is committed first, or its editor would write over the filled value.
            Grid.EndEdit();
            foreach (DataGridViewColumn Column in Grid.Columns)
            {
                DataGridViewCell Top = null;
                foreach (DataGridViewCell Cell in Grid.SelectedCells)
                    if (Cell.ColumnIndex == Column.Index && (Top == null || Cell.RowIndex < Top.RowIndex))
                        Top = Cell;
                if (Top == null)
                    continue;
                foreach (DataGridViewCell Cell in Grid.SelectedCells)
                    if (Cell.ColumnIndex == Column.Index && Cell != Top && !Cell.ReadOnly)
                        Cell.Value = Top.Value;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Starts the CAD application when it is not running yet and shows it.
        /// </summary>
        public static void LoadACAD()
        {
            if (objACAD == null)
                objACAD = new AcadApplicationClass();
            objACAD.Visible = true;
        }

        /// <summary>
        /// Whether the CAD application is there, starting it on demand.
        /// </summary>
        public static bool GetAcadStatus()
        {
            if (objACAD == null)
                LoadACAD();
            return objACAD != null;
        }

        /// <summary>
        /// Makes the named layer the active one, adding it first when missing, in the given colour.
        /// </summary>
        public static AcadLayer ManagerLayer(string LayerName, AcadAcCmColor Color)
        {
            GetAcadStatus();
            AcadLayer Layer = objACAD.ActiveDocument.Layers.Add(LayerName);
            Layer.TrueColor = Color;
            objACAD.ActiveDocument.ActiveLayer = Layer;
            return Layer;
        }

        public static AcadAcCmColor GetAcadAcCmColor(int Red, int Green, int Blue)
        {
            AcadAcCmColor Color = new AcadAcCmColor();
            Color.SetRGB(Red, Green, Blue);
            return Color;
        }

        /// <summary>
        /// The block of that name, added with its base at InsertionPoint when there is none.
        /// </summary>
        public static AcadBlock CreateBlockIfNone(double[] InsertionPoint, string BlockName)
        {
            GetAcadStatus();
            foreach (AcadBlock Block in objACAD.ActiveDocument.Blocks)
                if (string.Equals(Block.Name, BlockName, StringComparison.OrdinalIgnoreCase))
                    return Block;
            return objACAD.ActiveDocument.Blocks.Add(InsertionPoint, BlockName);
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// The binding source of a template grid (dgvLeft or dgvRight) when the program runs on Mono,
    /// whose DataGridView mishandles a DataView in four ways: it adds a grid row for the second
    /// ItemAdded the view reports when a new row is committed; it rebuilds its rows on ItemMoved
    /// (a sorted view's edited row) while it still holds the old ones; it adds two rows when the
    /// user enters its new row from the last row; and after an edit in the new row ends, or a new
    /// row is cancelled, it moves into its new row again by itself and adds another. This source
    /// hands the grid those changes in a form it handles, keeps the grid's own moves into the new
    /// row from adding one, and keeps the current cell on the row a sorted view moved.
    /// </summary>
    internal class TemplateBindingSource : BindingSource
    {
        /// <summary>The grid's source: this one on Mono, a plain BindingSource elsewhere.</summary>
        internal static BindingSource For(IContainer container, DataGridView grid)
        {
            return Type.GetType("Mono.Runtime") == null ? new BindingSource(container) : new TemplateBindingSource(container, grid);
        }

        private readonly DataGridView grid;
        private readonly List<DataRowView> added = new List<DataRowView>();
        private readonly List<Point> moves = new List<Point>();
        private bool blockNew, newRowEnded, newRowCancelled, enterPressed, settling, adding, changing, holding;
        private int lastCount = -1;

        private TemplateBindingSource(IContainer container, DataGridView grid) : base(container)
        {
            this.grid = grid;
            // The currency manager may move the grid before the grid takes a change; the grid takes it unblocked.
            CurrencyManager.ListChanged += (sender, e) => blockNew = blockNew && holding;
            grid.RowEnter += Grid_RowEnter;
            grid.CellEnter += (sender, e) => { if (grid.DataSource == this) FollowMoves(); };
            grid.CellEndEdit += (sender, e) =>
            {
                DataRowView row = Current as DataRowView;
                if (grid.DataSource == this && e.RowIndex == grid.NewRowIndex && row != null && row.IsNew && !enterPressed)
                    newRowEnded = true;
                enterPressed = false;
            };
            grid.Leave += (sender, e) => { if (grid.DataSource == this) EndNewRow(); };
            grid.EditingControlShowing += (sender, e) =>
            {
                e.Control.PreviewKeyDown -= EditingControl_PreviewKeyDown;
                e.Control.PreviewKeyDown += EditingControl_PreviewKeyDown;
            };
        }

        /// <summary>False while the grid moves into its new row by itself, so it adds none.</summary>
        public override bool AllowNew
        {
            get { return !blockNew && base.AllowNew; }
            set { base.AllowNew = value; }
        }

        public override object AddNew()
        {
            adding = true;
            DataRowView row = (DataRowView)base.AddNew();
            adding = false;
            added.Add(row);
            return row;
        }

        private void Grid_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (grid.DataSource != this)
                return;
            DataGridViewRow row = grid.Rows[e.RowIndex];
            DataRowView item = row.DataBoundItem as DataRowView;
            if (row.IsNewRow && item != null && item.IsNew)
                return;
            // While it binds the grid has no new row yet, and its last row is a data row.
            if (!row.IsNewRow || (item != null && !changing))
                blockNew = blockNew && changing;
            else if (changing || ((newRowEnded || newRowCancelled) && Count > 0))
            {
                // The grid moves into its new row by itself: while a change is passed on, after an
                // edit in the new row ended other than by Return, or after a new row was cancelled.
                blockNew = true;
                Settle();
            }
            else if (!blockNew)
                // Entered by the user: with no current cell the grid adds the new row once.
                grid.CurrentCell = null;
        }

        /// <summary>
        /// When the grid loses the focus, a row added in its new row is committed, or dropped if
        /// nothing was typed into it (its key, the first column, is all it holds), and the grid
        /// leaves its new row without adding another.
        /// </summary>
        private void EndNewRow()
        {
            DataRowView row = added.Find(item => item.IsNew);
            if (row == null)
                return;
            newRowEnded = true;
            grid.EndEdit();
            EndEdit();
            if (grid.CurrentRow != null && grid.CurrentRow.IsNewRow && grid.CurrentRow.DataBoundItem != null)
                grid.CancelEdit();
            for (int column = 1; column < row.Row.ItemArray.Length; column++)
                if (!row.Row.IsNull(column))
                    return;
            row.Row.Delete();
        }

        /// <summary>
        /// Escape in a new row that is the grid's only row is left to the editing box: cancelling
        /// that row, Mono's grid would be left with no current cell and throw.
        /// </summary>
        private void EditingControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            enterPressed = e.KeyCode == Keys.Enter;
            if (e.KeyCode == Keys.Escape && Count == 1 && ((DataRowView)this[0]).IsNew)
                e.IsInputKey = true;
        }

        /// <summary>Once the grid's own moves are over, its current cell leaves the new row it was kept out of.</summary>
        private void Settle()
        {
            if (settling)
                return;
            settling = true;
            grid.BeginInvoke((Action)(() =>
            {
                settling = newRowEnded = newRowCancelled = false;
                if (blockNew && grid.CurrentRow != null && grid.CurrentRow.DataBoundItem == null && grid.CurrentCell.RowIndex > 0)
                    grid.CurrentCell = grid[grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex - 1];
                blockNew = false;
                FollowMoves();
            }));
        }

        /// <summary>The current cell goes where the sorted view moved its row.</summary>
        private void FollowMoves()
        {
            if (moves.Count == 0 || grid.CurrentCell == null)
                return;
            int row = grid.CurrentCell.RowIndex;
            foreach (Point move in moves)
            {
                if (row == move.X)
                    row = move.Y;
                else if (move.X < row && row <= move.Y)
                    row--;
                else if (move.Y <= row && row < move.X)
                    row++;
            }
            moves.Clear();
            if (row != grid.CurrentCell.RowIndex && row < grid.RowCount)
                grid.CurrentCell = grid[grid.CurrentCell.ColumnIndex, row];
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemMoved)
            {
                moves.Add(new Point(e.OldIndex, e.NewIndex));
                Settle();
            }
            // A committed new row is reported as added a second time, with the count unchanged.
            if (e.ListChangedType == ListChangedType.ItemMoved || (e.ListChangedType == ListChangedType.ItemAdded && Count == lastCount))
                e = new ListChangedEventArgs(ListChangedType.ItemChanged, e.NewIndex);
            // A row the program adds goes after the grid's new row there, so the grid's rows are built again.
            else if (e.ListChangedType == ListChangedType.ItemAdded && !adding)
                e = new ListChangedEventArgs(ListChangedType.Reset, -1);
            if (e.ListChangedType == ListChangedType.ItemDeleted && added.RemoveAll(row => !row.IsNew && row.Row.RowState == DataRowState.Detached) > 0)
            {
                newRowCancelled = true;
                Settle();
            }
            added.RemoveAll(row => !row.IsNew);
            // Rebuilding its rows while it adds a new one, the grid would cancel that row and lose its
            // current cell; it does not see its new row while it rebuilds.
            holding = e.ListChangedType == ListChangedType.Reset && added.Count > 0;
            if (holding)
            {
                blockNew = true;
                Settle();
            }
            lastCount = Count;
            changing = true;
            base.OnListChanged(e);
            blockNew = blockNew && holding;
            changing = holding = false;
        }
    }
}

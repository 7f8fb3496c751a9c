/*
 * Shows efficiency setpoints in a grid, one row per setpoint: column 0 holds the trigger time and
 * each further column holds one named value. An Initialize overload builds the columns, either
 * from the first setpoint's values or from the selected data providers, and writes their labels
 * into UserTable row 1. AddSetpoints then fills data rows, which sit at UserTable row index plus
 * two, and the remove methods clear them again. Column widths are kept by name in ColumnWidths, so
 * they survive rebuilding and clearing. In edit mode each row header shows a checkbox bound to
 * ISetpoint.IsChecked, and the corner shows a "Show" select-all box. Outside edit mode, rows whose
 * setpoint is not valid are hidden.
 */
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Core.Conversion;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Represents a class that wraps the <see cref="DataGridView"/> control.
    /// This class refers to efficiency data as setpoints.
    /// </summary>
    public partial class EfficiencyTable : Table
    {
        /// <summary>
        /// Width for any column that has no stored width under its name, and for column 0 after
        /// ClearResults.
        /// </summary>
        private const int COLUMN_WIDTH = 200;

        /// <summary>
        /// Corner checkbox bounds, recomputed on every edit-mode paint and hit-tested by
        /// DataGridView_MouseClick; while still empty it contains no point, so clicks cannot match
        /// it.
        /// </summary>
        private Rectangle _selectAllCheckboxRect;
        /// <summary>
        /// Recomputed from the rows before each paint by UpdateSelectAllCheckboxState, and flipped
        /// by a click on the corner box.
        /// </summary>
        private bool _selectAllChecked = false;

        /// <summary>
        /// Snapshot of the grid selection, read by DataGridView_RowHeaderMouseClick to toggle
        /// checkboxes across several selected rows.
        /// </summary>
        private DataGridViewSelectedRowCollection _selectedRows;

        /// <summary>
        /// Set on the first Ctrl or Shift KeyDown so that repeated KeyDown events do not subscribe
        /// SelectionChanged more than once; KeyUp clears it.
        /// </summary>
        private bool keyHandled;

        /// <summary>
        /// Keyed by column name, so a rebuilt column with a known name gets its last width back;
        /// entries are overwritten but never removed.
        /// </summary>
        internal Dictionary<string, int> ColumnWidths { get; set; } = new();

        /// <summary>
        /// ClearResults sets TableRowCount to this value.
        /// </summary>
        [Description("Row count after clearing all results")]
        [DefaultValue(1)]
        [Browsable(true)]
        public int MinimumRowCount { get; set; }

        /// <summary>
        /// True once an Initialize overload has built the columns; ClearResults resets it, so the
        /// next AddSetpoints rebuilds them from its first setpoint.
        /// </summary>
        private bool IsInitialized { get; set; }

        //--------------------------------------------------------
        private void HookDataGridView()
        {
            // SelectionChanged is not hooked here; DataGridView_KeyDown attaches it only while
            // Ctrl or Shift is held.
            dataGridView.ColumnWidthChanged += DataGridView_ColumnWidthChanged;
            dataGridView.ColumnNameChanged += DataGridView_ColumnNameChanged;

            dataGridView.RowPostPaint += DataGridView_RowPostPaint;
            dataGridView.RowHeaderMouseClick += DataGridView_RowHeaderMouseClick;
            dataGridView.MouseClick += DataGridView_MouseClick;

            dataGridView.KeyDown += DataGridView_KeyDown;
            dataGridView.KeyUp += DataGridView_KeyUp;

            dataGridView.Paint += DataGridView_Paint;

            dataGridView.HandleDestroyed += DataGridView_HandleDestroyed;
        }

        //--------------------------------------------------------
        private void UnhookDataGridView()
        {
            // Called before each hook as well as on disposal; removing a handler that is not
            // attached does nothing, so the hook that follows leaves exactly one subscription per
            // event.
            dataGridView.ColumnNameChanged -= DataGridView_ColumnNameChanged;
            dataGridView.ColumnWidthChanged -= DataGridView_ColumnWidthChanged;

            dataGridView.RowPostPaint -= DataGridView_RowPostPaint;
            dataGridView.RowHeaderMouseClick -= DataGridView_RowHeaderMouseClick;
            dataGridView.MouseClick -= DataGridView_MouseClick;

            dataGridView.KeyDown -= DataGridView_KeyDown;
            dataGridView.KeyUp -= DataGridView_KeyUp;

            dataGridView.Paint -= DataGridView_Paint;

            dataGridView.HandleDestroyed -= DataGridView_HandleDestroyed;
        }

        //--------------------------------------------------------
        protected override void OnDisposed(object sender, EventArgs e)
        {
            base.OnDisposed(sender, e);

            // Detaches every grid handler so none runs after this table is disposed.
            this.UnhookDataGridView();
        }

        //--------------------------------------------------------
        private void DataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Each width change records the widths of all named columns, not just the one that
            // changed.
            this.StoreColumnWidths();
        }

        //--------------------------------------------------------
        private void DataGridView_ColumnNameChanged(object sender, DataGridViewColumnEventArgs e)
        {
            this.StoreColumnWidths();
        }

        //--------------------------------------------------------
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Attached only while Ctrl or Shift is down, so the snapshot follows range and
            // multi-selection as it grows.
            var selectedRows = dataGridView.SelectedRows;
            _selectedRows = selectedRows;
        }

        //--------------------------------------------------------
        private void DataGridView_HandleDestroyed(object sender, EventArgs e)
        {
            // Resets the selection to the first row and snapshots it; this expects the grid to
            // have at least one row.
            dataGridView.ClearSelection();
            dataGridView.Rows[0].Selected = true;
            _selectedRows = dataGridView.SelectedRows;
            
        }

        //--------------------------------------------------------
        private void DataGridView_MouseClick(object sender, MouseEventArgs e)
        {
            // A hit on the corner box sets every row that has a setpoint to the new state; rows
            // without a setpoint are left alone.
            if (_selectAllCheckboxRect.Contains(e.Location))
            {
                _selectAllChecked = !_selectAllChecked;

                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    if (row.Tag is ISetpoint setpoint)
                    {
                        setpoint.IsChecked = _selectAllChecked;
                    }
                }

                dataGridView.Invalidate();
            }
            else
            {
                bool IsCtrlPressed = ((ModifierKeys & Keys.Control) == Keys.Control);

                bool IsShiftPressed = ((ModifierKeys & Keys.Shift) == Keys.Shift);

                // Clicks with no column or row index, such as empty grid space or the corner
                // outside the box, clear the selection.
                var hit = dataGridView.HitTest(e.X, e.Y);
                if (hit.ColumnIndex < 0 && hit.RowIndex < 0)
                {
                    dataGridView.ClearSelection();
                    _selectedRows = dataGridView.SelectedRows;
                    return;
                }

                // Row-header clicks keep the earlier snapshot, which
                // DataGridView_RowHeaderMouseClick reads; other clicks refresh it unless both Ctrl
                // and Shift are held.
                if (hit.Type != DataGridViewHitTestType.RowHeader)
                {
                    if (!IsCtrlPressed || !IsShiftPressed)
                    {
                        _selectedRows = dataGridView.SelectedRows;
                    }
                }
            }
        }

        //--------------------------------------------------------
        private void UpdateSelectAllCheckboxState()
        {
            // Rows without a setpoint are ignored, so a grid with no setpoint rows counts as all
            // checked.
            bool allChecked = true;
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Tag is ISetpoint setpoint && !setpoint.IsChecked)
                {
                    allChecked = false;
                    break;
                }
            }

            _selectAllChecked = allChecked;
        }

        //--------------------------------------------------------
        private void DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only acts in edit mode, and only once per press of Ctrl or Shift.
            if(keyHandled == true || EditMode == false)
            {
                return;
            }

            //KeyDown will get called for non-modifier keys too so this first detects Ctrl or shift keys get pressed
            if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey)
            {
                //Hook up selection changed event handler because once the ctrl/shift key is down you can select multiple time consuming ranges
                dataGridView.SelectionChanged += DataGridView_SelectionChanged;
                keyHandled = true;
            }
        }

        //--------------------------------------------------------
        private void DataGridView_KeyUp(object sender, KeyEventArgs e)
        {
            if(EditMode == false)
            {
                return;
            }

            // Releasing either modifier stops tracking the selection, even if the other one is
            // still held.
            if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey)
            {
                dataGridView.SelectionChanged -= DataGridView_SelectionChanged;
                keyHandled = false;
            }
        }

        //--------------------------------------------------------
        private void DataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Outside edit mode, every row paint sets the visibility of every setpoint row from
            // IsValid; rows without a setpoint keep their visibility, and no checkbox is drawn.
            if(EditMode == false)
            {
                for (int i = 0; i < this.dataGridView.Rows.Count; i++)
                {
                    var setpoint = this.dataGridView.Rows[i].Tag as ISetpoint;
                    if (setpoint != null)
                    {
                        if (setpoint.IsValid)
                            this.dataGridView.Rows[i].Visible = true;
                        else
                            this.dataGridView.Rows[i].Visible = false;
                    }
                }

                return;
            }

            var rowSetpoint = dataGridView.Rows[e.RowIndex].Tag as ISetpoint;
            if (rowSetpoint != null)
            {
                var displayRectangle = dataGridView.GetCellDisplayRectangle(-1, e.RowIndex, false);
                // The box is a square the height of the row, placed at the header's left edge and
                // inset 4 px on each side; for a 22 px row it is 14 by 14, offset 4 px right and
                // down.
                var checkboxRectangle = new Rectangle(displayRectangle.X, displayRectangle.Y, displayRectangle.Height, displayRectangle.Height);
                checkboxRectangle.Inflate(-4, -4);

                ControlPaint.DrawCheckBox(e.Graphics, checkboxRectangle, (rowSetpoint.IsChecked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
            }
        }

        //--------------------------------------------------------
        private void CreateSelectAllCheckbox(Graphics g)
        {
            // The state is recomputed from the rows before drawing, so checkboxes toggled one by
            // one are reflected in the corner box.
            UpdateSelectAllCheckboxState();
            
            var displayRectangle = dataGridView.GetCellDisplayRectangle(-1, -1, false);

            // The rectangle is built like the row boxes, but from the top-left header cell, and is
            // kept for hit-testing; the "Show" label is drawn over the whole cell.
            _selectAllCheckboxRect = new Rectangle(displayRectangle.X, displayRectangle.Y, displayRectangle.Height, displayRectangle.Height);
            _selectAllCheckboxRect.Inflate(-4, -4);

            var buttonState = (_selectAllChecked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat;

            ControlPaint.DrawCheckBox(g, _selectAllCheckboxRect, buttonState);
            TextRenderer.DrawText(g, "Show", this.Font, displayRectangle, Color.Black);
        }

        //--------------------------------------------------------
        private void DataGridView_Paint(object sender, PaintEventArgs e)
        {
            if(EditMode == false)
            {
                return;
            }

            // The corner box is only drawn in edit mode, because this handler returns at once
            // otherwise.
            CreateSelectAllCheckbox(e.Graphics);
        }

        //--------------------------------------------------------
        private void DataGridView_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if(EditMode == false)
            {
                return;
            }

            // e.Location is relative to the clicked header cell, so the box is rebuilt at (0, 0)
            // with the same size and 4 px inset as in DataGridView_RowPostPaint. With several rows
            // selected, each selected setpoint row whose box area holds the click is flipped on
            // its own, not set to one shared value.
            if (_selectedRows != null && _selectedRows.Count > 1)
            {
                for (int i = 0; i < _selectedRows.Count; i++)
                {
                    var rowSetpoint = _selectedRows[i].Tag as ISetpoint;
                    if (rowSetpoint != null)
                    {
                        var rowDisplayRectangle = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, _selectedRows[i].Index, false);
                        var checkboxRectangle = new Rectangle(0, 0, rowDisplayRectangle.Height, rowDisplayRectangle.Height);
                        checkboxRectangle.Inflate(-4, -4);

                        if (checkboxRectangle.Contains(e.Location))
                        {
                            // A workaround for the behavior where checking one of the rows would result in unchecking all.
                            dataGridView.Rows[_selectedRows[i].Index].Selected = true;

                            rowSetpoint.IsChecked = !rowSetpoint.IsChecked;

                            // The grid is invalidated once, when the last selected row is reached
                            // and its box area also contains the click.
                            if (i == _selectedRows.Count - 1)
                                dataGridView.Invalidate();
                        }
                    }
                }
                return;
            }

            // With at most one row selected, only the clicked row is toggled, and only when the
            // click falls inside its box.
            var rowSetpoint2 = dataGridView.Rows[e.RowIndex].Tag as ISetpoint;
            if (rowSetpoint2 != null)
            {
                var rowDisplayRectangle = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                var checkboxRectangle = new Rectangle(0, 0, rowDisplayRectangle.Height, rowDisplayRectangle.Height);
                checkboxRectangle.Inflate(-4, -4);

                if (checkboxRectangle.Contains(e.Location))
                {
                    rowSetpoint2.IsChecked = !rowSetpoint2.IsChecked;
                    dataGridView.Invalidate();
                }
            }
        }

        //--------------------------------------------------------
        /// <summary>
        /// Gets lists of names and widths synchronously.
        /// </summary>
        /// <param name="names"></param>
        /// <param name="widths"></param>
        public void GetColumnProps(out List<string> names, out List<int> widths)
        {
            // Keys and Values of one Dictionary enumerate in the same order, so names[i] pairs
            // with widths[i].
            names = ColumnWidths.Keys.ToList();
            widths = ColumnWidths.Values.ToList();
        }

        //--------------------------------------------------------
        private void Initialize(ISetpoint setpoint)
        {
            // Handlers are detached first so that renaming a column does not record its old width
            // under the new name before the stored width is looked up.
            this.UnhookDataGridView();

            dataGridView.SuspendLayout();

            var singleValues = setpoint.Values;
            var columnCount = singleValues.Count + 1; // add 1 for the setpoint trigger time
            // For a setpoint with three values this gives four columns: the trigger time, then the
            // three value names in the setpoint's order.
            this.TableColumnCount = columnCount;
            int i = 0;
            dataGridView.Columns[i].Name = Resources.IDS_SETPOINT_TRIGGERTIME;
            
            if (ColumnWidths.ContainsKey(Resources.IDS_SETPOINT_TRIGGERTIME))
            {
                dataGridView.Columns[i].Width = ColumnWidths[Resources.IDS_SETPOINT_TRIGGERTIME];
            }
            else
            {
                dataGridView.Columns[i].Width = COLUMN_WIDTH;
            }

            // UserTable row 1 holds the column labels, and its cell index is the grid column index
            // plus one.
            this.UserTable.Rows[1].Cells[i + 1].OriginalText = Resources.IDS_SETPOINT_TRIGGERTIME;
            i++;
            foreach (var singleValue in singleValues)
            {
                dataGridView.Columns[i].Name = singleValue.Name;

                if (ColumnWidths.ContainsKey(singleValue.Name))
                {
                    dataGridView.Columns[i].Width = ColumnWidths[singleValue.Name];
                }
                else
                {
                    dataGridView.Columns[i].Width = COLUMN_WIDTH;
                }
                
                this.UserTable.Rows[1].Cells[i + 1].OriginalText = singleValue.Name;
                i++;
            }
            dataGridView.ResumeLayout();

            this.HookDataGridView();
            // Stores widths after rehooking, so ColumnWidths holds an entry for every column just
            // built.
            this.StoreColumnWidths();

            this.IsInitialized = true;
        }

        //--------------------------------------------------------
        internal void Initialize (ReadOnlyCollection<IPWDataProvider> selectedDataProviders)
        {
            // A null list leaves the columns, handlers and IsInitialized untouched.
            if (selectedDataProviders == null)
            {
                return;
            }

            this.UnhookDataGridView();

            dataGridView.SuspendLayout();

            // The layout matches the setpoint overload, but with one column per selected data
            // provider, named after that provider.
            var columnCount = selectedDataProviders.Count + 1; // add 1 for the setpoint trigger time
            this.TableColumnCount = columnCount;
            int i = 0;
            dataGridView.Columns[i].Name = Resources.IDS_SETPOINT_TRIGGERTIME;

            if (ColumnWidths.ContainsKey(Resources.IDS_SETPOINT_TRIGGERTIME))
            {
                dataGridView.Columns[i].Width = ColumnWidths[Resources.IDS_SETPOINT_TRIGGERTIME];
            }
            else
            {
                dataGridView.Columns[i].Width = COLUMN_WIDTH;
            }

            this.UserTable.Rows[1].Cells[i + 1].OriginalText = Resources.IDS_SETPOINT_TRIGGERTIME;
            i++;
            foreach (var value in selectedDataProviders)
            {
                dataGridView.Columns[i].Name = value.Name;

                if (ColumnWidths.ContainsKey(value.Name))
                {
                    dataGridView.Columns[i].Width = ColumnWidths[value.Name];
                }
                else
                {
                    dataGridView.Columns[i].Width = COLUMN_WIDTH;
                }
                this.UserTable.Rows[1].Cells[i + 1].OriginalText = value.Name;
                i++;
            }
            dataGridView.ResumeLayout();

            this.HookDataGridView();
            this.StoreColumnWidths();

            this.IsInitialized = true;
        }

        //--------------------------------------------------------
        private void ClearResults()
        {
            // Widths are stored first so the columns about to be blanked keep their widths in
            // ColumnWidths.
            this.StoreColumnWidths();

            this.TableRowCount = this.MinimumRowCount;

            // An empty name makes StoreColumnWidths skip column 0 until it is named again.
            dataGridView.Columns[0].Name = string.Empty;
            dataGridView.Columns[0].Width = COLUMN_WIDTH;

            // Blanks every UserTable cell, including the label row, so TimeFormatChanged stops at
            // the first data row.
            foreach (var row in UserTable.Rows)
            {
                foreach (var cell in row.Cells)
                {
                    cell.OriginalText = string.Empty;
                }
            }

            foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
            {
                // With no rows tagged, GetFirstEmptyRowIndex returns 0 and AddSetpoints starts
                // again at the top.
                dataGridViewRow.Tag = null; // "unassign" the setpoint
            }

            this.IsInitialized = false;
        }

        //--------------------------------------------------------
        /// <summary>
        /// Stores column widths.
        /// </summary>
        private void StoreColumnWidths()
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Columns without a name are skipped, so no empty key is stored.
                if (column.Name != String.Empty)
                {
                    this.ColumnWidths[column.Name] = column.Width;
                }
            }
        }

        //--------------------------------------------------------
        private string GetFormattedTme (DateTime? startTimeUtc, ISetpoint setpoint)
        {
            // A null setpoint gives an empty cell, and with no start time the plain seconds format
            // is used whatever the preference is.
            if (setpoint == null)
                return string.Empty;

            var secondsSinceTestStart = setpoint.Time;
            if (!startTimeUtc.HasValue)
            {
                return secondsSinceTestStart.ToString() + " s";
            }

            var format = Preferences.Instance.SelectedTimeFormat;
            switch (format)
            {
                case TimeFormat.SecondsSinceTestStart:
                    return secondsSinceTestStart.ToString() + " s";
                case TimeFormat.TestStartLocalTime:
                    {
                        // Local time converts the start time before adding the offset; for a start
                        // of 10:00:00 and Time of 2.5, the time of day passed on is 36002.5 s,
                        // written with 3 decimals after the short date.
                        var trigTime = startTimeUtc.Value.ToLocalTime();
                        trigTime = trigTime.AddSeconds(secondsSinceTestStart);

                        string dt = trigTime.ToShortDateString() + " ";
                        dt += Time.ConvertSecondsToString(trigTime.TimeOfDay.TotalSeconds, decimalPlaces: 3);
                        return dt;
                    }
                case TimeFormat.TestStartUtc:
                    {
                        var trigTime = startTimeUtc.Value.AddSeconds(secondsSinceTestStart);
                        string dt = trigTime.ToShortDateString() + " ";
                        dt += Time.ConvertSecondsToString(trigTime.TimeOfDay.TotalSeconds, decimalPlaces: 3);
                        return dt;
                    }
                default:
                    // Any format not handled above gives an empty time cell.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gates checkbox painting, row-header toggling and modifier tracking, and when false
        /// DataGridView_RowPostPaint hides rows that are not valid.
        /// </summary>
        internal bool EditMode
        {
            get; set;
        }

        //--------------------------------------------------------
        private void FillRow(int rowIndex, DateTime? startTimeUtc, ISetpoint setpoint)
        {
            // The row Tag links the grid row to its setpoint and is read by painting, toggling,
            // reformatting and removal.
            dataGridView.Rows[rowIndex].Tag = setpoint;
            this.UserTable.Rows[rowIndex + 2].Cells[1].OriginalText = GetFormattedTme(startTimeUtc, setpoint);

            var singleValues = setpoint.Values;
            foreach (var singleValue in singleValues)
            {
                // Values are placed by column name, so a value with no matching column is skipped
                // and unmatched cells keep their earlier text.
                if (singleValue != null && dataGridView.Columns.Contains(singleValue.Name))
                {
                    var colIndex = dataGridView.Columns[singleValue.Name].Index;
                    // i + 2: 1 for heading, 1 for setpoint trigger time
                    this.UserTable.Rows[rowIndex + 2].Cells[colIndex + 1].OriginalText =
                        FloatingPoint.ConvertDoubleToString(singleValue.Value, 4, default(EngineeringAllowedFlags), null) + singleValue.Unit;
                }
            }
        }

        //--------------------------------------------------------
        public void TimeFormatChanged (DateTime? startTimeUtc)
        {
            // Filled rows are contiguous from the top, so the loop stops at the first row with an
            // empty time cell.
            for (int i = 0; i < dataGridView.Rows.Count; i++)
            {
                if (this.UserTable.Rows[i + 2].Cells[1].OriginalText == string.Empty)
                    break;

                this.UserTable.Rows[i + 2].Cells[1].OriginalText = GetFormattedTme(startTimeUtc, dataGridView.Rows[i].Tag as ISetpoint);
            }
        }

        //--------------------------------------------------------
        private int GetFirstEmptyRowIndex()
        {
            // Walks back from the last row while the row above it has no setpoint. With 5 rows and
            // only rows 0 and 1 tagged, it moves from 4 to 3 to 2 and stops, returning 2; with no
            // row tagged it returns 0.
            int rowIndex = TableRowCount - 1; // Last row index
            while (rowIndex > 0 && dataGridView.Rows[rowIndex - 1].Tag == null)
            {
                rowIndex--;
            }

            return rowIndex;
        }

        /// <summary>
        /// Adds the specified <paramref name="setpoints" />.
        /// </summary>
        /// <param name="startTimeUtc">Test start time in UTC.</param>
        /// <param name="setpoints">List of setpoints to add.</param>
        /// <param name="scrollToEnd"></param>
        internal void AddSetpoints(DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints, bool scrollToEnd = true)
        {
            // All grid work runs through InvokeOnUI, so callers need not be on the UI thread.
            this.InvokeOnUI(() =>
            {
                int firstIndex = GetFirstEmptyRowIndex();
                // Ensures firstIndex + 1 + count rows, one more than the filled rows; with
                // firstIndex 2 and 3 setpoints, rows 2 to 4 are filled and row 5 stays empty.
                if(TableRowCount < firstIndex+1 + setpoints.Count)
                {
                    TableRowCount = firstIndex + 1 + setpoints.Count;
                }
                int i = firstIndex;

                // Any selected row turns off scrolling for this call.
                if (dataGridView.SelectedRows?.Count > 0)
                {
                    scrollToEnd = false;
                }

                if (!IsInitialized)
                {
                    // Columns come from the first setpoint, so the list must not be empty when the
                    // table is not initialized.
                    Initialize(setpoints[0]);
                }

                foreach (var setpoint in setpoints)
                {
                    FillRow(i, startTimeUtc, setpoint);

                    i++;
                }

                if (scrollToEnd)
                {
                    int displayedRowCount = dataGridView.DisplayedRowCount(false);
                    // With firstIndex 2, 3 setpoints and 4 displayed rows, this gives 2 + 3 − 4 +
                    // 1 = 2; the result is clamped between 0 and the last row.
                    int canScrollToIndex = Math.Max(0, firstIndex + setpoints.Count - displayedRowCount + ((displayedRowCount > 0) ? 1 : 0));
                    canScrollToIndex = Math.Min(canScrollToIndex, TableRowCount - 1); // dont try to scroll beyond

                    // This mean there was an empty visible row in between the already displayed results.
                    if (!dataGridView.Rows[canScrollToIndex].Visible)
                    {
                        // If that row is hidden, scrolling moves forward to the next visible row;
                        // if none follows, the index stays where it was.
                        for (int j = canScrollToIndex; j < TableRowCount; j++)
                        {
                            if (dataGridView.Rows[j].Visible)
                            {
                                canScrollToIndex = j; 
                                break;
                            }
                        }
                    }

                    dataGridView.FirstDisplayedScrollingRowIndex = canScrollToIndex;
                }

                dataGridView.Invalidate();
            });
        }

        //--------------------------------------------------------
        private void RemoveSetpoint(ISetpoint setpoint)
        {
            this.InvokeOnUI(() =>
            {
                for (int i = 0; i < dataGridView.RowCount; i++)
                {
                    var row = dataGridView.Rows[i];
                    var rowSetpoint = row?.Tag;
                    // Tag is typed as object, so this is a reference comparison, and only the
                    // first matching row is removed.
                    if (rowSetpoint == setpoint)
                    {
                        // The data row in UserTable sits two rows below the grid row index.
                        this.UserTable.RemoveRow(this.UserTable.Rows[i + 2]);
                        row.Tag = null;
                        this.TableRowCount -= 1;
                        break;
                    }
                }
            });
        }

        //--------------------------------------------------------
        internal void RemoveAllSetpoints()
        {
            this.InvokeOnUI(() =>
            {
                // Clearing runs on the UI thread and resets rows, labels, tags and IsInitialized
                // in one pass.
                ClearResults();
            });
        }
        //--------------------------------------------------------
        internal void RemoveSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            // Each removal is sent to the UI thread separately, and setpoints that are not found
            // are ignored.
            foreach (var setpoint in setpoints)
            {
                this.RemoveSetpoint(setpoint);
            }
        }

        //--------------------------------------------------------
    }
}

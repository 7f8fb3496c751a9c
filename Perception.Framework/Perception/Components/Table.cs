/*
 * Implements a grid component whose text cells are reached in two ways: directly by grid row and
 * column, and through a user-table view. That view adds a title row, a column-name row and a
 * row-name column around the grid. The nested UserTableModel, UserTableRow and UserTableCell
 * objects hold only the table and indices. Each read or write of OriginalText maps user-table
 * coordinates onto the grid cells, the column header texts, the row header cells, the corner text
 * or the title list. Only the grid cells are saved to and loaded from XML.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Perception.Interfaces;
using Perception.XmlTools;

namespace Perception.Components
{
    /// <summary>
    /// A table component: a grid of text cells the user fills in (headings, labels, values). Its layout is kept in
    /// XML as ROWS/COLUMNS and one R&lt;row&gt;C&lt;column&gt; element per filled cell. As a user table its row 0 is
    /// the title, row 1 the column names and cell 0 of a row its row name; the grid shows rows 2.. and cells 1...
    /// </summary>
    public class Table : SheetComponent, ITable
    {
        /// <summary>
        /// Headers are hidden and the user cannot append rows, so the grid's size changes only
        /// through this class's members.
        /// </summary>
        protected readonly DataGridView dataGridView = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            RowHeadersVisible = false,
            ColumnHeadersVisible = false,
        };

        public Table()
        {
            Controls.Add(dataGridView);
            // A new table starts as 10 rows by 4 columns.
            SetSize(10, 4);
        }

        /// <summary>Whom the table asks for the restriction IDs of its cells; none by default.</summary>
        public object RestrictionsID_Callback { get; set; }

        /// <summary>Whether the table shows its user name above the grid.</summary>
        public bool ShowControlName { get; set; } = true;

        /// <summary>Whether the user may not edit the cells.</summary>
        public bool TableLocked
        {
            get { return dataGridView.ReadOnly; }
            set { dataGridView.ReadOnly = value; }
        }

        /// <summary>
        /// _titleRow holds row 0 of the user table and grows on demand; _cornerText is cell 0 of
        /// row 1. Neither of them lives in the grid, and SaveToXml does not write them.
        /// </summary>
        private readonly List<string> _titleRow = new List<string>();
        private string _cornerText = string.Empty;
        private UserTableModel _userTable;

        public int RowCount { get { return dataGridView.RowCount; } }
        public int ColumnCount { get { return dataGridView.ColumnCount; } }

        public void SetSize(int rows, int columns)
        {
            // All existing content is dropped. Columns are added first because a DataGridView
            // cannot add rows while it has no columns. With zero rows or zero columns the grid
            // stays empty.
            dataGridView.Rows.Clear();
            dataGridView.Columns.Clear();
            for (int c = 0; c < columns; c++)
                dataGridView.Columns.Add("C" + c, string.Empty);
            if (columns > 0 && rows > 0)
                dataGridView.Rows.Add(rows);
        }

        public string this[int row, int column]
        {
            // A cell that was never set reads as empty text rather than null; an index out of
            // range throws from the grid.
            get { return dataGridView.Rows[row].Cells[column].Value as string ?? string.Empty; }
            set { dataGridView.Rows[row].Cells[column].Value = value; }
        }

        public IUserTable UserTable
        {
            // The model is created on first use and reused afterwards.
            get { return _userTable ?? (_userTable = new UserTableModel(this)); }
        }

        /// <summary>The rows of the user table: the grid's rows and the title and column-name rows.</summary>
        public int TableRowCount
        {
            get { return dataGridView.RowCount + 2; }
            set
            {
                // The user-table count includes the two non-grid rows, so setting 5 leaves 3 grid
                // rows and anything below 3 empties the grid. Rows are removed from the end, and
                // new rows are added only when the grid has columns.
                int rows = System.Math.Max(0, value - 2);
                while (dataGridView.RowCount > rows)
                    dataGridView.Rows.RemoveAt(dataGridView.RowCount - 1);
                if (dataGridView.ColumnCount > 0 && dataGridView.RowCount < rows)
                    dataGridView.Rows.Add(rows - dataGridView.RowCount);
            }
        }

        /// <summary>The cells of a user table row: the grid's columns and the row-name cell.</summary>
        public int TableColumnCount
        {
            get { return dataGridView.ColumnCount + 1; }
            set
            {
                // The row-name cell counts as one user-table cell, so setting 4 gives 3 grid
                // columns. New columns are named after their index.
                int columns = System.Math.Max(0, value - 1);
                while (dataGridView.ColumnCount > columns)
                    dataGridView.Columns.RemoveAt(dataGridView.ColumnCount - 1);
                while (dataGridView.ColumnCount < columns)
                    dataGridView.Columns.Add("C" + dataGridView.ColumnCount, string.Empty);
            }
        }

        private string GetUserTableText(int row, int cell)
        {
            // Row 0 reads the title list, with empty text past its end.
            if (row == 0)
                return cell < _titleRow.Count ? _titleRow[cell] : string.Empty;
            if (row == 1)
                return cell == 0 ? _cornerText : dataGridView.Columns[cell - 1].HeaderText;
            // Rows from 2 onward map to grid row row - 2, and cell 0 maps to that row's header.
            // For example, user cell (3, 2) is grid cell (1, 1).
            if (cell == 0)
                return dataGridView.Rows[row - 2].HeaderCell.Value as string ?? string.Empty;
            return this[row - 2, cell - 1];
        }

        private void SetUserTableText(int row, int cell, string text)
        {
            if (row == 0)
            {
                // The title list is padded with empty strings so that any cell index can be
                // written.
                while (_titleRow.Count <= cell)
                    _titleRow.Add(string.Empty);
                _titleRow[cell] = text;
            }
            else if (row == 1)
            {
                if (cell == 0)
                    _cornerText = text;
                else
                    dataGridView.Columns[cell - 1].HeaderText = text;
            }
            else if (cell == 0)
                dataGridView.Rows[row - 2].HeaderCell.Value = text;
            else
                this[row - 2, cell - 1] = text;
        }

        private class UserTableModel : IUserTable
        {
            private readonly Table _table;

            public UserTableModel(Table table)
            {
                _table = table;
            }

            public IList<IUserTableRow> Rows
            {
                get
                {
                    // Every read builds fresh row objects for the current size. They hold indices
                    // rather than copies of text, so they read and write the table as it is at the
                    // time of access.
                    var rows = new List<IUserTableRow>();
                    for (int r = 0; r < _table.TableRowCount; r++)
                        rows.Add(new UserTableRow(_table, r));
                    return rows;
                }
            }

            /// <summary>Removes a grid row (a row after the title and column-name rows).</summary>
            public void RemoveRow(IUserTableRow row)
            {
                var tableRow = row as UserTableRow;
                // Only grid rows (index 2 and up) are removed; the title and column-name rows and
                // out-of-range indices are ignored. Rows taken from an earlier Rows read keep
                // their old indices afterwards.
                if (tableRow != null && tableRow.Index >= 2 && tableRow.Index - 2 < _table.dataGridView.RowCount)
                    _table.dataGridView.Rows.RemoveAt(tableRow.Index - 2);
            }
        }

        private class UserTableRow : IUserTableRow
        {
            private readonly Table _table;

            public UserTableRow(Table table, int index)
            {
                _table = table;
                Index = index;
            }

            public int Index { get; }

            public IList<IUserTableCell> Cells
            {
                get
                {
                    var cells = new List<IUserTableCell>();
                    for (int c = 0; c < _table.TableColumnCount; c++)
                        cells.Add(new UserTableCell(_table, Index, c));
                    return cells;
                }
            }
        }

        private class UserTableCell : IUserTableCell
        {
            private readonly Table _table;
            private readonly int _row;
            private readonly int _cell;

            public UserTableCell(Table table, int row, int cell)
            {
                _table = table;
                _row = row;
                _cell = cell;
            }

            public string OriginalText
            {
                get { return _table.GetUserTableText(_row, _cell); }
                // Null text is stored as empty.
                set { _table.SetUserTableText(_row, _cell, value ?? string.Empty); }
            }
        }

        public void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "ROWS", RowCount);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "COLUMNS", ColumnCount);
            // Only non-empty cells are written, so a 10 by 4 table with one filled cell at (2, 3)
            // saves ROWS, COLUMNS and R2C3 only.
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                    if (this[r, c].Length > 0)
                        XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "R" + r + "C" + c, this[r, c]);
        }

        /// <summary>False when the node holds no table size.</summary>
        public bool LoadFromXml(XmlNode xmlNode)
        {
            // -1 marks a missing count, and then the table keeps its content. Cell elements that
            // are absent read as empty text.
            int rows = XmlHelper.GetElement(xmlNode, "ROWS", -1);
            int columns = XmlHelper.GetElement(xmlNode, "COLUMNS", -1);
            if (rows < 0 || columns < 0)
                return false;
            SetSize(rows, columns);
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                    this[r, c] = XmlHelper.GetElement(xmlNode, "R" + r + "C" + c, string.Empty);
            return true;
        }
    }
}

using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Perception.XmlTools;

namespace Perception.Components
{
    /// <summary>
    /// A table component: a grid of text cells the user fills in (headings, labels, values). Its layout is kept in
    /// XML as ROWS/COLUMNS and one R&lt;row&gt;C&lt;column&gt; element per filled cell.
    /// </summary>
    public class Table : SheetComponent
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            RowHeadersVisible = false,
            ColumnHeadersVisible = false,
        };

        public Table()
        {
            Controls.Add(_grid);
            SetSize(10, 4);
        }

        /// <summary>Whom the table asks for the restriction IDs of its cells; none by default.</summary>
        public object RestrictionsID_Callback { get; set; }

        public int RowCount { get { return _grid.RowCount; } }
        public int ColumnCount { get { return _grid.ColumnCount; } }

        public void SetSize(int rows, int columns)
        {
            _grid.Rows.Clear();
            _grid.Columns.Clear();
            for (int c = 0; c < columns; c++)
                _grid.Columns.Add("C" + c, string.Empty);
            if (columns > 0 && rows > 0)
                _grid.Rows.Add(rows);
        }

        public string this[int row, int column]
        {
            get { return _grid.Rows[row].Cells[column].Value as string ?? string.Empty; }
            set { _grid.Rows[row].Cells[column].Value = value; }
        }

        public void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "ROWS", RowCount);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "COLUMNS", ColumnCount);
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                    if (this[r, c].Length > 0)
                        XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "R" + r + "C" + c, this[r, c]);
        }

        /// <summary>False when the node holds no table size.</summary>
        public bool LoadFromXml(XmlNode xmlNode)
        {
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

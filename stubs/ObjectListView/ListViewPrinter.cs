// Stand-in for ObjectListView's BrightIdeasSoftware.ListViewPrinter: prints a list view (details view) as a grid
// of text: the list's name, the column headers, then its rows, page after page, shrunk to the page width if asked.
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ListViewPrinter : PrintDocument
    {
        private int _nextRow;

        public ListView ListView { get; set; }
        /// <summary>
        /// IsTextOnly is never read in this stub, so rows always print as plain text, whereas
        /// ObjectListView's printer also draws the cells' images and colours when it is false.
        /// </summary>
        public bool IsTextOnly { get; set; }
        public bool IsShrinkToFit { get; set; }
        public BlockFormat ListHeaderFormat { get; } = new BlockFormat();
        public BlockFormat HeaderFormat { get; } = new BlockFormat();
        public BlockFormat CellFormat { get; } = new BlockFormat();

        public void PrintPreview()
        {
            using (var dialog = new PrintPreviewDialog { Document = this })
                dialog.ShowDialog();
        }

        public void PrintWithDialog()
        {
            using (var dialog = new PrintDialog { Document = this, UseEXDialog = true })
                if (dialog.ShowDialog() == DialogResult.OK)
                    Print();
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            _nextRow = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (ListView == null || ListView.Columns.Count == 0)
            {
                e.HasMorePages = false;
                return;
            }
            Rectangle bounds = e.MarginBounds;
            float listWidth = 0;
            foreach (ColumnHeader column in ListView.Columns)
                listWidth += column.Width;
            float scale = IsShrinkToFit && listWidth > bounds.Width ? bounds.Width / listWidth : 1f;
            float rowHeight = ListView.Font.GetHeight(e.Graphics) + 4;
            float y = bounds.Top;
            if (_nextRow == 0)
            {
                ListHeaderFormat.Draw(e.Graphics, ListView.Text, new RectangleF(bounds.Left, y, listWidth * scale, rowHeight), ListView.Font);
                y += rowHeight;
            }
            float x = bounds.Left;
            foreach (ColumnHeader column in ListView.Columns)
            {
                HeaderFormat.Draw(e.Graphics, column.Text, new RectangleF(x, y, column.Width * scale, rowHeight), ListView.Font);
                x += column.Width * scale;
            }
            y += rowHeight;
            while (_nextRow < ListView.Items.Count && y + rowHeight <= bounds.Bottom)
            {
                ListViewItem item = ListView.Items[_nextRow++];
                x = bounds.Left;
                for (int c = 0; c < ListView.Columns.Count; c++)
                {
                    string text = c < item.SubItems.Count ? item.SubItems[c].Text : string.Empty;
                    if (c == 0 && item.IndentCount > 0)
                        text = new string(' ', 4 * item.IndentCount) + text;
                    float width = ListView.Columns[c].Width * scale;
                    CellFormat.Draw(e.Graphics, text, new RectangleF(x, y, width, rowHeight), ListView.Font);
                    x += width;
                }
                y += rowHeight;
            }
            e.HasMorePages = _nextRow < ListView.Items.Count;
        }
    }
}

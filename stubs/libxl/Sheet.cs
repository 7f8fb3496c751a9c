// Stand-in for the LibXL spreadsheet library (libxl): a sheet of a book, its text cells by zero-based row
// and column. As in LibXL, lastRow and lastCol give the index after the last used row and column.
using System.Collections.Generic;
using System.Linq;

namespace libxl
{
    public class Sheet
    {
        internal readonly SortedDictionary<long, string> Cells = new SortedDictionary<long, string>();
        internal readonly Dictionary<long, Format> Formats = new Dictionary<long, Format>();

        internal Sheet(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal static long Key(int row, int col)
        {
            return ((long)row << 20) | (uint)col;
        }

        public int firstRow() { return Cells.Count == 0 ? 0 : Cells.Keys.Min(k => (int)(k >> 20)); }
        public int lastRow() { return Cells.Count == 0 ? 0 : Cells.Keys.Max(k => (int)(k >> 20)) + 1; }
        public int firstCol() { return Cells.Count == 0 ? 0 : Cells.Keys.Min(k => (int)(k & 0xFFFFF)); }
        public int lastCol() { return Cells.Count == 0 ? 0 : Cells.Keys.Max(k => (int)(k & 0xFFFFF)) + 1; }

        /// <summary>The text of a cell; an empty cell reads as an empty text.</summary>
        public string readStr(int row, int col)
        {
            string text;
            return Cells.TryGetValue(Key(row, col), out text) ? text : string.Empty;
        }

        public bool writeStr(int row, int col, string value, Format format)
        {
            Cells[Key(row, col)] = value ?? string.Empty;
            if (format != null)
                Formats[Key(row, col)] = format;
            return true;
        }

        public bool writeStr(int row, int col, string value)
        {
            return writeStr(row, col, value, null);
        }
    }
}

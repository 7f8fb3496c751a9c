// Stand-in for the LibXL spreadsheet library (libxl): a workbook held in memory, its sheets and formats.
// XmlBook reads and writes it as an .xlsx file.
using System.Collections.Generic;
using System.Linq;

namespace libxl
{
    public abstract class Book
    {
        protected readonly List<Sheet> m_Sheets = new List<Sheet>();
        protected readonly List<Format> m_Formats = new List<Format>();

        public Format addFormat()
        {
            Format format = new Format();
            m_Formats.Add(format);
            return format;
        }

        public Sheet addSheet(string name)
        {
            Sheet sheet = new Sheet(name);
            m_Sheets.Add(sheet);
            return sheet;
        }

        public Sheet getSheet(int index)
        {
            return index >= 0 && index < m_Sheets.Count ? m_Sheets[index] : null;
        }

        public Sheet getSheet(string name)
        {
            return m_Sheets.FirstOrDefault(s => s.Name == name);
        }

        public int sheetCount()
        {
            return m_Sheets.Count;
        }

        public abstract bool load(string fileName);
        public abstract bool save(string fileName);
    }
}

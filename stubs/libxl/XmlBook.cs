// Stand-in for the LibXL spreadsheet library (libxl): a book stored as an .xlsx file, read and written
// through DocumentFormat.OpenXml. Cells are kept as text (inline strings); a text-formatted cell gets the
// text number format (@).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace libxl
{
    public class XmlBook : Book
    {
        /// <summary>
        /// This gives true whenever it reaches its end, and a failure inside OpenXml throws, unlike
        /// LibXL, whose save returns false and keeps an error message.
        /// </summary>
        public override bool save(string fileName)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                WorkbookStylesPart styles = workbookPart.AddNewPart<WorkbookStylesPart>();
                styles.Stylesheet = new Stylesheet(
                    new Fonts(new Font()) { Count = 1 },
                    new Fills(new Fill(new PatternFill { PatternType = PatternValues.None })) { Count = 1 },
                    new Borders(new Border()) { Count = 1 },
                    new CellFormats(new CellFormat(), new CellFormat { NumberFormatId = (uint)NumFormat.NUMFORMAT_TEXT, ApplyNumberFormat = true }) { Count = 2 });
                Sheets sheets = workbookPart.Workbook.AppendChild(new Sheets());
                uint sheetId = 1;
                foreach (Sheet sheet in m_Sheets)
                {
                    WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    SheetData data = new SheetData();
                    foreach (var rowCells in sheet.Cells.GroupBy(c => (int)(c.Key >> 20)))
                    {
                        Row row = new Row { RowIndex = (uint)rowCells.Key + 1 };
                        foreach (var cell in rowCells)
                        {
                            int col = (int)(cell.Key & 0xFFFFF);
                            Format format;
                            bool text = sheet.Formats.TryGetValue(cell.Key, out format) && format.numFormat == NumFormat.NUMFORMAT_TEXT;
                            // Every cell is written as an inline string, so numbers come out as
                            // text cells, unlike LibXL, which writes numbers as numeric cells.
                            row.AppendChild(new Cell
                            {
                                CellReference = ColumnName(col) + (rowCells.Key + 1),
                                DataType = CellValues.InlineString,
                                StyleIndex = text ? 1U : 0U,
                                InlineString = new InlineString(new Text(cell.Value) { Space = SpaceProcessingModeValues.Preserve }),
                            });
                        }
                        data.AppendChild(row);
                    }
                    worksheetPart.Worksheet = new Worksheet(data);
                    sheets.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = sheetId++, Name = sheet.Name });
                }
                workbookPart.Workbook.Save();
            }
            return true;
        }

        /// <summary>
        /// Formats are not read back, each loaded cell is stored as text through writeStr, and
        /// failures throw rather than giving false as LibXL's load does.
        /// </summary>
        public override bool load(string fileName)
        {
            m_Sheets.Clear();
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(fileName, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                List<string> shared = workbookPart.SharedStringTablePart != null
                    ? workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList()
                    : new List<string>();
                foreach (DocumentFormat.OpenXml.Spreadsheet.Sheet sheetEntry in workbookPart.Workbook.Sheets.Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>())
                {
                    Sheet sheet = addSheet(sheetEntry.Name);
                    WorksheetPart worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheetEntry.Id);
                    foreach (Cell cell in worksheetPart.Worksheet.Descendants<Cell>())
                    {
                        int row, col;
                        if (!ParseReference(cell.CellReference, out row, out col))
                            continue;
                        string value;
                        if (cell.DataType != null && cell.DataType.Value == CellValues.InlineString)
                            value = cell.InlineString != null ? cell.InlineString.InnerText : string.Empty;
                        else if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
                            value = shared[int.Parse(cell.CellValue.Text)];
                        else
                            value = cell.CellValue != null ? cell.CellValue.Text : string.Empty;
                        sheet.writeStr(row, col, value);
                    }
                }
            }
            return true;
        }

        private static string ColumnName(int col)
        {
            StringBuilder name = new StringBuilder();
            for (col++; col > 0; col = (col - 1) / 26)
                name.Insert(0, (char)('A' + (col - 1) % 26));
            return name.ToString();
        }

        private static bool ParseReference(string reference, out int row, out int col)
        {
            row = col = 0;
            if (string.IsNullOrEmpty(reference))
                return false;
            int i = 0;
            for (; i < reference.Length && char.IsLetter(reference[i]); i++)
                col = col * 26 + (char.ToUpperInvariant(reference[i]) - 'A' + 1);
            col--;
            if (!int.TryParse(reference.Substring(i), out row))
                return false;
            row--;
            return col >= 0 && row >= 0;
        }
    }
}

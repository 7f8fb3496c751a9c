/*
 * Moves formula text between a tab-and-CRLF string and the sheet named by SHEET_NAME in a libxl
 * XmlBook workbook. Saving first parses the text with RTFormulaLoaderSaver.ReadFormulasFromString.
 * It then writes the lines of the first parsed set as text cells, one line per row and one tab
 * field per column. Reading walks the sheet back into the same tab-and-CRLF shape. Each public
 * method reports failure by returning false with a message in errorMsg.
 */
using System;
using System.Collections.Generic;
using libxl;
using Perception.Win32;

namespace Perception.RTFormulaDatabase
{
    public class ExcelHelper
    {
        private const string SHEET_NAME = "RTFormulas";
        /// <summary>
        /// Prefixed to any cell that begins with "=" on save and stripped from the start of a cell
        /// on load, so "=A+B" is stored as "//==A+B" and read back as "=A+B".
        /// </summary>
        private const string EQUAL_SIGNREPLACEMENT = "//=";

        public static bool SaveFormulasToExcel(string excelFileName, string strFormulas, out string errorMsg)
        {
            Book book = new XmlBook();
            Format cellTextFormat = book.addFormat();
            // Every cell written by WriteValues gets this text number format.
            cellTextFormat.setNumFormat(NumFormat.NUMFORMAT_TEXT);
            Sheet sheet = book.addSheet(SHEET_NAME);
            // If parsing or writing fails, the book is never saved and the message from
            // WriteValues is returned as is.
            if (!WriteValues(sheet, strFormulas, cellTextFormat, out errorMsg))
            {
                return false;
            }
            book.save(excelFileName);
            errorMsg = "";
            return true;
        }

        public static bool ReadFormulasFromExcel(string excelFileName, out string strFormulas, out string errorMsg)
        {
            strFormulas = string.Empty;
            Book book = new XmlBook();
            try
            {
                book.load(excelFileName);
            }
            catch (Exception ex)
            {
                errorMsg = "Can not read from Excel: " + ex.Message;
                return false;
            }
            Sheet sheet = book.getSheet(SHEET_NAME);
            // A workbook that loads but lacks this sheet is reported as an error rather than
            // yielding empty output.
            if (sheet == null)
            {
                errorMsg = "Can not find the sheet '" + SHEET_NAME + "' in: " + excelFileName;
                return false;
            }

            int firstRow = sheet.firstRow();
            int lastRow = sheet.lastRow();
            int rowCount = lastRow - firstRow + 1;
            int firstCol = sheet.firstCol();
            int lastCol = sheet.lastCol();
            int colCount = lastCol - firstCol + 1;

            string cellText;
            string line = string.Empty;
            // Both loops stop before lastRow and lastCol. When the sheet has no rows the loop is
            // skipped and strFormulas stays empty.
            for (int row = firstRow; row < lastRow; row++)
            {
                for (int col = firstCol; col < lastCol; col++)
                {
                    cellText = sheet.readStr(row, col);
                    // Only a leading prefix is removed; the same characters later in the cell are
                    // kept.
                    if (cellText.StartsWith(EQUAL_SIGNREPLACEMENT))
                    {
                        cellText = cellText.Remove(0, EQUAL_SIGNREPLACEMENT.Length);
                    }

                    // Cells of a row are joined with tabs, e.g. cells "a" and "=b" give "a\t=b".
                    if (col == firstCol)
                    {
                        line = cellText;
                    }
                    else
                    {
                        line = line + "\t" + cellText;
                    }
                }

                // Rows are joined with CRLF and no trailing line break is added.
                if (row == firstRow)
                {
                    strFormulas = line;
                }
                else
                {
                    strFormulas = strFormulas + "\r\n" + line;
                }
            }
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// A null result from the parser means the text did not parse, and the errorMsg set by that
        /// call is passed back unchanged. Only formulaSets[0] is written: its line index becomes
        /// the row and each tab-separated field's position becomes the column, both zero-based.
        /// </summary>
        private static bool WriteValues(Sheet xlWorkSheet, string strFormulas, Format cellTextFormat, out string errorMsg)
        {
            List<RTFormulasSet> formulaSets = RTFormulaLoaderSaver.ReadFormulasFromString(strFormulas, out errorMsg, false);
            if (formulaSets == null)
            {
                return false;
            }

            try
            {
                for (int row = 0; row < formulaSets[0].FormulaLines.Count; row++)
                {
                    // Split keeps empty fields, so "a\t\tb" writes to columns 0, 1 and 2, with an
                    // empty string in column 1, and columns stay aligned.
                    string[] cells = formulaSets[0].FormulaLines[row].Split(new char[] { '\t' });
                    for (int col = 0; col < cells.Length; col++)
                    {
                        string cellText = cells[col];
                        if (cellText.StartsWith("="))
                        {
                            cellText = EQUAL_SIGNREPLACEMENT + cellText;
                        }
                        xlWorkSheet.writeStr(row, col, cellText, cellTextFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is handed to PERC_ASSERT_FAILURE_EXCEPTION before being turned
                // into the returned message.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                errorMsg = "Can not save to Excel: " + ex.Message;
                return false;
            }
            errorMsg = "";
            return true;
        }
    }
}

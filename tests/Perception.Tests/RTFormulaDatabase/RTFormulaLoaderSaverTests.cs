/*
 * Saves the fixture's formula sheet to a tab-separated text file or to an Excel workbook, clears
 * the sheet, loads the file back and compares every line's number, name, expression, units,
 * storage flag and range multiplier. The text file is also checked for its header and its
 * Mainframe ID:MF1 block line. Further tests cover input that is refused with false and a message:
 * a workbook without the formula sheet, plain text given as a workbook, and a file that does not
 * exist. Another test loads a text stream whose block names a mainframe the system lacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Perception.RTFormulaDatabase;
using Xunit;

namespace Perception.Tests.RTFormulaDatabase
{
    public class RTFormulaLoaderSaverTests
    {
        private static List<string> Lines(RTFormulas formulas)
        {
            // Joins each line's fields with '|', so comparing two lists checks these six fields in
            // line order; colour and other properties are left out of the comparison.
            return formulas.GetRTFormulas().Select(f => f.LineNumber + "|" + f.Name + "|" + f.Expression + "|" + f.Units + "|" + f.StorageEnabled + "|" + f.RangeMultiplier).ToList();
        }

        private static void FillSheet(FormulaSheetFixture fixture)
        {
            fixture.SetLine(1, "Power", "Ch1 * Ch1 / 50", "W");
            RTFormula second = fixture.SetLine(2, "Twice", "Power * 2", "W");
            second.StorageEnabled = false;
            second.RangeMultiplier = 2.5;
            fixture.SetLine(4, "Angle", "@RadiansToDegrees(Ch1)", "°");
        }

        [Fact]
        public void TextFileSavedAndLoadedGivesTheSameLines()
        {
            // A unique name in the temp folder, deleted in finally whether or not the test passes.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rtf");
            try
            {
                using (var fixture = new FormulaSheetFixture())
                {
                    FillSheet(fixture);
                    List<string> saved = Lines(fixture.Formulas);
                    string error;
                    Assert.True(RTFormulaLoaderSaver.SaveRTFormulasToFile(file, enumRTFormulasFlag.FormulasAndPublishing, out error), error);
                    string[] text = File.ReadAllLines(file);
                    // StartsWith, because the header goes on past Color.
                    Assert.StartsWith("Line#\tName\tExpression\tUnit\tStorage\tColor", text[0]);
                    Assert.Equal("Mainframe ID:MF1", text[1]);

                    // Clearing must leave every line empty, so any lines present after loading can
                    // only come from the file.
                    fixture.Formulas.Clear();
                    Assert.True(fixture.Formulas.GetRTFormulas().All(f => f.IsEmpty()));
                    // The file's block is for MF1, the fixture's mainframe, and the following
                    // assertion finds the lines back on this sheet.
                    Assert.True(RTFormulaLoaderSaver.LoadRTFormulasFromFile(file, out error), error);

                    Assert.Equal(saved, Lines(fixture.Formulas));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ExcelFileSavedAndLoadedGivesTheSameLines()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                using (var fixture = new FormulaSheetFixture())
                {
                    FillSheet(fixture);
                    // An expression that starts with '=' is added only for the workbook, and must
                    // come back as the same text.
                    fixture.SetLine(3, "Text", "=Ch1");
                    List<string> saved = Lines(fixture.Formulas);
                    string error;
                    Assert.True(RTFormulaLoaderSaver.SaveRTFormulasToExcelFile(file, enumRTFormulasFlag.FormulasAndPublishing, out error), error);

                    fixture.Formulas.Clear();
                    Assert.True(RTFormulaLoaderSaver.LoadRTFormulasFromExcelFile(file, out error), error);

                    Assert.Equal(saved, Lines(fixture.Formulas));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AWorkbookWithoutTheFormulaSheetOrNoWorkbookAtAllIsRefusedWithAMessage()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                // A workbook whose only sheet, Sheet1, is not the formula sheet.
                var book = new libxl.XmlBook();
                book.addSheet("Sheet1").writeStr(0, 0, "Line#");
                book.save(file);
                string error;
                Assert.False(RTFormulaLoaderSaver.LoadRTFormulasFromExcelFile(file, out error));
                Assert.StartsWith("Can not find the sheet", error);

                // Overwrites the .xlsx file with plain tab text, which cannot be opened as a
                // workbook.
                File.WriteAllText(file, "Line#\tName\tExpression\tUnit");
                Assert.False(RTFormulaLoaderSaver.LoadRTFormulasFromExcelFile(file, out error));
                Assert.StartsWith("Can not read from Excel", error);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BlocksOfUnknownMainframesGoToTheUnmatchedSheetAndAMissingFileIsRefused()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                // One block for a mainframe the system does not have, holding a single line A with
                // expression 2 and unit V.
                string text = "Line#\tName\tExpression\tUnit\r\nMainframe ID:OtherMainframe\r\n1\tA\t2\tV\r\n";
                string error;
                using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)))
                    Assert.True(RTFormulaLoaderSaver.LoadRTFormulasFromStream(RTFormulasManager.Instance, stream, out error), error);
                Assert.Equal("A", fixture.Formulas[1].Name);
                Assert.Equal("V", fixture.Formulas[1].Units);

                // A fresh GUID name, so the file was never created.
                Assert.False(RTFormulaLoaderSaver.LoadRTFormulasFromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rtf"), out error));
                Assert.StartsWith("Can not find the file", error);
            }
        }
    }
}

/*
 * Shows every line of the formula database in a four-column grid and keeps the two in step. Edits
 * in the Name, Expression and Units cells are written into the matching formula, and the
 * database's LinesChanged event refills the grid. Save writes each line as its three fields joined
 * by tabs. Load reads such a file back with the database's events held, then raises one change so
 * the grid refills once.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using Perception.FormulaDatabase;

namespace Perception.Sheets
{
    /// <summary>
    /// The formula sheet: shows the lines of the formula database (name, expression, units) for
    /// editing, with the errors of each line's computation, and saves them to or loads them from a
    /// formulas file, one line per formula with its three fields separated by tabs.
    /// </summary>
    [SheetInfoRetriever(typeof(FormulaSheetInfoRetriever))]
    [SheetInformationProvider(typeof(FormulaSheetInfoProvider))]
    public class FormulaSheet : SheetBase, IFormulaSheet, ISaveLoadSheet
    {
        private readonly DataGridView _grid = new DataGridView();
        /// <summary>
        /// True while FillGrid writes cells, so Grid_CellValueChanged ignores those writes instead
        /// of copying them back into the database.
        /// </summary>
        private bool _filling;

        public FormulaSheet()
        {
            UserName = "Formulas";
            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("Name", "Name");
            _grid.Columns.Add("Expression", "Expression");
            _grid.Columns.Add("Units", "Units");
            _grid.Columns.Add("Errors", "Errors");
            _grid.Columns["Errors"].ReadOnly = true;
            _grid.CellValueChanged += Grid_CellValueChanged;
            Controls.Add(_grid);
            FormulaDB.Instance.Formulas.LinesChanged += Formulas_LinesChanged;
            FillGrid();
        }

        /// <summary>
        /// Chains to the default constructor so the grid is built, then restores only the saved
        /// name, keeping "Formulas" when none was stored.
        /// </summary>
        protected FormulaSheet(SerializationInfo info, StreamingContext context) : this()
        {
            UserName = Tools.GetValue(info, "UserName", UserName);
        }

        public bool Save(string fileName)
        {
            var text = new StringBuilder();
            foreach (Formula formula in FormulaDB.Instance.Formulas)
                text.Append(formula.Name).Append('\t').Append(formula.Expression).Append('\t').Append(formula.Units).AppendLine();
            // Only file errors turn into false; other exceptions, such as one for an empty path,
            // pass to the caller.
            try
            {
                File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Replaces the formula database by the file's lines; false if it cannot be read.</summary>
        public bool Load(string fileName)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName, Encoding.UTF8);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            Formulas formulas = FormulaDB.Instance.Formulas;
            // Events are held while lines are rewritten, so the grid is not refilled once per
            // field; the finally block releases them and raises one change even if a line throws.
            formulas.SupressEvents(true);
            try
            {
                formulas.Clear();
                // Positions are 1-based and missing lines are inserted after the last one, e.g.
                // Count 3 with 5 file lines inserts 2 lines at position 4.
                if (lines.Length > formulas.Count)
                    formulas.Insert(formulas.Count + 1, lines.Length - formulas.Count);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Split returns at least one field, so fields[0] always exists; a missing
                    // expression or unit becomes empty, and fields past the third are dropped.
                    string[] fields = lines[i].Split('\t');
                    Formula formula = formulas[i + 1];
                    formula.Name = fields[0];
                    formula.Expression = fields.Length > 1 ? fields[1] : string.Empty;
                    formula.Units = fields.Length > 2 ? fields[2] : string.Empty;
                }
            }
            finally
            {
                formulas.SupressEvents(false);
                formulas.FireAllLinesChanged();
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // The database outlives this sheet, so the handler is removed here; otherwise a closed
            // sheet would still be refilled on every change.
            if (disposing)
                FormulaDB.Instance.Formulas.LinesChanged -= Formulas_LinesChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The event may come from another thread; BeginInvoke moves the refill onto the grid's UI
        /// thread without waiting for it.
        /// </summary>
        private void Formulas_LinesChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(FillGrid));
            else
                FillGrid();
        }

        /// <summary>Shows the lines with their errors; rows already there are refilled in place, so an edit keeps its cell.</summary>
        private void FillGrid()
        {
            _filling = true;
            Formula[] formulas = FormulaDB.Instance.Formulas.ToArray();
            // Rows are rebuilt only when the count differs; otherwise they are overwritten in
            // place, so the current cell survives a refill.
            if (_grid.Rows.Count != formulas.Length)
            {
                _grid.Rows.Clear();
                // DataGridViewRowCollection.Add(int) rejects a count of zero.
                if (formulas.Length > 0)
                    _grid.Rows.Add(formulas.Length);
            }
            for (int i = 0; i < formulas.Length; i++)
            {
                DataGridViewCellCollection cells = _grid.Rows[i].Cells;
                cells[0].Value = formulas[i].Name;
                cells[1].Value = formulas[i].Expression;
                cells[2].Value = formulas[i].Units;
                cells[3].Value = formulas[i].ErrorInfos.ToString();
            }
            _filling = false;
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips the writes FillGrid makes and header cells, whose row index is -1.
            if (_filling || e.RowIndex < 0)
                return;
            // Row r maps to formula r + 1 because the formula lines are indexed from 1; the Errors
            // column has no branch below, so it never writes back.
            Formula formula = FormulaDB.Instance.Formulas[e.RowIndex + 1];
            if (formula == null)
                return;
            string value = Convert.ToString(_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) ?? string.Empty;
            if (e.ColumnIndex == 0)
                formula.Name = value;
            else if (e.ColumnIndex == 1)
                formula.Expression = value;
            else if (e.ColumnIndex == 2)
                formula.Units = value;
        }
    }
}

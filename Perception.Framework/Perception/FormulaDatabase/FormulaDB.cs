using System.Collections.Generic;
using DataSrcManager;
using Perception.Common;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;

namespace Perception.FormulaDatabase
{
    /// <summary>
    /// The program's formula database: the formulas the user defined, each under its data pool name.
    /// Whenever the lines change, every line with a name and an expression is computed again, from the
    /// first line on (a line reads the results of the lines above it): its result goes to the data pool
    /// as its PoolEntryName, or its errors to its ErrorInfos and it has no entry.
    /// </summary>
    public class FormulaDB
    {
        private static readonly FormulaDB s_instance = new FormulaDB();
        private readonly Formulas _formulas = new Formulas();
        private readonly List<string> _entryNames = new List<string>();

        public FormulaDB()
        {
            _formulas.LinesChanged += (sender, e) => Compute();
        }

        public static FormulaDB Instance { get { return s_instance; } }

        public Formulas Formulas { get { return _formulas; } }

        private void Compute()
        {
            PoolEntries entries = DataManagerWrapper.DataManager.PoolEntries;
            lock (_entryNames)
            {
                foreach (string name in _entryNames)
                    entries.Remove(name);
                _entryNames.Clear();
                foreach (Formula formula in _formulas)
                {
                    formula.ErrorInfos = new ErrorInfos();
                    if (string.IsNullOrEmpty(formula.PoolEntryName) || string.IsNullOrWhiteSpace(formula.Expression))
                        continue;
                    var parser = new FormulaParseStack(new FormulaItemFactory());
                    parser.SetFormula(formula.Expression);
                    formula.ErrorInfos = parser.DoParse();
                    FormulaResult result = formula.ErrorInfos.Count == 0 ? ((FormulaItemFactory.Item)parser.TopOfStack).Result : null;
                    if (result == null)
                        continue;
                    result.Name = formula.PoolEntryName;
                    result.YUnit = formula.Units;
                    PoolEntry entry = entries[result.Name];
                    entry.DataSource = result;
                    entry.Unit = formula.Units;
                    entry.Value = result.Value;
                    entries.Add(result.Name, PoolEntryType.DataSource);
                    _entryNames.Add(result.Name);
                }
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace Perception.FormulaDatabase
{
    /// <summary>
    /// The lines of the formula database, numbered from 1. The database always holds at least
    /// MIN_FORMULA_COUNT lines; empty lines have an empty name and expression. While events are
    /// suppressed, changes are only noted and one LinesChanged follows when suppression ends. Setting a
    /// line's name, expression or units is a change too.
    /// </summary>
    public class Formulas : IEnumerable<Formula>
    {
        public const int MIN_FORMULA_COUNT = 20;
        private readonly List<Formula> _formulas = new List<Formula>();
        private readonly object _lock = new object();
        private int _supressCounter;
        private bool _changedWhileSupressed;

        public Formulas()
        {
            ValidateEndOfList();
        }

        /// <summary>Raised after lines were changed, added or removed.</summary>
        public event EventHandler LinesChanged;

        public int Count
        {
            get { lock (_lock) return _formulas.Count; }
        }

        /// <summary>The formula on the line (1-based); null out of range.</summary>
        public Formula this[int lineNumber]
        {
            get
            {
                lock (_lock)
                    return lineNumber > 0 && lineNumber <= _formulas.Count ? _formulas[lineNumber - 1] : null;
            }
        }

        /// <summary>The first formula of the name; null if none has it.</summary>
        public Formula this[string name]
        {
            get
            {
                lock (_lock)
                    return _formulas.Find(f => f.Name == name);
            }
        }

        /// <summary>Empties the database: only MIN_FORMULA_COUNT empty lines stay.</summary>
        public void Clear()
        {
            lock (_lock)
            {
                _formulas.Clear();
                ValidateEndOfList();
            }
            FireLinesChanged();
        }

        public void Delete(int line)
        {
            lock (_lock)
            {
                if (line < 1 || line > _formulas.Count)
                    return;
                _formulas.RemoveAt(line - 1);
                ValidateEndOfList();
            }
            FireLinesChanged();
        }

        /// <summary>Inserts count empty lines at the line (1-based); past the end they are appended.</summary>
        public void Insert(int line, int count)
        {
            if (count <= 0 || line < 1)
                return;
            lock (_lock)
            {
                int index = Math.Min(line - 1, _formulas.Count);
                for (int i = 0; i < count; i++)
                    _formulas.Insert(index, NewFormula());
                Renumber();
            }
            FireLinesChanged();
        }

        /// <summary>Calls nest: events flow again after as many false calls as true calls.</summary>
        public void SupressEvents(bool supress)
        {
            bool fire = false;
            lock (_lock)
            {
                if (supress)
                {
                    _supressCounter++;
                }
                else if (_supressCounter > 0 && --_supressCounter == 0)
                {
                    fire = _changedWhileSupressed;
                    _changedWhileSupressed = false;
                }
            }
            if (fire)
                LinesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void FireAllLinesChanged()
        {
            FireLinesChanged();
        }

        public IEnumerator<Formula> GetEnumerator()
        {
            lock (_lock)
                return new List<Formula>(_formulas).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void FireLinesChanged()
        {
            lock (_lock)
            {
                if (_supressCounter > 0)
                {
                    _changedWhileSupressed = true;
                    return;
                }
            }
            LinesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ValidateEndOfList()
        {
            while (_formulas.Count < MIN_FORMULA_COUNT)
                _formulas.Add(NewFormula());
            Renumber();
        }

        /// <summary>An empty line; a change of its fields counts as a change of the lines.</summary>
        private Formula NewFormula()
        {
            var formula = new Formula();
            formula.Changed += (sender, e) => FireLinesChanged();
            return formula;
        }

        private void Renumber()
        {
            for (int i = 0; i < _formulas.Count; i++)
                _formulas[i].LineNumber = i + 1;
        }
    }
}

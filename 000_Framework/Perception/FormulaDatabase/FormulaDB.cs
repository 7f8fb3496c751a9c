using System.Collections.Generic;

namespace Perception.FormulaDatabase
{
    /// <summary>The program's formula database: the formulas the user defined, each under its data pool name.</summary>
    public class FormulaDB
    {
        private static readonly FormulaDB s_instance = new FormulaDB();
        private readonly List<Formula> _formulas = new List<Formula>();

        public static FormulaDB Instance { get { return s_instance; } }

        public List<Formula> Formulas { get { return _formulas; } }
    }
}

namespace Perception.FormulaDatabase
{
    /// <summary>The program's formula database: the formulas the user defined, each under its data pool name.</summary>
    public class FormulaDB
    {
        private static readonly FormulaDB s_instance = new FormulaDB();
        private readonly Formulas _formulas = new Formulas();

        public static FormulaDB Instance { get { return s_instance; } }

        public Formulas Formulas { get { return _formulas; } }
    }
}

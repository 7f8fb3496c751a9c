using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// A reference by name to a formula or variable of the same database.
    /// </summary>
    internal class FormulaLink : IPWFormulaInput
    {
        public FormulaLink(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string RealTimeExpression { get { return Name; } }

        public string PostProcessingExpression { get { return "Formula." + Name; } }

        public PWSignalType SignalType { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

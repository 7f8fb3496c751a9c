using System.Globalization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// A constant number as formula input: both databases read it as its invariant text, e.g. "2".
    /// </summary>
    internal class FormulaNumericalInput : IPWFormulaInput
    {
        public FormulaNumericalInput(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public string RealTimeExpression { get { return Value.ToString("R", CultureInfo.InvariantCulture); } }

        public string PostProcessingExpression { get { return RealTimeExpression; } }

        public PWSignalType SignalType { get; set; }

        public override string ToString()
        {
            return RealTimeExpression;
        }
    }
}

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// A text as formula input: a channel or variable named by its text (e.g. a channel of a
    /// recording), or the text of a comment or region.
    /// </summary>
    public class FormulaStringInput : IPWChannelFormulaInput
    {
        public FormulaStringInput(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public virtual string RealTimeExpression { get { return Text; } }

        public virtual string PostProcessingExpression { get { return Text; } }

        public PWSignalType SignalType { get; set; }

        /// <summary>
        /// The span of the channel named, when known.
        /// </summary>
        public double Span { get; set; } = double.NaN;

        public bool Invert { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}

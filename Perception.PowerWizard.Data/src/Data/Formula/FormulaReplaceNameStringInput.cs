using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// Names a sibling of a channel given by text: the last part of the channel's name (after the
    /// last '.') is replaced, e.g. "Rec_A.Speed" with "rpm_A" gives "Rec_A.rpm_A". Used for the
    /// pulse channels of a digital speed or torque channel known only by name.
    /// </summary>
    internal class FormulaReplaceNameStringInput : FormulaStringInput
    {
        public FormulaReplaceNameStringInput(IPWFormulaInput source, string name)
            : base(ReplaceName(source?.RealTimeExpression, name))
        {
            PostProcessingText = ReplaceName(source?.PostProcessingExpression, name);
        }

        string PostProcessingText { get; }

        public override string PostProcessingExpression { get { return PostProcessingText; } }

        static string ReplaceName(string expression, string name)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return name;
            }
            int dot = expression.LastIndexOf('.');
            return dot < 0 ? name : expression.Substring(0, dot + 1) + name;
        }
    }
}

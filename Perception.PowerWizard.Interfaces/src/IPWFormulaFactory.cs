/*
 * Creates formula operations by PWFormulas kind from inputs, where each input carries a real-time
 * and a post-processing expression string and a settable signal type.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWFormulaFactory
    {
        bool OperationSupported(PWFormulas type);

        IPWFormulaOperation CreateOperation(PWFormulas type, params IPWFormulaInput[] inputs);

        bool IsRTFDB { get; }
    }

    public interface IPWFormulaInput
    {
        string RealTimeExpression { get; }

        string PostProcessingExpression { get; }

        PWSignalType SignalType { get; set; }
    }
}

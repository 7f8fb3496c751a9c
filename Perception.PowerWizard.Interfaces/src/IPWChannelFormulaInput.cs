namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Formula input that is based on a calculation channel
    /// </summary>
    public interface IPWChannelFormulaInput: IPWFormulaInput
    {
        /// <summary>
        /// Span of the formula input. If <see cref="IPWFormulaInput.InputType"/> is analog, this span is used to
        /// convert the percentage value to a number in the specified data unit.
        /// </summary>
        double Span { get; set; }

        /// <summary>
        /// If true the signal will be inverted
        /// </summary>
        bool Invert { get; set; }
    }
}

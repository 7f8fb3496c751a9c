namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a digital shunt channel
    /// (non-zero based digital values instead of analog values)
    /// </summary>
    public interface IPWDigitalShuntChannel: IPWZeroChannel
    {
        /// <summary>Method to active the Cal shunt</summary>
        /// <param name="on">sets if the Shunt shall be on or off</param>
        void Shunt(bool on);
    }
}

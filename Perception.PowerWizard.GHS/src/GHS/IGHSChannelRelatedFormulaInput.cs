using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// A formula input that stands for a channel (e.g. an alias of a sensor measurement); Channel is null
    /// when it is not known.
    /// </summary>
    internal interface IGHSChannelRelatedFormulaInput
    {
        IPWChannel Channel { get; }
    }
}

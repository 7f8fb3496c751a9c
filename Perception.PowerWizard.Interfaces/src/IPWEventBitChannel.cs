/*
 * A channel that also serves as a formula input, with an Invert flag and one call setting enabled
 * state, name and color.
 */
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWEventBitChannel : IPWChannel, IPWFormulaInput
    {
        void SetSettings(bool enabled, string name, Color color);

        bool Invert { get; set; }
    }
}

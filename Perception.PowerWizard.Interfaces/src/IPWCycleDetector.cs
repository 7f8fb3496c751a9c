/*
 * Adds to a cycle provider the level-crossing settings of a detector: level, hysteresis,
 * fundamental frequency limit and timeout.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Detects cycles from the level crossings of a channel's signal.
    /// </summary>
    public interface IPWCycleDetector : IPWCycleProvider
    {
        /// <summary>
        /// Redeclares the base Source with the same type.
        /// </summary>
        new IPWChannel Source { get; }
        double Cycles { get; set; }
        double Level { get; set; }
        bool UseHysteresisDynamic { get; set; }
        double HysteresisDynamic { get; set; }
        double HysteresisStatic { get; set; }
        bool MaxFundamentalFreq_Enabled { get; set; }
        double MaxFundamentalFreq { get; set; }
        bool Timeout { get; set; }

        void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);
    }
}

/*
 * Main meter setup: lists possible config setups, applies a given one, and exposes the current
 * config setup next to the meter settings.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWMainMeterSetup
    {
        IPWMeterSetup MeterSetup { get; }

        IReadOnlyList<IPWMainMeterConfigSetupInfo> PossibleConfigSetups { get; }

        void ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo);

        IPWMainMeterConfigSetupInfo ConfigSetupInfo { get; }
    }
}

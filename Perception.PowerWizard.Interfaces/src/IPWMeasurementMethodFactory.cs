/*
 * Accepts measurement method infos through Add, lists the available ones as a read-only list, and
 * exposes a hardware manager.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWMeasurementMethodFactory
    {
        void Add(IPWMeasurementMethodInfo measurementMethodInfo);

        IReadOnlyList<IPWMeasurementMethodInfo> GetAvailableMeasurementMethodInfo();

        IPWHardwareManager PowerWizardChannelManager { get; }
    }
}

using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWMainMeterConfigSetup
    {
        IPWMainMeterConfigSetupInfo ConfigSetupInfo { get; }
    }

    public interface IPWMainMeterConfigSetupInfo
    {
        string Name { get; }

        PWConfigSetupInfoId Id { get; }

        //List of Data Providers that will be monitored with the Main Meters.
        IReadOnlyList<IPWDataProvider> DataProviders { get; }

        //List of Data Providers that will monitor the actual indicator lights on the Main Meter.
        IReadOnlyList<(IPWDataProvider loadViolatedProvider, string dataSourceName)> LoadIndicatorDataProviders { get; }
    }
}

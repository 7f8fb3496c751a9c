using System;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Describes the cycle detector on the current channel of the measurement point that uses it.
    /// </summary>
    internal class CycleDetectorConfigSetupCurrentInfo : IPWCycleDetectorConfigSetupCurrentInfo
    {
        readonly IPWCycleProviderManager _parent;

        public CycleDetectorConfigSetupCurrentInfo(IPWCycleProviderManager parent)
        {
            _parent = parent;
        }

        public string Name { get { return Resources.IDS_CYCLEDETECTOR_CURRENT_NAME; } }

        public string Description { get { return Resources.IDS_CYCLEDETECTOR_CURRENT_DESCRIPTION; } }

        public IPWCycleProvider CreateProvider()
        {
            return new CycleDetectorConfigSetup(_parent, this, PWChannelType.Current);
        }

        public Type ProviderType { get { return typeof(CycleDetectorConfigSetup); } }
    }

    /// <summary>
    /// Describes the cycle detector on the voltage channel of the measurement point that uses it.
    /// </summary>
    internal class CycleDetectorConfigSetupVoltageInfo : IPWCycleDetectorConfigSetupVoltageInfo
    {
        readonly IPWCycleProviderManager _parent;

        public CycleDetectorConfigSetupVoltageInfo(IPWCycleProviderManager parent)
        {
            _parent = parent;
        }

        public string Name { get { return Resources.IDS_CYCLEDETECTOR_VOLTAGE_NAME; } }

        public string Description { get { return Resources.IDS_CYCLEDETECTOR_VOLTAGE_DESCRIPTION; } }

        public IPWCycleProvider CreateProvider()
        {
            return new CycleDetectorConfigSetup(_parent, this, PWChannelType.Voltage);
        }

        public Type ProviderType { get { return typeof(CycleDetectorConfigSetup); } }
    }
}

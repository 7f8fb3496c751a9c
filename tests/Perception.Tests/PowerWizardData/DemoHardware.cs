using System.Collections.Generic;
using System.Collections.ObjectModel;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DemoChannelProvider;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;

namespace Perception.Tests.PowerWizardData
{
    /// <summary>
    /// Hardware with two demo voltage-and-current channels and the demo formula database for
    /// post-processing.
    /// </summary>
    internal class DemoHardware : IPWHardwareProvider
    {
        readonly ObservableCollection<IPWChannel> _channels = new ObservableCollection<IPWChannel>();
        readonly IPWFormulaDatabase _database = new DemoFormulaDatabase();

        public DemoHardware()
        {
            // Both channels share one owner.
            var owner = new DemoPowerWizardChannelOwner();
            _channels.Add(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            _channels.Add(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
        }

        /// <summary>
        /// Each read wraps the same backing collection in a new read-only view, so callers see
        /// later changes but cannot add or remove channels.
        /// </summary>
        public ReadOnlyObservableCollection<IPWChannel> Channels => new ReadOnlyObservableCollection<IPWChannel>(_channels);
        public IPWFormulaDatabase PostProcessingFormulaDatabase => _database;
        /// <summary>
        /// There is no real-time formula database, which matches RealTimeFormulaDatabaseInitialized
        /// being false.
        /// </summary>
        public IPWFormulaDatabase RealTimeFormulaDatabase => null;
        public void Intialize() { }
        public string Description => "Demo";
        public PWTemplateType TemplateType { get; set; }
        public PWAcquisitionState AcquisitionState { get; set; }
        public IReadOnlyList<double> AvailableAcquisitionSampleRatesFast => new List<double>();
        public double AcquisitionSampleRateFast { get; set; }
        public IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow => new List<double>();
        public double AcquisitionSampleRateSlow { get; set; }
        public void GenerateTrigger() { }
        public void MakeValidName(ref string name) { }
        public bool RealTimeFormulaDatabaseInitialized => false;
    }

}

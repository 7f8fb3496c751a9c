using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DemoChannelProvider;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.Part002
{
    public class FormulaGenerationTests
    {
        /// <summary>
        /// Hardware with two demo voltage-and-current channels and the demo formula database for
        /// post-processing.
        /// </summary>
        class DemoHardware : IPWHardwareProvider
        {
            readonly ObservableCollection<IPWChannel> _channels = new ObservableCollection<IPWChannel>();
            readonly IPWFormulaDatabase _database = new DemoFormulaDatabase();

            public DemoHardware()
            {
                var owner = new DemoPowerWizardChannelOwner();
                _channels.Add(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
                _channels.Add(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            }

            public ReadOnlyObservableCollection<IPWChannel> Channels => new ReadOnlyObservableCollection<IPWChannel>(_channels);
            public IPWFormulaDatabase PostProcessingFormulaDatabase => _database;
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

        [Fact]
        public void ADCMethodBuildsItsPowerFormulaOnTheCyclesOfItsCycleProvider()
        {
            using (var setup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWCycleProviderManager cycles = ((IPWSetup)setup).CycleDetectorManager;
                IPWCycleProvider interval = cycles.CreateCycleProvider(cycles.AvailableProviders.OfType<IPWCycleIntervalInfo>().Single());

                IPWHardwareManager hardware = new PowerWizardHardwareManager();
                hardware.RegisterChannelProvider(new DemoHardware());
                IPWMeasurementMethod method = ((IPWMeasurementMethodInfo)new DC1PhaseMMInfo()).CreateMeasurementMethod(hardware, null);
                method.CreateConfigSetup(method.PossibleConfigSetups[0]);

                method.GenerateFormulas(interval, false, null);

                IPWFormulaInput activePower = method.GetActivePower(false);
                Assert.NotNull(activePower);
                Assert.Contains("CycleInterval", activePower.PostProcessingExpression);
            }
        }
    }
}

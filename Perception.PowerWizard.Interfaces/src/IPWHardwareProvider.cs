using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a hardware provider.
    /// </summary>
    public interface IPWHardwareProvider
    {
        /// <summary>
        /// Initializes all the channels.
        /// </summary>
        void Intialize();

        /// <summary>
        /// Gets a collection of the channels for this provider.
        /// </summary>
        ReadOnlyObservableCollection<IPWChannel> Channels { get; }

        /// <summary>
        /// Text that describes this provider.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The rtfdb flag used elsewhere selects one of these two databases: true for realtime,
        /// false for post processing.
        /// </summary>
        IPWFormulaDatabase RealTimeFormulaDatabase { get; }
        IPWFormulaDatabase PostProcessingFormulaDatabase { get; }

        PWTemplateType TemplateType { get; set; }
        PWAcquisitionState AcquisitionState { get; set; }
        /// <summary>
        /// The fast and slow acquisition rates are set separately. Each has its own list of offered
        /// rates.
        /// </summary>
        IReadOnlyList<double> AvailableAcquisitionSampleRatesFast { get; }
        double AcquisitionSampleRateFast { get; set; }
        IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow { get; }
        double AcquisitionSampleRateSlow { get; set; }

        void GenerateTrigger();
        /// <summary>
        /// The name is passed by ref and may be changed in place, so callers must pass a variable
        /// and read it back after the call.
        /// </summary>
        void MakeValidName(ref string name);

        /// <summary>
        /// Separate from RealTimeFormulaDatabase.Initialized on the database itself, which reports
        /// whether that database holds operations.
        /// </summary>
        bool RealTimeFormulaDatabaseInitialized { get; }
    }
}

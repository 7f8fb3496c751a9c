/*
 * A named, enableable measurement point under a block connector, which raises property change
 * notifications. It holds one measurement method, created from a method info against a hardware
 * manager, and generates formulas from it. It keeps registered users and cycle-provider links, and
 * reports validity together with text reasons. Defer begin and end calls, channel reattachment and
 * shared ambient temperature settings complete it.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWMeasurementPoint : System.ComponentModel.INotifyPropertyChanged
    {
        string Name { get; set; }

        bool Enabled { get; set; }

        void CreateMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerwizardChannelManager);

        IPWMeasurementMethod MeasurementMethod { get; }

        /// <summary>
        /// rtfdb refers to the real-time formula database (RTFDB), as named on the hardware
        /// manager. userDefinedFormulas is a two-level dictionary keyed by strings at both levels.
        /// </summary>
        void GenerateFormulas(bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas);

        IPWCycleProvider CycleProvider { get; set; }

        void BeginDefer();

        void EndDefer();

        IPWBlockConnector Parent { get; }

        bool Valid { get; }
             
        IReadOnlyCollection<string> InvalidReasons { get; }

        string Identifier { get; }

        int RegisterUser(IPWMeasurementPointUser measurementPointUser);

        int UnregisterUser(IPWMeasurementPointUser measurementPointUser);

        IReadOnlyList<IPWMeasurementPointUser> RegisteredUsers { get; }

        bool RemoveAllCycleProviderLinks();

        /// <summary>
        /// Returns a bool and hands the linked cycle-provider users back through the out list.
        /// </summary>
        bool IsCycleProviderLinkSource(out IList<IPWCycleProviderUser> cycleProviderUsers);

        /// <summary>
        /// channelConfig maps names to formula inputs, the same shape that
        /// IPWSetup.GenerateFormulas takes.
        /// </summary>
        void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);

        //This interface instance resides on the AnalysisCore, so this Meter Setup only contains settings for the meter side.
        IPWMainMeterSetup MainMetersSetup { get; }

        ObservableDictionary<string, string> UserDefinedFormulaNames { get; set; }

        bool ValidMU { get; }

        /// <summary>
        /// One flag to share ambient temperature, plus its lower and upper bounds.
        /// </summary>
        void SetSharedAmbTemp(bool shareAmbTemp, double minAmbTemp, double maxAmbTemp);
    }
}

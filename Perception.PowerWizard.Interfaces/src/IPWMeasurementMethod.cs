using Perception.Core;
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a measurement method.
    /// </summary>
    public interface IPWMeasurementMethod : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Describes which measurement method this instance implements.
        /// </summary>
        IPWMeasurementMethodInfo MeasurementMethodInfo { get; }
        /// <summary>
        /// The config setups this method can be built with. Pass one of these entries to
        /// CreateConfigSetup.
        /// </summary>
        IReadOnlyList<IPWConfigSetupInfo> PossibleConfigSetups { get; }
        /// <summary>
        /// Builds the config setup from the chosen entry. ConfigSetup then exposes the result, so
        /// read ConfigSetup only after this has been called. Calling it again with another entry
        /// gives a different setup, and the formulas generated for the old one have to be generated
        /// again.
        /// </summary>
        void CreateConfigSetup(IPWConfigSetupInfo configSetupInfo);
        /// <summary>
        /// The config setup made by CreateConfigSetup. Requirements, PossibleOptionalFormulas and
        /// the main meter options describe the channels this method needs. Read them together with
        /// this setup rather than assuming they stay fixed.
        /// </summary>
        IPWConfigSetup ConfigSetup { get; }

        /// <summary>
        /// Returns a control which can be used to display the connection diagram.
        /// </summary>
        object ConnectionDiagram { get; }

        /// <summary>
        /// Generate the required formulas.
        /// </summary>
        /// <param name="cycleProvider">The cycle provider to attach.</param>
        /// <param name="rtfdb">Whether to setup the formulas for the realtime or post processing formula databases. True will be used for realtime and false for post processing.</param>
        /// <param name="userDefinedFormulas">User defined formula names and the original formula name.</param>
        void GenerateFormulas(IPWCycleProvider cycleProvider, bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas);

        /// <summary>
        /// Clear the formulas.
        /// </summary>
        /// <param name="rtfdb">Whether to clear the realtime or post processing formula databases. True will be used for realtime and false for post processing.</param>
        void ClearFormulas(bool rtfdb);

        /// <summary>
        /// Gets the formulas in this method.
        /// </summary>
        IReadOnlyList<IPWFormulaOperation> Formulas { get; }

        /// <summary>
        /// Gets the required data slicer.
        /// </summary>
        IPWDataSlicer DataSlicer { get; }

        /// <summary>
        /// The data providers registered with the method's data slicer.
        /// </summary>
        IReadOnlyList<IPWDataProvider> RegisteredDataProviders { get; }

        /// <summary>
        /// Returns the active power formula input for this method.
        /// </summary>
        IPWFormulaInput GetActivePower(bool rtfdb);

        /// <summary>
        /// See which optional formulas are available based on how the hardware is setup.
        /// </summary>
        IReadOnlyList<PWOptionalFormulas> PossibleOptionalFormulas { get; }
        /// <summary>
        /// Gets which optional formulas to add to the formulas that are generated.
        /// </summary>
        RangeObservableCollection<PWOptionalFormulas> OptionalFormulas { get; }
        /// <summary>
        /// Gets the dependent optional formula selection (where there is the ability for multiple selections
        /// to active dependent formula selection can change).
        /// </summary>
        /// <param name="optionalAnalysis">The formula who dependent formulas need to be setup for.</param>
        /// <param name="enabling">Whether we are enabling this formula or not.</param>
        /// <returns>A list of formulas that should then also be added to the acquisition.</returns>
        IReadOnlyList<PWOptionalFormulas> GetDependentOptionalFormulas(PWOptionalFormulas optionalAnalysis, bool enabling);

        /// <summary>
        /// Gets the selected harmonics channels.
        /// </summary>
        RangeObservableCollection<IPWChannel> SelectedHarmonicsChannels { get; }
        /// <summary>
        /// Gets the selected harmonics formulas.
        /// </summary>
        RangeObservableCollection<IPWFormulaInput> SelectedHarmonicsFormulas { get; }
        /// <summary>
        /// Gets or sets the rated fundamental frequency for calculating the DC component.
        /// </summary>
        double HarmonicsRatedFundamentalFrequency { get; set; }

        /// <summary>
        /// Gets the channel manager this method was setup with.
        /// </summary>
        IPWHardwareManager PowerWizardChannelManager { get; }
        /// <summary>
        /// Gets the requirements of this method, how many channels of each type.
        /// </summary>
        IPWConfigurationSetupRequirements Requirements { get; }

        /// <summary>
        /// Whether the method configuration is valid.
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// The reason why the method is not valid.
        /// </summary>
        IReadOnlyCollection<string> InvalidReasons { get; }

        /// <summary>
        /// Gets the available main meter config setups.
        /// </summary>
        IReadOnlyList<IPWMainMeterConfigSetupInfo> PossibleMainMeterConfigSetups { get; }
        /// <summary>
        /// Gets the measurement point interface.
        /// </summary>
        IPWMeasurementPoint MeasurementPoint { get; }

        /// <summary>
        /// Re-attaches the channels of the method using the given channel configuration.
        /// </summary>
        /// <param name="channelConfig">The channel formula inputs by name.</param>
        void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);

        /// <summary>
        /// Initializes the harmonics channels.
        /// </summary>
        void InitializeHarmonicChannels();

        /// <summary>
        /// Gets the measurement uncertainty data provider.
        /// </summary>
        IPWMUDataProvider MUDataProvider { get; }

        /// <summary>
        /// If a measurement method is being loaded and is saved with grid requirements
        /// we need to accept channels of that order.
        /// </summary>
        /// <param name="ConfigSetup">The config setup to use to accept channels.</param>
        void NotifyNonCompanionChannels(IPWConfigSetup ConfigSetup);

        /// <summary>
        /// These hooks follow the BeginDefer and EndDefer pair on the efficiency block. Keep the
        /// calls balanced, with one OnEndDefer for each OnBeginDefer, so the method does not stay
        /// in a deferred state.
        /// </summary>
        void OnBeginDefer();
        /// <summary>
        /// Ends the deferral opened by OnBeginDefer. Make this call in the same order as the owning
        /// efficiency block ends its own deferral.
        /// </summary>
        void OnEndDefer();

        /// <summary>
        /// The gearbox side the method measures at (IPWGearboxMeasurementMethod); false for other
        /// methods.
        /// </summary>
        bool MeasureAtA { get; }

        /// <summary>
        /// The DQ0 settings of the method (IDQ0Settings); false/null for methods without them.
        /// </summary>
        bool IsMechanicalReferenceAngle { get; }
        IMechanicalConnectorProperties SelectedMechanicalConnectorProperties { get; }
        IPWFormulaOperation SelectedOtherFormula { get; }
        bool AlignAxis { get; }
        bool ComputeDQVoltages { get; }
        bool ComputeDQCurrents { get; }
        bool ComputeZeroVoltages { get; }
        bool ComputeZeroCurrents { get; }
        bool ComputeMean { get; }

        /// <summary>
        /// The space vector outputs of the method (ISpaceVectorSettings); false for methods
        /// without them.
        /// </summary>
        bool CalculateCurrentAlpha { get; }
        bool CalculateCurrentBeta { get; }
        bool CalculateCurrentAngle { get; }
        bool CalculateVoltageAngle { get; }
    }
}

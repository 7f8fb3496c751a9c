/*
 * Builds the formula set for a single-channel DC measurement and exports a descriptor that creates
 * it. CreateFormulas aliases the first current input and the first voltage input, runs cycle
 * detection on the current alias, and adds DC power calculations. It adds harmonic analysis for
 * the channels selected for harmonics, then deploys everything as one region named by Identifier.
 * The two aliases are kept in fields for the later property update and cleanup.
 * CreatePowerMUDataProviders picks relative and absolute energy data providers according to the
 * global averager mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Perception.Common;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.MeasurementMethods;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Single-phase DC method; its requirements are fixed at one phase with the flag set to true.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class DC1PhaseMM : ElectricalMeasurementMethod
    {
        /// <summary>
        /// Current and voltage aliases from the last CreateFormulas; null before the first run and
        /// after CleanupRTFDBFormulas.
        /// </summary>
        IPWFormulaInput _current_1 = null;
        IPWFormulaInput _voltage_1 = null;

        public DC1PhaseMM( IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent )
            : base( measurementMethodInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements( 1, true ) )
        {
        }

        /// <summary>
        /// Deserialization constructor; the aliases stay null until formulas are created again.
        /// </summary>
        protected DC1PhaseMM( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        /// <summary>
        /// Drops the stored aliases before the base cleanup.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _current_1 = null;
            _voltage_1 = null;
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Version text written into the generated DC formula block header.
        /// </summary>
        private string FormulaVersionInformation
        {
            get { return "version 2017 07 18"; }
        }

        protected override Control CreateConnectionDiagram()
        {
            return new OnePhaseMM_UserControl( this );
        }

        /// <summary>
        /// Unlike the N-phase AC method, this one offers effective values and only the d-q
        /// transform.
        /// </summary>
        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            var result = new List<PWOptionalFormulas>();
            result.Add( PWOptionalFormulas.EffectiveValues );
            result.Add( PWOptionalFormulas.SpaceVectorTrans_d_q );
            return result;
        }

        protected override void UpdateOperationPropertiesRTFDB()
        {
            // Uses the stored aliases, which are null if formulas have not been created since
            // construction or cleanup.
            UpdateOperationProperties( this.ConfigSetup as IPWElectricalConfigSetup, _current_1, _voltage_1 );

            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>
        /// Returns an empty list when any of the base-class RMS current, RMS voltage or
        /// active-power lists is null or empty. Otherwise it adds one relative provider and one
        /// absolute provider that wraps it, and both are chosen by the averager mode. A mode with
        /// no matching case also yields an empty list.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower)
        {
            var result = new List<IPWDataProvider>();

            if (_currents_rms == null || _currents_rms.Count == 0 || _voltages_rms == null || _voltages_rms.Count == 0 || _powers_active == null || _powers_active.Count == 0)
                return result;

            List<IPWDataProvider> currentsRMS = this.Convert(_currents_rms);
            List<IPWDataProvider> voltagesRMS = this.Convert(_voltages_rms);
            List<IPWDataProvider> activePowers = this.Convert(_powers_active);

            // Passed to each provider but never filled here, so the providers always get an empty
            // list.
            List<IPWDataProvider> fullOrFundamentalPowers = new List<IPWDataProvider>();

            #region ELECTRICALMUDATAPROVIDERREL REGION
            // energy calculations

            switch (Preferences.Instance.AveragerSettings.Mode)
            {
                case PWAveragingMode.AveragerOff:
                {
                    // MUDATAPROVIDERREL REGION
                    /// We have to distinguish to use the active powers from this MU or from the first
                    /// MU for calculating the energies
                    IPWMUDataProvider electr1 = new ElectricalMUDataProviderRel
                                              ( activePower as IPWDataProvider, activePowers, currentsRMS, voltagesRMS, fullOrFundamentalPowers, _cycleFreq as IPWDataProvider, this, 0 );
                    // No averaging: the relative and absolute providers both use the activePower
                    // input passed in.
                    result.Add( electr1 );

                    IPWMUDataProvider abs = new MUDataProviderAbs(activePower as IPWDataProvider, electr1);
                    result.Add(abs);
                    break;
                }
                case PWAveragingMode.TimeAveragingAC:
                case PWAveragingMode.TimeAveragingDC:
                {
                    // AVERAGEMUDATAPROVIDERREL REGION
                    /// We have to distinguish to use the active powers from this MU or from the first
                    /// MU for calculating the energies
                    IPWMUDataProvider average1 = new AverageElectricalMUDataProviderRel
                                                ( this._powers_active_mean[0] as IPWDataProvider, activePower as IPWDataProvider, activePowers, currentsRMS, voltagesRMS, fullOrFundamentalPowers, _cycleFreq as IPWDataProvider, this, 0 );
                    // Moving time averaging: the mean active power of phase 1
                    // (_powers_active_mean[0]) replaces activePower as the first argument, and it
                    // is also the absolute provider's source.
                    result.Add( average1 );

                    IPWMUDataProvider abs = new MUDataProviderAbs(_powers_active_mean[0] as IPWDataProvider, average1);
                    result.Add(abs);
                    break;
                }
                case PWAveragingMode.FixedTimeAveragingAC:
                case PWAveragingMode.FixedTimeAveragingDC:
                {
                    // AVERAGEMUDATAPROVIDERREL REGION
                    /// We have to distinguish to use the active powers from this MU or from the first
                    /// MU for calculating the energies
                    IPWMUDataProvider average1 = new AverageElectricalMUDataProviderRel
                                                ( activePower as IPWDataProvider, activePower as IPWDataProvider, activePowers, currentsRMS, voltagesRMS, fullOrFundamentalPowers, _cycleFreq as IPWDataProvider, this, 0 );
                    // Fixed-time averaging passes activePower for both power arguments instead of
                    // the mean list.
                    result.Add( average1 );

                    IPWMUDataProvider abs = new MUDataProviderAbs(activePower as IPWDataProvider, average1);
                    result.Add(abs);
                    break;
                }
            }            
            #endregion

            return result;
        }

        protected override void InitializeCalibrationTime()
        {
            // A single NaN entry, since this method always has exactly one phase.
            this.m_CTCalibrationTime = new List<Double>()
                {
                    Double.NaN //first phase
                };
        }

        /// <summary>
        /// Sets unit, raw-data flag and colour for the one current and one voltage alias; colours
        /// are those of phase 1 of 1.
        /// </summary>
        private static void UpdateOperationProperties( IPWElectricalConfigSetup config, IPWFormulaInput current_1, IPWFormulaInput voltage_1 )
        {
            if( config == null )
            {
                return;
            }

            GenericFormulaHelper.SetOperationProperties( current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase( 1, 1 ), 1.0 );
            GenericFormulaHelper.SetOperationProperties( voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase( 1, 1 ), 1.0 );
        }

        /// <summary>
        /// Generate the formula strings and deploy them
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas( IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<String, Dictionary<String, String>> userDefinedFormulas, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos )
        {
            using( GenericFormulaHelper formulaHelper = new GenericFormulaHelper( database.FormulaFactory ) )
            {
                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.asterix );
                formulaHelper.AddComment( "BLOCK formulas DC "+FormulaVersionInformation );
                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );

                formulaHelper.AddRegionStart( "Variable allocation" );
                formulaHelper.AddComment( "START of Variable allocation" );


                // inputs
                IReadOnlyList<IPWFormulaInput> currentCustomInputFormulas = this.ConfigSetup.GetChannelFormulaInputs( PWChannelType.CurrentMeasurement );
                IReadOnlyList<IPWFormulaInput> voltageCustomInputFormulas = this.ConfigSetup.GetChannelFormulaInputs( PWChannelType.VoltageMeasurement );
                // Only the first input of each channel type is used, so each list must hold at
                // least one entry. Aliases are named Identifier + ".i" and Identifier + ".u".
                IPWFormulaInput _i_1 = formulaHelper.AddAlias( this.Identifier + ".i", this.Identifier, currentCustomInputFormulas[0] );
                IPWFormulaInput _u_1 = formulaHelper.AddAlias( this.Identifier + ".u", this.Identifier, voltageCustomInputFormulas[0] );

                formulaHelper.AddComment( "END of Variable allocation" );
                formulaHelper.AddRegionEnd( "Variable allocation" );

                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );

                IReadOnlyList<IPWFormulaOperation> cyclePreprocessingOperations = null;
                IPWFormulaInput relative_Times_1 = null;
                IPWFormulaInput relative_Times_2 = null;
                IPWFormulaInput cycles = null;
                if( cycleProvider != null )
                {
                    // Cycle detection is driven by the current alias; without a cycle provider,
                    // cycles and the relative times stay null.
                    cycles = cycleProvider.GenerateFormulas( database, _i_1, out cyclePreprocessingOperations, out relative_Times_1, out relative_Times_2 );
                }
                formulaHelper.AddOperations( cyclePreprocessingOperations );

                List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

                // activePower is used for integrator calculations
                activePower = AddDCPowerCalculations( formulaHelper, cycles, _i_1, _u_1, relative_Times_2/*end of last cycle*/, ref mainMeterConfigSetupInfos );


                // A signal whose channel input is not selected for harmonics is passed to the
                // harmonic step as null.
                IPWFormulaInput current = SelectedHarmonicsFormulas.Contains( currentCustomInputFormulas[0] ) ? _i_1 : null;
                IPWFormulaInput voltage = SelectedHarmonicsFormulas.Contains(voltageCustomInputFormulas[0]) ? _u_1 : null;
                AddSinglePhaseHarmonicAnalysisOperations(formulaHelper,
                    cycles, 
                    current, 
                    voltage,
                    HarmonicsRatedFundamentalFrequency);

                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.asterix );

                // Store all aliases and then set the operation properties because they need the group identifier
                StoreFormula( ref _current_1, _i_1, formulaHelper );
                StoreFormula( ref _voltage_1, _u_1, formulaHelper );
                UpdateOperationProperties( this.ConfigSetup as IPWElectricalConfigSetup, _i_1, _u_1 );

                // Signal types are assigned after the properties have been set on the stored
                // aliases.
                _i_1.SignalType = PWSignalType.Ixid;
                _u_1.SignalType = PWSignalType.Vxid;

                // Deploys the collected operations as one region under Identifier, then returns
                // them copied into a new list before the helper is disposed.
                database.DeployRegion( this.Identifier, formulaHelper.Operations, userDefinedFormulas, false );
                possibleMainMeterConfigSetupInfos = mainMeterConfigSetupInfos;

                return new List<IPWFormulaOperation>( formulaHelper.Operations );
            }
        }
    }


    /// <summary>
    /// MEF-exported descriptor that creates DC1PhaseMM instances and supplies its localized name
    /// and description.
    /// </summary>
    [Export( typeof( IPWMeasurementMethodInfo ) )]
    [Serializable]
    public sealed class DC1PhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        public DC1PhaseMMInfo()
        {
        }

        String IPWMeasurementMethodInfo.Name
        {
            get
            {
                return Resources.IDS_DC_1PHASE_NAME;
            }
        }

        String IPWMeasurementMethodInfo.Description
        {
            get
            {
                return Resources.IDS_DC_1PHASE_DESC;
            }
        }

        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod( IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent )
        {
            return( new DC1PhaseMM( this, powerWizardChannelManager, parent ) );
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get
            {
                return( typeof( DC1PhaseMM ) );
            }
        }

        #region ISerializable.

        /// <summary>
        /// The descriptor has no state, so this constructor reads nothing and GetObjectData writes
        /// nothing.
        /// </summary>
        internal DC1PhaseMMInfo( SerializationInfo info, StreamingContext context )
        {
        }
        void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
        {
        }

        #endregion

    }
}

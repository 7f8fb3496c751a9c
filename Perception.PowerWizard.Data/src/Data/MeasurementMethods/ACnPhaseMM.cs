/*
 * Builds the formula set for an AC measurement with a variable number of phases, and exports a
 * descriptor that creates it. CreateFormulas makes one current alias and one voltage alias per
 * phase. It drives cycle detection from the phase-1 current, then adds power, phase-angle,
 * fundamental, space-vector, harmonic and harmonic-power operations, and deploys them as one
 * region named by the method's Identifier. The aliases it creates are kept in two fields, so
 * UpdateOperationPropertiesRTFDB and CleanupRTFDBFormulas can act on them later. The phase count
 * is read from the setup requirements, and setting it through IPWPhaseChangingMeasurementMethod
 * replaces those requirements and resets the per-phase calibration times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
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
    /// N-phase AC method; phase-count changes go through the explicit
    /// IPWPhaseChangingMeasurementMethod.PhaseCount setter.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class ACnPhaseMM : Perception.PowerWizard.Data.MeasurementMethods.ElectricalMeasurementMethod, IPWPhaseChangingMeasurementMethod
    {
        /// <summary>
        /// Per-phase current aliases (index 0 is phase 1) from the last CreateFormulas; emptied by
        /// CleanupRTFDBFormulas.
        /// </summary>
        List<IPWFormulaInput> _currentAliases = new List<IPWFormulaInput>();
        /// <summary>
        /// Per-phase voltage aliases, kept index-aligned with _currentAliases.
        /// </summary>
        List<IPWFormulaInput> _voltageAliases = new List<IPWFormulaInput>();

        /// <summary>
        /// Starts with four phases; the second requirement argument is false here, while DC1PhaseMM
        /// passes true.
        /// </summary>
        public ACnPhaseMM( IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent )
            : base( measurementMethodInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements( 4, false ) )
        {
        }

        /// <summary>
        /// The same method starting with <paramref name="phaseCount"/> phases (AC1PhaseMMInfo
        /// makes the single-phase one).
        /// </summary>
        public ACnPhaseMM( IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent, int phaseCount )
            : base( measurementMethodInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements( phaseCount, false ) )
        {
        }

        /// <summary>
        /// Deserialization constructor; all restoring is left to the base class, and the alias
        /// lists start empty.
        /// </summary>
        protected ACnPhaseMM( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        /// <summary>
        /// Empties the stored alias lists in place before the base cleanup runs; the
        /// null-conditional calls skip a list that is null.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _currentAliases?.Clear();
            _voltageAliases?.Clear();
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Written into the header comment of the generated formula block, so deployed formulas
        /// show which generator built them.
        /// </summary>
        private string FormulaVersionInformation
        {
            get { return "version 2018 12 17"; }
        }

        protected override Control CreateConnectionDiagram()
        {
            return new NPhaseMM_UserControl(this);
        }

        /// <summary>
        /// The four optional formula groups this method offers; CreateFormulas calls the matching
        /// Add… helpers for phi, fundamental values and the space-vector transforms.
        /// </summary>
        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            var result = new List<PWOptionalFormulas>();
                result.Add( PWOptionalFormulas.PhiOmega );
                result.Add( PWOptionalFormulas.FundamentalValues );
                result.Add( PWOptionalFormulas.SpaceVectorTrans_alpha_beta );
                result.Add( PWOptionalFormulas.SpaceVectorTrans_d_q );
            return result;
        }

        /// <summary>
        /// Reapplies units and colours to the aliases kept from the last CreateFormulas, then lets
        /// the base class do its own update.
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            UpdateOperationProperties( this.ConfigSetup as IPWElectricalConfigSetup, _currentAliases, _voltageAliases );

            base.UpdateOperationPropertiesRTFDB();
        }

        protected override void InitializeCalibrationTime()
        {
            // One NaN entry per phase; with three phases the list is [NaN, NaN, NaN].
            m_CTCalibrationTime = Enumerable.Repeat( Double.NaN, PhaseCount ).ToList();
        }

        /// <summary>
        /// Sets unit, raw-data flag and colour for each phase's aliases; a null config makes it
        /// return at once.
        /// </summary>
        private static void UpdateOperationProperties( IPWElectricalConfigSetup config, List<IPWFormulaInput> currentAliases, List<IPWFormulaInput> voltageAliases )
        {
            if( config == null )
            {
                return;
            }

            // The loop count comes from the current list, so the voltage list must have at least
            // as many entries.
            int phaseCount = currentAliases.Count;
            for( int i = 0; i < phaseCount; i++ )
            {
                // The colour depends on both the phase number and the total, e.g. phase 2 of 3
                // calls GetCurrentNPhase(2, 3).
                GenericFormulaHelper.SetOperationProperties( currentAliases[i], "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase( i+1, phaseCount ), 1.0 );
                GenericFormulaHelper.SetOperationProperties( voltageAliases[i], "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase( i+1, phaseCount ), 1.0 );
            }
        }

        /// <summary>
        /// Generate the formula strings and deploy them
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas( IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<String, Dictionary<String, String>> userDefinedFormulas, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos )
        {
            // The helper collects every operation; they are copied into a new list before the
            // using block disposes it.
            using( GenericFormulaHelper formulaHelper = new GenericFormulaHelper( database.FormulaFactory ) )
            {
                int phaseCount = this.PhaseCount;

                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.asterix );
                formulaHelper.AddComment( "BLOCK formulas N-phase " + FormulaVersionInformation );
                formulaHelper.AddComment( string.Format( "for N = {0}", phaseCount ) );
                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );


                formulaHelper.AddRegionStart( "Variable allocation" );
                formulaHelper.AddComment( "START of Variable allocation" );

                // Each list must hold at least PhaseCount inputs, because they are indexed by
                // phase below.
                IReadOnlyList<IPWFormulaInput> currentInputs = this.ConfigSetup.GetChannelFormulaInputs(PWChannelType.CurrentMeasurement );
                IReadOnlyList<IPWFormulaInput> voltageInputs = this.ConfigSetup.GetChannelFormulaInputs( PWChannelType.VoltageMeasurement );

                List< IPWFormulaInput > i = new List<IPWFormulaInput>();
                List<IPWFormulaInput> u = new List<IPWFormulaInput>();

                for( int k = 0; k < phaseCount; k++ ) 
                {
                    // Alias names are numbered from 1: with Identifier "M" and k = 0 the aliases
                    // are "M.i_1" and "M.u_1".
                    i.Add( formulaHelper.AddAlias( String.Format( "{0}.i_{1}", this.Identifier, (k + 1) ), this.Identifier, currentInputs[k] ) );
                    u.Add( formulaHelper.AddAlias( String.Format( "{0}.u_{1}", this.Identifier, (k + 1) ), this.Identifier, voltageInputs[k] ) );
                }

                
                formulaHelper.AddComment( "END of Variable allocation" );
                formulaHelper.AddRegionEnd( "Variable allocation" );

                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );

                IReadOnlyList<IPWFormulaOperation> cyclePreprocessingOperations = null;
                IPWFormulaInput relative_Times_1 = null;
                IPWFormulaInput relative_Times_2 = null;
                IPWFormulaInput cycles = null;
                // Without a cycle provider, cycles and both relative-time inputs stay null, and a
                // null operation list is passed to AddOperations.
                if( cycleProvider != null )
                {
                    // Cycle detection is driven by the phase-1 current alias.
                    cycles = cycleProvider.GenerateFormulas( database, i[0], out cyclePreprocessingOperations, out relative_Times_1, out relative_Times_2 );
                }
                formulaHelper.AddOperations( cyclePreprocessingOperations );
                
                List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

                List<IPWFormulaInput> currentsRMS;
                List<IPWFormulaInput> voltagesRMS;
                List<IPWFormulaInput> activePowers;
                // Also returns the per-phase RMS and active-power lists that the harmonic power
                // step further down consumes.
                activePower = AddNPhasePowerCalculations(formulaHelper, cycles, i, u, relative_Times_2/*end of last cycle*/, ref mainMeterConfigSetupInfos, out currentsRMS, out voltagesRMS, out activePowers );

                #region N-phase - ADDITIONAL OPERATIONS
                List<IPWFormulaInput> phis;
                AddNPhasePhiCosPhiOperations( formulaHelper, cycles, i, u, false, mainMeterConfigSetupInfos, out phis );

                List<IPWFormulaInput> fundamentalCurrentsRMS;
                List<IPWFormulaInput> fundamentalVoltagesRMS;

                AddNPhaseFundamentalRMSOperations( formulaHelper, cycles, i, u, out fundamentalCurrentsRMS, out fundamentalVoltagesRMS );
                AddNPhaseSpaceVectorTransformationOperations( formulaHelper, i, u );

                #region Only add harmonics if OF is selected
                // Copies of the alias lists, with each phase's entry set to null when its channel
                // input is not selected for harmonics. For example, if only the phase-2 current is
                // selected in a 3-phase setup, the current list becomes [null, i_2, null].
                List<IPWFormulaInput> _currentInputs = new List<IPWFormulaInput>( i );
                List<IPWFormulaInput> _voltageInputs = new List<IPWFormulaInput>( u );

                // the inputs are set to null if they are not in the list of harmonics inputs    
                for( int j = 0; j < currentInputs.Count; j++ )
                {
                    // Membership is tested on the raw channel input, but the entry kept is the
                    // alias built from it.
                    if( !SelectedHarmonicsFormulas.Contains( currentInputs[j] ) )
                        _currentInputs[j] = null;
                }

                for( int j = 0; j < voltageInputs.Count; j++ )
                {
                    if( !SelectedHarmonicsFormulas.Contains( voltageInputs[j] ) )
                        _voltageInputs[j] = null;
                }

                AddNPhaseHarmonicAnalysisOperations( formulaHelper, cycles, _currentInputs, _voltageInputs, this.HarmonicsRatedFundamentalFrequency );
                #endregion

                AddHarmonicPowerAndRMSOperations( formulaHelper, phaseCount, currentsRMS, voltagesRMS, fundamentalCurrentsRMS, fundamentalVoltagesRMS, phis, activePowers );
                #endregion

                formulaHelper.AddCommentSeperator( GenericFormulaHelper.Seperators.asterix );


                // Aliases are stored in the fields first, then their operation properties are set.
                StoreFormula( ref _currentAliases, i, formulaHelper );
                StoreFormula( ref _voltageAliases, u, formulaHelper );
                UpdateOperationProperties( this.ConfigSetup as IPWElectricalConfigSetup, i, u );

                // Marks each phase alias with the Ixid and Vxid signal types after its properties
                // are set.
                for(int irms=0; irms < phaseCount;irms++)
                {
                    i[irms].SignalType = PWSignalType.Ixid;
                    u[irms].SignalType = PWSignalType.Vxid;

                }

                // Deploys every collected operation as one region under this method's Identifier,
                // together with the user-defined formulas.
                database.DeployRegion( this.Identifier, formulaHelper.Operations, userDefinedFormulas, false );
                possibleMainMeterConfigSetupInfos = mainMeterConfigSetupInfos;

                return new List<IPWFormulaOperation>( formulaHelper.Operations );
            }
        }

        /// <summary>
        /// Phase count taken from the NumberOfPhases capability. With no setup requirements it
        /// asserts in debug builds and returns 0, so the per-phase loops do nothing.
        /// </summary>
        private int PhaseCount
        {
            get
            {
                if( this.SetupRequirements != null )
                {
                    return this.SetupRequirements.GetCapability( PWCapsInt.NumberOfPhases );
                }
                else
                {
                    System.Diagnostics.Debug.Assert( false );
                    return 0;
                }
            }
        }

        int IPWPhaseChangingMeasurementMethod.PhaseCount
        {
            get
            {
                return this.PhaseCount;
            }
            set
            {
                // Zero or negative counts are ignored without any notification.
                if( value <= 0 )
                    return; 

                // Setting the current value is a no-op, so no change notifications are raised.
                if( value != this.PhaseCount )
                {
                    // New requirements with the new count; the notifications that follow are
                    // raised here because ChangeSetupRequirements no longer raises them.
                    this.ChangeSetupRequirements( new ElectricalConfigurationSetupRequirements( value, false ) );

                    base.NotifyPropertyChanged( "PhaseCount" );

                    // property changes are no longer notified in ChangeSetupRequirement method
                    base.NotifyPropertyChanged( "PossibleOptionalFormulas" );
                    base.NotifyPropertyChanged( "ConfigSetup" );

                    // Every previous calibration time is discarded and replaced by one NaN per new
                    // phase.
                    this.m_CTCalibrationTime = Enumerable.Repeat( Double.NaN, this.PhaseCount ).ToList();
                }
            }
        }
    }

    /// <summary>
    /// MEF-exported descriptor for the N-phase method; methods it creates start with the four-phase
    /// constructor.
    /// </summary>
    [Export( typeof( IPWMeasurementMethodInfo ) )]
    [Serializable]
    public sealed class ACnPhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        private const String serCycleProviders = "CycleProviderManager.CycleProviders";

        public ACnPhaseMMInfo()
        {
        }

        String IPWMeasurementMethodInfo.Name
        {
            get
            {
                return Resources.IDS_AC_NPHASE_NAME;
            }
        }

        String IPWMeasurementMethodInfo.Description
        {
            get
            {
                return Resources.IDS_AC_NPHASE_DESC;
            }
        }

        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod( IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent )
        {
            return (new ACnPhaseMM( this, powerWizardChannelManager, parent ) );
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get
            {
                return ( typeof( ACnPhaseMM ) );
            }
        }

        #region ISerializable.

        /// <summary>
        /// Stateless like the rest of the descriptor: nothing is read here and nothing is written
        /// by GetObjectData.
        /// </summary>
        internal ACnPhaseMMInfo( SerializationInfo info, StreamingContext context )
        {
        }
        void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
        {
        }

        #endregion
    }
}

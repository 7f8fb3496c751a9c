/*
 * Builds the formulas for a three-phase AC measurement on phase-to-phase (delta) wiring.
 * CreateFormulas aliases three current channels and three line-to-line voltage channels, derives
 * star voltages from them, and then adds RMS, power, phase angle, fundamental, harmonic,
 * space-vector and DQ0 formulas to one database region. The formula inputs held in fields are the
 * shared state. CreateFormulas and AddPhaseToPhaseFundamentalOperations fill them,
 * UpdateOperationPropertiesRTFDB reapplies units and colours from them, CreatePowerMUDataProviders
 * wraps the fundamental power formulas into data providers, and CleanupRTFDBFormulas resets them.
 * The explicit IDQ0Settings and ISpaceVectorSettings members only forward to class members, mostly
 * of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.Win32;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	/// <summary>
	/// Marked serializable and paired with the serialization constructor below, so instances can be
	/// restored through the standard runtime serialization path.
	/// </summary>
	[Serializable]
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	internal class AC3Phase_Phase2PhaseMM : ElectricalMeasurementMethod,
											IDQ0Settings,
											ISpaceVectorSettings
	{
		
		/// <summary>
		/// Alias of the first voltage input channel, named u_12. The next two fields hold the
		/// second and third voltage inputs as u_23 and u_31.
		/// </summary>
		private IPWFormulaInput _voltage_12;
		
		private IPWFormulaInput _voltage_23;
		
		private IPWFormulaInput _voltage_31;
		
		/// <summary>
		/// Per-cycle true RMS of u_12, driven by the cycle frequency formula. The next two fields
		/// hold the same for u_23 and u_31.
		/// </summary>
		private IPWFormulaInput _voltage_rms_12;
		
		private IPWFormulaInput _voltage_rms_23;
		
		private IPWFormulaInput _voltage_rms_31;
		
		/// <summary>
		/// Arithmetic mean of the three phase-to-phase RMS values, published as the sigma U_PP
		/// formula.
		/// </summary>
		private IPWFormulaInput _voltages_sum_pp;
		
		/// <summary>
		/// Alias of the first current input channel, named i_1. The next two fields alias the
		/// second and third inputs.
		/// </summary>
		private IPWFormulaInput _current_1;
		
		private IPWFormulaInput _current_2;
		
		private IPWFormulaInput _current_3;
		
		/// <summary>
		/// Star voltage of phase 1, computed from the phase-to-phase voltages rather than measured.
		/// The next two fields hold phases 2 and 3.
		/// </summary>
		private IPWFormulaInput _voltage_1;
		
		private IPWFormulaInput _voltage_2;
		
		private IPWFormulaInput _voltage_3;
		
		/// <summary>
		/// Fundamental RMS of each phase-to-phase voltage, in the order u_12, u_23, u_31. An empty
		/// list means the phase-to-phase fundamental formulas were not built, and
		/// CreatePowerMUDataProviders then returns no providers.
		/// </summary>
		private List<IPWFormulaInput> _U_funds_xy = new List<IPWFormulaInput>();
		
		/// <summary>
		/// Fundamental RMS currents used by the phase-to-phase power products, one per current
		/// channel.
		/// </summary>
		private List<IPWFormulaInput> _I_funds = new List<IPWFormulaInput>();
		
		/// <summary>
		/// Sum of the three same-index fundamental powers, u_XY times i_X.
		/// </summary>
		private IPWFormulaInput _P_funds_uXY_iX;
		
		/// <summary>
		/// Sum of the three next-index fundamental powers, where u_XY is paired with the following
		/// current channel and the index wraps from the last channel to the first.
		/// </summary>
		private IPWFormulaInput _P_funds_uXY_iY;
		
		/// <summary>
		/// Six fundamental power products: indices 0 to 2 pair voltage i with current i, and
		/// indices 3 to 5 pair voltage i with current i+1 (wrapping). CreatePowerMUDataProviders
		/// relies on this split.
		/// </summary>
		private List<IPWFormulaInput> _P_funds_uXY_iXY = new List<IPWFormulaInput>();
		
		/// <summary>
		/// Total fundamental active power, formed from the two sums above.
		/// </summary>
		private IPWFormulaInput _P_fund;
		
		/// <summary>
		/// Averaged form of the total fundamental power. It takes its operation properties from the
		/// total via CopyOperationProperties.
		/// </summary>
		private IPWFormulaInput _P_fund_Avg;
		
		/// <summary>
		/// Cosine of each fundamental phase angle, using the same six-entry ordering as the power
		/// products.
		/// </summary>
		private List<IPWFormulaInput> _cos_phi_funds_uXY_iXY = new List<IPWFormulaInput>();
		
		/// <summary>
		/// Fundamental phase angles in degrees, six entries in the same same-index then next-index
		/// order.
		/// </summary>
		private List<IPWFormulaInput> _phi_funds_uXY_iXY = new List<IPWFormulaInput>();
		
		/// <summary>
		/// The base receives setup requirements built with a count of 3 and a flag of true.
		/// CreateFormulas indexes inputs 0 to 2 of both the current and voltage channel lists, so
		/// the setup must supply at least three of each.
		/// </summary>
		public AC3Phase_Phase2PhaseMM(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent):         
			base(measurementMethodInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(3, true))
		{ 
		    
		}
		
		/// <summary>
		/// Deserialization constructor. All work is delegated to the base class.
		/// </summary>
		protected AC3Phase_Phase2PhaseMM(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
                base(info, context)
		{
		      
		}
		
		/// <summary>
		/// Drops every stored formula reference so a rebuild starts from scratch. Lists are
		/// replaced with empty lists rather than null, so the Count checks in
		/// CreatePowerMUDataProviders see "not built" instead of failing. The base cleanup runs
		/// last.
		/// </summary>
		internal override void CleanupRTFDBFormulas()
		{
			_voltage_12 = null;
			_voltage_23 = null; 
			_voltage_31 = null; 
			_voltage_rms_12 = null;
			_voltage_rms_23 = null;
			_voltage_rms_31 = null;
			_voltages_sum_pp = null; 
			_current_1 = null;
			_current_2 = null; 
			_current_3 = null;
			_voltage_1 = null; 
			_voltage_2 = null; 
			_voltage_3 = null;
			_U_funds_xy = new List<IPWFormulaInput>();
			_I_funds = new List<IPWFormulaInput>();
			_P_funds_uXY_iX = null;
			_P_funds_uXY_iY = null;
			_P_funds_uXY_iXY = new List<IPWFormulaInput>();
			_P_fund = null;
			_P_fund_Avg = null;
			_cos_phi_funds_uXY_iXY = new List<IPWFormulaInput>();
			_phi_funds_uXY_iXY = new List<IPWFormulaInput>();
			
			base.CleanupRTFDBFormulas();
		}
		
		/// <summary>
		/// Version text embedded in the header comment of the generated formula block, so the
		/// deployed region records which formula layout produced it.
		/// </summary>
		private string FormulaVersionInformation
		{
		    get
		    {
		       return "version 2017 07 18";
		    }
		}

		/// <summary>
		/// The diagram control receives this instance, so it can read the method's current
		/// configuration.
		/// </summary>
		protected override System.Windows.Forms.Control CreateConnectionDiagram()
		{
			return new AC3Phase_Phase2PhaseMM_UserControl(this);
		}

		/// <summary>
		/// Lists the eight optional formula groups this method offers.
		/// AddPhaseToPhaseFundamentalOperations also checks this list before it builds the
		/// phase-to-phase fundamentals.
		/// </summary>
		protected override System.Collections.Generic.IReadOnlyList<Perception.PowerWizard.Interfaces.PWOptionalFormulas> GetPossibleOptionalFormulas()
		{
			var optionalFormulas = new List<PWOptionalFormulas>();
			optionalFormulas.Add(PWOptionalFormulas.ExtendedHarmonics);
			optionalFormulas.Add(PWOptionalFormulas.ExtendedInharmonics);
			optionalFormulas.Add(PWOptionalFormulas.AdditionalVoltageAndCurrentConditioning);
			optionalFormulas.Add(PWOptionalFormulas.VoltageAndCurrentExtremes);
			optionalFormulas.Add(PWOptionalFormulas.ActivePowerExtremes);
			optionalFormulas.Add(PWOptionalFormulas.SpaceVectorAnalysis);
			optionalFormulas.Add(PWOptionalFormulas.PhaseToPhaseFundamentalComponents);
			optionalFormulas.Add(PWOptionalFormulas.DQ0TransformationOfFundamentalComponents);
			return optionalFormulas;
		}

		/// <summary>
		/// Reapplies units, raw-data flags and colours to the stored formulas. Both overloads
		/// return early when the config setup is not electrical, and the base update runs
		/// afterwards.
		/// </summary>
		protected override void UpdateOperationPropertiesRTFDB()
		{
		    UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup, _voltage_12, _voltage_23, _voltage_31, _voltage_rms_12, _voltage_rms_23, _voltage_rms_31, _voltages_sum_pp, _current_1, _current_2, _current_3, _voltage_1, _voltage_2, _voltage_3);
		    UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup, _U_funds_xy, _I_funds, _P_funds_uXY_iXY, _P_funds_uXY_iX, _P_funds_uXY_iY, _P_fund, _P_fund_Avg, _cos_phi_funds_uXY_iXY, _phi_funds_uXY_iXY);
		    base.UpdateOperationPropertiesRTFDB();   
		}
		 
		/// <summary>
		/// Maps voltage channel indices 0, 1 and 2 to the phase-to-phase names that match the alias
		/// suffixes used in CreateFormulas. Any other index raises the fatal assertion and then
		/// falls through to the base implementation.
		/// </summary>
		protected override string GetVoltageChannelName(int index)
		{
			switch (index)
			{
				case 0:
					return "u_12";
				case 1:
					return "u_23";
				case 2:
					return "u_31";
				default:
					percLib32.PERC_ASSERT(true, "Unknown index in GetVoltageChannelName(): " + index.ToString(), Perception.Win32.percLib32.PercSeverity.PERC_ASSERT_FATAL);
					break;
			}
			return base.GetVoltageChannelName(index);
		}

		/// <summary>
		/// One calibration time slot per phase, three in all. Each slot starts as NaN to mark it as
		/// not yet calibrated.
		/// </summary>
		protected override void InitializeCalibrationTime()
		{
			m_CTCalibrationTime = new List<double>() {double.NaN, double.NaN, double.NaN};
		}

		/// <summary>
		/// Builds measurement-unit data providers for the fundamental power. The result is empty
		/// when the fundamental voltage, power or angle lists were never built, or when the
		/// averaging mode matches none of the branches. Otherwise exactly two providers are added:
		/// the combined power provider and an absolute-value wrapper around it.
		/// </summary>
		protected override System.Collections.Generic.IReadOnlyList<Perception.PowerWizard.Interfaces.IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower)
		{
		    var powerDataProviders = new List<IPWDataProvider>();
		    
		    // Guards against a cleaned-up or never-built state. After CleanupRTFDBFormulas the
		    // lists are empty, so this path yields an empty result instead of an index failure
		    // below.
		    if ((_U_funds_xy == null) ||(_U_funds_xy.Count == 0) || (_P_funds_uXY_iXY == null) || (_P_funds_uXY_iXY.Count == 0)
		    || (_phi_funds_uXY_iXY == null) || (_phi_funds_uXY_iXY.Count == 0))
		    {
		        return powerDataProviders;
		    }
		    
		    List<IPWDataProvider> I_funds = Convert(_I_funds);
		    // uAB_funds keeps the natural voltage order U12, U23, U31. uCD_funds on the next line
		    // rotates it to U31, U12, U23 for use with the next-index products.
		    List<IPWDataProvider>  uAB_funds = new List<IPWDataProvider>(){_U_funds_xy[(int)PWPhase.Phase_1] as  IPWDataProvider, _U_funds_xy[(int)PWPhase.Phase_2] as  IPWDataProvider, _U_funds_xy[(int)PWPhase.Phase_3] as IPWDataProvider};
            List<IPWDataProvider>  uCD_funds = new List<IPWDataProvider>(){_U_funds_xy[(int)PWPhase.Phase_3] as  IPWDataProvider, _U_funds_xy[(int)PWPhase.Phase_1] as  IPWDataProvider, _U_funds_xy[(int)PWPhase.Phase_2] as  IPWDataProvider};
            // Indices 0 to 2 of the six-entry power and angle lists hold the same-index pairs, and
            // the literal indices 3 to 5 hold the next-index pairs. Both orders are produced by
            // AddPhaseToPhaseFundamentalOperations.
            List<IPWDataProvider>  p_uAB_iA_funds = new List<IPWDataProvider>(){_P_funds_uXY_iXY[(int)PWPhase.Phase_1] as  IPWDataProvider, _P_funds_uXY_iXY[(int)PWPhase.Phase_2] as  IPWDataProvider, _P_funds_uXY_iXY[(int)PWPhase.Phase_3] as IPWDataProvider};
            List<IPWDataProvider>  p_uCB_iA_funds = new List<IPWDataProvider>(){_P_funds_uXY_iXY[3] as  IPWDataProvider, _P_funds_uXY_iXY[4] as  IPWDataProvider, _P_funds_uXY_iXY[5] as IPWDataProvider};
            List<IPWDataProvider>  phi_uAB_iA_funds = new List<IPWDataProvider>(){_phi_funds_uXY_iXY[(int)PWPhase.Phase_1] as  IPWDataProvider, _phi_funds_uXY_iXY[(int)PWPhase.Phase_2] as  IPWDataProvider, _phi_funds_uXY_iXY[(int)PWPhase.Phase_3] as IPWDataProvider};
            List<IPWDataProvider>  phi_uCB_iA_funds = new List<IPWDataProvider>(){_phi_funds_uXY_iXY[3] as  IPWDataProvider, _phi_funds_uXY_iXY[4] as  IPWDataProvider, _phi_funds_uXY_iXY[5] as IPWDataProvider};

            
            if(Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RelativeAveragedType_I)
            {
                IPWMUDataProvider PH_U_CD_i_X_AVG = new ElectricalMUDataProviderRel(_P_funds_uXY_iX as IPWDataProvider, p_uAB_iA_funds,  I_funds, uAB_funds,  phi_uAB_iA_funds, _cycleFreq as IPWDataProvider, this, 0);
                IPWMUDataProvider PH_U_CD_i_X_AVG1 = new ElectricalMUDataProviderRel(_P_funds_uXY_iY as IPWDataProvider, p_uCB_iA_funds, I_funds, uCD_funds, phi_uCB_iA_funds, _cycleFreq as IPWDataProvider, this, 0);
                IPWMUDataProvider dp3 = new MultiplePowerMUDataProviderRel(_P_fund as IPWDataProvider, new List<IPWMUDataProvider>(){PH_U_CD_i_X_AVG, PH_U_CD_i_X_AVG1}, this);
                powerDataProviders.Add(dp3);

                IPWMUDataProvider dp3_abs = new MUDataProviderAbs(_P_fund as IPWDataProvider, dp3);
                powerDataProviders.Add(dp3_abs);            

            }
            else if(Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RMS || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.MEAN)
            {
                // In RMS and MEAN modes, the combined provider and its absolute wrapper are tied
                // to the averaged fundamental power _P_fund_Avg.
                IPWMUDataProvider PH_U_CD_i_X_AVG = new AverageElectricalMUDataProviderRel(_P_funds_uXY_iX as IPWDataProvider, _P_funds_uXY_iX as IPWDataProvider, p_uAB_iA_funds,  I_funds, uAB_funds,  phi_uAB_iA_funds, _cycleFreq as IPWDataProvider, this, 0);
                IPWMUDataProvider PH_U_CD_i_X_AVG1 = new AverageElectricalMUDataProviderRel(_P_funds_uXY_iY as IPWDataProvider, _P_funds_uXY_iY as IPWDataProvider, p_uCB_iA_funds, I_funds, uCD_funds, phi_uCB_iA_funds, _cycleFreq as IPWDataProvider, this, 0);
                IPWMUDataProvider dp3 = new AverageMultiplePowerMUDataProviderRel(_P_fund_Avg as IPWDataProvider, _P_fund as IPWDataProvider, new List<IPWMUDataProvider>(){PH_U_CD_i_X_AVG, PH_U_CD_i_X_AVG1}, this);
                powerDataProviders.Add(dp3);

                IPWMUDataProvider dp3_abs = new MUDataProviderAbs(_P_fund_Avg as IPWDataProvider, dp3);
                powerDataProviders.Add(dp3_abs);  
            }
            else if(Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RelativeAveragedType_R || Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Collective)
            {
                // Relative type R and Collective modes use the averaging provider types but pass
                // the non-averaged _P_fund in both the averaged and raw positions.
                IPWMUDataProvider PH_U_CD_i_X_AVG = new AverageElectricalMUDataProviderRel(_P_funds_uXY_iX as IPWDataProvider, _P_funds_uXY_iX as IPWDataProvider, p_uAB_iA_funds,  I_funds, uAB_funds,  phi_uAB_iA_funds, _cycleFreq as IPWDataProvider, this, 0);
                IPWMUDataProvider PH_U_CD_i_X_AVG1 = new AverageElectricalMUDataProviderRel(_P_funds_uXY_iY as IPWDataProvider, _P_funds_uXY_iY as IPWDataProvider, p_uCB_iA_funds, I_funds, uCD_funds, phi_uCB_iA_funds, _cycleFreq as IPWDataProvider, this, 0);
                IPWMUDataProvider dp3 = new AverageMultiplePowerMUDataProviderRel(_P_fund as IPWDataProvider, _P_fund as IPWDataProvider, new List<IPWMUDataProvider>(){PH_U_CD_i_X_AVG, PH_U_CD_i_X_AVG1}, this);
                powerDataProviders.Add(dp3);

                IPWMUDataProvider dp3_abs = new MUDataProviderAbs(_P_fund as IPWDataProvider, dp3);
                powerDataProviders.Add(dp3_abs);              
            }
            return powerDataProviders;
		}

		/// <summary>
		/// Checks that the given phase side of a signal type is assigned to Recorder1. PhaseSide is
		/// one-based and is converted to a zero-based index. On success it returns true with Reason
		/// left null; each failure path sets a specific problem type.
		/// </summary>
		public override bool ValidatePhaseSideMURecorder(Perception.PowerWizard.Interfaces.PWSignalType SignalType, int PhaseSide, out System.Nullable<Perception.Interfaces.ProblemType> Reason)
		{
			Reason = null;
			
			// Without a config setup there is nothing to validate, so the setup is reported as
			// incomplete.
			if (this.ConfigSetup == null)
			{
				Reason = Perception.Interfaces.ProblemType.COMMSERVER_SETUPREADER_INCOMPLETE;
				return false;
			}

            int phaseIndex = PhaseSide - 1;
            

			IReadOnlyList<RecorderType> recorders;
			
			if (MURecorders.TryGetValue(SignalType, out recorders))
			{
				// Any recorder other than Recorder1 fails with the output-type problem, so only
				// Recorder1 passes this method.
				if (recorders[phaseIndex] != RecorderType.Recorder1)
				{
					Reason = Perception.Interfaces.ProblemType.MU_RECORDER_OUTPUT_TYPE_NOT_SET;
					return false;
				}
				else
				{
					if (recorders[phaseIndex] == RecorderType.RecorderUndefined)
					{
						Reason = Perception.Interfaces.ProblemType.COMMSERVER_SETUPREADER_INCOMPLETE;
						return false;
					}
				}
			}
			else
			{
				// A signal type with no recorder list at all counts as an incomplete setup.
				Reason = Perception.Interfaces.ProblemType.COMMSERVER_SETUPREADER_INCOMPLETE;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Applies unit, raw-data flag and display colour to the phase-to-phase, star and current
		/// formulas. Colours are picked by phase number out of three, and the collective voltage
		/// uses the single-phase colour (1 of 1). The caller must pass formulas in the parameter
		/// order shown.
		/// </summary>
		private static void UpdateOperationProperties(IPWElectricalConfigSetup config,
													  IPWFormulaInput voltage_12,
		                                              IPWFormulaInput voltage_23,
		                                              IPWFormulaInput voltage_31,
		                                              IPWFormulaInput voltage_rms_12,
		                                              IPWFormulaInput voltage_rms_23,
		                                              IPWFormulaInput voltage_rms_31,
		                                              IPWFormulaInput voltages_sum_pp,
		                                              IPWFormulaInput current_1,
		                                              IPWFormulaInput current_2,
		                                              IPWFormulaInput current_3,
		                                              IPWFormulaInput voltage_1,
		                                              IPWFormulaInput voltage_2,
		                                              IPWFormulaInput voltage_3)
		{
			if (config == null)
				return;
			GenericFormulaHelper.SetOperationProperties(voltage_12, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
		    GenericFormulaHelper.SetOperationProperties(voltage_23, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
		    GenericFormulaHelper.SetOperationProperties(voltage_31, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
		    GenericFormulaHelper.SetOperationProperties(voltage_rms_12, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
		    GenericFormulaHelper.SetOperationProperties(voltage_rms_23, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
		    GenericFormulaHelper.SetOperationProperties(voltage_rms_31, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
		    GenericFormulaHelper.SetOperationProperties(voltages_sum_pp, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 1));

			GenericFormulaHelper.SetOperationProperties(current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3));
		    GenericFormulaHelper.SetOperationProperties(current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3));
		    GenericFormulaHelper.SetOperationProperties(current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3));

		    GenericFormulaHelper.SetOperationProperties(voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
		    GenericFormulaHelper.SetOperationProperties(voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
		    GenericFormulaHelper.SetOperationProperties(voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
		}
		
		/// <summary>
		/// Applies properties to the fundamental formulas. Voltage and current colours follow list
		/// position, so index 0 of a three-entry list gets colour 1 of 3. Angles are in degree with
		/// the PHI colour, the three power formulas share the single-phase power colour, and the
		/// averaged power copies the settings of P_fund.
		/// </summary>
		private static void UpdateOperationProperties(IPWElectricalConfigSetup config,
		                                              List<IPWFormulaInput> U_funds_xy,
		                                              List<IPWFormulaInput> I_funds,
		                                              List<IPWFormulaInput> P_funds_uXY_iXY,
		                                              IPWFormulaInput P_funds_uXY_iX,
		                                              IPWFormulaInput P_funds_uXY_iY,
		                                              IPWFormulaInput P_fund,
		                                              IPWFormulaInput  P_fund_Avg,
		                                              List<IPWFormulaInput> cos_phi_funds_uXY_iXY,
		                                              List<IPWFormulaInput> phi_funds_uXY_iXY)
		{
			if (config == null)
				return;
		    
		    // The loops run over whatever the lists hold, so lists emptied by CleanupRTFDBFormulas
		    // simply get no properties.
		    for (int index = 0; index < U_funds_xy.Count; ++index)
		    {
		        GenericFormulaHelper.SetOperationProperties(U_funds_xy[index], "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(index + 1, U_funds_xy.Count));
		    }
		    
		    for (int index = 0; index < I_funds.Count; ++index)
		    {
		        GenericFormulaHelper.SetOperationProperties(I_funds[index], "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(index + 1, I_funds.Count));
		    }
		    
		    for (int index = 0; index < phi_funds_uXY_iXY.Count; ++index)
		    {
		        GenericFormulaHelper.SetOperationProperties(phi_funds_uXY_iXY[index], "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.PHI);
		    } 

		    GenericFormulaHelper.SetOperationProperties(P_funds_uXY_iX, "W", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetActivePowerNPhase(1, 1));
		    GenericFormulaHelper.SetOperationProperties(P_funds_uXY_iY, "W", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetActivePowerNPhase(1, 1));
		    GenericFormulaHelper.SetOperationProperties(P_fund, "W", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetActivePowerNPhase(1, 1));
		    // Copying from P_fund instead of setting properties again keeps the averaged power's
		    // unit and colour identical to the total.
		    GenericFormulaHelper.CopyOperationProperties(P_fund_Avg, P_fund);
		}
         /// Implement IDQ0Settings
        
        bool IDQ0Settings.IsMechanicalReferenceAngle
        {
            get
            {
                // Each explicit interface member forwards straight to the class member of the same
                // name, with no validation or conversion.
                return IsMechanicalReferenceAngle;
            }
            set
            {
                IsMechanicalReferenceAngle = value;
            }
        }
        
        IMechanicalConnectorProperties IDQ0Settings.SelectedMechanicalConnectorProperties
        {
        	get
        	{
        		return SelectedMechanicalConnectorProperties;
        	}
        	
        	set
        	{
        		SelectedMechanicalConnectorProperties = value;
        	}
        }
        
        IReadOnlyList<IMechanicalConnectorProperties> IDQ0Settings.ValidMechanicalConnectors
        {
        	get
        	{
        		return ValidMechanicalConnectors;
        	}
        }
        
        IReadOnlyList<IPWFormulaOperation> IDQ0Settings.AllOtherAngleFormulas
        {
            get
            {
                return AllOtherAngleFormulas;
            }
        }
        
        IPWFormulaOperation IDQ0Settings.SelectedOtherFormula
        {
        	get
        	{
        		return SelectedOtherFormula;
        	}
        	set
        	{
        		SelectedOtherFormula = value;
        	}
        }
        
        bool IDQ0Settings.AlignAxis
        {
            get
            {
                return AlignAxis;
            }
            set
            {
                AlignAxis = value;
            }
        }
        
        bool IDQ0Settings.ComputeDQVoltages
        {
            get
            {
                return ComputeDQVoltages;
            }
            set
            {
                ComputeDQVoltages = value;
            }
        }
         
        bool IDQ0Settings.ComputeDQCurrents
        {
            get
            {
                return ComputeDQCurrents;
            }
            set
            {
                ComputeDQCurrents = value;
            }
        }
    
        bool IDQ0Settings.ComputeZeroVoltages
        {
            get
            {
                return ComputeZeroVoltages;
            }
            set
            {
                ComputeZeroVoltages = value;
            }
        }
    
        bool IDQ0Settings.ComputeZeroCurrents
        {
            get
            {
                return ComputeZeroCurrents;
            }
            set
            {
                ComputeZeroCurrents = value;
            }
        }
        
        bool IDQ0Settings.ComputeMean
        {
            get
            {
                return ComputeMean;
            }
            set
            {
                ComputeMean = value;
            }
        }
        
        bool IDQ0Settings.IsInvalidSetup
        {
            get
            {
                return IsInvalidSetup;
            }
        }
        
        /// <summary>
        /// The interface's InvalidSetupReason is served by InvalidReferenceAngleReason, which is
        /// the one DQ0 member whose name differs from its source.
        /// </summary>
        InvalidDQ0SetupReason IDQ0Settings.InvalidSetupReason
        {
            get
            {
                return InvalidReferenceAngleReason;
            }
        }
        
        /// Implement ISpaceVectorSettings
        bool ISpaceVectorSettings.CalculateCurrentAlpha
        {
            get
            {
                return CalculateCurrentAlpha;
            }
           set
            {
                CalculateCurrentAlpha = value;
            }
        }

        /// <summary>
        /// Like the other space-vector flags, this only forwards to the class member of the same
        /// name.
        /// </summary>
        bool ISpaceVectorSettings.CalculateCurrentBeta
        {
            get
            {
                return CalculateCurrentBeta;
            }
           set
            {
                CalculateCurrentBeta = value;
            }
        }

        bool ISpaceVectorSettings.CalculateCurrentAngle
        {
            get
            {
                return CalculateCurrentAngle;
            }
           set
            {
                CalculateCurrentAngle = value;
            }
        }

        bool ISpaceVectorSettings.CalculateVoltageAngle
        {
            get
            {
                return CalculateVoltageAngle;
            }
           set
            {
                CalculateVoltageAngle = value;
            }
        }
        /// <summary>
        /// Builds the complete formula set in a fixed order: aliases, cycle formulas, star
        /// voltages, RMS, phase powers, angles, fundamentals, space vector, DQ0, harmonics and
        /// phase-to-phase fundamentals. It then stores the key formulas in fields, sets properties
        /// and signal types, and deploys everything as one region under Identifier. Later steps
        /// consume earlier outputs, so the order must be kept.
        /// </summary>
        protected override System.Collections.Generic.IReadOnlyList<Perception.PowerWizard.Interfaces.IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, Dictionary<string, Dictionary<string, string>> userDefinedFormulas, out IPWFormulaInput activePower, out System.Collections.Generic.IReadOnlyList<Perception.PowerWizard.Interfaces.IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)

		{
		    using (var formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
		    {
		        formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
		        formulaHelper.AddComment("BLOCK formulas AC3 PP " + FormulaVersionInformation);
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
				formulaHelper.AddRegionStart("Variable allocation");
                formulaHelper.AddComment("START of Variable allocation");
                // Current and voltage inputs 0 to 2 are aliased by position, so channel order in
                // the setup decides which physical channel becomes i_1 or u_12.
                var inputCurrents = ConfigSetup.GetChannelFormulaInputs(PWChannelType.CurrentChannel);
                var inputVoltages = ConfigSetup.GetChannelFormulaInputs(PWChannelType.VoltageChannel);
                var current_1 = formulaHelper.AddAlias(Identifier + ".i_1", Identifier, inputCurrents[0]);
                var current_2 = formulaHelper.AddAlias(Identifier + ".i_2", Identifier, inputCurrents[1]);
                var current_3 = formulaHelper.AddAlias(Identifier + ".i_3", Identifier, inputCurrents[2]);
                var voltage_12 = formulaHelper.AddAlias(Identifier + ".u_12", Identifier, inputVoltages[0]);
                var voltage_23 = formulaHelper.AddAlias(Identifier + ".u_23", Identifier, inputVoltages[1]);
                var voltage_31 = formulaHelper.AddAlias(Identifier + ".u_31", Identifier, inputVoltages[2]);
				formulaHelper.AddComment("END of Variable allocation");
				formulaHelper.AddRegionEnd("Variable allocation");
		        formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

		        
		        IReadOnlyList<IPWFormulaOperation> connectionOperations = null;

		        IPWFormulaInput cycleMaster = null;
                IPWFormulaInput cycleTime = null;
                // When cycleProvider is null, cycleFreq and the out values stay null, and every
                // later cycle-based formula receives a null frequency input. The cycle detection
                // is driven from current_1.
                IPWFormulaInput cycleFreq = cycleProvider?.GenerateFormulas(database, current_1, out connectionOperations, out cycleMaster, out cycleTime);

                formulaHelper.AddOperations(connectionOperations);
                
				formulaHelper.AddRegionStart("Voltage transformation Triangle to Star");
                formulaHelper.AddComment("START of Voltage transformation Triangle to Star");
                
		            // Delta-to-star conversion: u_1 = (u_12 - u_31) / 3. With u_12 = u_1 - u_2 and
		            // u_31 = u_3 - u_1, the difference is 2u_1 - u_2 - u_3, which equals 3u_1 when
		            // the star voltages sum to zero. For example, u_1 = 100, u_2 = -50 and u_3 =
		            // -50 give u_12 = 150, u_31 = -150 and u_1 = 300 / 3 = 100.
		            var voltageSum = formulaHelper.CreateSubtract(voltage_12, voltage_31);
		            var voltage_1 = formulaHelper.AddDivide(Identifier + ".u_1", Identifier, voltageSum, 3);
		            
		            var voltageSum2 = formulaHelper.CreateSubtract(voltage_23, voltage_12);
		            var voltage_2 = formulaHelper.AddDivide(Identifier + ".u_2", Identifier, voltageSum2, 3);
		            
		            var voltageSum3 = formulaHelper.CreateSubtract(voltage_31, voltage_23);
		            var voltage_3 = formulaHelper.AddDivide(Identifier + ".u_3", Identifier, voltageSum3, 3);

                formulaHelper.AddComment("END of Voltage transformation Triangle to Star");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                // Calculate the True RMS Values for the phase to phase voltages
                formulaHelper.AddComment("START of Computing the True RMS voltage signals Phase to Phase");

                var voltage_rms_12 = formulaHelper.AddCycleRMS(Identifier + ".U_12", Identifier, voltage_12, cycleFreq);
                var voltage_rms_23 = formulaHelper.AddCycleRMS(Identifier + ".U_23", Identifier, voltage_23, cycleFreq);
                var voltage_rms_31 = formulaHelper.AddCycleRMS(Identifier + ".U_31", Identifier, voltage_31, cycleFreq);
                formulaHelper.AddComment("Computing the mean(or collective) voltage");
				
                // Mean of the three RMS values. For example, 400, 410 and 390 V give 1200 / 3 =
                // 400 V.
                var voltagesSum = formulaHelper.CreateSum(voltage_rms_12, voltage_rms_23, voltage_rms_31);
                var collectiveVoltage = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.SIGMA + "_U_PP", Identifier, voltagesSum, 3);

                formulaHelper.AddComment("END of Computing the True RMS voltage signals Phase to Phase");
				formulaHelper.AddRegionEnd("Voltage transformation Triangle to Star");
				
				// Each of the phase power and angle helpers below adds to this one list, which
				// CreateFormulas returns as possibleMainMeterConfigSetupInfos.
				var possibleElectricalMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
				
				#region Phase Phase

				//Calculate phase active power for phase phase formulas

                List<IPWFormulaInput> activePower_uXY_iX_funds;
                List<IPWFormulaInput> activePower_uXY_iY_funds;
                List<IPWFormulaInput> activePower_total_fund;

                // The star voltages, not the measured phase-to-phase voltages, feed the power
                // calculation. Its returned total becomes the activePower out value.
                IPWFormulaInput activePower_U12_I1_total_AB = 
                    AddTreePhasePowerCalculations(formulaHelper, cycleFreq,
                                                  current_1, voltage_1, current_2, voltage_2, current_3, voltage_3, cycleTime,
                                                  in possibleElectricalMainMeterConfigSetupInfos, out activePower_uXY_iX_funds, out activePower_uXY_iY_funds, out activePower_total_fund);
                // Save the total active phase to phase power formula for transfer
                activePower = activePower_U12_I1_total_AB;
                
                List<IPWFormulaInput> phi_funds_uXY_iXY;
                AddThreePhasePhiCosPhiOperations(formulaHelper, cycleFreq,
                                                 current_1, voltage_1, current_2, voltage_2, current_3, voltage_3,
                                                 in possibleElectricalMainMeterConfigSetupInfos, out phi_funds_uXY_iXY);
                
                List<IPWFormulaInput> U_funds_xy, I_funds;
                AddThreePhaseFundamentalRMSOperations(formulaHelper, cycleFreq,
                                                      current_1, voltage_1, current_2, voltage_2, current_3, voltage_3,
                                                      out U_funds_xy, out I_funds);
                
                //Space vector transformation
                
                AddThreePhaseSpaceVectorTransformationOperations(formulaHelper,
                                                                 current_1, current_2, current_3,
                                                                 voltage_1, voltage_2, voltage_3);
                AddThreePhaseDQ0TransformationOperations(formulaHelper,
                                                         current_1, current_2, current_3,
                                                         voltage_1, voltage_2, voltage_3, cycleFreq);

                //harmonics calculations
                var currents = new List<IPWFormulaInput>() { current_1, current_2, current_3 };
                var voltages = new List<IPWFormulaInput>() { voltage_1, voltage_2, voltage_3 };
                	
                // A current or voltage is left out of the harmonic analysis by setting its slot to
                // null when its input channel is not among SelectedHarmonicsFormulas. The check
                // uses the input channel, but the slot it clears holds the alias or derived star
                // voltage at the same index.
                for(int i = 0; i < inputCurrents.Count; ++i)
					if (!SelectedHarmonicsFormulas.Contains(inputCurrents[i]))
						currents[i] = null;
				
				for(int i = 0; i < inputVoltages.Count; ++i)
					if (!SelectedHarmonicsFormulas.Contains(inputVoltages[i]))
						voltages[i] = null;

                AddNPhaseHarmonicAnalysisOperations(formulaHelper, cycleFreq,
                                                    currents: currents,
                                                    voltages: voltages,
                                                    HarmonicsRatedFundamentalFrequency);

                //Harmonic power and RMS calculation
                AddHarmonicPowerAndRMSOperations(formulaHelper, 3, activePower_uXY_iX_funds, activePower_uXY_iY_funds, U_funds_xy, I_funds, phi_funds_uXY_iXY, activePower_total_fund);
                
                // The raw input channel lists and the fundamental list from the RMS step are
                // passed here. This call fills the fundamental fields that
                // CreatePowerMUDataProviders reads later.
                AddPhaseToPhaseFundamentalOperations(formulaHelper, cycleFreq,
                                                    inputCurrents, inputVoltages,
                                                    U_funds_xy);
                
				#endregion
				
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

		        // These fields are read later by UpdateOperationPropertiesRTFDB, so they must
		        // match what is deployed below.
		        StoreFormula(ref _voltage_12, voltage_12, formulaHelper);
		        StoreFormula(ref _voltage_23, voltage_23, formulaHelper);
		        StoreFormula(ref _voltage_31, voltage_31, formulaHelper);
		        StoreFormula(ref _voltage_rms_12, voltage_rms_12, formulaHelper);
		        StoreFormula(ref _voltage_rms_23, voltage_rms_23, formulaHelper);
		        StoreFormula(ref _voltage_rms_31, voltage_rms_31, formulaHelper);
		        StoreFormula(ref _voltages_sum_pp, collectiveVoltage, formulaHelper);
		        StoreFormula(ref _current_1, current_1, formulaHelper);
		        StoreFormula(ref _current_2, current_2, formulaHelper);
		        StoreFormula(ref _current_3, current_3, formulaHelper);
		        StoreFormula(ref _voltage_1, voltage_1, formulaHelper);
		        StoreFormula(ref _voltage_2, voltage_2, formulaHelper);
		        StoreFormula(ref _voltage_3, voltage_3, formulaHelper);

                StoreFormula(ref _cycleFreq, cycleTime, formulaHelper);

				UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup, voltage_12, voltage_23, voltage_31, voltage_rms_12, voltage_rms_23, voltage_rms_31, collectiveVoltage, current_1, current_2, current_3, voltage_1, voltage_2, voltage_3);
		        // Measured phase-to-phase inputs are tagged as Voltage, while the derived star
		        // voltages are tagged InternalVoltage, which keeps the two kinds apart.
		        current_1.SignalType = PWSignalType.Current;
		        current_2.SignalType = PWSignalType.Current;
		        current_3.SignalType = PWSignalType.Current;
		        voltage_12.SignalType = PWSignalType.Voltage;
		        voltage_23.SignalType = PWSignalType.Voltage;
		        voltage_31.SignalType = PWSignalType.Voltage;
		        voltage_1.SignalType = PWSignalType.InternalVoltage;
		        voltage_2.SignalType = PWSignalType.InternalVoltage;
		        voltage_3.SignalType = PWSignalType.InternalVoltage;
		        
		        // The region is deployed together with any user-defined formulas. The returned
		        // list is a new copy of the helper's operations.
		        database.DeployRegion(Identifier, formulaHelper.Operations, userDefinedFormulas);
		        possibleMainMeterConfigSetupInfos = possibleElectricalMainMeterConfigSetupInfos;

		        return new List<IPWFormulaOperation>(formulaHelper.Operations);
		    }
		}
		
		/// <summary>
		/// Adds fundamental RMS, phase angle, cosine and power formulas for the phase-to-phase
		/// pairs, then stores them in fields. It exits without adding anything when the optional
		/// group is turned off or not offered, or when any current or voltage recorder is not
		/// Recorder1. If the fundamental currents list passed in is null or empty, it also builds
		/// the current fundamentals itself.
		/// </summary>
		protected void AddPhaseToPhaseFundamentalOperations(GenericFormulaHelper formulaHelper,
                                                           IPWFormulaInput cycleMaster,
                                                           IReadOnlyList<IPWFormulaInput> currents,
                                                           IReadOnlyList<IPWFormulaInput> voltages_xy,
                                                           List<IPWFormulaInput> I_funds)
		{
			if (formulaHelper == null)
                return;

            var powerMUInfo = this;

            if (powerMUInfo == null)
                return;
            
			// If OptionalFormulas is null, the comparison is null == false, which is false, so a
			// missing list does not stop the build. Only a list without the entry does. The same
			// holds for the next check.
			if (powerMUInfo.OptionalFormulas?.Contains(PWOptionalFormulas.PhaseToPhaseFundamentalComponents) == false)
				return;

			if (powerMUInfo.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.PhaseToPhaseFundamentalComponents) == false)
				return;

            foreach (var r in MURecorders[PWSignalType.Current])
			{
				if (r != RecorderType.Recorder1)
					return;
			}
				
			foreach (var r in MURecorders[PWSignalType.Voltage])
			{
				if (r != RecorderType.Recorder1)
					return;
			}
				
			var steadyState = false;

			// The flag records which region was opened, so the matching region end name is used
			// further down.
			if(I_funds == null || I_funds.Count == 0)
			{
			    steadyState = true;
    		    formulaHelper.AddRegionStart("U, I, Phi and Power Phase to phase fundamental RMS");
    		    formulaHelper.AddComment("START of Computing the RMS current signals of the fundamentals");

    		    I_funds = new List<IPWFormulaInput>();
                // A 10.0 minimum frequency alias is created and stored only on this path. The
                // other path passes whatever _min_fundrms_frequency_alias already holds to the
                // fundamental formulas.
                var minimum = 10.0;
                var minRefFrequency= formulaHelper.AddAlias(Identifier + ".Min_fundrms_frequency", Identifier, minimum);
                StoreFormula(ref _min_fundrms_frequency_alias, minRefFrequency, formulaHelper);
                
                for (int i = 0; i < currents.Count; ++i)
                {
                    // The name suffix is the text after the first underscore of the channel's user
                    // name, so a name such as x_2 yields 2. A name without an underscore gives
                    // IndexOf -1 plus 1, which keeps the whole name.
                    var suffix = (currents[i] as IPWChannel).UserName.Substring((currents[i] as IPWChannel).UserName.IndexOf("_") + 1);
                    var i_fund = formulaHelper.AddCycleFundamentalRMS(Identifier + ".I_fund_" + suffix, Identifier, currents[i], cycleMaster, _min_fundrms_frequency_alias);
                    i_fund.SignalType = PWSignalType.CurrentFunds;
                    I_funds.Add(i_fund);
                }
			
                formulaHelper.AddComment("END of Computing the RMS current signals of the fundamentals");
			}
			else
			{
			    steadyState = false;
			    formulaHelper.AddRegionStart("U, Phi and Power Phase to phase fundamental RMS");
			}
            
    		var U_funds_xy = new List<IPWFormulaInput>();
    		var phi_funds_uXY_iXY = new List<IPWFormulaInput>();
    		var cos_phi_funds_uXY_iXY = new List<IPWFormulaInput>();
    		var P_funds_uXY_iXY = new List<IPWFormulaInput>();
            
            formulaHelper.AddComment("START of Computing the RMS phase to phase voltage signals of the fundamentals");
            
            for (int i = 0; i < voltages_xy.Count; ++i)
            {
                // The suffix is the text after "u_" in the post-processing expression, for example
                // 12 from an expression ending in u_12. Without "u_", IndexOf -1 plus 2 drops only
                // the first character.
                var suffix = voltages_xy[i].PostProcessingExpression.Substring(voltages_xy[i].PostProcessingExpression.IndexOf("u_") + 2);
                var u_fund = formulaHelper.AddCycleFundamentalRMS(Identifier + ".U_fund_" + suffix, Identifier, voltages_xy[i], cycleMaster, _min_fundrms_frequency_alias);
                U_funds_xy.Add(u_fund);
            }

            formulaHelper.AddComment("END of Computing the RMS phase to phase voltage signals of the fundamentals");
            
            formulaHelper.AddComment("START of Computing the phase to phase phi and cos phi of the fundamentals");
            
            // First angle group: each voltage is paired with the current of the same index, giving
            // entries 0 to 2.
            for (int i = 0; i < voltages_xy.Count; ++i)
            {
                var suffix_voltage = voltages_xy[i].PostProcessingExpression.Substring(voltages_xy[i].PostProcessingExpression.IndexOf("u_") + 2);
                var suffiux_current = currents[i].PostProcessingExpression.Substring(currents[i].PostProcessingExpression.IndexOf("i_") + 2);
                var phi_fund = formulaHelper.AddCycleFundamentalPhase(Identifier + "." + SpecialCharactersAndNames.PHI  + "_fund_u" + suffix_voltage + "_i" + suffiux_current, Identifier, voltages_xy[i], currents[i], cycleMaster, _min_fundrms_frequency_alias);
                phi_funds_uXY_iXY.Add(phi_fund);
            }
            
            // Second angle group: each voltage is paired with the next current, and the index
            // wraps from the last channel to the first. With three channels, i = 2 gives j = 0, so
            // the pairs are (0,1), (1,2) and (2,0), stored as entries 3 to 5.
            for (int i = 0; i < voltages_xy.Count; ++i)
            {
                var suffix_voltage = voltages_xy[i].PostProcessingExpression.Substring(voltages_xy[i].PostProcessingExpression.IndexOf("u_") + 2);
                int j = i + 1;
                if(j >= currents.Count)
                    j = 0;
                
                var suffiux_current = currents[j].PostProcessingExpression.Substring(currents[j].PostProcessingExpression.IndexOf("i_") + 2);
                var phi_fund = formulaHelper.AddCycleFundamentalPhase(Identifier + "." + SpecialCharactersAndNames.PHI  + "_fund_u" + suffix_voltage + "_i" + suffiux_current, Identifier, voltages_xy[i], currents[j], cycleMaster, _min_fundrms_frequency_alias);
                phi_funds_uXY_iXY.Add(phi_fund);
            }
            
            for (int i = 0; i < phi_funds_uXY_iXY.Count; ++i)
            {
                // Adding 6, the length of "_fund_", keeps the voltage and current part of the
                // angle's name, so each cosine is named after its angle.
                var suffix = (phi_funds_uXY_iXY[i] as IPWFormulaOperation).Name.Substring((phi_funds_uXY_iXY[i] as IPWFormulaOperation).Name.IndexOf("_fund_") + 6);
                var cos_phi_fund = formulaHelper.AddCosine(Identifier + ".Cos" + SpecialCharactersAndNames.PHI + "_fund_" + suffix , Identifier, phi_funds_uXY_iXY[i]);
                cos_phi_funds_uXY_iXY.Add(cos_phi_fund);
            }
            
            formulaHelper.AddComment("END of Computing the phase to phase phi and cos phi of the fundamentals");
            
            formulaHelper.AddComment("START of Computing the phase to phase power of the fundamentals");
            var P_funds_uXY_iX = new List<IPWFormulaInput>();
            var P_funds_uXY_iY = new List<IPWFormulaInput>();
            for (int i = 0; i < voltages_xy.Count; ++i)
            {
                var suffix_voltage = voltages_xy[i].PostProcessingExpression.Substring(voltages_xy[i].PostProcessingExpression.IndexOf("u_") + 2);
                var suffiux_current = currents[i].PostProcessingExpression.Substring(currents[i].PostProcessingExpression.IndexOf("i_") + 2);
                // Each same-index product is U_fund times I_fund times cos phi, using angle entry
                // i.
                var p_fund_uXY_iX = formulaHelper.AddMultiplication(Identifier + ".P_fund_u" + suffix_voltage + "_i" + suffiux_current, Identifier, U_funds_xy[i], I_funds[i], cos_phi_funds_uXY_iXY[i]);
                P_funds_uXY_iXY.Add(p_fund_uXY_iX);
                P_funds_uXY_iX.Add(p_fund_uXY_iX);
            }
            
            for (int i = 0; i < voltages_xy.Count; ++i)
            {
                var suffix_voltage = voltages_xy[i].PostProcessingExpression.Substring(voltages_xy[i].PostProcessingExpression.IndexOf("u_") + 2);
                int j = i + 1;
                if(j >= currents.Count)
                    j = 0;
                
                var suffiux_current = currents[j].PostProcessingExpression.Substring(currents[j].PostProcessingExpression.IndexOf("i_") + 2);
                // The next-index products reuse the wrapped j for the current and take the cosine
                // at i + 3, which is the matching entry of the second angle group. For example, i
                // = 2 pairs voltage 2 with current 0 and cosine entry 5.
                var p_fund_uXY_iY = formulaHelper.AddMultiplication(Identifier + ".P_fund_u" + suffix_voltage + "_i" + suffiux_current, Identifier, U_funds_xy[i], I_funds[j], cos_phi_funds_uXY_iXY[i + 3]);
                P_funds_uXY_iXY.Add(p_fund_uXY_iY);
                P_funds_uXY_iY.Add(p_fund_uXY_iY);
            }
            
            // Example: same-index products of 100 W each sum to 300 W, and next-index products of
            // -50 W each sum to -150 W. The difference is 450 W, so P_fund comes out at 150 W.
            var P_funds_uXY_iX_total = formulaHelper.AddSum(Identifier + ".P_fund_uXY_iX", Identifier, P_funds_uXY_iX.ToArray());
            var P_funds_uXY_iY_total = formulaHelper.AddSum(Identifier + ".P_fund_uXY_iY", Identifier, P_funds_uXY_iY.ToArray());
            // Fundamental power is the sum of the same-index products minus the sum of the
            // next-index products, divided by three. The order of the two operands sets the sign of P_fund.
            var P_fund_diff = formulaHelper.CreateSubtract(P_funds_uXY_iX_total, P_funds_uXY_iY_total);
            var P_fund = formulaHelper.AddDivide(Identifier + ".P_fund", Identifier, P_fund_diff, 3);
            
            // The average uses the diagram's time and sample inputs. With no diagram, both
            // arguments are null.
            var P_fund_Avg = formulaHelper.AddAverageMean(P_fund, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            
            formulaHelper.AddComment("END of Computing the phase to phase power of the fundamentals");


            if (steadyState)
			    formulaHelper.AddRegionEnd("U, I, Phi and Power Phase to phase fundamental RMS");
            else
    		    formulaHelper.AddRegionEnd("U, Phi and Power Phase to phase fundamental RMS");

    		formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // These stored lists and sums are the inputs CreatePowerMUDataProviders indexes.
            // Because the power and angle lists each hold six entries, its literal indices 3 to 5
            // are valid.
            StoreFormula(ref _U_funds_xy, U_funds_xy, formulaHelper);
            StoreFormula(ref _I_funds, I_funds, formulaHelper);
            StoreFormula(ref _phi_funds_uXY_iXY, phi_funds_uXY_iXY, formulaHelper);
            StoreFormula(ref _cos_phi_funds_uXY_iXY, cos_phi_funds_uXY_iXY, formulaHelper);
            StoreFormula(ref _P_funds_uXY_iXY, P_funds_uXY_iXY, formulaHelper);
            StoreFormula(ref _P_funds_uXY_iX, P_funds_uXY_iX_total, formulaHelper);
            StoreFormula(ref _P_funds_uXY_iY, P_funds_uXY_iY_total, formulaHelper);
            StoreFormula(ref _P_fund, P_fund, formulaHelper);
            StoreFormula(ref _P_fund_Avg, P_fund_Avg, formulaHelper);


			UpdateOperationProperties(ConfigSetup as IPWElectricalConfigSetup,
			                          U_funds_xy, I_funds,
			                          P_funds_uXY_iXY, P_funds_uXY_iX_total, 
			                          P_funds_uXY_iY_total, P_fund, P_fund_Avg,
			                          cos_phi_funds_uXY_iXY, phi_funds_uXY_iXY);
		}

	}
}

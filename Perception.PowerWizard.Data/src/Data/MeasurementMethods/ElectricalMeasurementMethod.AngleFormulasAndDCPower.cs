/*
 * Keeps the list of angle formulas that the DQ0 setup can choose from in step with the real-time
 * formula table of the channel's mainframe. It also checks the DQ0 choices and generates the DC
 * power formulas. A ConfigSetup change finds the mainframe by the first channel's name, moves the
 * LinesPropertiesChanged subscription to that mainframe's table and rebuilds the list. Later edits
 * that reach the end-of-automatic-formulas marker rebuild it again. The rebuild, the connector
 * scan and the compute-selection check each clear their own bits in _invalidDq0SetupReason and set
 * them again only while the fault holds. AddDCPowerCalculations appends RMS, mean and power
 * formulas through a GenericFormulaHelper and stores them in the class's list fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

using Perception.PowerWizard.Interfaces;
using Perception.Interfaces;
using Perception.ILO;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.Formula;
using Perception.MU.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.ILO.Engine;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod,
		IMUSettingsElectrical, IMUUserSettingsElectrical, IMUCommonUserSettings, IMUSettings
	{
		#region Methods

		/// <summary>
		/// Only ConfigSetup changes matter here. If ConfigSetup or its first channel is null, the
		/// current subscription and the angle list are left unchanged.
		/// </summary>
		private void OnThisChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ConfigSetup):
					if (ConfigSetup != null)
					{
						IPWChannel channel =
							ConfigSetup.ConfigSetupInfo?.Channels?.FirstOrDefault();

						if (channel != null)
						{
							// found stays null when no mainframe name matches the channel's
							// MainframeName, and it is passed on to GetRTFormulasFromMainframe as
							// it is.
							CtrlMainFrame found = null;
							RTFormulasManager rtFormulasManager = RTFormulasManager.Instance;
							foreach (CtrlMainFrame mainFrame in rtFormulasManager.GetMainframes())
							{
								if (mainFrame.Name == channel.MainframeName)
								{
									found = mainFrame;
									break;
								}
							}

							// Detach from the old table before replacing it, so repeated
							// ConfigSetup changes do not stack handlers and edits in an untracked
							// table trigger no rebuild.
							if (_rtFormulas != null)
							{
								_rtFormulas.LinesPropertiesChanged -= RtFormulas_LinesChanged;
							}

							_rtFormulas = rtFormulasManager.GetRTFormulasFromMainframe(found);
							if (_rtFormulas != null)
							{
								_rtFormulas.LinesPropertiesChanged += RtFormulas_LinesChanged;
							}

							// Rebuild even when _rtFormulas is null; GetFormulas then returns an
							// empty list.
							UpdateOtherAngleFormulas();
						}
					}

					break;
				default:
					break;
			}
		}

		private void RtFormulas_LinesChanged(int StartLine, int EndLine)
		{
			ReadOnlyCollection<RTFormula> formulaCollection =
				_rtFormulas.GetRTFormulas();
			RTFormula endChForumla = formulaCollection
				.Where(f => f.Expression != null && f.Expression.StartsWith("*** Automatic created formulas are finished, below this line you can add your own formulas ***"))
				.FirstOrDefault();

			if(endChForumla != null && EndLine < endChForumla.LineNumber)
			{
				return;
			}

			UpdateOtherAngleFormulas();
		}

		/// <summary>
		/// Rebuilds _allOtherAngleFormulas from the user angle formulas, plus the per-cycle
		/// electrical angle aliases when they are enabled. It then resolves any pending saved
		/// selection and re-flags the DQ0 setup.
		/// </summary>
		private void UpdateOtherAngleFormulas()
		{
			if (DQ0Settings == null)
			{
				return;
			}

			List<IFormula> formulas = GetFormulas();

			// Clear both "other formula" flags first; the code below sets them again if they still
			// apply.
			_invalidDq0SetupReason &= ~InvalidDQ0SetupReason.InvalidSelectedOtherFormula;
			_invalidDq0SetupReason &= ~InvalidDQ0SetupReason.OtherFormulaNotFound;

			if (!formulas.IsNullOrEmpty() ||
				this.CalculateCurrentAngle ||
				this.CalculateVoltageAngle)
			{
				IPWFormulaDatabase database = ConfigSetup?.GetDatabase(true);
				// This return skips the validity check and ValidateDQ0Settings, so the flags just
				// cleared stay cleared and _allOtherAngleFormulas keeps its previous content.
				if (database == null)
				{
					return;
				}

				using (GenericFormulaHelper formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
				{
					List<IPWFormulaOperation> allOtherAngleFormulas = new List<IPWFormulaOperation>();
					if (!formulas.IsNullOrEmpty())
					{
						// Each element comes from GetFormulas and is wrapped as an alias operation
						// named after the formula, grouped under its channel entry name.
						foreach (RTFormula formula in formulas)
						{
							allOtherAngleFormulas.Add(
								formulaHelper.CreateAddAliasInternal(formula.Name, formula.ChannelEntryName));
						}

						// _savedOtherFormula holds a pending (name, group) selection. It is
						// applied only when a matching entry exists and is then reset to (null,
						// null) so it is not applied again. An unmatched pair stays pending for a
						// later rebuild.
						if (_savedOtherFormula.Item1 != null ||
							_savedOtherFormula.Item2 != null)
						{
							if (allOtherAngleFormulas.Count > 0)
							{
								IPWFormulaOperation selectedOtherFormula = allOtherAngleFormulas
									.Where(f => f.Name == _savedOtherFormula.Item1 && f.GroupName == _savedOtherFormula.Item2)
									.FirstOrDefault();
								if (selectedOtherFormula != null)
								{
									_selectedOtherFormula = selectedOtherFormula;
									_savedOtherFormula = (null, null);
								}
							}
						}
					}

					if (this.CalculateCurrentAngle || this.CalculateVoltageAngle)
					{
						IPWMeasurementMethod measMethod = this as IPWMeasurementMethod;
						// The per-cycle angle aliases are offered only when BaseFrequencyCurrent
						// is both selected and possible. A null collection counts as not
						// containing it.
						if (measMethod != null &&
							(measMethod.OptionalFormulas?.Contains(PWOptionalFormulas.BaseFrequencyCurrent) ?? false) &&
							(measMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.BaseFrequencyCurrent) ?? false))
						{
							if (this.CalculateCurrentAngle)
							{
								// With Identifier "M1", this alias is named "M1.y_electr_i" in
								// group "M1"; the voltage alias below follows the same pattern
								// with "y_electr_u".
								IPWFormulaOperation cycleFrequencyIFormula = formulaHelper.CreateAddAliasInternal(Identifier + ".y_electr_i", Identifier);
								allOtherAngleFormulas.Add(cycleFrequencyIFormula);

								if (_savedOtherFormula.Item1 != null ||
									_savedOtherFormula.Item2 != null)
								{
									if (_savedOtherFormula.Item1 == cycleFrequencyIFormula.Name &&
										_savedOtherFormula.Item2 == cycleFrequencyIFormula.GroupName)
									{
										_selectedOtherFormula = cycleFrequencyIFormula;
										_savedOtherFormula = (null, null);
									}
								}
							}

							if (this.CalculateVoltageAngle)
							{
								IPWFormulaOperation cycleFrequencyUFormula = formulaHelper.CreateAddAliasInternal(Identifier + ".y_electr_u", Identifier);
								allOtherAngleFormulas.Add(cycleFrequencyUFormula);

								if (_savedOtherFormula.Item1 != null ||
									_savedOtherFormula.Item2 != null)
								{
									if (_savedOtherFormula.Item1 == cycleFrequencyUFormula.Name &&
										_savedOtherFormula.Item2 == cycleFrequencyUFormula.GroupName)
									{
										_selectedOtherFormula = cycleFrequencyUFormula;
										_savedOtherFormula = (null, null);
									}
								}
							}
						}
					}

					// Swap in the whole new list under _lock instead of mutating the old one, so
					// readers that hold the lock see either the old list or the new one.
					lock (_lock)
					{
						_allOtherAngleFormulas = allOtherAngleFormulas;
					}
				}
			}
			else
			{
				// Nothing can be offered: empty the existing list in place and flag that no other
				// formula was found.
				lock (_lock)
				{
					_allOtherAngleFormulas?.Clear();
				}
				_invalidDq0SetupReason |= InvalidDQ0SetupReason.OtherFormulaNotFound;
			}

			// This runs in both branches, so a null selection, or one missing from the current
			// list, sets InvalidSelectedOtherFormula.
			if (!IsSelectedFormulaValid())
			{
				_invalidDq0SetupReason |= InvalidDQ0SetupReason.InvalidSelectedOtherFormula;
			}

			ValidateDQ0Settings();
		}

		/// <summary>
		/// Matches by Name and GroupName rather than by reference, because each rebuild creates new
		/// operation objects. It reads _allOtherAngleFormulas without taking _lock.
		/// </summary>
		private bool IsSelectedFormulaValid()
		{
			if (_selectedOtherFormula == null)
			{
				return false;
			}

			if (_allOtherAngleFormulas == null)
			{
				return false;
			}

			foreach(IPWFormulaOperation formula in _allOtherAngleFormulas)
			{
				if(formula.Name == _selectedOtherFormula.Name &&
					formula.GroupName == _selectedOtherFormula.GroupName)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Accepts an RTFormula as an angle source only if its name, expression and units are
		/// non-empty, and its result type is mean, RMS or cycle mean. Its units must also be
		/// exactly "degree" or "deg"; Equals is case-sensitive, so "Degree" fails. Finally, it must
		/// be computed on the same recorder as the first current channel.
		/// </summary>
		private bool IsFormulaValid(RTFormula formula)
		{
			if (formula == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(formula.Name))
			{
				return false;
			}

			if (string.IsNullOrEmpty(formula.Expression))
			{
				return false;
			}

			if (string.IsNullOrEmpty(formula.Units))
			{
				return false;
			}

			if (formula.ResultType != CtrlRTFormulaDBResultType.RTFDB_RST_MEAN &&
				formula.ResultType != CtrlRTFormulaDBResultType.RTFDB_RST_RMS &&
				formula.ResultType != CtrlRTFormulaDBResultType.RTFDB_RST_CYCLE_MEAN)
			{
				return false;
			}

			// Valid result types:  RTFDB_RST_MEAN (11), RTFDB_RST_RMS (12), RTFDB_RST_CYCLE_MEAN (2)
			if (!formula.Units.Equals("degree") &&
				!formula.Units.Equals("deg"))
			{
				return false;
			}

			// We are looking only for formulas from our mainframe.
			if (_currentChannels == null || _currentChannels.Count == 0)
			{
				return false;
			}

			// Only the first current channel's recorder is used for the comparison.
			CtrlRecorder currentChannelRec = (_currentChannels[0] as IPWCurrentChannel)?.Recorder;
			if (currentChannelRec == null)
			{
				return false;
			}

			// Maps the formula's RecorderIndex to a recorder of the mainframe that owns
			// _rtFormulas. If no index matches, found stays null and the comparison below fails,
			// since currentChannelRec is non-null here.
			CtrlMainFrame mainframe = RTFormulasManager.Instance.GetMainframe(_rtFormulas);
			CtrlRecorders recorders = mainframe.Recorders;
			int recInxToFind = formula.RecorderIndex;
			CtrlRecorder found = null;
			foreach (CtrlRecorder recorder in recorders)
			{
				if (recorder.Index == recInxToFind)
				{
					found = recorder;
					break;
				}
			}

			// Reference comparison: the recorder objects must be the same instance.
			if (currentChannelRec != found)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Collects the valid angle formulas written after the marker line and returns them sorted
		/// by GetName, so the order does not depend on line position.
		/// </summary>
		private List<IFormula> GetFormulas()
		{
			List<IFormula> result = new List<IFormula>();
			if (this._rtFormulas == null)
			{
				return result;
			}

			// Walks the indices from Count down to 1 and stops at the marker. With 50 entries and
			// the marker at 40, it checks 50, 49 … 41 and stops there. Null entries and entries
			// with empty expressions are skipped without stopping.
			for (int i = this._rtFormulas.Count; i > 0; i--)
			{
				RTFormula formula = this._rtFormulas[i];
				if(formula != null && !string.IsNullOrEmpty(formula.Expression))
				{
					if (formula.Expression.StartsWith("*** Automatic created formulas are finished, below this line you can add your own formulas ***"))
					{
						break;
					}

					if (IsFormulaValid(formula))
					{
						result.Add(formula);
					}
				}				
			}

			result = result.OrderBy(f => f.GetName()).ToList();
			return result;
		}

		/// <summary>
		/// Returns the mechanical points whose digital speed channel gives a reference pulse on the
		/// same recorder as the current channel. The out list gets every mechanical point for
		/// display, paired with that channel or with null. The method also refreshes
		/// _validMechanicalConnectors and two setup flags. Early returns leave both flags as they
		/// were and return the empty out list itself.
		/// </summary>
		protected List<(IPWMeasurementPoint, IPWDigitalSpeedChannel)> UpdateAndGetValidMechanicalConnectors(
			out List<(IPWMeasurementPoint, IPWDigitalSpeedChannel)> allMechConnectors)
		{
			allMechConnectors = new List<(IPWMeasurementPoint, IPWDigitalSpeedChannel)>();
			if (DQ0Settings == null)
			{
				return allMechConnectors;
			}

			// Return electrical mechanical connectors
			// Be carefull to call this only after stable ConfigSetups are defined
			// so that the real types of the mechanical measurement points/connectors are available
			IPWBlockConnector connector = Parent?.Parent;
			if (connector == null)
			{
				return allMechConnectors;
			}

			IPWBlock block = connector.Block;
			if (block == null)
			{
				return allMechConnectors;
			}

			IPWDiagram diagram = block.Diagram;
			if (diagram == null)
			{
				return allMechConnectors;
			}

			// Check if the current channel(s) are attached to a mainframe, in this way,
			// The formulas are calculated during countdown and are not present before countdown,
			// there it does not makes sense to choose some formula.
			if (_currentChannels == null || _currentChannels.Count == 0)
			{
				return allMechConnectors;
			}

			// When this recorder is null, no point can qualify, because the comparison below
			// requires a non-null recorder.
			CtrlRecorder currentChannelRec =
				(_currentChannels[0] as IPWCurrentChannel)?.Recorder;
			List<IMechanicalConnectorProperties> result =
				new List<IMechanicalConnectorProperties>();
			List<(IPWMeasurementPoint, IPWDigitalSpeedChannel)> validMechConnectors =
				new List<(IPWMeasurementPoint, IPWDigitalSpeedChannel)>();

			_invalidDq0SetupReason &= ~InvalidDQ0SetupReason.NotElectricalMeasurementPoint;
			_invalidDq0SetupReason &= ~InvalidDQ0SetupReason.NoActiveDigitalSpeedPulse;

			foreach (IPWMeasurementPoint point in diagram.SortedMeasurementPoints)
			{

				if (point != null)
				{
					IPWMeasurementMethod measurementMethod = point.MeasurementMethod;

					if (measurementMethod is IPWMechanicalMeasurementMethod)
					{
						// That is a mechanical measurement point.
						(IPWMeasurementPoint, IPWDigitalSpeedChannel) pointAndDSChannel =
							(point, null);

						// We add this element even if it does not has a Digital Speed or the
						// speed are not ok: we want it showed in the list
						if (measurementMethod is IPWMechanicalMeasurementMethodDigitalSpeed)
						{
							IReadOnlyList<IPWChannel> channels = measurementMethod.ConfigSetup?.GetChannels(PWChannelType.DigitalSpeed);
							if (channels != null && channels.Count > 0)
							{
								// one mech. connector -> one speed channel
								IPWDigitalSpeedChannel digitalSpeedChannel = (channels[0] as IPWDigitalSpeedChannel);
								// Only the first digital speed channel of the point is examined,
								// and only if its reference pulse is in use.
								if (digitalSpeedChannel.UseReferencePulse)
								{
									if (currentChannelRec != null &&
										currentChannelRec == digitalSpeedChannel.Recorder)
									{
										// Compare if the recorder is the same
										pointAndDSChannel.Item2 = digitalSpeedChannel;
										validMechConnectors.Add(
											new ValueTuple<IPWMeasurementPoint, IPWDigitalSpeedChannel>(point, digitalSpeedChannel));

										IMechanicalConnectorProperties mechConnectorProperties =
											new MechanicalConnectorProperties();

										mechConnectorProperties.MechanicalConnector = point;
										// Falls back to 1 pole pair if the cast yields null.
										mechConnectorProperties.PolePairs =
											(point.MeasurementMethod as IPWMechanicalMeasurementMethodDigitalSpeed)?.NrPolePairs ?? 1;
										mechConnectorProperties.OffsetAngle =
											digitalSpeedChannel.ReferencePulseAngleOffset;

										result.Add(mechConnectorProperties);

									}
								}
							}
						}

						allMechConnectors.Add(pointAndDSChannel);
					}
				}
			}

			// Replaced even when empty, so a setup that loses its last valid connector no longer
			// keeps stale properties.
			_validMechanicalConnectors = result;

			// The two flags exclude each other: either there is no mechanical point at all, or
			// there are mechanical points but none has an active reference pulse on the matching
			// recorder.
			if (allMechConnectors.Count == 0)
			{
				_invalidDq0SetupReason |= InvalidDQ0SetupReason.NotElectricalMeasurementPoint;
			}
			else if (validMechConnectors.Count == 0)
			{
				_invalidDq0SetupReason |= InvalidDQ0SetupReason.NoActiveDigitalSpeedPulse;
			}

			return validMechConnectors;
		}

		/// <summary>
		/// Flags the setup when none of the four DQ/zero-component outputs is enabled, then
		/// revalidates the settings.
		/// </summary>
		private void ValidateDQ0ComputeSelection()
		{
			_invalidDq0SetupReason &= ~InvalidDQ0SetupReason.NoDQOrZeroComponentChannelSelected;

			if (!_computeDqCurrents &&
				!_computeDqVoltages &&
				!_computeZeroCurrents &&
				!_computeZeroVoltages)
			{
				_invalidDq0SetupReason |= InvalidDQ0SetupReason.NoDQOrZeroComponentChannelSelected;
			}

			ValidateDQ0Settings();
		}

		/// <summary>
		/// Appends the DC formula block and returns the cycle power formula. The block holds cycle
		/// RMS and mean of current and voltage with their averages, plus cycle power with its
		/// average, standard deviation and fluctuation statistics. It expects _intermediates to be
		/// non-null, because it appends to that list directly.
		/// </summary>
		protected IPWFormulaInput AddDCPowerCalculations(GenericFormulaHelper formulaHelper,
												IPWFormulaInput cycleMaster,
												IPWFormulaInput i_1,
												IPWFormulaInput u_1,
												IPWFormulaInput cycleFreq,
												ref List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos)
		{
			// This is the field's own list, so adding f_p below changes _intermediates before
			// StoreFormula runs.
			List<IPWFormulaInput> intermediates = _intermediates;

			List<IPWFormulaInput> currents_rms = new List<IPWFormulaInput>();
			List<IPWFormulaInput> currents_mean = new List<IPWFormulaInput>();
			List<IPWFormulaInput> voltages_rms = new List<IPWFormulaInput>();
			List<IPWFormulaInput> voltages_mean = new List<IPWFormulaInput>();

			List<IPWFormulaInput> currents_rms_mean = new List<IPWFormulaInput>();
			List<IPWFormulaInput> currents_mean_mean = new List<IPWFormulaInput>();
			List<IPWFormulaInput> voltages_rms_mean = new List<IPWFormulaInput>();
			List<IPWFormulaInput> voltages_mean_mean = new List<IPWFormulaInput>();

			List<IPWFormulaInput> powers_active = new List<IPWFormulaInput>();
			List<IPWFormulaInput> powers_active_mean = new List<IPWFormulaInput>();
			List<IPWFormulaInput> powers_active_stddev = new List<IPWFormulaInput>();
			List<IPWFormulaInput> powers_active_fluctuation_mean = new List<IPWFormulaInput>();
			List<IPWFormulaInput> powers_active_fluctuation_stddev = new List<IPWFormulaInput>();

			formulaHelper.AddRegionStart("Power computations");
			#region Calculations for DC+
			// Add comments for separation
			formulaHelper.AddComment("START of Computing the RMS and MEAN values for DC voltage and current");

			// I RMS
			IPWFormulaInput i1_RMS = formulaHelper.AddCycleRMS(this.Identifier + ".I", this.Identifier, i_1, cycleMaster);
			currents_rms.Add(i1_RMS);

			formulaHelper.AddAverageMeanItems(currents_rms, ref currents_rms_mean,
				Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);

			// U RMS
			IPWFormulaInput u1_RMS = formulaHelper.AddCycleRMS(this.Identifier + ".U", this.Identifier, u_1, cycleMaster);
			voltages_rms.Add(u1_RMS);

			formulaHelper.AddAverageMeanItems(voltages_rms, ref voltages_rms_mean,
				Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);

			// I MEAN
			IPWFormulaInput i1_MEAN = formulaHelper.AddCycleMean(this.Identifier + ".i_mean", this.Identifier, i_1, cycleMaster);
			currents_mean.Add(i1_MEAN);

			formulaHelper.AddAverageMeanItems(currents_mean, ref currents_mean_mean,
				Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);

			// U MEAN
			IPWFormulaInput u1_MEAN = formulaHelper.AddCycleMean(this.Identifier + ".u_mean", this.Identifier, u_1, cycleMaster);
			voltages_mean.Add(u1_MEAN);

			formulaHelper.AddAverageMeanItems(voltages_mean, ref voltages_mean_mean,
				Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);

			// Add comments for separation
			formulaHelper.AddComment("END of Computing the RMS and MEAN values for DC voltage and current");
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
			formulaHelper.AddComment("START of Computing the DC power");

			// P
			IPWFormulaInput f_p = formulaHelper.CreateMultiplication(u_1, i_1);
			intermediates.Add(f_p);

			IPWFormulaInput p1 = formulaHelper.AddCycleMean(this.Identifier + ".P", this.Identifier, f_p, cycleMaster);
			powers_active.Add(p1);

			// Average and fluctuation statistics use the diagram's time, sample-count and Bessel
			// inputs; with no diagram these inputs are passed as null.
			formulaHelper.AddAverageMeanItems(powers_active, ref powers_active_mean,
				Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddAverageStdDevItems(powers_active, ref powers_active_stddev,
				Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageSamplesFormulaInput,
				this.Diagram?.AverageBesselCompensationFormulaInput);

			formulaHelper.AddFluctuationMeanItems(powers_active, ref powers_active_fluctuation_mean,
				Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput);

			formulaHelper.AddFluctuationStdDevItems(powers_active, ref powers_active_fluctuation_stddev,
				Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationSamplesFormulaInput,
				this.Diagram?.FluctuationBesselCompensationFormulaInput);

			// Add comments for separation
			formulaHelper.AddComment("END of Computing the DC power");
			#endregion Calculations for DC+
			formulaHelper.AddRegionEnd("Power computations");

			// Add comments for separation
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			// Each local list is passed to StoreFormula together with its matching field.
			StoreFormula(ref _intermediates, intermediates, formulaHelper);
			StoreFormula(ref _currents_rms, currents_rms, formulaHelper);
			StoreFormula(ref _currents_mean, currents_mean, formulaHelper);
			StoreFormula(ref _voltages_rms, voltages_rms, formulaHelper);
			StoreFormula(ref _voltages_mean, voltages_mean, formulaHelper);
			StoreFormula(ref _currents_rms_mean, currents_rms_mean, formulaHelper);
			StoreFormula(ref _currents_mean_mean, currents_mean_mean, formulaHelper);
			StoreFormula(ref _voltages_rms_mean, voltages_rms_mean, formulaHelper);
			StoreFormula(ref _voltages_mean_mean, voltages_mean_mean, formulaHelper);
			StoreFormula(ref _powers_active, powers_active, formulaHelper);
			StoreFormula(ref _powers_active_mean, powers_active_mean, formulaHelper);
			StoreFormula(ref _powers_active_stddev, powers_active_stddev, formulaHelper);
			StoreFormula(ref _powers_active_fluctuation_mean, powers_active_fluctuation_mean, formulaHelper);
			StoreFormula(ref _powers_active_fluctuation_stddev, powers_active_fluctuation_stddev, formulaHelper);

			// Only the DC quantities built here are passed; every other slot is null.
			UpdateOperationPropertiesPower(ConfigSetup as IPWElectricalConfigSetup,
							currents_rms, currents_mean, null, null,
							voltages_rms, voltages_mean, null, null, null,
							powers_active, null, null, null, null,
							null, null,
							currents_rms_mean, currents_mean_mean, null,
							voltages_rms_mean, voltages_mean_mean, null,
							powers_active_mean, null, powers_active_stddev, null,
							null, null, null, null, null,
							powers_active_fluctuation_mean, null, powers_active_fluctuation_stddev, null,
							_store_p);

			// Signal types are set after storing. As the code stands, the mean formulas carry the
			// CurrentRMS and VoltageRMS types.
			i1_RMS.SignalType = PWSignalType.CurrentRMS;
			u1_RMS.SignalType = PWSignalType.VoltageRMS;
			i1_MEAN.SignalType = PWSignalType.CurrentRMS;
			u1_MEAN.SignalType = PWSignalType.VoltageRMS;
			p1.SignalType = PWSignalType.Power;

			MainMeterConfigSetupInfo mainMeterConfigSetupInfo =
						new MainMeterConfigSetupInfo(PWConfigSetupInfoId.CycleFrequency_Formula_i);
			mainMeterConfigSetupInfo.AddDataProvider(i1_MEAN as IPWDataProvider);
			mainMeterConfigSetupInfo.AddDataProvider(u1_MEAN as IPWDataProvider);
			mainMeterConfigSetupInfo.AddDataProvider(p1 as IPWDataProvider);
			mainMeterConfigSetupInfo.AddDataProvider(cycleFreq as IPWDataProvider);
			mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfo);

			// Returns P so the caller can build further formulas on the DC power.
			return p1;
		}

		#endregion Methods
	}
}

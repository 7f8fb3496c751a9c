/*
 * Builds a read-only summary of an electrical measurement setup in code: an ambient temperature
 * range, a table of current and voltage phase rows, and a cycle detector block, with a warning
 * icon on each value that fails validation. The settings-taking constructor runs the steps in a
 * fixed order, because later steps size and place themselves from what earlier ones built. The
 * current and voltage row builders append rows to the same designer table and call per-cell
 * helpers that fill a label's text and may attach a warning. The flag
 * `_reportCTCalibrationTimeError` is shared between the current transducer helper and the
 * calibration-age cell of the same row. All warnings go through one helper that sets them on the
 * shared ErrorProvider.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Formatters;
using Perception.Controls.DoubleBuffered;
using Perception.Controls.Extended_Controls;
using Perception.Core;
using Perception.Interfaces;
using Perception.MU;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.Linq;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.PowerWizard.Controls.Live
{
	public partial class MUInfoElectrical : UserControl
	{
		/// <summary>
		/// Builds only the designer layout; no rows are added and the resize handler is not
		/// attached, so the headers keep their designer widths.
		/// </summary>
		public MUInfoElectrical()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Table column indices for the cells of each row. Only even indices are used; the odd
		/// columns are 30-pixel spacers set in the designer, and the designer header labels sit in
		/// row 0 of the same columns.
		/// </summary>
		private const int colChannelUserName = 0;
		private const int colRecorder = 2;
		private const int colChannel = 4;
		private const int colTransducer = 6;
		private const int colCalibrationTime = 8;
		private const int colCompChannel = 10;

		/// <summary>
		/// Source of every value shown. The same object is also cast to IPWMeasurementMethod and
		/// IMUSettings, so it must implement those interfaces.
		/// </summary>
		private Perception.MU.Interfaces.IMUSettingsElectrical _muSettings;
		/// <summary>
		/// Written by PrintCurrentMUTransducer and read right after it for the same phase's
		/// calibration-age cell. It is true only when that phase's current sensor validated, had a
		/// non-empty display name and a non-null sensor entry.
		/// </summary>
		private bool _reportCTCalibrationTimeError =false;

		public MUInfoElectrical(Perception.MU.Interfaces.IMUSettingsElectrical MUSettings)
		{
			// Must run first, because every step below uses the designer controls.
			InitializeComponent();

			// Updated width of labels/controls when the size of this control changes
			this.SizeChanged += MUInfoElectrical_SizeChanged;

			// The section header line colours are set before the null check, so they are styled
			// even when there are no settings.
			transpLinedLabel_EnvSet.LineColor = Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
			transpLinedLabel_EnvSet.LineShadowColor = Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;
			transpLinedLabel_HWSettings.LineColor = Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
			transpLinedLabel_HWSettings.LineShadowColor = Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;
			transpLinedLabel_CycleDetect.LineColor = Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
			transpLinedLabel_CycleDetect.LineShadowColor = Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;
			// With null settings the control shows only the designer headers and the minimum size
			// is not set.
			_muSettings = MUSettings;
			if (_muSettings == null)
				return;

			// Current rows are added before voltage rows; both append to the end of the same
			// table, so this order sets the on-screen order.
			PrintAmbTemperatureSettings();
			PrintCurrentSettings();
			PrintVoltageSettings();
			// The cycle detector panel is placed 20 pixels below the table's bottom edge, which is
			// only final once both row builders have grown the table.
			cycleDetectorPanel.Location = new System.Drawing.Point(0, currentTableLayout.Location.Y + currentTableLayout.Height + 20);
			// 31 and 36 are the x and y offsets of the first cycle detector line inside the panel.
			PrintCycleDetectorSettings(((IMUSettings)_muSettings).CycleProvider, 31, 36);
			// The height is taken after the panel has received its labels, so the scrollable area
			// covers the whole cycle detector block plus a 60-pixel margin.
			this.MinimumSize = new System.Drawing.Size(this.Width, cycleDetectorPanel.Location.Y + cycleDetectorPanel.Height + 60);
		}

		/// <summary>
		/// When the size of this control changes, adjust the width of labels/controls
		/// </summary>
		private void MUInfoElectrical_SizeChanged(object sender, EventArgs e)
		{
			// Subtract from width to account for scrollbar
			transpLinedLabel_EnvSet.MinimumSize =new System.Drawing.Size(this.Width - 12, transpLinedLabel_EnvSet.MinimumSize.Height);
			// Only the width changes; each header keeps its current minimum height.
			transpLinedLabel_HWSettings.MinimumSize =new System.Drawing.Size(this.Width - 12, transpLinedLabel_HWSettings.MinimumSize.Height);
			transpLinedLabel_CycleDetect.MinimumSize = new System.Drawing.Size(this.Width - 12, transpLinedLabel_CycleDetect.MinimumSize.Height);
		}

		private void PrintAmbTemperatureSettings()
		{
			// Shows the range as min, separator, max and unit; for example 0 and 40 become "0 -
			// 40°C".
			lblAmbTempRange.Text = _muSettings.MinAmbientTemp + " - " + _muSettings.MaxAmbientTemp + "°C";
			// The validation result is a bit set; any set AmbTempRangeInvalid bit adds the warning
			// next to the range text.
			if ((_muSettings.ValidMUSettings & MUSettingsValidationResult.AmbTempRangeInvalid) > 0)
				SetErrorProvidersUI(lblAmbTempRange, "Invalid ambient temperature range");
		}

		private void PrintCurrentSettings()
		{
			// Row count comes from the CurrentOnly channel list; the per-row channel names come
			// from a second list fetched with the extra true argument, indexed by the same
			// position.
			var pWMU = _muSettings as IPWMeasurementMethod;
			var availableChannels = pWMU.ConfigSetup.GetChannels(PWChannelType.CurrentOnly);
			// add a blank line
			currentTableLayout.RowCount++;
			// Each appended row gets an equal percent style and raises the table's minimum height
			// by 26 pixels. Starting from the designer height 44, the heading row and three phase
			// rows lead to 44 + 4 × 26 = 148.
			currentTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, (float)100 / 3));
			currentTableLayout.MinimumSize = new System.Drawing.Size(currentTableLayout.Width, currentTableLayout.Height + 26);
			//add the "Current" label
			var lblCurrentSignalType = new System.Windows.Forms.Label()
			{
				Anchor = System.Windows.Forms.AnchorStyles.Left,
				AutoSize = true,
				Location = new System.Drawing.Point(3, 50),
				Name = "signalTypeCurrent",
				TabIndex = 8,
				Text = "Current:",
				Visible = true,
			};
			lblCurrentSignalType.Font = new System.Drawing.Font(lblCurrentSignalType.Font, System.Drawing.FontStyle.Bold);
			// RowCount was just incremented, so RowCount - 1 is the new last row.
			currentTableLayout.Controls.Add(lblCurrentSignalType, colChannelUserName, currentTableLayout.RowCount - 1);

			for (var idxPhase = 0; idxPhase < availableChannels.Count; idxPhase++)
			{
				currentTableLayout.RowCount++;
				currentTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, (float)100 / 3));
				currentTableLayout.MinimumSize = new System.Drawing.Size(currentTableLayout.Width, currentTableLayout.Height + 26);

				var lblCurrentChannelName = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.Left,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"channelName{idxPhase}",
					TabIndex = 14,
					Text = "   " + availableChannels[idxPhase].UserName,
					Visible = true
				};
				// The leading spaces indent the channel user name under the bold "Current:"
				// heading.
				currentTableLayout.Controls.Add(lblCurrentChannelName, colChannelUserName, currentTableLayout.RowCount - 1);

				var lblCurrentRecorder = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"recorder{idxPhase}",
					TabIndex = 14
				};
				// Fills the recorder text and any recorder warning for this phase.
				PrintCurrentMURecorder(lblCurrentRecorder, idxPhase);
				lblCurrentRecorder.Visible = true;
				currentTableLayout.Controls.Add(lblCurrentRecorder, colRecorder, currentTableLayout.RowCount - 1);

				var lblCurrentSensorName = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"sensor{idxPhase}",
					TabIndex = 14
				};
				// Must run before the calibration-age label below, because it sets the flag that
				// decides whether a NaN age gets a warning.
				PrintCurrentMUTransducer(lblCurrentSensorName, idxPhase);
				lblCurrentSensorName.Visible = true;
				currentTableLayout.Controls.Add(lblCurrentSensorName, colTransducer, currentTableLayout.RowCount - 1);

				var lblCurrentChannel = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"Channel{idxPhase}",
					TabIndex = 14
				};
				// This list must hold at least as many entries as the loop count, since it is
				// indexed with the same idxPhase.
				var allChannels = (_muSettings as IPWMeasurementMethod).ConfigSetup.GetChannels(PWChannelType.CurrentOnly, true);
				lblCurrentChannel.Text = allChannels[idxPhase].Name;
				currentTableLayout.Controls.Add(lblCurrentChannel, colChannel, currentTableLayout.RowCount - 1);

				// companion channel
				var lblCompChannelCurrent = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"compChannel{idxPhase}",
					TabIndex = 14
				};
				
				// A current row's companion is the voltage channel at the same index, so the
				// opposite signal type is passed.
				PrintCompanionChannelMU(lblCompChannelCurrent, PWChannelType.VoltageOnly, idxPhase);
				currentTableLayout.Controls.Add(lblCompChannelCurrent, colCompChannel, currentTableLayout.RowCount - 1);
				// defect 3084: Companion channel overlapping with Validation label.
				if (!string.IsNullOrEmpty(errorProvider.GetError(lblCompChannelCurrent)))
				{
					// When the companion cell carries a warning, its column becomes a fixed 120
					// pixels to leave room for the icon. The change stays for all later rows,
					// including the voltage rows. The check relies on the error text having been
					// set by the time GetError is read.
					currentTableLayout.ColumnStyles[colCompChannel].SizeType = System.Windows.Forms.SizeType.Absolute;
					currentTableLayout.ColumnStyles[colCompChannel].Width = 120;
				}


				// The age is formatted by ConvertDoubleToString with 4 and an empty string,
				// followed by " months".
				var lblCalTime = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"calTime{idxPhase}",
					TabIndex = 14,
					Text = Perception.Core.Conversion.FloatingPoint.ConvertDoubleToString(_muSettings.CTCalibrationTimes[idxPhase], 4, "") + " months"
				};
				// A NaN age is flagged only when the transducer helper marked this phase's sensor
				// as present.
				if (double.IsNaN(_muSettings.CTCalibrationTimes[idxPhase]) && _reportCTCalibrationTimeError)
				{
					SetErrorProvidersUI(lblCalTime, "Invalid CT Calibration Time.");
				}
				lblCalTime.Visible = true;
				currentTableLayout.Controls.Add(lblCalTime, colCalibrationTime, currentTableLayout.RowCount - 1);
			}
		}

		/// <summary>
		/// Validation takes a 1-based phase number, while RecorderName is read with the 0-based
		/// index, so phase index 0 is validated as phase 1 and read from slot 0.
		/// </summary>
		private void PrintCurrentMURecorder(System.Windows.Forms.Control lblRecorderCurrent, int phaseIdx)
		{
			ProblemType? problem = null;
			int NumPhaseSetup = (phaseIdx + 1);
			if (!_muSettings.ValidatePhaseSideMURecorder(PWSignalType.Curr, NumPhaseSetup, out problem))
			{
				// Only the two listed problems set text; any other problem value leaves the label
				// empty and without a warning.
				switch (problem.Value)
				{
					case ErrorStates.MURECORDERNOTSUPPORTED:
						{
							lblRecorderCurrent.Text = _muSettings.RecorderName[PWSignalType.Curr][NumPhaseSetup - 1];
							// The resource text is a format string; the newline is passed in as
							// its argument.
							SetErrorProvidersUI(lblRecorderCurrent,string.Format(Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDRECORDER, System.Environment.NewLine));
						}
						break;
					case ErrorStates.MURECODEERNOTSET:
						{
							// The "none" text is shown disabled and in italics so it reads as a
							// placeholder rather than a recorder name.
							lblRecorderCurrent.Text = Resources.IDS_NONE;
							lblRecorderCurrent.Enabled = false;
							lblRecorderCurrent.Font = new System.Drawing.Font(
							lblRecorderCurrent.Font, System.Drawing.FontStyle.Italic);
							SetErrorProvidersUI(lblRecorderCurrent,string.Format(Resources.IDS_MU_WARNING_TOOLTIP_RECORDERNOTSET, Environment.NewLine));
						}
						break;
				}//switch
			}
			else {
				lblRecorderCurrent.Text = _muSettings.RecorderName[PWSignalType.Curr][NumPhaseSetup-1];
			}
		}

		private void PrintCurrentMUTransducer(System.Windows.Forms.Control lblCurrentSensorName, int phaseIdx)
		{
			ProblemType? problem = null;
			int NumPhaseSetup = (phaseIdx + 1);
			// Reset first so a value left by the previous phase cannot carry over; only the valid
			// branch with a non-null sensor sets it again.
			_reportCTCalibrationTimeError = false;
			if (!_muSettings.ValidatePhaseSideMUSensor(PWSignalType.Curr, NumPhaseSetup, out problem))
			{
				switch (problem.Value)
				{
					case ErrorStates.NOTSUPPORTED:
						{
							// A sensor name is a tab-separated chain. The label shows the last
							// element and the tooltip shows the whole chain; for example "A\tB\tC"
							// gives "C" and "A -> B -> C".
							var tmp = _muSettings.SensorsNames[PWSignalType.Curr][phaseIdx].Split('\t');
							lblCurrentSensorName.Text = tmp[tmp.Length-1];
							string chainStr = String.Join(" -> ",tmp);
							// A new ToolTip component is created for each label that shows a
							// chain.
							ToolTip t = new ToolTip();
							t.SetToolTip(lblCurrentSensorName, chainStr);
							SetErrorProvidersUI(lblCurrentSensorName, string.Format(Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDSENSOR, Environment.NewLine));
						}
						break;
					case ErrorStates.SENSORNOTSET:
						{
							lblCurrentSensorName.Text = Resources.IDS_NO_SENSOR;
							lblCurrentSensorName.Font = new System.Drawing.Font(
							lblCurrentSensorName.Font, System.Drawing.FontStyle.Italic);
							lblCurrentSensorName.Anchor = AnchorStyles.None;
							SetErrorProvidersUI(lblCurrentSensorName, string.Format(Resources.IDS_MU_WARNING_TOOLTIP_SENSORNOTSET, Environment.NewLine));
						}
						break;
				}//switch
			}
			else
			{
				// The formatter's output is only used to test for an empty name; the shown text
				// still comes from the raw tab-separated chain below.
				SensorNameFormatter formatter = new SensorNameFormatter();
				string sensorname = formatter.GetDisplayString(_muSettings.SensorsNames[PWSignalType.Curr][phaseIdx], null);
				if (string.IsNullOrEmpty(sensorname))
				{
					lblCurrentSensorName.Text = Resources.IDS_NO_SENSOR;
					lblCurrentSensorName.Font = new System.Drawing.Font(
						lblCurrentSensorName.Font, System.Drawing.FontStyle.Italic);
					lblCurrentSensorName.Anchor = AnchorStyles.None;
					return;
				}
				else
				{
					var tmp = _muSettings.SensorsNames[PWSignalType.Curr][phaseIdx].Split('\t');
					lblCurrentSensorName.Text = tmp[tmp.Length-1];
					string chainStr = String.Join(" -> ", tmp);
					ToolTip t = new ToolTip();
					t.SetToolTip(lblCurrentSensorName, chainStr);
					// Only a phase with a real sensor object allows the calibration-age cell to
					// report a NaN age.
					if (_muSettings.Sensors[PWSignalType.Curr][phaseIdx] != null)
					{
						_reportCTCalibrationTimeError = true;
					}

					return;
				}
			}
		}

		private void PrintCompanionChannelMU(System.Windows.Forms.Control lblCompChannelValue, PWChannelType signalType, int phaseIdx)
		{
			// The extra true argument fetches the same kind of list used for the channel column,
			// indexed by the 0-based phase, while the validation call takes the 1-based number.
			var allChannels = (_muSettings as IPWMeasurementMethod).ConfigSetup.GetChannels(signalType, true);
			lblCompChannelValue.Text = allChannels[phaseIdx].Name;
			ProblemType? problem = null;
			if (!_muSettings.ValidatePhaseCompanionChannelsForMU(phaseIdx + 1, out problem))
			{
				// This warning text is used as is, without formatting.
				SetErrorProvidersUI(lblCompChannelValue,Resources.IDS_MU_WARNING_TOOLTIP_COMPANIONCHANNELS);
			}
		}

		private void PrintVoltageSettings()
		{
			var pWMU = _muSettings as IPWMeasurementMethod;
			// Mirrors PrintCurrentSettings for voltage channels, with a different transducer
			// display and a fixed calibration-age text.
			var availableChannels = pWMU.ConfigSetup.GetChannels(PWChannelType.VoltageOnly);
			// add a blank line
			currentTableLayout.RowCount++;
			currentTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, (float)100 / 3));
			currentTableLayout.MinimumSize = new System.Drawing.Size(currentTableLayout.Width, currentTableLayout.Height + 26);
			//add the "Voltage" label
			var lblVoltageSignalType = new System.Windows.Forms.Label()
			{
				Anchor = System.Windows.Forms.AnchorStyles.Left,
				AutoSize = true,
				Location = new System.Drawing.Point(3, 50),
				Name = "signalTypeVoltage",
				TabIndex = 8,
				Text = "Voltage:",
				Visible = true,
			};
			lblVoltageSignalType.Font = new System.Drawing.Font(lblVoltageSignalType.Font, System.Drawing.FontStyle.Bold);
			currentTableLayout.Controls.Add(lblVoltageSignalType, colChannelUserName, currentTableLayout.RowCount - 1);

			for (var idxPhase = 0; idxPhase < availableChannels.Count; idxPhase++)
			{
				currentTableLayout.RowCount++;
				currentTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, (float)100 / 3));
				currentTableLayout.MinimumSize = new System.Drawing.Size(currentTableLayout.Width, currentTableLayout.Height + 26);

				var lblCurrentChannelName = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.Left,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"channelName{idxPhase}",
					TabIndex = 14,
					Text = "   " + availableChannels[idxPhase].UserName,
					Visible = true
				};
				currentTableLayout.Controls.Add(lblCurrentChannelName, colChannelUserName, currentTableLayout.RowCount - 1);

				var lblCurrentRecorder = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"recorder{idxPhase}",
					TabIndex = 14
				};
				PrintVoltageMURecorder(lblCurrentRecorder, idxPhase);
				lblCurrentRecorder.Visible = true;
				currentTableLayout.Controls.Add(lblCurrentRecorder, colRecorder, currentTableLayout.RowCount - 1);

				var lblCurrentSensorName = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"sensor{idxPhase}",
					TabIndex = 14
				};
				PrintVoltageMUTransducer(lblCurrentSensorName, idxPhase);
				lblCurrentSensorName.Visible = true;
				currentTableLayout.Controls.Add(lblCurrentSensorName, colTransducer, currentTableLayout.RowCount - 1);

				var lblCalTime = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"calTime{idxPhase}",
					TabIndex = 14,
					Text = "- - - months"
				};
				// Voltage rows have no calibration age, so a fixed placeholder is shown and no
				// warning is ever added.
				lblCalTime.Visible = true;
				currentTableLayout.Controls.Add(lblCalTime, colCalibrationTime, currentTableLayout.RowCount - 1);

				var lblVoltageChannel = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"Channel{idxPhase}",
					TabIndex = 14
				};
				var allChannels = (_muSettings as IPWMeasurementMethod).ConfigSetup.GetChannels(PWChannelType.VoltageOnly, true);
				lblVoltageChannel.Text = allChannels[idxPhase].Name;
				currentTableLayout.Controls.Add(lblVoltageChannel, colChannel, currentTableLayout.RowCount - 1);

				// companion channel

				var lblCompChannelVoltage = new System.Windows.Forms.Label()
				{
					Anchor = System.Windows.Forms.AnchorStyles.None,
					AutoSize = true,
					Location = new System.Drawing.Point(67, 50 + idxPhase * 26),
					Name = $"compChannel{idxPhase}",
					TabIndex = 14
				};
				
				// A voltage row's companion is the current channel at the same index.
				PrintCompanionChannelMU(lblCompChannelVoltage, PWChannelType.CurrentOnly, idxPhase);
				currentTableLayout.Controls.Add(lblCompChannelVoltage, colCompChannel, currentTableLayout.RowCount - 1);
				// defect 3084: Companion channel overlapping with Validation label.
				if (!string.IsNullOrEmpty(errorProvider.GetError(lblCompChannelVoltage)))
				{
					currentTableLayout.ColumnStyles[colCompChannel].SizeType = System.Windows.Forms.SizeType.Absolute;
					currentTableLayout.ColumnStyles[colCompChannel].Width = 120;
				}
			}
		}

		private void PrintVoltageMUTransducer(System.Windows.Forms.Control lblVoltageSensorName, int phaseIdx)
		{
			ProblemType? problem = null;
			int NumPhaseSetup = (phaseIdx + 1);
			// Validation is 1-based like the other helpers; the problem values checked here are
			// the voltage-specific ones.
			if (!_muSettings.ValidatePhaseSideMUSensor(PWSignalType.Volt, NumPhaseSetup, out problem))
			{
				switch (problem.Value)
				{
					case ErrorStates.VOLTAGESENSORNOTSUPPORTED:
						{
							var tmp = _muSettings.SensorsNames[PWSignalType.Volt][phaseIdx].Split('\t');
							lblVoltageSensorName.Text = tmp[tmp.Length-1]; 
							string chainStr = String.Join(" -> ", tmp);
							ToolTip t = new ToolTip();
							t.SetToolTip(lblVoltageSensorName, chainStr);
							SetErrorProvidersUI(lblVoltageSensorName, string.Format(Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDSENSOR, Environment.NewLine));
						}
						break;
					case ErrorStates.VOLTAGESENSORNOTSET:
						{
							lblVoltageSensorName.Text = Resources.IDS_NO_SENSOR;
							lblVoltageSensorName.Font = new System.Drawing.Font(
							lblVoltageSensorName.Font, System.Drawing.FontStyle.Italic);
							lblVoltageSensorName.Anchor = AnchorStyles.None;
							SetErrorProvidersUI(lblVoltageSensorName, string.Format(Resources.IDS_MU_WARNING_TOOLTIP_SENSORNOTSET, Environment.NewLine));
						}
						break;
				}//switch
			}
			else
			{
				SensorNameFormatter formatter = new SensorNameFormatter();
				// Reading with NumPhaseSetup - 1 is the same slot as phaseIdx.
				string sensorname = formatter.GetDisplayString(_muSettings.SensorsNames[PWSignalType.Volt][NumPhaseSetup-1], null);
				if (string.IsNullOrEmpty(sensorname))
				{
					lblVoltageSensorName.Text = Resources.IDS_NO_SENSOR;
					lblVoltageSensorName.Font = new System.Drawing.Font(
						lblVoltageSensorName.Font, System.Drawing.FontStyle.Italic);
					lblVoltageSensorName.Anchor = AnchorStyles.None;
					return;
				}
				else
				{
					// Unlike the current side, the valid branch shows the sensor object's Name
					// rather than the last chain element and adds no tooltip. It needs a non-null
					// sensor entry whenever the formatted name is non-empty.
					lblVoltageSensorName.Text = _muSettings.Sensors[PWSignalType.Volt][phaseIdx].Name;
				}
			}
		}

		private void PrintVoltageMURecorder(System.Windows.Forms.Control lblRecorderVoltage, int phaseIdx)
		{
			int NumPhaseSetup = (phaseIdx + 1);
			ProblemType? problem = null;
			// Same flow as PrintCurrentMURecorder, reading the voltage entries of RecorderName.
			if (!_muSettings.ValidatePhaseSideMURecorder(PWSignalType.Volt, NumPhaseSetup, out problem))
			{
				switch (problem.Value)
				{
					case ErrorStates.MURECORDERNOTSUPPORTED:
						{
							lblRecorderVoltage.Text = _muSettings.RecorderName[PWSignalType.Volt][NumPhaseSetup - 1];
							SetErrorProvidersUI(lblRecorderVoltage, string.Format(Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDRECORDER, System.Environment.NewLine));
						}
						break;
					case ErrorStates.MURECODEERNOTSET:
						{
							lblRecorderVoltage.Text = Resources.IDS_NONE;
							lblRecorderVoltage.Enabled = false;
							lblRecorderVoltage.Font = new System.Drawing.Font(lblRecorderVoltage.Font, System.Drawing.FontStyle.Italic);
							SetErrorProvidersUI(lblRecorderVoltage, string.Format(Resources.IDS_MU_WARNING_TOOLTIP_RECORDERNOTSET, Environment.NewLine));
						}
						break;
				}//switch
			}
			else {
				lblRecorderVoltage.Text = _muSettings.RecorderName[PWSignalType.Volt][NumPhaseSetup-1];
			}
		}

		/// <summary>
		/// Iterate through cycle detector Link instances.
		/// </summary>
		/// <param name="cycleProvider"></param>
		/// <param name="xStart">The x-offset of this cycle detector printout</param>
		/// <param name="yStart">The y-offset of this cycle detector printout</param>
		private void PrintCycleDetectorSettings(IPWCycleProvider cycleProvider, int xStart = 31, int yStart = 36)
		{
			var strCycleProvider = cycleProvider.ToString();
			var strSplit = strCycleProvider.Split('\n');
			for (var i = 1; i < Math.Min(strSplit.Length, 4); i++)
			{
				var lbl = new System.Windows.Forms.Label()
				{
					AutoSize = true,
					Location = new System.Drawing.Point(xStart, yStart + (i - 1) * 23),
					Name = $"lblText{i}",
					Size = new System.Drawing.Size(34, 13),
					TabIndex = 8,
					Text = strSplit[i].Substring(0, strSplit[i].IndexOf(':') + 1).Trim()
				};
				var lblValue = new System.Windows.Forms.Label()
				{
					AutoSize = true,
					Location = new System.Drawing.Point(xStart + 114, yStart + (i - 1) * 23),
					Name = $"lblValue{i}",
					Size = new System.Drawing.Size(34, 13),
					TabIndex = 12,
					Text = strSplit[i].Substring(strSplit[i].IndexOf(':') + 1).Trim()
				};

				// A provider that is neither a detector nor a link gets the unsupported-type
				// warning on its first value only. The bottom padding makes room for the icon.
				if (!(cycleProvider is IPWCycleDetector) && !(cycleProvider is IPWCycleProviderLink) && i == 1)
				{
					SetErrorProvidersUI(lblValue, Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDCYCLEDETECTORTYPE);
					cycleDetectorPanel.Padding = new Padding(0, 0, 0, 10);
				}
				var muSettings = (IMUSettings)_muSettings;
				// For a detector or link, the third value gets the warning when the
				// NumberOfCyclesInvalid bit is set in the validation result.
				if ((cycleProvider is IPWCycleDetector || cycleProvider is IPWCycleProviderLink) && i == 3 && (muSettings.ValidMUSettings & MUSettingsValidationResult.CycleDetectorNumberOfCyclesInvalid) != 0)
				{
					SetErrorProvidersUI(lblValue, Resources.IDS_MU_WARNING_TOOLTIP_INVALIDNUMCYCLES);
					cycleDetectorPanel.Padding = new Padding(0, 0, 0, 10);
				}
				cycleDetectorPanel.Controls.Add(lbl);
				cycleDetectorPanel.Controls.Add(lblValue);
			}

			// A link's target provider is printed below this block, indented to x 46, and may
			// itself be a link, so chained links print one block after another. With yStart 36 and
			// four text lines, the next block starts at 3 × 23 + 36 = 105.
			if (cycleProvider is IPWCycleProviderLink cpLink)
				PrintCycleDetectorSettings(cpLink.Link.CycleProvider, 46 , (strSplit.Length - 1) * 23 + yStart);
		}

		/// <summary>
		/// Shows the warning icon with the given text next to the control.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="errorProviderText"></param>
		private void SetErrorProvidersUI(Control control, string errorProviderText) 
		{
			// The error provider is updated through InvokeOnUI, and the warning icon is assigned
			// on each call before the text is attached to the control.
			this.InvokeOnUI(
			() => {
				errorProvider.Icon = Resources.Settings_warning_16x16;
				errorProvider.SetError(control, errorProviderText);
			});
		}


	}
}

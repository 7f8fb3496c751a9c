/*
 * Builds a read-only WinForms panel that shows one measurement's mechanical settings: the ambient
 * temperature range, the working range and parasitic load for each side, one table row per torque
 * and speed channel, and the cycle detector details. The constructor that takes the settings calls
 * the print methods in a fixed order. The torque pass adds rows and, through ShiftSpeedLines and
 * the shared _speedHeaderRow, pushes the speed header block down, so the speed pass can append its
 * rows beneath it. Each value is checked by a validator on the settings object, and any problem is
 * shown through SetErrorProvidersUI as a warning icon with a tooltip on the affected label.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Common.ExtensionMethods;
using Perception.Components.Editors.CustomForms;
using Perception.Core.Conversion;
using Perception.MU.Interfaces;
using Perception.PowerWizard;
using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Controls.Extended_Controls;
using Perception.Controls;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.PowerWizard.Controls.Live
{
    /// <summary>
    /// Read-only view of one measurement's mechanical settings. All content is built once, in the
    /// constructor that takes the settings. Invalid or unsupported values get a warning icon from
    /// the shared ErrorProvider.
    /// </summary>
    public class MUInfoMechanical : UserControl
    {
        /// <summary>
        /// The designer puts the speed header labels in row 3 and "Speed:" in row 4.
        /// ShiftSpeedLines moves them down one row for each torque channel, so this always points
        /// at the current speed header row.
        /// </summary>
        private int _speedHeaderRow = 3;
        /// <summary>
        /// Set once by the constructor and then read by every print method. The print methods run
        /// only when it is not null.
        /// </summary>
        private IMUSettingsMechanical _muSettings;

        /// <summary>
        /// Content sits in even columns; odd columns are fixed-width gaps from the designer (30,
        /// 30, 30 and 20 px). Nominal torque and pulses per revolution share column 6: torque rows
        /// show nominal torque there, and speed rows show pulses.
        /// </summary>
        private const int colChannelUserName = 0;
        private const int colRecorder = 2;
        private const int colTransducer = 4;
        private const int colNominalTorque = 6;
        private const int colMeasuringTime = 8;
        /// <summary>
        /// Placing pulses in column 6 puts each speed value under the "Pulses per revolution"
        /// header, which ShiftSpeedLines also moves into this column.
        /// </summary>
        private const int colPulsesPerRev = 6;

        /// <summary>
        /// Owns errorProvider, which is created with this container, so Dispose releases it through
        /// components.
        /// </summary>
        private IContainer components;
        protected TransparentLinedLabel transpLinedLabel_EnvSet;
        private Label lblAmbTemp;
        private TransparentLinedLabel transpLinedLabel_MeasSettings;
        private TransparentLinedLabel transpLinedLabel_HWSettings;
        private Label lblWorkingRangeTitle;
        private Label label4;
        /// <summary>
        /// Starts with the designer's five rows and nine columns. Both channel passes add a row per
        /// channel, and because the table auto-sizes, its final Height sets where the cycle panel
        /// goes.
        /// </summary>
        private DoubleBufferedTableLayoutPanel torqueTableLayout;
        private Label lblRecorderTorque;
        private Label lblTransTorque;
        private Label lblMeasuringTime;
        private Label lblNominalTorque;
        private Label lblRecorderSpeed;
        private Label lblTransSpeed;
        private Label lblPulsesPerRev;
        private Label lblAmbTempRange;
        private Label lblWorkingRange;
        private Label lblParasiticLoad;
        /// <summary>
        /// Designer layout is two columns by two rows. PrintMeasurementSettings rebuilds it as
        /// three by three when there is more than one torque sensor.
        /// </summary>
        private DoubleBufferedTableLayoutPanel measSettingsTable;
        private Label lblTorque;
        private Label lblSpeed;
        /// <summary>
        /// Shared by every flagged label in this control. Its container is this control, and it is
        /// set never to blink.
        /// </summary>
        private ErrorProvider errorProvider;
        private TransparentLinedLabel transpLinedLabel_CycleDetect;
        /// <summary>
        /// Holds the "Cycle detector" header and the label pairs added by
        /// PrintCycleDetectorSettings, including those of linked providers.
        /// </summary>
        private DoubleBufferedPanel cycleDetectorPanel;

        /// <summary>
        /// Gives only the designer layout: no settings are read, header colours stay at their
        /// defaults and no resize handler is attached.
        /// </summary>
        public MUInfoMechanical()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The settings must provide the per-side arrays and lists indexed below for at least as
        /// many entries as there are torque and speed channels.
        /// </summary>
        public MUInfoMechanical(IMUSettingsMechanical MUSettings)
        {
            // Must run first, because every line below uses the designer-created fields.
            InitializeComponent();
            // Only this constructor stretches the section headers on resize; the parameterless one
            // leaves them at designer width.
            SizeChanged += MUInforMechanical_SizeChanged;

            // The header colours are set before the null check, so they are applied even when no
            // settings are given.
            transpLinedLabel_EnvSet.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_EnvSet.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            transpLinedLabel_MeasSettings.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_MeasSettings.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            transpLinedLabel_HWSettings.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_HWSettings.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            transpLinedLabel_CycleDetect.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_CycleDetect.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

            // Stored before the null check, so the field stays null when null is passed.
            _muSettings = MUSettings;
            // With no settings, only the header colours are applied, and the designer placeholder
            // texts ("min") stay visible.
            if (_muSettings == null) { return; }

            // Order matters. Speed rows are appended after the torque rows have pushed the speed
            // header down. The cycle panel is placed below the finished table, and the control
            // size is taken last from both.
            PrintAmbTemperatureSettings();
            // Only rebuilds measSettingsTable and reads nothing from torqueTableLayout, so it does
            // not depend on the torque and speed rows.
            PrintMeasurementSettings();
            PrintTorqueSettings();
            // Uses torqueTableLayout.RowCount - 1 as its row, so it must run after
            // PrintTorqueSettings has finished adding rows.
            PrintSpeedSettings();
            // The designer places the panel at y = 389. It is moved so it sits 20 px below the
            // table's height once all rows are added.
            cycleDetectorPanel.Location = new System.Drawing.Point(0, torqueTableLayout.Location.Y + torqueTableLayout.Height + 20);
            // The provider is passed in rather than read from the field, so the method can call
            // itself for linked providers.
            PrintCycleDetectorSettings(_muSettings.CycleProvider);
            // Width follows the table and height follows the cycle panel. For example, a table at
            // x = 27 with width 456 gives a width of 503.
            Size = new System.Drawing.Size(torqueTableLayout.Location.X + torqueTableLayout.Width + 20,
                cycleDetectorPanel.Location.Y + cycleDetectorPanel.Height + 60);
        }

        /// <summary>
        /// Keeps each section header 12 px narrower than the control. For example, a width of 503
        /// gives headers 491 px wide.
        /// </summary>
        private void MUInforMechanical_SizeChanged(object sender, EventArgs e)
        {
            transpLinedLabel_EnvSet.Size = new System.Drawing.Size(Width - 12, transpLinedLabel_EnvSet.Size.Height);
            transpLinedLabel_MeasSettings.Size = new System.Drawing.Size(Width - 12, transpLinedLabel_MeasSettings.Size.Height);
            transpLinedLabel_HWSettings.Size = new System.Drawing.Size(Width - 12, transpLinedLabel_HWSettings.Size.Height);
            // The cycle header is inside cycleDetectorPanel, and it gets a MinimumSize instead of
            // a Size, so it can grow wider than this but never narrower.
            transpLinedLabel_CycleDetect.MinimumSize = new System.Drawing.Size(Width - 12, transpLinedLabel_CycleDetect.Size.Height);
        }

        private void PrintAmbTemperatureSettings()
        {
            // Both limits use their default ToString. For example, 10 and 40 give "10 - 40 °C".
            lblAmbTempRange.Text = _muSettings.MinAmbientTemp.ToString() + " - " + _muSettings.MaxAmbientTemp.ToString() + " °C";
            // ValidMUSettings is a flag set; any set AmbientTemp bit marks the range.
            if ((_muSettings.ValidMUSettings & MUValidationProblem.AmbientTemp) > 0)
            {
                // Only the warning icon is added. The text above is kept even when the range is
                // invalid.
                SetErrorProvidersUI(lblAmbTempRange, Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_INVALIDAMBTEMP);
            }
        }

        private void PrintMeasurementSettings()
        {
            // work range
            var Rmin = FloatingPoint.ConvertDoubleToString(_muSettings.MinTorqueRange[0], numDigits: 2, "Nm");
            // Index 0 is side A. The unit is given to the formatter, and the label text below adds
            // its own " Nm" suffix.
            var Rmax = FloatingPoint.ConvertDoubleToString(_muSettings.MaxTorqueRange[0], numDigits: 2, "Nm");
            // The text is set before validation, so the NaN branch below can replace it.
            lblWorkingRange.Text = Rmin + " - " + Rmax + " Nm";

            // Validators take a 1-based side index, so side A is 1 and array index 0.
            if (!_muSettings.ValidateSideMUWorkingRange(1, out var result))
            {
                // The switch matches the nullable result against the listed constants. Null or any
                // other problem type matches no case, which leaves the label without a warning.
                switch (result)
                {
                    case ProblemType.Error_InvalidWorkingRange:
                        SetErrorProvidersUI(lblWorkingRange, Resources.IDS_MU_WARNING_TOOLTIP_INVALIDWORKINGRANGE);
                        // A NaN limit would otherwise print as a number-like text, so the whole
                        // range is replaced by dashes. This only happens in the invalid-range
                        // case.
                        if (double.IsNaN(_muSettings.MinTorqueRange[0]) || double.IsNaN(_muSettings.MaxTorqueRange[0]))
                        {
                            lblWorkingRange.Text = "- - - Nm";
                        }
                        break;
                    // For both out-of-bounds cases the range text stays as formatted, and only the
                    // tooltip differs.
                    case ProblemType.Error_WorkingRangeOutOfBoundaries_Nominal:

                        SetErrorProvidersUI(lblWorkingRange, Resources.IDS_MU_WARNING_TOOLTIP_WORKINGRANGEOUTOFBOUNDSNOMINAL);
                        break;
                    case ProblemType.Error_WorkingRangeOutOfBoundaries_Span:
                        SetErrorProvidersUI(lblWorkingRange, Resources.IDS_MU_WARNING_TOOLTIP_WORKINGRANGEOUTOFBOUNDSSPAN);
                        break;
                }
            }

            // Parasitic load
            if (!_muSettings.ValidateSideMUParasiticLoad(1, out result))
            {
                // A false return is taken to always leave result set; Value throws on a null
                // result.
                var type = result.Value;
                // Only this warning type is shown. Any other problem type leaves the parasitic
                // load label unflagged.
                if (type == ProblemType.Warning_InvalidIrregularStress)
                {
                    SetErrorProvidersUI(lblParasiticLoad, Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_INVALIDPARASITICLOAD);
                }
            }
            // The text is written after validation. This does not affect the warning, because the
            // ErrorProvider keeps its message per control, not per text.
            lblParasiticLoad.Text = FloatingPoint.ConvertDoubleToString(_muSettings.IrregularStress[0], numDigits: 2, "%") + "%";

            // More than one torque sensor switches to a two-column Side A / Side B layout. Side B
            // reads index 1 and validates as side 2.
            if (_muSettings.SensorsNames[PWSignalType.Torque].Count > 1)
            {
                // The designer labels are removed first so they can be re-added at new cells, with
                // row 0 now holding the side headers.
                measSettingsTable.Controls.Clear();
                // Centred so the values line up under the "Side A" and "Side B" headers.
                lblParasiticLoad.Anchor = AnchorStyles.None;
                lblWorkingRange.Anchor = AnchorStyles.None;

                // The side headers exist only in this two-sided layout, and they use the same bold
                // 8.25 pt font as the designer headers.
                var labelSideA = new Label
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    Location = new System.Drawing.Point(99, 4),
                    Name = "label3",
                    Size = new System.Drawing.Size(55, 17),
                    TabIndex = 12,
                    Text = "Side A"
                };
                var labelSideB = new Label
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    Location = new System.Drawing.Point(160, 4),
                    Name = "label9",
                    Size = new System.Drawing.Size(55, 17),
                    TabIndex = 12,
                    Text = "Side B"
                };
                // The Location values here are ignored once the label is added to a cell of the
                // table.
                var lblWorkingRangeSideB = new Label
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    ImeMode = ImeMode.NoControl,
                    Location = new System.Drawing.Point(160, 4),
                    Name = "workRangeSideB",
                    Size = new System.Drawing.Size(90, 15),
                    TabIndex = 61,
                };
                // Side B uses index 1 of the same range arrays and the same two-digit formatting
                // as side A.
                Rmin = FloatingPoint.ConvertDoubleToString(_muSettings.MinTorqueRange[1], numDigits: 2, "Nm");
                Rmax = FloatingPoint.ConvertDoubleToString(_muSettings.MaxTorqueRange[1], numDigits: 2, "Nm");
                lblWorkingRangeSideB.Text = Rmin + " - " + Rmax + " Nm";
                // This switch matches the side A switch, with the same NaN dash rule applied to
                // index 1.
                if (!_muSettings.ValidateSideMUWorkingRange(2, out result))
                {
                    switch (result)
                    {
                        case ProblemType.Error_InvalidWorkingRange:
                            SetErrorProvidersUI(lblWorkingRangeSideB, Resources.IDS_MU_WARNING_TOOLTIP_INVALIDWORKINGRANGE);
                            if (double.IsNaN(_muSettings.MinTorqueRange[1]) || double.IsNaN(_muSettings.MaxTorqueRange[1]))
                            {
                                lblWorkingRangeSideB.Text = "- - - Nm";
                            }
                            break;
                        case ProblemType.Error_WorkingRangeOutOfBoundaries_Nominal:
                            SetErrorProvidersUI(lblWorkingRangeSideB, Resources.IDS_MU_WARNING_TOOLTIP_WORKINGRANGEOUTOFBOUNDSNOMINAL);
                            break;
                        case ProblemType.Error_WorkingRangeOutOfBoundaries_Span:
                            SetErrorProvidersUI(lblWorkingRangeSideB, Resources.IDS_MU_WARNING_TOOLTIP_WORKINGRANGEOUTOFBOUNDSSPAN);
                            break;
                    }
                }

                // The text comes from index 1 of IrregularStress. Its warning is checked right
                // after, against side 2.
                var lblParasiticLoadSideB = new Label
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    ImeMode = ImeMode.NoControl,
                    Location = new System.Drawing.Point(160, 4),
                    Name = "parasiticLoadSideB",
                    Size = new System.Drawing.Size(90, 15),
                    TabIndex = 61,
                    Text = FloatingPoint.ConvertDoubleToString(_muSettings.IrregularStress[1], numDigits: 2, "%") + "%"
                };
                // Reuses the result variable from the side B range check. The call overwrites it.
                if (!_muSettings.ValidateSideMUParasiticLoad(2, out result))
                {
                    var type = result.Value;
                    if (type == ProblemType.Warning_InvalidIrregularStress)
                    {
                        SetErrorProvidersUI(lblParasiticLoadSideB, Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_INVALIDPARASITICLOAD);
                    }
                }

                // The third column gets the added 140 px style; the first two keep their designer
                // widths of 113 and 130.
                measSettingsTable.ColumnCount = 3;
                measSettingsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140f));
                // New grid: row 0 holds the side headers, row 1 the working range and row 2 the
                // parasitic load. Column 0 holds the titles, column 1 side A and column 2 side B.
                // Each designer label moves down one row from its designer cell.
                measSettingsTable.Controls.Add(labelSideA, 1, 0);
                measSettingsTable.Controls.Add(lblParasiticLoad, 1, 2);
                measSettingsTable.Controls.Add(lblWorkingRangeTitle, 0, 1);
                measSettingsTable.Controls.Add(label4, 0, 2);
                measSettingsTable.Controls.Add(lblWorkingRange, 1, 1);
                measSettingsTable.Controls.Add(labelSideB, 2, 0);
                measSettingsTable.Controls.Add(lblWorkingRangeSideB, 2, 1);
                measSettingsTable.Controls.Add(lblParasiticLoadSideB, 2, 2);
                // Moves up from the designer's y = 120 to 107, which leaves room for the extra
                // header row.
                measSettingsTable.Location = new System.Drawing.Point(27, 107);
                measSettingsTable.RowCount = 3;
                // RowStyles already holds the two designer 25 px styles. After these adds, the
                // first three styles, which are the ones used by the three rows, are all 25 px.
                measSettingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
                measSettingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
                measSettingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
                measSettingsTable.Size = new System.Drawing.Size(250, 60);
                measSettingsTable.TabIndex = 102;
            }
        }

        /// <summary>
        /// Adds one torque table row per channel with name, recorder, transducer, nominal torque
        /// and measuring time. Channel position i indexes the per-channel arrays and name lists,
        /// and it becomes side i + 1 for the validators.
        /// </summary>
        private void PrintTorqueSettings()
        {
            // The settings object must also implement IPWMeasurementMethod, or the cast yields
            // null and this line throws.
            var cfg = (_muSettings as IPWMeasurementMethod).ConfigSetup;
            // The channel list decides how many rows are built. The settings arrays are only
            // indexed for as many entries as it has.
            var channels = cfg.GetChannels(PWChannelType.Torque);
            // Plain torque channels take priority. Flange channels are used only when none exist.
            if (channels.Count == 0)
            {
                // When neither channel type exists, the loop does not run, the speed header keeps
                // its designer rows 3 and 4, and the speed rows follow directly.
                channels = cfg.GetChannels(PWChannelType.TorqueFl);
            }

            // Both values persist across iterations because the validator receives them by ref.
            ProblemType? measTimeResult = null;
            // Starts at zero and is overwritten by every validator call in the loop.
            double minimumTime = 0;
            for (int i = 0; i < channels.Count; i++)
            {
                // With one channel the designer's five rows become six, and with two channels they
                // become seven.
                torqueTableLayout.RowCount += 1;
                // Adds a style for the new last row, so RowStyles stays at least as long as
                // RowCount when ShiftSpeedLines writes by index.
                torqueTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
                // The growth builds on the current height, so the minimum rises 26 px per added
                // row.
                torqueTableLayout.MinimumSize = new System.Drawing.Size(torqueTableLayout.Width, torqueTableLayout.Height + 26);

                // This must follow RowStyles.Add. From the second channel on, ShiftSpeedLines
                // writes a style index that exists only after the add.
                ShiftSpeedLines();

                // With two channels, channel 0 goes to row 2 and channel 1 to row 3, while the
                // speed header ends in row 5 and "Speed:" in row 6. The three leading spaces
                // indent the name under "Torque:".
                var lblChannelUserName = new Label
                {
                    Anchor = AnchorStyles.Left,
                    AutoSize = true,
                    Location = new System.Drawing.Point(67, 50 + i * 26),
                    Name = "channelName" + i.ToString(),
                    TabIndex = 14,
                    Text = "   " + channels[i].UserName,
                    Visible = true
                };
                // Rows 0 and 1 hold the column headers and "Torque:", so channel i goes to row i +
                // 2.
                torqueTableLayout.Controls.Add(lblChannelUserName, colChannelUserName, i + 2);

                var lblRecorder = new Label
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    Location = new System.Drawing.Point(67, 50 + i * 26),
                    Name = "recorder" + i.ToString(),
                    TabIndex = 14,
                };
                // Sets the text, the font and any warning before the label is placed in its cell.
                PrintTorqueMURecorder(lblRecorder, i);
                lblRecorder.Visible = true;
                torqueTableLayout.Controls.Add(lblRecorder, colRecorder, i + 2);

                var lblTorqueSensor = new Label
                {
                    Anchor = AnchorStyles.Left,
                    AutoSize = true,
                    Location = new System.Drawing.Point(67, 50 + i * 26),
                    Name = "sensor" + i.ToString(),
                    TabIndex = 14,
                };
                // Sets the sensor text, tooltip and accuracy suffix. Channel position i is passed
                // as the side index.
                PrintTorqueMUTransducer(lblTorqueSensor, i);
                lblTorqueSensor.Visible = true;
                torqueTableLayout.Controls.Add(lblTorqueSensor, colTransducer, i + 2);

                // NominalTorque is indexed by channel position, so it needs an entry for every
                // torque channel. It is formatted with four digits and has no warning check.
                var lblNominalTorqueG = new Label
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    Location = new System.Drawing.Point(67, 50 + i * 26),
                    Name = "nominalTorque" + i.ToString(),
                    TabIndex = 14,
                    Text = FloatingPoint.ConvertDoubleToString(_muSettings.NominalTorque[i], numDigits: 4, unit: "Nm") + " Nm",
                    Visible = true
                };
                torqueTableLayout.Controls.Add(lblNominalTorqueG, colNominalTorque, i + 2);

                var lblMeasTimeG = new Label
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    Location = new System.Drawing.Point(67, 50 + i * 26),
                    Name = "measTime" + i.ToString(),
                    TabIndex = 14,
                    Text = FloatingPoint.ConvertDoubleToString(_muSettings.MeasurementTime[i], numDigits: 4, unit: "s") + "s",
                };
                // Each channel is validated as side i + 1. The two out values are overwritten on
                // every call, so after the loop they hold the last channel's result.
                if (!_muSettings.ValidateSideMUMeasuringTime(sideIdx: i + 1, out measTimeResult, out minimumTime))
                {
                    // The minimum time uses the same four-digit formatting as the shown time, so
                    // the two can be compared directly in the tooltip.
                    string minimumTimeAsString = FloatingPoint.ConvertDoubleToString(minimumTime, numDigits: 4, unit: "s") + "s";
                    // The resource takes a line break as {0} and the required minimum time as {1}.
                    SetErrorProvidersUI(lblMeasTimeG, string.Format(Resources.IDS_MU_WARNING_TOOLTIP_MEASURINGTIME_TOOLOW, Environment.NewLine, minimumTimeAsString));

                    // Once any side's time is too low, the column stays at a fixed 120 px for
                    // every row instead of auto-sizing.
                    torqueTableLayout.ColumnStyles[colMeasuringTime].SizeType = SizeType.Absolute;
                    // Column 8 is the last designer column and is auto-sized until this runs. It
                    // keeps the fixed width for the rest of the control's life.
                    torqueTableLayout.ColumnStyles[colMeasuringTime].Width = 120f;
                }

                lblMeasTimeG.Visible = true;
                // Added last in the row, after any warning has been set on it.
                torqueTableLayout.Controls.Add(lblMeasTimeG, colMeasuringTime, i + 2);
            }
        }

        /// <summary>
        /// Moves the speed block one row down and restyles the rows around it. Example with one
        /// torque channel: the header goes to row 4 and "Speed:" to row 5. Row 3 becomes a 20 px
        /// gap under the torque row, which sits in row 2.
        /// </summary>
        private void ShiftSpeedLines()
        {
            // The counter is raised before the labels are re-added, so every speed header label is
            // placed in the new row.
            _speedHeaderRow++;
            torqueTableLayout.Controls.Add(lblRecorderSpeed, colRecorder, _speedHeaderRow);
            torqueTableLayout.Controls.Add(lblTransSpeed, colTransducer, _speedHeaderRow);
            torqueTableLayout.Controls.Add(lblPulsesPerRev, colPulsesPerRev, _speedHeaderRow);
            // "Speed:" always stays one row below the header labels in column 0.
            torqueTableLayout.Controls.Add(lblSpeed, 0, _speedHeaderRow + 1);

            // The row above the new header held the previous header. It is turned into the 20 px
            // gap, so the old 44 px height does not stay between the torque rows and the speed
            // block.
            torqueTableLayout.RowStyles[_speedHeaderRow - 1] = new RowStyle(SizeType.Absolute, 20f);
            // The header row stays 44 px because "Pulses per revolution" is two lines high.
            torqueTableLayout.RowStyles[_speedHeaderRow] = new RowStyle(SizeType.Absolute, 44f);
        }

        /// <summary>
        /// sideIdx is 0-based for the name lists and 1-based for the validator. A problem type
        /// other than the two handled leaves the label empty and unflagged.
        /// </summary>
        private void PrintTorqueMURecorder(Control lblRecorderTorque, int sideIdx)
        {
            // recorder
            if (!_muSettings.ValidatePhaseSideMURecorder(PWSignalType.Torque, sideIdx + 1, out var result))
            {
                // A false return is taken to always leave result set.
                var tResult = result.Value;
                // Only two problem types are handled. For a false return with any other type, the
                // label stays empty.
                if (tResult == ProblemType.Warning_UnsupportedRecorder)
                {
                    // An unsupported recorder still shows its name, with a warning beside it.
                    lblRecorderTorque.Text = _muSettings.RecorderName[PWSignalType.Torque][sideIdx];
                    SetErrorProvidersUI(lblRecorderTorque,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDRECORDER, Environment.NewLine));
                }
                else if (tResult == ProblemType.Error_RecoderNotSet)
                {
                    // IDS_NONE replaces the recorder name, so the name list is not read in this
                    // branch.
                    lblRecorderTorque.Text = Perception.PowerWizard.Properties.Resources.IDS_NONE;
                    // A missing recorder is greyed out and shown in italics with the "none" text.
                    lblRecorderTorque.Enabled = false;
                    // A new Font is built from the label's current font with the italic style.
                    lblRecorderTorque.Font = new System.Drawing.Font(lblRecorderTorque.Font, System.Drawing.FontStyle.Italic);
                    SetErrorProvidersUI(lblRecorderTorque,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_RECORDERNOTSET, Environment.NewLine));
                }
            }
            else
            {
                // On success the name comes from the torque recorder list at the 0-based side
                // index.
                lblRecorderTorque.Text = _muSettings.RecorderName[PWSignalType.Torque][sideIdx];
            }
        }

        private void PrintTorqueMUTransducer(Control lblTorqueSensor, int sideIdx)
        {
            //Torque sensor
            if (!_muSettings.ValidatePhaseSideMUSensor(PWSignalType.Torque, sideIdx + 1, out var result))
            {
                // Value throws if the validator returns false and leaves the result null.
                var tResult = result.Value;
                if (tResult == ProblemType.Warning_UnsupportedSensor)
                {
                    // A sensor name is a tab-separated chain. The label shows the last element,
                    // and the tooltip shows the whole chain joined by " -> ". For example, "A\tB"
                    // shows "B" with the tooltip "A -> B".
                    var sensors = _muSettings.SensorsNames[PWSignalType.Torque][sideIdx].Split('\t');
                    // Count() here equals the array length. A name with no tab gives one element,
                    // so the "no sensor" text is shown. For example, "X" shows the "no sensor"
                    // text, but the tooltip still shows "X".
                    if (sensors.Count() > 1)
                    {
                        lblTorqueSensor.Text = sensors[sensors.Length - 1];
                    }
                    else
                    {
                        lblTorqueSensor.Text = Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR;
                        lblTorqueSensor.Font = new System.Drawing.Font(lblTorqueSensor.Font, System.Drawing.FontStyle.Italic);
                        // Centres the "no sensor" text in its cell, while real sensor names stay
                        // left-anchored.
                        lblTorqueSensor.Anchor = AnchorStyles.None;
                    }
                    string tooltipSensor = String.Join(" -> ", sensors);
                    // Each sensor label gets its own ToolTip instance, created for it here.
                    var toolTip2 = new System.Windows.Forms.ToolTip();
                    toolTip2.SetToolTip(lblTorqueSensor, tooltipSensor);
                    SetErrorProvidersUI(lblTorqueSensor,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDSENSOR, Environment.NewLine));
                }
                else if (tResult == ProblemType.Error_SensorNotSet)
                {
                    // This branch creates no tooltip, because it does not read the sensor name at
                    // all.
                    lblTorqueSensor.Text = Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR;
                    lblTorqueSensor.Font = new System.Drawing.Font(lblTorqueSensor.Font, System.Drawing.FontStyle.Italic);
                    lblTorqueSensor.Anchor = AnchorStyles.None;
                    // The tooltip is formatted with a line break as {0}, the same as the recorder
                    // tooltips.
                    SetErrorProvidersUI(lblTorqueSensor,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_SENSORNOTSET, Environment.NewLine));
                }
            }
            else
            {
                // On success the last element is shown even when the chain has only one element.
                var strTorqueSensor = _muSettings.SensorsNames[PWSignalType.Torque][sideIdx].Split('\t');
                lblTorqueSensor.Text = strTorqueSensor[strTorqueSensor.Length - 1];
                string toolTipTorqueSensor = String.Join(" -> ", strTorqueSensor);
                var toolTip2 = new System.Windows.Forms.ToolTip();
                toolTip2.SetToolTip(lblTorqueSensor, toolTipTorqueSensor);
            }

            // Accuracy is appended to whatever text was set above, including the "no sensor" text.
            // For example, "B" and "0.1%" give "B (0.1%)".
            if (!string.IsNullOrEmpty(_muSettings.SensorAccuracy[PWSignalType.Torque][sideIdx]))
            {
                lblTorqueSensor.Text += " (" + _muSettings.SensorAccuracy[PWSignalType.Torque][sideIdx] + ")";
            }
        }

        /// <summary>
        /// Adds one row per speed channel below "Speed:", with name, recorder, transducer and
        /// pulses per revolution. It has no nominal torque, no measuring time and no validation of
        /// the pulses value. Channel position i indexes the speed arrays and becomes side i + 1 for
        /// the validators.
        /// </summary>
        private void PrintSpeedSettings()
        {
            var cfg = (_muSettings as IPWMeasurementMethod).ConfigSetup;
            var channels = cfg.GetChannels(PWChannelType.Speed);
            // Plain speed channels take priority, and flange speed channels are used only when
            // none exist, matching the torque pass.
            if (channels.Count == 0)
            {
                channels = cfg.GetChannels(PWChannelType.SpeedFl);
            }

            for (int i = 0; i < channels.Count; i++)
            {
                // With one torque channel, "Speed:" sits in row 5 of six rows. The first speed
                // channel raises RowCount to seven and goes into row 6.
                torqueTableLayout.RowCount += 1;
                torqueTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
                // Grows the minimum height by 26 px per row, as in the torque pass.
                torqueTableLayout.MinimumSize = new System.Drawing.Size(torqueTableLayout.Width, torqueTableLayout.Height + 26);

                // The same name prefixes as the torque rows are used, so control names are not
                // unique within the table.
                Label lblChannelUserName = new Label();
                lblChannelUserName.Anchor = AnchorStyles.Left;
                lblChannelUserName.AutoSize = true;
                lblChannelUserName.Location = new System.Drawing.Point(67, 50 + i * 26);
                lblChannelUserName.Name = "channelName" + i.ToString();
                lblChannelUserName.TabIndex = 14;
                lblChannelUserName.Text = "   " + channels[i].UserName;
                lblChannelUserName.Visible = true;
                // Each new row sits directly below the previous last row. Because "Speed:" was
                // last after the torque pass, speed channels appear beneath it. This depends on
                // PrintTorqueSettings running first.
                torqueTableLayout.Controls.Add(lblChannelUserName, colChannelUserName, torqueTableLayout.RowCount - 1);

                Label lblRecorder = new Label();
                lblRecorder.Anchor = AnchorStyles.None;
                lblRecorder.AutoSize = true;
                lblRecorder.Location = new System.Drawing.Point(67, 50 + i * 26);
                lblRecorder.Name = "recorder" + i.ToString();
                lblRecorder.TabIndex = 14;
                // Sets the speed recorder name or the "none" text, together with any warning.
                PrintSpeedMURecorder(lblRecorder, i);
                lblRecorder.Visible = true;
                torqueTableLayout.Controls.Add(lblRecorder, colRecorder, torqueTableLayout.RowCount - 1);

                Label lblSpeedSensor = new Label();
                lblSpeedSensor.Anchor = AnchorStyles.Left;
                lblSpeedSensor.AutoSize = true;
                lblSpeedSensor.Location = new System.Drawing.Point(67, 50 + i * 26);
                lblSpeedSensor.Name = "sensor" + i.ToString();
                lblSpeedSensor.TabIndex = 14;
                // Sets the speed sensor text, tooltip and accuracy suffix.
                PrintSpeedMUTransducer(lblSpeedSensor, i);
                lblSpeedSensor.Visible = true;
                torqueTableLayout.Controls.Add(lblSpeedSensor, colTransducer, torqueTableLayout.RowCount - 1);

                Label lblPulsesPerRevG = new Label();
                lblPulsesPerRevG.Anchor = AnchorStyles.None;
                lblPulsesPerRevG.AutoSize = true;
                lblPulsesPerRevG.Location = new System.Drawing.Point(67, 50 + i * 26);
                lblPulsesPerRevG.Name = "pulses" + i.ToString();
                lblPulsesPerRevG.TabIndex = 14;
                // The unit is empty because pulses per revolution is a plain count.
                lblPulsesPerRevG.Text = FloatingPoint.ConvertDoubleToString(_muSettings.PulsesPerRotation[i], numDigits: 4, unit: "");
                lblPulsesPerRevG.Visible = true;
                torqueTableLayout.Controls.Add(lblPulsesPerRevG, colPulsesPerRev, torqueTableLayout.RowCount - 1);
            }
        }

        /// <summary>
        /// Same rules as PrintTorqueMURecorder, applied to the speed lists.
        /// </summary>
        private void PrintSpeedMURecorder(Control lblRecorderSpeed, int sideIdx)
        {
            // recorder
            if (!_muSettings.ValidatePhaseSideMURecorder(PWSignalType.Speed, sideIdx + 1, out var result))
            {
                var tResult = result.Value;
                // Only these two problem types are handled. Any other type leaves the label empty
                // and unflagged.
                if (tResult == ProblemType.Warning_UnsupportedRecorder)
                {
                    lblRecorderSpeed.Text = _muSettings.RecorderName[PWSignalType.Speed][sideIdx];
                    SetErrorProvidersUI(lblRecorderSpeed,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDRECORDER, Environment.NewLine));
                }
                else if (tResult == ProblemType.Error_RecoderNotSet)
                {
                    lblRecorderSpeed.Text = Perception.PowerWizard.Properties.Resources.IDS_NONE;
                    // Like the torque recorder, a missing speed recorder is greyed out and set in
                    // italics.
                    lblRecorderSpeed.Enabled = false;
                    lblRecorderSpeed.Font = new System.Drawing.Font(lblRecorderSpeed.Font, System.Drawing.FontStyle.Italic);
                    SetErrorProvidersUI(lblRecorderSpeed,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_RECORDERNOTSET, Environment.NewLine));
                }
            }
            else
            {
                // On success the name comes from the speed recorder list at the 0-based side
                // index.
                lblRecorderSpeed.Text = _muSettings.RecorderName[PWSignalType.Speed][sideIdx];
            }
        }

        /// <summary>
        /// Mirrors PrintTorqueMUTransducer, but checks the speed-specific problem types and reuses
        /// the general unsupported-sensor tooltip.
        /// </summary>
        private void PrintSpeedMUTransducer(Control lblSpeedSensor, int sideIdx)
        {
            // Speed sensor
            if (!_muSettings.ValidatePhaseSideMUSensor(PWSignalType.Speed, sideIdx + 1, out var result))
            {
                var tResult = result.Value;
                // Only the speed-specific types match here. A general Warning_UnsupportedSensor or
                // Error_SensorNotSet result leaves the label empty.
                if (tResult == ProblemType.Warning_UnsupportedSpeedSensor)
                {
                    var strSpeedSensor = _muSettings.SensorsNames[PWSignalType.Speed][sideIdx].Split('\t');
                    // A single-element chain shows the "no sensor" text, but the tooltip still
                    // shows the whole name.
                    if (strSpeedSensor.Count() > 1)
                    {
                        lblSpeedSensor.Text = strSpeedSensor[strSpeedSensor.Length - 1];
                    }
                    else
                    {
                        lblSpeedSensor.Text = Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR;
                        lblSpeedSensor.Font = new System.Drawing.Font(lblSpeedSensor.Font, System.Drawing.FontStyle.Italic);
                        lblSpeedSensor.Anchor = AnchorStyles.None;
                    }
                    string toolTipSpeedSensor = String.Join(" -> ", strSpeedSensor);
                    var toolTip2 = new System.Windows.Forms.ToolTip();
                    toolTip2.SetToolTip(lblSpeedSensor, toolTipSpeedSensor);
                    // The tooltip text is the general unsupported-sensor resource, with a line
                    // break as {0}.
                    SetErrorProvidersUI(lblSpeedSensor,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDSENSOR, Environment.NewLine));
                }
                else if (tResult == ProblemType.Error_SpeedSensorNotSet)
                {
                    lblSpeedSensor.Text = Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR;
                    lblSpeedSensor.Font = new System.Drawing.Font(lblSpeedSensor.Font, System.Drawing.FontStyle.Italic);
                    lblSpeedSensor.Anchor = AnchorStyles.None;
                    SetErrorProvidersUI(lblSpeedSensor,
                        string.Format(Perception.PowerWizard.Properties.Resources.IDS_MU_WARNING_TOOLTIP_SENSORNOTSET, Environment.NewLine));
                }
            }
            else
            {
                // On success the last element of the tab-separated chain is shown, and the full
                // chain goes into the tooltip.
                var strSpeedSensor = _muSettings.SensorsNames[PWSignalType.Speed][sideIdx].Split('\t');
                lblSpeedSensor.Text = strSpeedSensor[strSpeedSensor.Length - 1];
                string toolTipSpeedSensor = String.Join(" -> ", strSpeedSensor);
                var toolTip2 = new System.Windows.Forms.ToolTip();
                toolTip2.SetToolTip(lblSpeedSensor, toolTipSpeedSensor);
            }

            // The accuracy suffix is added even after the "no sensor" text, as in the torque
            // method.
            if (!string.IsNullOrEmpty(_muSettings.SensorAccuracy[PWSignalType.Speed][sideIdx]))
            {
                lblSpeedSensor.Text += " (" + _muSettings.SensorAccuracy[PWSignalType.Speed][sideIdx] + ")";
            }
        }

        /// <summary>
        /// Turns the provider's ToString text into label and value pairs, 23 px apart, in
        /// cycleDetectorPanel. The default yStart of 36 puts the first row below the 26 px header
        /// at y = 0. A linked provider is printed by a recursive call below the lines just shown.
        /// </summary>
        private void PrintCycleDetectorSettings(IPWCycleProvider cycleProvider, int xStart = 31, int yStart = 36)
        {
            // The text is split only on '\n'. Its first line is never shown.
            var cycleProviderAsString = cycleProvider.ToString();
            // Trim on each part removes a trailing '\r' left by "\r\n" line ends.
            var MUDetails = cycleProviderAsString.Split('\n');
            for (int i = 1; i < Math.Min(MUDetails.Length, 4); i++)
            {
                Label lblText = new Label();
                lblText.AutoSize = true;
                // Rows sit at yStart, yStart + 23 and yStart + 46.
                lblText.Location = new System.Drawing.Point(xStart, yStart + (i - 1) * 23);
                // The names repeat at each recursion level, so they are not unique within the
                // panel.
                lblText.Name = "lblText" + i.ToString();
                lblText.Size = new System.Drawing.Size(34, 13);
                lblText.TabIndex = 8;
                // The label keeps the colon. A line without ':' gives an empty label, and the
                // whole line becomes the value.
                lblText.Text = MUDetails[i].Substring(0, MUDetails[i].IndexOf(':') + 1).Trim();

                Label lblValue = new Label();
                lblValue.AutoSize = true;
                // The value column starts 114 px right of the label column. With the default
                // xStart of 31, that is x = 145.
                lblValue.Location = new System.Drawing.Point(xStart + 114, yStart + (i - 1) * 23);
                lblValue.Name = "lblValue" + i.ToString();
                lblValue.Size = new System.Drawing.Size(34, 13);
                lblValue.TabIndex = 12;
                // Everything after the first colon, trimmed. For example, "Mode: Auto" gives the
                // label "Mode:" and the value "Auto".
                lblValue.Text = MUDetails[i].Substring(MUDetails[i].IndexOf(':') + 1).Trim();

                // An unsupported provider type is flagged on its first value only. The cycle-count
                // warning goes on the third value and is checked only for supported types.
                if (!(cycleProvider is IPWCycleDetector || cycleProvider is IPWCycleProviderLink))
                {
                    // The type check runs for every line, but only the first line gets the
                    // warning.
                    if (i == 1)
                    {
                        SetErrorProvidersUI(lblValue, Resources.IDS_MU_WARNING_TOOLTIP_UNSUPPORTEDCYCLEDETECTORTYPE);
                        // pad to avoid scrollbar
                        cycleDetectorPanel.Padding = new Padding(0, 0, 0, 10);
                    }
                }
                else if (i == 3 && (_muSettings.ValidMUSettings & MUValidationProblem.Cycle_Dropped_again_may_not_have_enough_Cycles) != 0)
                {
                    // This warning needs at least four lines of text. With fewer lines, i never
                    // reaches 3, and the flag is not shown.
                    SetErrorProvidersUI(lblValue, Resources.IDS_MU_WARNING_TOOLTIP_INVALIDNUMCYCLES);
                    // pad to avoid scrollbar
                    cycleDetectorPanel.Padding = new Padding(0, 0, 0, 10);
                }
                // Both labels are added to the panel, which auto-sizes to fit them.
                cycleDetectorPanel.Controls.Add(lblText);
                cycleDetectorPanel.Controls.Add(lblValue);
            }
            var cycleLinkDetector = cycleProvider as IPWCycleProviderLink;
            // Recursion goes on through each link until a provider is not a link. Every nested
            // level uses x = 46, so deeper links are not indented further, while the y offset adds
            // up from each passed yStart.
            if (cycleLinkDetector != null)
            {
                // The offset counts every line of the text, not just the three shown. For example,
                // four lines with yStart 36 start the linked provider at y = 105, with x indented
                // to 46.
                PrintCycleDetectorSettings(cycleLinkDetector.Link.CycleProvider, 46, (MUDetails.Length - 1) * 23 + yStart);
            }
        }

        /// <summary>
        /// One ErrorProvider serves every label. SetError keeps a separate message per control, so
        /// warnings on different labels do not replace each other.
        /// </summary>
        private void SetErrorProvidersUI(Control control, string errorProviderText)
        {
            // Every ErrorProvider change in this control goes through InvokeOnUI.
            this.InvokeOnUI(() =>
            {
                // Every call sets the same warning icon, so all flagged labels show the same icon.
                errorProvider.Icon = Perception.PowerWizard.Properties.Resources.Settings_warning_16x16;
                errorProvider.SetError(control, errorProviderText);
            });
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components releases the ErrorProvider. The child controls are disposed by
            // base.Dispose, which follows.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.transpLinedLabel_EnvSet = new TransparentLinedLabel();
            this.errorProvider = new ErrorProvider(this.components);
            this.lblAmbTemp = new Label();
            this.transpLinedLabel_MeasSettings = new TransparentLinedLabel();
            this.transpLinedLabel_HWSettings = new TransparentLinedLabel();
            this.lblWorkingRangeTitle = new Label();
            this.label4 = new Label();
            this.torqueTableLayout = new DoubleBufferedTableLayoutPanel();
            this.lblSpeed = new Label();
            this.lblPulsesPerRev = new Label();
            this.lblTransSpeed = new Label();
            this.lblRecorderTorque = new Label();
            this.lblTransTorque = new Label();
            this.lblRecorderSpeed = new Label();
            this.lblMeasuringTime = new Label();
            this.lblNominalTorque = new Label();
            this.lblTorque = new Label();
            this.lblAmbTempRange = new Label();
            this.lblWorkingRange = new Label();
            this.lblParasiticLoad = new Label();
            this.measSettingsTable = new DoubleBufferedTableLayoutPanel();
            this.transpLinedLabel_CycleDetect = new TransparentLinedLabel();
            this.cycleDetectorPanel = new DoubleBufferedPanel();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.torqueTableLayout.SuspendLayout();
            this.measSettingsTable.SuspendLayout();
            this.cycleDetectorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // transpLinedLabel_EnvSet
            // 
            this.transpLinedLabel_EnvSet.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.transpLinedLabel_EnvSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.transpLinedLabel_EnvSet.ImeMode = ImeMode.NoControl;
            this.transpLinedLabel_EnvSet.Location = new System.Drawing.Point(3, 4);
            this.transpLinedLabel_EnvSet.Name = "transpLinedLabel_EnvSet";
            this.transpLinedLabel_EnvSet.Size = new System.Drawing.Size(605, 25);
            this.transpLinedLabel_EnvSet.TabIndex = 1;
            this.transpLinedLabel_EnvSet.Text = "Environment";
            this.transpLinedLabel_EnvSet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // lblAmbTemp
            // 
            this.lblAmbTemp.AutoSize = true;
            this.lblAmbTemp.ImeMode = ImeMode.NoControl;
            this.lblAmbTemp.Location = new System.Drawing.Point(30, 41);
            this.lblAmbTemp.Name = "lblAmbTemp";
            this.lblAmbTemp.Size = new System.Drawing.Size(107, 13);
            this.lblAmbTemp.TabIndex = 2;
            this.lblAmbTemp.Text = "Ambient temperature:";
            // 
            // transpLinedLabel_MeasSettings
            // 
            this.transpLinedLabel_MeasSettings.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.transpLinedLabel_MeasSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.transpLinedLabel_MeasSettings.Location = new System.Drawing.Point(3, 83);
            this.transpLinedLabel_MeasSettings.Name = "transpLinedLabel_MeasSettings";
            this.transpLinedLabel_MeasSettings.Size = new System.Drawing.Size(605, 19);
            this.transpLinedLabel_MeasSettings.TabIndex = 31;
            this.transpLinedLabel_MeasSettings.Text = "Measurement";
            this.transpLinedLabel_MeasSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // transpLinedLabel_HWSettings
            // 
            this.transpLinedLabel_HWSettings.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.transpLinedLabel_HWSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.transpLinedLabel_HWSettings.Location = new System.Drawing.Point(3, 190);
            this.transpLinedLabel_HWSettings.Name = "transpLinedLabel_HWSettings";
            this.transpLinedLabel_HWSettings.Size = new System.Drawing.Size(605, 26);
            this.transpLinedLabel_HWSettings.TabIndex = 32;
            this.transpLinedLabel_HWSettings.Text = "Hardware";
            this.transpLinedLabel_HWSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblWorkingRangeTitle
            // 
            this.lblWorkingRangeTitle.Anchor = AnchorStyles.Left;
            this.lblWorkingRangeTitle.AutoSize = true;
            this.lblWorkingRangeTitle.ImeMode = ImeMode.NoControl;
            this.lblWorkingRangeTitle.Location = new System.Drawing.Point(3, 6);
            this.lblWorkingRangeTitle.Name = "lblWorkingRangeTitle";
            this.lblWorkingRangeTitle.Size = new System.Drawing.Size(80, 13);
            this.lblWorkingRangeTitle.TabIndex = 61;
            this.lblWorkingRangeTitle.Text = "Working range:";
            // 
            // label4
            // 
            this.label4.Anchor = AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.ImeMode = ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(3, 31);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(73, 13);
            this.label4.TabIndex = 68;
            this.label4.Text = "Parasitic load:";
            // 
            // torqueTableLayout
            // 
            this.torqueTableLayout.AutoSize = true;
            this.torqueTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.torqueTableLayout.ColumnCount = 9;
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle());
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle());
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle());
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle());
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            this.torqueTableLayout.ColumnStyles.Add(new ColumnStyle());
            this.torqueTableLayout.Controls.Add(this.lblSpeed, 0, 4);
            this.torqueTableLayout.Controls.Add(this.lblPulsesPerRev, 6, 3);
            this.torqueTableLayout.Controls.Add(this.lblTransSpeed, 4, 3);
            this.torqueTableLayout.Controls.Add(this.lblRecorderTorque, 2, 0);
            this.torqueTableLayout.Controls.Add(this.lblTransTorque, 4, 0);
            this.torqueTableLayout.Controls.Add(this.lblRecorderSpeed, 2, 3);
            this.torqueTableLayout.Controls.Add(this.lblMeasuringTime, 8, 0);
            this.torqueTableLayout.Controls.Add(this.lblNominalTorque, 6, 0);
            this.torqueTableLayout.Controls.Add(this.lblTorque, 0, 1);
            this.torqueTableLayout.Location = new System.Drawing.Point(27, 230);
            this.torqueTableLayout.Name = "torqueTableLayout";
            this.torqueTableLayout.RowCount = 5;
            this.torqueTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44f));
            this.torqueTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.torqueTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.torqueTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44f));
            this.torqueTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.torqueTableLayout.Size = new System.Drawing.Size(456, 134);
            this.torqueTableLayout.TabIndex = 94;
            // 
            // lblSpeed
            // 
            this.lblSpeed.Anchor = AnchorStyles.Left;
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpeed.ImeMode = ImeMode.NoControl;
            this.lblSpeed.Location = new System.Drawing.Point(3, 121);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new System.Drawing.Size(47, 13);
            this.lblSpeed.TabIndex = 104;
            this.lblSpeed.Text = "Speed:";
            // 
            // lblPulsesPerRev
            // 
            this.lblPulsesPerRev.Anchor = AnchorStyles.None;
            this.lblPulsesPerRev.AutoSize = true;
            this.lblPulsesPerRev.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPulsesPerRev.Location = new System.Drawing.Point(292, 86);
            this.lblPulsesPerRev.Name = "lblPulsesPerRev";
            this.lblPulsesPerRev.Size = new System.Drawing.Size(70, 26);
            this.lblPulsesPerRev.TabIndex = 13;
            this.lblPulsesPerRev.Text = "Pulses per \r\nrevolution";
            this.lblPulsesPerRev.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTransSpeed
            // 
            this.lblTransSpeed.Anchor = AnchorStyles.None;
            this.lblTransSpeed.AutoSize = true;
            this.lblTransSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTransSpeed.Location = new System.Drawing.Point(185, 92);
            this.lblTransSpeed.Name = "lblTransSpeed";
            this.lblTransSpeed.Size = new System.Drawing.Size(71, 13);
            this.lblTransSpeed.TabIndex = 12;
            this.lblTransSpeed.Text = "Transducer";
            // 
            // lblRecorderTorque
            // 
            this.lblRecorderTorque.Anchor = AnchorStyles.None;
            this.lblRecorderTorque.AutoSize = true;
            this.lblRecorderTorque.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecorderTorque.Location = new System.Drawing.Point(90, 15);
            this.lblRecorderTorque.Name = "lblRecorderTorque";
            this.lblRecorderTorque.Size = new System.Drawing.Size(59, 13);
            this.lblRecorderTorque.TabIndex = 12;
            this.lblRecorderTorque.Text = "Recorder";
            // 
            // lblTransTorque
            // 
            this.lblTransTorque.Anchor = AnchorStyles.None;
            this.lblTransTorque.AutoSize = true;
            this.lblTransTorque.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTransTorque.Location = new System.Drawing.Point(185, 15);
            this.lblTransTorque.Name = "lblTransTorque";
            this.lblTransTorque.Size = new System.Drawing.Size(71, 13);
            this.lblTransTorque.TabIndex = 12;
            this.lblTransTorque.Text = "Transducer";
            // 
            // lblRecorderSpeed
            // 
            this.lblRecorderSpeed.Anchor = AnchorStyles.None;
            this.lblRecorderSpeed.AutoSize = true;
            this.lblRecorderSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecorderSpeed.Location = new System.Drawing.Point(90, 92);
            this.lblRecorderSpeed.Name = "lblRecorderSpeed";
            this.lblRecorderSpeed.Size = new System.Drawing.Size(59, 13);
            this.lblRecorderSpeed.TabIndex = 12;
            this.lblRecorderSpeed.Text = "Recorder";
            // 
            // lblMeasuringTime
            // 
            this.lblMeasuringTime.Anchor = AnchorStyles.None;
            this.lblMeasuringTime.AutoSize = true;
            this.lblMeasuringTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMeasuringTime.Location = new System.Drawing.Point(388, 9);
            this.lblMeasuringTime.Name = "lblMeasuringTime";
            this.lblMeasuringTime.Size = new System.Drawing.Size(65, 26);
            this.lblMeasuringTime.TabIndex = 13;
            this.lblMeasuringTime.Text = "Measuring\r\ntime";
            this.lblMeasuringTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNominalTorque
            // 
            this.lblNominalTorque.Anchor = AnchorStyles.None;
            this.lblNominalTorque.AutoSize = true;
            this.lblNominalTorque.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNominalTorque.Location = new System.Drawing.Point(301, 9);
            this.lblNominalTorque.Name = "lblNominalTorque";
            this.lblNominalTorque.Size = new System.Drawing.Size(52, 26);
            this.lblNominalTorque.TabIndex = 13;
            this.lblNominalTorque.Text = "Nominal\r\ntorque";
            this.lblNominalTorque.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTorque
            // 
            this.lblTorque.Anchor = AnchorStyles.Left;
            this.lblTorque.AutoSize = true;
            this.lblTorque.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTorque.ImeMode = ImeMode.NoControl;
            this.lblTorque.Location = new System.Drawing.Point(3, 44);
            this.lblTorque.Name = "lblTorque";
            this.lblTorque.Size = new System.Drawing.Size(51, 13);
            this.lblTorque.TabIndex = 103;
            this.lblTorque.Text = "Torque:";
            // 
            // lblAmbTempRange
            // 
            this.lblAmbTempRange.AutoSize = true;
            this.lblAmbTempRange.ImeMode = ImeMode.NoControl;
            this.lblAmbTempRange.Location = new System.Drawing.Point(143, 41);
            this.lblAmbTempRange.Name = "lblAmbTempRange";
            this.lblAmbTempRange.Size = new System.Drawing.Size(23, 13);
            this.lblAmbTempRange.TabIndex = 95;
            this.lblAmbTempRange.Text = "min";
            // 
            // lblWorkingRange
            // 
            this.lblWorkingRange.Anchor = AnchorStyles.Left;
            this.lblWorkingRange.AutoSize = true;
            this.lblWorkingRange.ImeMode = ImeMode.NoControl;
            this.lblWorkingRange.Location = new System.Drawing.Point(116, 6);
            this.lblWorkingRange.Name = "lblWorkingRange";
            this.lblWorkingRange.Size = new System.Drawing.Size(23, 13);
            this.lblWorkingRange.TabIndex = 98;
            this.lblWorkingRange.Text = "min";
            // 
            // lblParasiticLoad
            // 
            this.lblParasiticLoad.Anchor = AnchorStyles.Left;
            this.lblParasiticLoad.AutoSize = true;
            this.lblParasiticLoad.ImeMode = ImeMode.NoControl;
            this.lblParasiticLoad.Location = new System.Drawing.Point(116, 31);
            this.lblParasiticLoad.Name = "lblParasiticLoad";
            this.lblParasiticLoad.Size = new System.Drawing.Size(23, 13);
            this.lblParasiticLoad.TabIndex = 101;
            this.lblParasiticLoad.Text = "min";
            // 
            // measSettingsTable
            // 
            this.measSettingsTable.AutoSize = true;
            this.measSettingsTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.measSettingsTable.ColumnCount = 2;
            this.measSettingsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 113F));
            this.measSettingsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.measSettingsTable.Controls.Add(this.lblParasiticLoad, 1, 1);
            this.measSettingsTable.Controls.Add(this.lblWorkingRangeTitle, 0, 0);
            this.measSettingsTable.Controls.Add(this.label4, 0, 1);
            this.measSettingsTable.Controls.Add(this.lblWorkingRange, 1, 0);
            this.measSettingsTable.Location = new System.Drawing.Point(27, 120);
            this.measSettingsTable.Name = "measSettingsTable";
            this.measSettingsTable.RowCount = 2;
            this.measSettingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
            this.measSettingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.measSettingsTable.Size = new System.Drawing.Size(226, 50);
            this.measSettingsTable.TabIndex = 102;
            // 
            // transpLinedLabel_CycleDetect
            // 
            this.transpLinedLabel_CycleDetect.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.transpLinedLabel_CycleDetect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.transpLinedLabel_CycleDetect.Location = new System.Drawing.Point(3, 0);
            this.transpLinedLabel_CycleDetect.Name = "transpLinedLabel_CycleDetect";
            this.transpLinedLabel_CycleDetect.Size = new System.Drawing.Size(613, 26);
            this.transpLinedLabel_CycleDetect.TabIndex = 103;
            this.transpLinedLabel_CycleDetect.Text = "Cycle detector";
            this.transpLinedLabel_CycleDetect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cycleDetectorPanel
            // 
            this.cycleDetectorPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.cycleDetectorPanel.AutoSize = true;
            this.cycleDetectorPanel.BackColor = System.Drawing.SystemColors.Window;
            this.cycleDetectorPanel.Controls.Add(this.transpLinedLabel_CycleDetect);
            this.cycleDetectorPanel.Location = new System.Drawing.Point(0, 389);
            this.cycleDetectorPanel.Name = "cycleDetectorPanel";
            this.cycleDetectorPanel.Size = new System.Drawing.Size(620, 100);
            this.cycleDetectorPanel.TabIndex = 104;
            // 
            // MUInfoMechanical
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.cycleDetectorPanel);
            this.Controls.Add(this.measSettingsTable);
            this.Controls.Add(this.lblAmbTempRange);
            this.Controls.Add(this.torqueTableLayout);
            this.Controls.Add(this.transpLinedLabel_HWSettings);
            this.Controls.Add(this.transpLinedLabel_MeasSettings);
            this.Controls.Add(this.lblAmbTemp);
            this.Controls.Add(this.transpLinedLabel_EnvSet);
            this.Name = "MUInfoMechanical";
            this.Size = new System.Drawing.Size(626, 535);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.torqueTableLayout.ResumeLayout(false);
            this.torqueTableLayout.PerformLayout();
            this.measSettingsTable.ResumeLayout(false);
            this.measSettingsTable.PerformLayout();
            this.cycleDetectorPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

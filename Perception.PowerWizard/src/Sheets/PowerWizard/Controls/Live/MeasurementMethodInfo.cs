/*
 * Builds a read-only, tabbed information dialog for one measurement point by turning its
 * measurement method's properties and text output into labels and tick-mark pictures created at
 * run time. The constructor that takes a point fills the tabs in a fixed order: method name,
 * optional analyses, channel table, cycle detector, harmonic analysis, then measurement
 * uncertainty. Only after that does it size the tab control and the form, because the sizing reads
 * what those steps leave behind: the grown channel table, the lowest cycle detector label, the
 * uncertainty control, and whether the harmonic tab survived. Much of the content is parsed from
 * the ToString output of the config setup and the cycle provider, so the display depends on the
 * line, tab and blank-line layout of those strings. Hidden designer controls serve only as
 * position and resource templates for the generated rows.
 */
using System;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;
using PerceptionLocalizedStrings = Perception.PowerWizard.Properties.Resources;
using PerceptionImageSet = Perception.PowerWizard.Properties.Resources;
using System.Linq;
using System.Drawing;
using Perception.Core.Binding;


namespace Perception.Sheets.PowerWizard.Controls.Live
{
    /// <summary>
    /// Dialog showing information on a measurement method.
    /// </summary>
    public partial class MeasurementMethodInfo : Form
    {
        /// <summary>
        /// Set only by the point constructor, and every Print method reads it, so those methods run
        /// only after the constructor's null checks have passed.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod = null;
        private IPWMeasurementPoint _measurementPoint = null;
        /// <summary>
        /// Assigned inside PrintChannelsAndTransducers; it is non-null only when the config setup
        /// is mechanical.
        /// </summary>
        private IPWMechanicalConfigSetup _mechanicalConfigSetup = null;
        /// <summary>
        /// Created by PrintMeasurementUncertainty for the mechanical or electrical case. It stays
        /// null when that tab is removed or neither interface matches, and the constructor's sizing
        /// then leaves it out.
        /// </summary>
        private UserControl muInfoUserControl = null;
        /// <summary>
        /// Lowest bottom edge, in pixels from the cycle detector tab's top, of any value label
        /// placed by PrintCycleDetector across all linked providers; it stays zero if no label was
        /// placed.
        /// </summary>
        private int _cycleDetectorMinHeight = 0;

        /// <summary>
        /// Static and shared by all dialogs; it turns an optional formula enum value into its
        /// description text for the General tab.
        /// </summary>
        private static Perception.Core.Binding.EnumDescriptionTypeConverter<PWOptionalFormulas> _optionalFormulasFormatter = new EnumDescriptionTypeConverter<PWOptionalFormulas>();

        /// <summary>
        /// Initializes a new instance of the MeasurementMethodInfo class.
        /// </summary>
        public MeasurementMethodInfo()
        {
            // This constructor shows only designer content, because none of the Print methods run.
            InitializeComponent();

            //Color using SELDAVIK colors
            tllSeperator.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            tllSeperator.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
        }

        /// <summary>
        /// Each early return below leaves the dialog with designer defaults, including placeholder
        /// texts and all five tabs, and skips the sizing at the end.
        /// </summary>
        public MeasurementMethodInfo(IPWMeasurementPoint measurementPoint)
        {
            InitializeComponent();

            //Color using SELDAVIK colors
            tllSeperator.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            tllSeperator.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

            _measurementPoint = measurementPoint;

            if (_measurementPoint == null)
                return;
            _measurementMethod = _measurementPoint.MeasurementMethod;

            if (_measurementMethod == null)
                return;


            if (_measurementMethod.ConfigSetup == null)
                return;


            // The title uses the method's own point reference rather than the measurementPoint
            // argument.
            this.Text = "Information on " + _measurementMethod.MeasurementPoint.Identifier;

            // The order matters. The harmonic and uncertainty steps may remove their tabs and set
            // muInfoUserControl, and the channel and cycle detector steps grow the table and
            // _cycleDetectorMinHeight; the sizing below reads all of this.
            PrintMeasurementMethodName();
            PrintOptionalAnalysis();
            PrintChannelsTransducers();
            PrintCycleDetector(_measurementPoint.CycleProvider);
            PrintHarmonicAnalysis();
            PrintMeasurementUncertainty();

            // The height must fit the channel table plus 60 px and the cycle detector content plus
            // 35 px. Example: a 490x200 table and a cycle detector bottom of 120 give max(260,
            // 155) = 260 high and 490 + 20 = 510 wide.
            int minHeight = Math.Max((channelsTableLayout.Size.Height + 60), _cycleDetectorMinHeight + 35);
            int minWidth = channelsTableLayout.Size.Width + 20;
            // The uncertainty control, when present, can only enlarge the size worked out so far.
            if (muInfoUserControl != null)
            {
                minHeight = Math.Max(muInfoUserControl.Height, minHeight);
                minWidth = Math.Max(muInfoUserControl.Width, minWidth);
                if (muInfoUserControl.Width < minWidth)
                {
                    muInfoUserControl.MinimumSize = new Size(minWidth, muInfoUserControl.MinimumSize.Height);
                }
            }
            // Counted only when PrintHarmonicAnalysis kept the tab.
            if (this.tabControl.TabPages.Contains(this.tabHA))
            {
                minHeight = Math.Max(tabHA.Height, minHeight);
                minWidth = Math.Max(tabHA.Width, minWidth);
                if (this.tabHA.Width < minWidth)
                {
                    this.tabHA.MinimumSize = new Size(minWidth, tabHA.MinimumSize.Height);
                }
            }

            //Resize tabPages according to content
            this.tabControl.Size = new Size(minWidth + 20, minHeight);
            // The form keeps 40 px more width and 90 px more height than the tab control, leaving
            // room for margins and the close button. With the example above, the tab control is
            // 530x260 and the form minimum is 570x350, and the button lands at x 11 + 530 - 75 -
            // 10 = 456, y 5 + 260 + 10 = 275.
            this.MinimumSize = new Size(minWidth + 60, minHeight + 90);

            //Move close button
            this.btnClose.Location = new Point(this.tabControl.Location.X + this.tabControl.Width - this.btnClose.Width - 10, this.tabControl.Location.Y + this.tabControl.Height + 10);
            this.btnClose.Top = this.tabControl.Location.Y + this.tabControl.Height + 10;
        }

        /// <summary>
        /// Fills the value label that sits beside the bold caption on the General tab.
        /// </summary>
        private void PrintMeasurementMethodName()
        {
            lblMeasMethodValue.Text=_measurementMethod.MeasurementMethodInfo.Name;
        }

        /// <summary>
        /// Lists each optional formula as a tick mark plus its description, stacked 26 px apart
        /// starting from the hidden designer placeholders' positions. A null or empty list shows a
        /// single greyed, italic "none" text instead, since with a null list the ?. comparison
        /// below is false.
        /// </summary>
        private void PrintOptionalAnalysis()
        {
            Label tempLabel;
            PictureBox tempPictureBox=new PictureBox();
            // ApplyResources copies the properties stored in the form's resources for the named
            // designer control onto the new control. Each generated row therefore starts from the
            // placeholder's settings, and the explicit values set afterwards override them.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementMethodInfo));

            if (_measurementMethod.OptionalFormulas?.Count > 0)
            {
                for (int i = 0; i < _measurementMethod.OptionalFormulas.Count; i++)
                {
                    tempPictureBox = new PictureBox();
                    resources.ApplyResources(tempPictureBox, "pictureBoxOptionalAnalysisTickMark");
                    // Example: the third formula (i = 2) goes 52 px below the placeholder at y
                    // 124, so at y 176.
                    tempPictureBox.Location = new Point(pictureBoxOptionalAnalysisTickMark.Location.X, pictureBoxOptionalAnalysisTickMark.Location.Y + (i * 26));
                    tempPictureBox.Size = new Size(20, 20);
                    tempPictureBox.Visible = true;
                    tempPictureBox.Image = PerceptionImageSet.Perc_TickMark_16x16;
                    generalTab.Controls.Add(tempPictureBox);

                    tempLabel = new Label();
                    resources.ApplyResources(tempLabel, "lblOptionalAnalysisValue");
                    tempLabel.Name = "lblOptionalAnalysisValue" + i.ToString();
                    tempLabel.Text = _optionalFormulasFormatter.Convert(_measurementMethod.OptionalFormulas[i]);
                    tempLabel.Location = new Point(lblOptionalAnalysisValue.Location.X, lblOptionalAnalysisValue.Location.Y + (i * 26));
                    tempLabel.AutoSize = true;
                    tempLabel.Size = new System.Drawing.Size(48, 15);
                    tempLabel.TabIndex = 7;
                    tempLabel.Visible = true;
                    generalTab.Controls.Add(tempLabel);
                }
            }
            else
            {
                tempLabel = new Label();
                resources.ApplyResources(tempLabel, "lblOptionalAnalysisValue");
                tempPictureBox.Image = PerceptionImageSet.Perc_TickMark_16x16;
                tempLabel.Name = "lblOptionalAnalysisValue";
                tempLabel.Text = PerceptionLocalizedStrings.IDS_NONE;
                tempLabel.Visible = true;
                tempLabel.Enabled = false;
                tempLabel.Font = new Font(tempLabel.Font, FontStyle.Italic);
                tempLabel.Location = new Point(lblOptionalAnalysisValue.Location.X, lblOptionalAnalysisValue.Location.Y);
                generalTab.Controls.Add(tempLabel);
            }
        }

        /// <summary>
        /// Splits the config setup text at blank lines into sections and passes them on. The
        /// expected order is channels, sampling, transducers, attributes, filters and, optionally,
        /// minimum pulse widths.
        /// </summary>
        private void PrintChannelsTransducers()
        {
            String formatConfigSetUp = _measurementMethod.ConfigSetup.ToString();     //format channels and transducers and frequency response
            String[] lines = formatConfigSetUp.Split(new string[] { Environment.NewLine + Environment.NewLine }, StringSplitOptions.None);      //sections of format as array
            PrintChannelsAndTransducers(lines);      //print channels and transducers
        }

        /// <summary>
        /// Needs at least five sections, or the indexing throws. The first line of each line-based
        /// section is treated as a header, which is why the loops start at index 1.
        /// </summary>
        private void PrintChannelsAndTransducers(string[] sections)
        {
            String channelsText = sections[0];
            String samplingInfo = sections[1];
            String transducersText = sections[2];
            String attributesText = sections[3];
            String filtersText = sections[4];
            String minimumPulseWidths=null;
            // The sixth section is optional; when it is absent, only a mechanical setup still
            // yields pulse widths, rebuilt below from its enum properties.
            if(sections.Length>5)
                minimumPulseWidths = sections[5];

            string[] channels = channelsText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] attributes = attributesText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] filters = filtersText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] transducers = transducersText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] minPulseWidths = null;
            _mechanicalConfigSetup = _measurementMethod.ConfigSetup as IPWMechanicalConfigSetup;
            if(_mechanicalConfigSetup!=null)
            {
                // A pulse width text is built from an enum name: take the part after the first
                // underscore, insert a dot after a leading zero, then insert a space before the
                // last two characters. Example: a name of the form X_05us becomes "05us", then
                // "0.5us", then "0.5 us"; X_250ns becomes "250 ns".
                String torqueMinPulseString = _mechanicalConfigSetup.TorqueMinimumPulseWidth.ToString().Split('_')[1];
                torqueMinPulseString = torqueMinPulseString.StartsWith("0")?torqueMinPulseString.Insert(1,"."):torqueMinPulseString;
                torqueMinPulseString = torqueMinPulseString.Insert(torqueMinPulseString.Length-2," ");
                String speedMinPulseString = _mechanicalConfigSetup.SpeedMinimumPulseWidth.ToString().Split('_')[1];
                speedMinPulseString = speedMinPulseString.StartsWith("0") ? speedMinPulseString.Insert(1, ".") : speedMinPulseString;
                speedMinPulseString = speedMinPulseString.Insert(speedMinPulseString.Length - 2, " ");
                if(minimumPulseWidths!=null)
                {
                    minPulseWidths = minimumPulseWidths.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    // Fallback shaped like a parsed section: a header line followed by the torque
                    // entry, then the speed entry.
                    minPulseWidths = new string[3]{"MinimumPulseWidth:",torqueMinPulseString,speedMinPulseString};
                }
                if(transducers.Length!=minPulseWidths.Length)
                {
                    // When the transducer list and the pulse width list differ in length, the
                    // pulse width list grows by one. If transducer 1's name (before the first tab)
                    // differs from pulse width entry 1's, that entry moves to index 2 and the
                    // torque text takes index 1. Otherwise entry 1 stays and the speed text fills
                    // index 2.
                    Array.Resize(ref minPulseWidths, minPulseWidths.Length + 1);
                    // pair right transducer to right mpw
                    if(!transducers[1].Split('\t')[0].Equals(minPulseWidths[1].Split('\t')[0]))
                    {
                        minPulseWidths[2] = minPulseWidths[1];
                        minPulseWidths[1] = torqueMinPulseString;
                    }
                    else
                    {
                        minPulseWidths[2] = speedMinPulseString;
                    }
                }
            }
            else if(minimumPulseWidths!=null)
            {
                minPulseWidths = minimumPulseWidths.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
            // The sampling section is split on tabs with empty entries dropped, and its second
            // token is used as the sample rate for every row.
            string[] sampleRates = samplingInfo.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

            string sampleRate = sampleRates[1];

            // One pass per channel line after the header. Each pass adds a bold row for the
            // signal, then one row per comma-separated entry in the line's second tab field.
            for (int channelIndex = 1; channelIndex < channels.Length; channelIndex++)
            {
                string[] columnInfo = channels[channelIndex].Split('\t');
                
                // RowCount is raised before each add, so RowCount - 1 is the new row. MinimumSize
                // grows by 26 px per row so the auto-sized panel keeps growing, and the
                // constructor later reads the panel's size to size the dialog.
                channelsTableLayout.RowCount++;
                channelsTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
                channelsTableLayout.MinimumSize = new Size(channelsTableLayout.Width, channelsTableLayout.Height + 26);

                Label tempLabelSignal = new Label();
                tempLabelSignal.Anchor = AnchorStyles.Left;
                tempLabelSignal.AutoSize = true;
                // The table places its children by column and row, so the Location values set on
                // these labels do not decide where they appear.
                tempLabelSignal.Location = new Point(3, 50 + ((channelIndex-1) * 26));
                tempLabelSignal.Name = "signalType" + channelIndex.ToString();
                tempLabelSignal.TabIndex = 8;
                tempLabelSignal.Text = columnInfo[0].Trim();
                tempLabelSignal.Visible = true;
                tempLabelSignal.Font = new Font(tempLabelSignal.Font, System.Drawing.FontStyle.Bold);

                channelsTableLayout.Controls.Add(tempLabelSignal, 0, channelsTableLayout.RowCount - 1);

                string[] attrs;
                // The first channel takes its per-entry texts from the attributes section, and
                // every later channel takes them from the filters section.
                if (channelIndex == 1)
                {
                    attrs = attributes;
                }
                else
                {
                    attrs = filters;
                }

                // Span is the second tab field of the transducer line that has the same index as
                // the channel.
                string span= transducers[channelIndex].Split('\t')[1];
                string minimumPulseWidth = null;
                // Only channels with a matching index in the pulse width list get a value. An
                // entry with exactly two tab fields shows its second field; any other entry is
                // shown whole.
                if(minPulseWidths!=null && minPulseWidths.Length > channelIndex)
                {
                    minimumPulseWidth = minPulseWidths[channelIndex].Split('\t').Count().Equals(2)?minPulseWidths[channelIndex].Split('\t')[1]:minPulseWidths[channelIndex];
                }
                // Column use: 0 holds the signal or entry, 2 the channel name, 4 the mainframe, 6
                // the transducer, 8 the sample rate, 10 the span and 12 the pulse width. The odd
                // columns are the designer's fixed 30 or 20 px spacers, and row 0 holds the
                // headers.
                string[] transducerSignalScope = columnInfo[1].Split(',');
                for (int channelSignalScopeIndex = 0; channelSignalScopeIndex < transducerSignalScope.Length; channelSignalScopeIndex++)
                {
                    channelsTableLayout.RowCount++;
                    channelsTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
                    channelsTableLayout.MinimumSize = new Size(channelsTableLayout.Width, channelsTableLayout.Height + 26);

                    tempLabelSignal = new Label();
                    tempLabelSignal.Anchor = AnchorStyles.Left;
                    tempLabelSignal.AutoSize = true;
                    tempLabelSignal.Location = new Point(67, 50 + ((channelIndex + channelSignalScopeIndex - 1) * 26));
                    tempLabelSignal.Name = "channel" + channelIndex.ToString();
                    tempLabelSignal.TabIndex = 14;
                    tempLabelSignal.Text = "   " + transducerSignalScope[channelSignalScopeIndex].Trim();
                    tempLabelSignal.Visible = true;
                    channelsTableLayout.Controls.Add(tempLabelSignal, 0, channelsTableLayout.RowCount - 1);

                    // The +1 skips the section's header line, so the n-th comma entry reads line
                    // n+1 of attrs. Every channel reads from the start of its section.
                    string[] attribute=attrs[channelSignalScopeIndex + 1].Split('\t');

                    Label tempLabelSELDAVIK = new Label();
                    tempLabelSELDAVIK.Anchor = AnchorStyles.Left;
                    tempLabelSELDAVIK.AutoSize = true;
                    tempLabelSELDAVIK.Location = new Point(67, 50 + ((channelIndex + channelSignalScopeIndex - 1) * 26));
                    tempLabelSELDAVIK.Name = "channelName" + channelIndex.ToString();
                    tempLabelSELDAVIK.TabIndex = 14;
                    // The channel name is the first tab field with colons removed; the transducer
                    // column below shows the last field.
                    tempLabelSELDAVIK.Text = attribute[0].Replace(":", "");
                    tempLabelSELDAVIK.Visible = true;
                    channelsTableLayout.Controls.Add(tempLabelSELDAVIK, 2 , channelsTableLayout.RowCount - 1);

                    Label tempLabelPortInfo = new Label();
                    tempLabelPortInfo.Anchor = AnchorStyles.None;
                    tempLabelPortInfo.AutoSize = true;
                    tempLabelPortInfo.Location = new Point(51, 50 + ((channelIndex-1) * 26)); 
                    tempLabelPortInfo.Name = "mainframe" + channelIndex.ToString();
                    tempLabelPortInfo.Size = new Size(50, 15);
                    tempLabelPortInfo.TabIndex = 14;
                    // The mainframe text is the channel line's third tab field and is the same for
                    // every entry of that channel.
                    tempLabelPortInfo.Text = columnInfo[2];
                    tempLabelPortInfo.Visible = true;
                    channelsTableLayout.Controls.Add(tempLabelPortInfo, 4, channelsTableLayout.RowCount - 1);

                    Label tempLabelAttribute = new Label();
                    tempLabelAttribute.AutoSize = true;
                    tempLabelAttribute.Location = new Point(67, 50 + ((channelIndex + channelSignalScopeIndex - 1) * 26));
                    tempLabelAttribute.Name = "transducerName" + channelIndex.ToString();
                    tempLabelAttribute.TabIndex = 14;
                    tempLabelAttribute.Text = attribute[attribute.Length-1];
                    tempLabelAttribute.Anchor = AnchorStyles.None;

                    // A transducer text equal to the localized no-sensor string is shown greyed
                    // and italic.
                    if (tempLabelAttribute.Text==PerceptionLocalizedStrings.IDS_NO_SENSOR)
                    {
                        tempLabelAttribute.Font = new Font(tempLabelAttribute.Font, FontStyle.Italic);
                        tempLabelAttribute.Enabled = false;
                    }
                    // Add tooltip with complete transducer path for transducers with adapter
                    if (attribute.Length > 2)
                    {
                        // Example: fields "Ch1:", "Adapter", "Sensor" show "Sensor" in the cell
                        // and "Adapter -> Sensor" as its tooltip.
                        var trimattribute = attribute.ToList();
                        trimattribute.RemoveAt(0);
                        var fulltransducername = String.Join(" -> ", trimattribute.ToArray());
                        ToolTip tooltip = new ToolTip();
                        tooltip.SetToolTip(tempLabelAttribute, fulltransducername);
                    }
                    tempLabelAttribute.Visible = true;
                    channelsTableLayout.Controls.Add(tempLabelAttribute, 6, channelsTableLayout.RowCount - 1);

                    Label tempLabelSampleRate = new Label();
                    tempLabelSampleRate.Anchor = AnchorStyles.Left;
                    tempLabelSampleRate.AutoSize = true;
                    tempLabelSampleRate.Location = new Point(67, 50 + ((channelIndex + channelSignalScopeIndex - 1) * 26));
                    tempLabelSampleRate.Name = "sampleRate" + channelIndex.ToString();
                    tempLabelSampleRate.TabIndex = 14;
                    tempLabelSampleRate.Text = sampleRate;
                    tempLabelSampleRate.Visible = true;
                    channelsTableLayout.Controls.Add(tempLabelSampleRate, 8, channelsTableLayout.RowCount - 1);

                    Label tempLabelSpan = new Label();
                    tempLabelSpan.Anchor = AnchorStyles.None;
                    tempLabelSpan.AutoSize = true;
                    tempLabelSpan.Location = new Point(67, 50 + ((channelIndex + channelSignalScopeIndex - 1) * 26));
                    tempLabelSpan.Name = "span" + channelIndex.ToString();
                    tempLabelSpan.TabIndex = 14;
                    tempLabelSpan.Text = span;
                    tempLabelSpan.Visible = true;
                    channelsTableLayout.Controls.Add(tempLabelSpan, 10, channelsTableLayout.RowCount - 1);

                    // Column 12 stays empty for entries that have no pulse width.
                    if(minimumPulseWidth!=null)
                    {
                        Label tempLabelMinimumPulseWidth = new Label();
                        tempLabelMinimumPulseWidth.Anchor = AnchorStyles.None;
                        tempLabelMinimumPulseWidth.AutoSize = true;
                        tempLabelMinimumPulseWidth.Location = new Point(67, 50 + ((channelIndex + channelSignalScopeIndex - 1) * 26));
                        tempLabelMinimumPulseWidth.Name = "span" + channelIndex.ToString();
                        tempLabelMinimumPulseWidth.TabIndex = 14;
                        tempLabelMinimumPulseWidth.Text = minimumPulseWidth;
                        tempLabelMinimumPulseWidth.Visible = true;
                        channelsTableLayout.Controls.Add(tempLabelMinimumPulseWidth, 12, channelsTableLayout.RowCount - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Lays out one label pair per line of the provider's text, from lineStart on; the default
        /// of 1 skips the first line. The text up to and including the first colon goes in bold at
        /// xStart, and the rest goes 200 px to the right, with rows 23 px apart. A line with no
        /// colon gets an empty caption and is shown whole as the value.
        /// </summary>
        private void PrintCycleDetector(IPWCycleProvider cycleProvider, int lineStart=1, int xStart=20, int yStart=15)
        {
            String formatCycleDetector = cycleProvider.ToString();     //format cycledetector
            // The text is split on '\n' only. The Trim calls below remove any '\r' left at line
            // ends, and a trailing newline yields a final pair of empty labels.
            String[] cycleDetectorLines = formatCycleDetector.Split('\n');      //sections of format as array

            for (int i = lineStart; i < cycleDetectorLines.Length; i++)
            {
                Label tempLabelText = new Label();
                tempLabelText.AutoSize = true;
                tempLabelText.Location = new Point(xStart, yStart + ((i - lineStart) * 23));
                tempLabelText.Name = "lblText" + i.ToString();
                tempLabelText.Size = new System.Drawing.Size(34, 13);
                tempLabelText.TabIndex = 8;
                tempLabelText.Font = new Font(tempLabelText.Font, System.Drawing.FontStyle.Bold);
                tempLabelText.Text = cycleDetectorLines[i].Substring(0, cycleDetectorLines[i].IndexOf(':') + 1).Trim();

                Label tempLabelValue = new Label();
                tempLabelValue.AutoSize = true;
                tempLabelValue.Location = new Point(xStart + 200, yStart + ((i - lineStart) * 23));
                tempLabelValue.Name = "lblValue" + i.ToString();
                tempLabelValue.Size = new System.Drawing.Size(34, 13);
                tempLabelValue.TabIndex = 12;
                tempLabelValue.Text = cycleDetectorLines[i].Substring(cycleDetectorLines[i].IndexOf(':') + 1).Trim();

                // Keeps the running maximum bottom edge, which the constructor uses for the tab
                // height.
                if(tempLabelValue.Location.Y+tempLabelValue.Height > _cycleDetectorMinHeight)
                {
                    _cycleDetectorMinHeight = tempLabelValue.Location.Y + tempLabelValue.Height;
                }

                this.tabCycleDetector.Controls.Add(tempLabelText);
                this.tabCycleDetector.Controls.Add(tempLabelValue);
            }

            //Print further cycleProvider if avaiable
            IPWCycleProviderLink linkedCycleProvider = cycleProvider as IPWCycleProviderLink;
            if(linkedCycleProvider!=null)
            {
                // The linked provider is indented to x 35 and starts right after this provider's
                // rows. Example: four lines read from lineStart 1 at yStart 15 give 3 * 23 + 15 =
                // 84. The recursion continues while each provider is a link and stops at the first
                // one that is not.
                PrintCycleDetector(linkedCycleProvider.Link.CycleProvider, 1, 35, (cycleDetectorLines.Length - lineStart) * 23 + yStart);
            }
        }

        /// <summary>
        /// The separator colours are set before the tab check, so they are applied even when the
        /// tab is then removed.
        /// </summary>
        private void PrintHarmonicAnalysis()
        {
            // Colorize descriptions using SELDAVIK Colors
            transpLinedLabel_Freq.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_Freq.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

            transpLinedLabel_HAChannels.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transpLinedLabel_HAChannels.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;


            // Without the harmonic analysis formula, the tab is removed and nothing else is filled
            // in; the constructor's sizing then skips it.
            if (!_measurementMethod.OptionalFormulas.Contains(PWOptionalFormulas.HarmonicAnalysis))
            {
                this.tabControl.TabPages.Remove(this.tabHA);
                return;
            }

            // The frequency is followed directly by "Hz", with no space.
            lblHAFrequency.Text = _measurementMethod.HarmonicsRatedFundamentalFrequency.ToString() + "Hz";
            lblHAFrequency.Visible = true;

            Label tempLabel;
            PictureBox tempPictureBox = new PictureBox();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementMethodInfo));

            // Uses the same stacking as the optional analyses: a tick mark plus the channel's user
            // name, 26 px per row, starting from the hidden placeholders at y 151 and 152. An
            // empty list shows a greyed, italic "none" text instead.
            if (_measurementMethod.SelectedHarmonicsChannels.Count>0)
            {

                for (int i = 0; i < _measurementMethod.SelectedHarmonicsChannels.Count; i++)
                {
                    tempPictureBox = new PictureBox();
                    resources.ApplyResources(tempPictureBox, "pictureBoxHATickMark");
                    tempPictureBox.Location = new Point(pictureBoxHATickMark.Location.X, pictureBoxHATickMark.Location.Y + (i * 26));
                    tempPictureBox.Size = new Size(20, 20);
                    tempPictureBox.Visible = true;
                    tempPictureBox.Image = PerceptionImageSet.Perc_TickMark_16x16;
                    tabHA.Controls.Add(tempPictureBox);

                    tempLabel = new Label();
                    resources.ApplyResources(tempLabel, "lblHAChannels");
                    tempLabel.Name = "lblHAChannels" + i.ToString();
                    tempLabel.Text = _measurementMethod.SelectedHarmonicsChannels[i].UserName;
                    tempLabel.Location = new Point(lblHAChannels.Location.X, lblHAChannels.Location.Y + (i * 26));
                    tempLabel.AutoSize = true;
                    tempLabel.Size = new System.Drawing.Size(48, 15);
                    tempLabel.TabIndex = 7;
                    tempLabel.Visible = true;
                    tabHA.Controls.Add(tempLabel);
                }
            }
            else
            {
                tempLabel = new Label();
                resources.ApplyResources(tempLabel, "lblHAChannels");
                tempPictureBox.Image = PerceptionImageSet.Perc_TickMark_16x16;
                tempLabel.Name = "lblHAChannels";
                tempLabel.Text = PerceptionLocalizedStrings.IDS_NONE;
                tempLabel.Visible = true;
                tempLabel.Enabled = false;
                tempLabel.Font = new Font(tempLabel.Font, FontStyle.Italic);
                tempLabel.Location = new Point(lblHAChannels.Location.X, lblHAChannels.Location.Y);
                tabHA.Controls.Add(tempLabel);
            }
        }

        /// <summary>
        /// Removes the tab unless the uncertainty formula is selected. Otherwise it adds a
        /// mechanical or electrical info control, checking mechanical first, and marks the tab with
        /// a warning icon when the method's uncertainty settings report problems.
        /// </summary>
        private void PrintMeasurementUncertainty()
        {

            if (!_measurementMethod.OptionalFormulas.Contains(PWOptionalFormulas.MeasurementUncertainty))
            {   
                this.tabControl.TabPages.Remove(this.tabMU);
                return;
            }            

            // If neither interface matches, the method returns early, so the tab stays empty and
            // muInfoUserControl stays null.
            if (_measurementMethod is IMUSettingsMechanical)
            {
                muInfoUserControl = new MUInfoMechanical(_measurementMethod as IMUSettingsMechanical);
            }
            else if (_measurementMethod is IMUSettingsElectrical)
            {
                muInfoUserControl = new MUInfoElectrical(_measurementMethod as IMUSettingsElectrical);
            }
            else { return; }

            //mu_InfoDisplay
            muInfoUserControl.AutoSize = true;
            // The control is auto-sized at 3,12 inside the tab, and its resulting size feeds the
            // constructor's sizing.
            muInfoUserControl.Location = new Point(3, 12);
            muInfoUserControl.Name = "muInfoUserControls";
            muInfoUserControl.TabIndex = 0;
            tabMU.Controls.Add(muInfoUserControl);

            // Mark tab red if ValidMUSettings != 0 and not only the exit point is set
            if (((_measurementMethod as IMUSettings).ValidMUSettings != 0) &&
                (((_measurementMethod as IMUSettings).ValidMUSettings ^ Perception.MU.Interfaces.MUErrors.ExitPointSet) != 0))
            {
                // The XOR is zero only when ValidMUSettings equals ExitPointSet exactly, so the
                // warning shows for any nonzero value other than that one. A fresh image list
                // holding only the warning image is attached, which makes index 0 that image.
                tabControl.ImageList = new System.Windows.Forms.ImageList();
                tabControl.ImageList.Images.Add(Perception.PowerWizard.Properties.Resources.SPREADSHEET_MISC_WARNING);
                tabMU.ImageIndex = 0;
            }
            else
            {
                // An index of -1 shows no image on the tab.
                tabMU.ImageIndex = -1;
            }
        }
    }
}

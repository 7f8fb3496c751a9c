/*
 * Builds a read-only information dialog for one efficiency block, showing its name, the names of
 * its inputs and outputs, its direction text and its chosen optional formulas. The constructor
 * stores the block and calls the Print methods in a fixed order. Each Print method adds new labels
 * and tick-mark pictures at offsets from hidden designer controls that act as position templates.
 * Rows are 26 px apart, and MoveControls shifts the lower sections down by the extra rows of the
 * longer input or output list before the optional-analysis rows are placed. When the
 * measurement-uncertainty formula is listed, the input and output points are checked for MU
 * settings, and a warning icon naming the failing ones is attached to that row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Perception.Controls;
using Perception.Core.Binding;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.PowerWizard.Controls.Live
{
    /// <summary>
    /// The content is built only in the constructor, because every Print method is private and is
    /// called only from there. To show a changed block, a new instance has to be made.
    /// </summary>
    public class EfficiencyBlockInfo : Form
    {

        #region Fields - Private

        /// <summary>
        /// The block being shown. The parameterized constructor sets it, and every Print method and
        /// MoveControls read it. It stays null when the designer constructor is used.
        /// </summary>
        private IPWEfficiencyBlock _efficiencyBlock;

        /// <summary>
        /// Owns the errorProvider, which InitializeComponent creates with this container, so
        /// Dispose releases the provider through components.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hidden template for optional-analysis rows. New labels copy its X and start at its Y,
        /// which MoveControls may already have shifted.
        /// </summary>
        private System.Windows.Forms.Label lblOptionalAnalysisValue;
        private System.Windows.Forms.PictureBox pictureBoxOptionalAnalysisTickMark;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllSeperator1;
        /// <summary>
        /// Heading of the optional-analysis section. MoveControls shifts it together with the rows
        /// beneath it.
        /// </summary>
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblEfficiencyName;
        private System.Windows.Forms.Label lblEfficiency;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllSeperator2;
        /// <summary>
        /// Heading of the direction section. MoveControls shifts it by the same amount as
        /// lblDirectionValue.
        /// </summary>
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Hidden template for input rows. Input labels take its X and add 26 px per row to its Y.
        /// </summary>
        private System.Windows.Forms.Label lblInputValue;
        private System.Windows.Forms.PictureBox pictureBoxInputTickMark;
        /// <summary>
        /// Hidden template for output rows, used in the same way as lblInputValue.
        /// </summary>
        private System.Windows.Forms.Label lblOutputValue;
        private System.Windows.Forms.PictureBox pictureBoxOutputTickMark;
        private System.Windows.Forms.Label lblDirectionValue;
        private ErrorProvider errorProvider;
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// A single static converter, shared by all instances, that turns PWOptionalFormulas values
        /// into their description text.
        /// </summary>
        private static EnumDescriptionTypeConverter<PWOptionalFormulas> _optionalFormulasFormatter = new EnumDescriptionTypeConverter<PWOptionalFormulas>();

        #endregion

        #region Constructors - Public

        /// <summary>
        /// Parameterless constructor for the designer. It leaves the placeholder texts in place.
        /// </summary>
        public EfficiencyBlockInfo()
        {
            // The designer controls must exist before anything reads their positions or texts.
            this.InitializeComponent();
        }

        /// <summary>
        /// Each Print method reads _efficiencyBlock without a null check, so with a null block the
        /// form keeps the designer placeholder texts. MoveControls must run after the input and
        /// output rows exist and before PrintOptionalAnalysis, because the optional-analysis rows
        /// take their position from pictureBoxOptionalAnalysisTickMark after it has been shifted.
        /// </summary>
        public EfficiencyBlockInfo(IPWEfficiencyBlock efficiencyBlock)
        {
            this.InitializeComponent();

            _efficiencyBlock = efficiencyBlock;

            // A null block skips every Print call and the separator colouring, so the form keeps
            // its designer texts and default title.
            if (_efficiencyBlock == null)
            {
                return;
            }

            this.Text = "Information on " + _efficiencyBlock.Name;
            // The separator colours are set only on this path, after the null check.
            tllSeperator1.LineColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
            tllSeperator1.LineShadowColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;
            tllSeperator2.LineColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
            tllSeperator2.LineShadowColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;
            this.PrintEfficiencyName();
            this.PrintInputs();
            this.PrintOutputs();
            this.MoveControls();
            this.PrintDirection();
            this.PrintOptionalAnalysis();
        }

        #endregion

        #region Methods - Private

        private void PrintEfficiencyName()
        {
            lblEfficiencyName.Text = _efficiencyBlock.Name;
        }

        /// <summary>
        /// The hidden designer controls lblInputValue and pictureBoxInputTickMark serve only as
        /// position templates. Row i is placed i * 26 px below them.
        /// </summary>
        private void PrintInputs()
        {

            Label lblInputsList;
            PictureBox pictureBox = new PictureBox();
            // ApplyResources copies the values stored under the given control name from the
            // resources of the type passed here. Properties assigned after that call take
            // precedence.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Perception.Sheets.PowerWizard.Controls.Live.MeasurementMethodInfo));

            // Count on a null Inputs list gives a null int, and null > 0 is false, so a null list
            // takes the else branch just like an empty one.
            if (_efficiencyBlock.Inputs?.Count > 0)
            {

                for (int i = 0; i < _efficiencyBlock.Inputs.Count; i++)
                {
                    // A null entry still uses up its loop turn, so the next row keeps its own
                    // offset of i * 26.
                    if (_efficiencyBlock.Inputs[i] == null)
                    {

                        // A null entry shows a disabled italic "none" label at the first row
                        // position instead of a name and tick mark.
                        lblInputsList = new Label();
                        resources.ApplyResources(lblInputsList, "lblInputValue");
                        pictureBox.Image = Resources.Perc_TickMark_16x16;
                        lblInputsList.Name = "lblInputValue";
                        lblInputsList.Text = Resources.IDS_NONE;
                        lblInputsList.Visible = true;
                        lblInputsList.Enabled = false;
                        lblInputsList.Font = new Font(lblInputsList.Font, FontStyle.Italic);

                        lblInputsList.Location = new Point(lblInputValue.Location.X, lblInputValue.Location.Y);
                        this.Controls.Add(lblInputsList);

                    }
                    else
                    {

                        // ApplyResources runs first so the Location and Size set afterwards
                        // override any values it loads for the template name.
                        pictureBox = new PictureBox();
                        resources.ApplyResources(pictureBox, "pictureBoxInputTickMark");
                        pictureBox.Location = new Point(pictureBoxInputTickMark.Location.X,
                                                        pictureBoxInputTickMark.Location.Y + (i * 26));
                        // The 20 x 20 size replaces the template's 27 x 25 and any size that
                        // ApplyResources loaded.
                        pictureBox.Size = new Size(20, 20);
                        pictureBox.Visible = true;
                        pictureBox.Image = Resources.Perc_TickMark_16x16;
                        this.Controls.Add(pictureBox);

                        lblInputsList = new Label();
                        resources.ApplyResources(lblInputsList, "lblInputValue");
                        // The index suffix keeps the control names distinct when there are several
                        // rows.
                        lblInputsList.Name = "lblInputValue" + i.ToString();
                        lblInputsList.Text = _efficiencyBlock.Inputs[i].Name;
                        // The label template is at Y 155, one pixel below the tick marks, so
                        // labels for rows 0, 1 and 2 land at Y 155, 181 and 207, all at X 117.
                        lblInputsList.Location = new Point(lblInputValue.Location.X, (lblInputValue.Location.Y + (i * 26)));
                        // With AutoSize on, the label's width follows the length of the input
                        // name.
                        lblInputsList.AutoSize = true;
                        lblInputsList.Size = new System.Drawing.Size(41, 13);
                        lblInputsList.TabIndex = 7;
                        lblInputsList.Visible = true;
                        this.Controls.Add(lblInputsList);

                    }
                }

            }
            else
            {

                // An empty or null list is shown as a single disabled italic "none" entry at the
                // template position.
                lblInputsList = new Label();
                resources.ApplyResources(lblInputsList, "lblInputValue");
                pictureBox.Image = Resources.Perc_TickMark_16x16;
                lblInputsList.Name = "lblInputValue";
                lblInputsList.Text = Resources.IDS_NONE;
                lblInputsList.Visible = true;
                lblInputsList.Enabled = false;
                lblInputsList.Font = new Font(lblInputsList.Font, FontStyle.Italic);

                lblInputsList.Location = new Point(lblInputValue.Location.X, lblInputValue.Location.Y);
                this.Controls.Add(lblInputsList);

            }

        }

        /// <summary>
        /// Mirrors PrintInputs, using the output templates, which sit 292 px to the right of the
        /// input templates.
        /// </summary>
        private void PrintOutputs()
        {

            Label lblOutputsList;
            PictureBox pictureBox = new PictureBox();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Perception.Sheets.PowerWizard.Controls.Live.MeasurementMethodInfo));

            // Null handling matches PrintInputs: a null Outputs list or a count of zero gives one
            // disabled "none" label.
            if (_efficiencyBlock.Outputs?.Count > 0)
            {

                for (int i = 0; i < _efficiencyBlock.Outputs.Count; i++)
                {
                    // A null output shows the "none" label at the template position, whatever i
                    // is.
                    if (_efficiencyBlock.Outputs[i] == null)
                    {

                        lblOutputsList = new Label();
                        resources.ApplyResources(lblOutputsList, "lblOutputValue");
                        pictureBox.Image = Resources.Perc_TickMark_16x16;
                        lblOutputsList.Name = "lblOutputValue";
                        lblOutputsList.Text = Resources.IDS_NONE;
                        lblOutputsList.Visible = true;
                        lblOutputsList.Enabled = false;
                        lblOutputsList.Font = new Font(lblOutputsList.Font, FontStyle.Italic);

                        lblOutputsList.Location = new Point(lblOutputValue.Location.X, lblOutputValue.Location.Y);
                        this.Controls.Add(lblOutputsList);

                    }
                    else
                    {

                        pictureBox = new PictureBox();
                        resources.ApplyResources(pictureBox, "pictureBoxOutputTickMark");
                        // Output tick marks start at X 375, Y 153, so rows fall at Y 153, 179 and
                        // 205.
                        pictureBox.Location = new Point(pictureBoxOutputTickMark.Location.X,
                                                        pictureBoxOutputTickMark.Location.Y + (i * 26));
                        pictureBox.Size = new Size(20, 20);
                        pictureBox.Visible = true;
                        pictureBox.Image = Resources.Perc_TickMark_16x16;
                        this.Controls.Add(pictureBox);

                        lblOutputsList = new Label();
                        resources.ApplyResources(lblOutputsList, "lblOutputValue");
                        // The suffix is the loop index, so when a null entry sits between two
                        // outputs, the names run lblOutputValue0 and then lblOutputValue2.
                        lblOutputsList.Name = "lblOutputValue" + i.ToString();
                        lblOutputsList.Text = _efficiencyBlock.Outputs[i].Name;
                        lblOutputsList.Location = new Point(lblOutputValue.Location.X, (lblOutputValue.Location.Y + (i * 26)));
                        lblOutputsList.AutoSize = true;
                        lblOutputsList.Size = new System.Drawing.Size(41, 13);
                        lblOutputsList.TabIndex = 7;
                        lblOutputsList.Visible = true;
                        this.Controls.Add(lblOutputsList);

                    }
                }

            }
            else
            {

                lblOutputsList = new Label();
                resources.ApplyResources(lblOutputsList, "lblOutputValue");
                pictureBox.Image = Resources.Perc_TickMark_16x16;
                lblOutputsList.Name = "lblOutputValue";
                lblOutputsList.Text = Resources.IDS_NONE;
                lblOutputsList.Visible = true;
                lblOutputsList.Enabled = false;
                lblOutputsList.Font = new Font(lblOutputsList.Font, FontStyle.Italic);

                lblOutputsList.Location = new Point(lblOutputValue.Location.X, lblOutputValue.Location.Y);
                this.Controls.Add(lblOutputsList);

            }

        }

        /// <summary>
        /// Pushes the Direction and Optional analysis sections down by one 26 px row for every row
        /// beyond the first in the longer of the two lists. For example, 3 inputs and 2 outputs
        /// give (3 - 1) * 26 = 52 px. With at most one row on each side, the designer layout
        /// already fits.
        /// </summary>
        private void MoveControls()
        {

            // A null list counts as zero rows. When both sides have at most one entry, nothing
            // moves.
            if ((_efficiencyBlock.Inputs?.Count ?? 0) <= 1 &&
                (_efficiencyBlock.Outputs?.Count ?? 0) <= 1)
                return;

            // Count includes null entries, so they add to the shift like named ones.
            int modifier = Math.Max(_efficiencyBlock.Inputs?.Count ?? 0, _efficiencyBlock.Outputs?.Count ?? 0) - 1;
            modifier *= 26;

            // With 3 inputs the 52 px shift moves the Direction heading from Y 217 to 269, the
            // second separator from 258 to 310, and the optional-analysis templates from 334 and
            // 335 to 386 and 387.
            label4.Location = new Point(label4.Location.X, label4.Location.Y + (modifier));

            lblDirectionValue.Location = new Point(lblDirectionValue.Location.X, lblDirectionValue.Location.Y + (modifier));

            tllSeperator2.Location = new Point(tllSeperator2.Location.X, tllSeperator2.Location.Y + (modifier));

            label10.Location = new Point(label10.Location.X, label10.Location.Y + (modifier));

            pictureBoxOptionalAnalysisTickMark.Location = new Point(pictureBoxOptionalAnalysisTickMark.Location.X, pictureBoxOptionalAnalysisTickMark.Location.Y + (modifier));

            // btnClose is not moved here. It is anchored bottom right, so it follows the form's
            // bottom edge as the MinimumSize set in PrintOptionalAnalysis grows the form.
            lblOptionalAnalysisValue.Location = new Point(lblOptionalAnalysisValue.Location.X, lblOptionalAnalysisValue.Location.Y + (modifier));

        }

        private void PrintDirection()
        {
            // The text is shown as the block supplies it, with no formatting here.
            lblDirectionValue.Text = _efficiencyBlock.EfficiencyDirectionText;
        }

        /// <summary>
        /// Lists each chosen formula by its enum description, one 26 px row each. It also attaches
        /// the measurement-uncertainty warning to the row for that formula.
        /// </summary>
        private void PrintOptionalAnalysis()
        {

            Label lblOptionalAnalysisList = new Label();
            PictureBox pictureBox = new PictureBox();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Perception.Sheets.PowerWizard.Controls.Live.MeasurementMethodInfo));

            // A null or empty formula list shows one disabled "none" label at the template
            // position.
            if (_efficiencyBlock.OptionalFormulas?.Count > 0)
            {

                for (int i = 0; i < _efficiencyBlock.OptionalFormulas.Count; i++)
                {

                    pictureBox = new PictureBox();
                    resources.ApplyResources(pictureBox, "pictureBoxOptionalAnalysisTickMark");
                    // Rows start at the template, which sits at Y 334 unless MoveControls has
                    // shifted it.
                    pictureBox.Location = new Point(pictureBoxOptionalAnalysisTickMark.Location.X,
                                                    pictureBoxOptionalAnalysisTickMark.Location.Y + (i * 26));
                    pictureBox.Size = new Size(20, 20);
                    pictureBox.Visible = true;
                    pictureBox.Image = Resources.Perc_TickMark_16x16;
                    this.Controls.Add(pictureBox);

                    lblOptionalAnalysisList = new Label();
                    resources.ApplyResources(lblOptionalAnalysisList, "lblOptionalAnalysisValue");
                    lblOptionalAnalysisList.Name = "lblOptionalAnalysisValue" + i.ToString();
                    // The shared formatter turns the enum value into its description text, so the
                    // label shows that text rather than the member name.
                    lblOptionalAnalysisList.Text = _optionalFormulasFormatter.Convert(_efficiencyBlock.OptionalFormulas[i]);
                    lblOptionalAnalysisList.Location = new Point(lblOptionalAnalysisValue.Location.X, (lblOptionalAnalysisValue.Location.Y + (i * 26)));
                    lblOptionalAnalysisList.AutoSize = true;
                    lblOptionalAnalysisList.Size = new System.Drawing.Size(41, 13);
                    lblOptionalAnalysisList.TabIndex = 7;
                    lblOptionalAnalysisList.Visible = true;
                    this.Controls.Add(lblOptionalAnalysisList);

                    // The warning icon belongs to the measurement-uncertainty row only, so it sits
                    // beside the analysis that uses those settings.
                    if (_efficiencyBlock.OptionalFormulas[i] == PWOptionalFormulas.MeasurementUncertainty)
                    {
                        PrintMUErrorProvider(lblOptionalAnalysisList);
                    }

                }

            }
            else
            {

                lblOptionalAnalysisList = new Label();
                resources.ApplyResources(lblOptionalAnalysisList, "lblOptionalAnalysisValue");
                pictureBox.Image = Resources.Perc_TickMark_16x16;
                lblOptionalAnalysisList.Name = "lblOptionalAnalysisValue";
                lblOptionalAnalysisList.Text = Resources.IDS_NONE;
                lblOptionalAnalysisList.Visible = true;
                lblOptionalAnalysisList.Enabled = false;
                lblOptionalAnalysisList.Font = new Font(lblOptionalAnalysisList.Font, FontStyle.Italic);

                lblOptionalAnalysisList.Location = new Point(lblOptionalAnalysisValue.Location.X, lblOptionalAnalysisValue.Location.Y);
                this.Controls.Add(lblOptionalAnalysisList);

            }

            // The bottom is measured from the last optional-analysis label added, or the "none"
            // label, plus 80 px for the Close button. Rows are 26 px apart, so 3 formulas end 52
            // px below the template position.
            this.MinimumSize = new Size(this.MinimumSize.Width, lblOptionalAnalysisList.Location.Y + lblOptionalAnalysisList.Height + 80);

        }

        /// <summary>
        /// Gathers the names of the inputs and outputs whose measurement method reports MU settings
        /// that are not accepted. Null entries are skipped. Nothing is shown when no name is
        /// collected.
        /// </summary>
        private void PrintMUErrorProvider(Label lblMeasurementUncertainty)
        {
            // Names are gathered inputs first, then outputs, each in list order, and they appear
            // in the message in that order.
            List<string> failingMUTags = new List<string>();

            if (_efficiencyBlock.Inputs?.Count > 0)
            {
                for (int i = 0; i < _efficiencyBlock.Inputs.Count; i++)
                {
                    if (_efficiencyBlock.Inputs[i] != null)
                    {
                        // A point is reported when ValidMUSettings is non-zero and differs from
                        // IC_MU_MEASUREMENT_UNCERTAINTY, because the XOR is zero only when they
                        // are equal. A value of 0, or exactly that flag, is not reported.
                        if (((_efficiencyBlock.Inputs[i] as IPWMeasurementPoint).MeasurementMethod as IMUSettings).ValidMUSettings != 0 &&
                            ((((_efficiencyBlock.Inputs[i] as IPWMeasurementPoint).MeasurementMethod as IMUSettings).ValidMUSettings
                            ^ MUErrors.IC_MU_MEASUREMENT_UNCERTAINTY) != 0))
                        {
                            // Both lists are scanned separately, so a name that appears in both
                            // can be added twice.
                            failingMUTags.Add(_efficiencyBlock.Inputs[i].Name);
                        }
                    }
                }
            }
            if (_efficiencyBlock.Outputs?.Count > 0)
            {
                for (int i = 0; i < _efficiencyBlock.Outputs.Count; i++)
                {
                    if (_efficiencyBlock.Outputs[i] != null)
                    {
                        // The test is the same as for inputs. A value equal to
                        // IC_MU_MEASUREMENT_UNCERTAINTY XORs to zero and is skipped, and so is
                        // zero. Any other value is reported.
                        if (((_efficiencyBlock.Outputs[i] as IPWMeasurementPoint).MeasurementMethod as IMUSettings).ValidMUSettings != 0 &&
                            ((((_efficiencyBlock.Outputs[i] as IPWMeasurementPoint).MeasurementMethod as IMUSettings).ValidMUSettings
                            ^ MUErrors.IC_MU_MEASUREMENT_UNCERTAINTY) != 0))
                        {
                            failingMUTags.Add(_efficiencyBlock.Outputs[i].Name);
                        }
                    }
                }
            }

            // When no names are collected, SetError is never called, so the row gets no warning
            // icon.
            if (failingMUTags.Count > 0)
            {
                string errorProviderText;

                // With a single failing point, its name alone makes up the message.
                if (failingMUTags.Count == 1)
                {
                    errorProviderText = $"Invalid or incomplete settings for {failingMUTags[0]}.";
                }
                else if (failingMUTags.Count == (_efficiencyBlock.Inputs?.Count ?? 0) + (_efficiencyBlock.Outputs?.Count ?? 0))
                {
                    errorProviderText = $"Invalid or incomplete settings in all inputs and outputs.";
                }
                else
                {
                    // Builds "A, B and C." The loop writes every name except the last, with ", "
                    // after all but the second-to-last name, and the last name follows " and ".
                    errorProviderText = $"Invalid or incomplete settings for ";

                    // For three names A, B, C: i = 0 writes "A, ", i = 1 is second-to-last and
                    // writes "B", and then " and C." ends the text. With two names only i = 0 runs
                    // and writes "A", which gives "A and B."
                    for (int i = 0; i < failingMUTags.Count - 1; i++)
                    {
                        if (i == failingMUTags.Count - 2)
                        {
                            errorProviderText += $"{ failingMUTags[i] }";
                        }
                        else
                        {
                            errorProviderText += $"{ failingMUTags[i] }, ";
                        }
                    }
                    errorProviderText += $" and { failingMUTags[failingMUTags.Count - 1] }.";

                }

            // This call sits inside the count check, so it runs only after a message has been
            // built.
            SetErrorProvidersUI(lblMeasurementUncertainty, errorProviderText);
            }
        }

        /// <summary>
        /// The warning icon is drawn 5 px from the control. Calling SetError again on the same
        /// control replaces its earlier text.
        /// </summary>
        private void SetErrorProvidersUI(Control control, string errorProviderText)
        {
            // Icon is a property of the whole provider, so setting it here applies to every
            // control the provider marks, not only this one.
            this.InvokeOnUI(() =>
            {
                errorProvider.Icon = Resources.Settings_warning_16x16;
                errorProvider.SetIconPadding(control, 5);
                errorProvider.SetError(control, errorProviderText);
            });
        }


        #endregion

        #region Methods - Protected

        protected override void Dispose(bool disposing)
        {
            // components holds the errorProvider. The labels and pictures added to Controls are
            // disposed as child controls by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Designer Generated Code

        /// <summary>
        /// The input, output and optional-analysis templates are created with Visible false and
        /// serve only as positions. btnClose is anchored bottom right with DialogResult OK and is
        /// also the CancelButton, so pressing Esc closes the dialog. AutoSize with GrowAndShrink
        /// lets the form follow its controls, with PrintOptionalAnalysis setting the minimum
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblOptionalAnalysisValue = new System.Windows.Forms.Label();
            this.pictureBoxOptionalAnalysisTickMark = new System.Windows.Forms.PictureBox();
            this.tllSeperator1 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.label10 = new System.Windows.Forms.Label();
            this.lblEfficiencyName = new System.Windows.Forms.Label();
            this.lblEfficiency = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tllSeperator2 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.lblInputValue = new System.Windows.Forms.Label();
            this.pictureBoxInputTickMark = new System.Windows.Forms.PictureBox();
            this.lblOutputValue = new System.Windows.Forms.Label();
            this.pictureBoxOutputTickMark = new System.Windows.Forms.PictureBox();
            this.lblDirectionValue = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOptionalAnalysisTickMark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInputTickMark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOutputTickMark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblOptionalAnalysisValue
            // 
            this.lblOptionalAnalysisValue.AutoSize = true;
            this.lblOptionalAnalysisValue.Location = new System.Drawing.Point(117, 335);
            this.lblOptionalAnalysisValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblOptionalAnalysisValue.Name = "lblOptionalAnalysisValue";
            this.lblOptionalAnalysisValue.Size = new System.Drawing.Size(51, 16);
            this.lblOptionalAnalysisValue.TabIndex = 13;
            this.lblOptionalAnalysisValue.Text = "label22";
            this.lblOptionalAnalysisValue.Visible = false;
            // 
            // pictureBoxOptionalAnalysisTickMark
            // 
            this.pictureBoxOptionalAnalysisTickMark.Location = new System.Drawing.Point(83, 334);
            this.pictureBoxOptionalAnalysisTickMark.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBoxOptionalAnalysisTickMark.Name = "pictureBoxOptionalAnalysisTickMark";
            this.pictureBoxOptionalAnalysisTickMark.Size = new System.Drawing.Size(27, 25);
            this.pictureBoxOptionalAnalysisTickMark.TabIndex = 12;
            this.pictureBoxOptionalAnalysisTickMark.TabStop = false;
            this.pictureBoxOptionalAnalysisTickMark.Visible = false;
            // 
            // tllSeperator1
            // 
            this.tllSeperator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tllSeperator1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tllSeperator1.Location = new System.Drawing.Point(25, 82);
            this.tllSeperator1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.tllSeperator1.Name = "tllSeperator1";
            this.tllSeperator1.Size = new System.Drawing.Size(636, 16);
            this.tllSeperator1.TabIndex = 11;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label10.Location = new System.Drawing.Point(39, 292);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(142, 18);
            this.label10.TabIndex = 10;
            this.label10.Text = "Optional analysis:";
            // 
            // lblEfficiencyName
            // 
            this.lblEfficiencyName.AutoSize = true;
            this.lblEfficiencyName.Location = new System.Drawing.Point(167, 38);
            this.lblEfficiencyName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblEfficiencyName.Name = "lblEfficiencyName";
            this.lblEfficiencyName.Size = new System.Drawing.Size(44, 16);
            this.lblEfficiencyName.TabIndex = 9;
            this.lblEfficiencyName.Text = "label2";
            // 
            // lblEfficiency
            // 
            this.lblEfficiency.AutoSize = true;
            this.lblEfficiency.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblEfficiency.Location = new System.Drawing.Point(39, 38);
            this.lblEfficiency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblEfficiency.Name = "lblEfficiency";
            this.lblEfficiency.Size = new System.Drawing.Size(98, 20);
            this.lblEfficiency.TabIndex = 8;
            this.lblEfficiency.Text = "Efficiency:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label2.Location = new System.Drawing.Point(39, 112);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 18);
            this.label2.TabIndex = 14;
            this.label2.Text = "Inputs:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label3.Location = new System.Drawing.Point(336, 112);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 18);
            this.label3.TabIndex = 15;
            this.label3.Text = "Outputs:";
            // 
            // tllSeperator2
            // 
            this.tllSeperator2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tllSeperator2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tllSeperator2.Location = new System.Drawing.Point(29, 258);
            this.tllSeperator2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.tllSeperator2.Name = "tllSeperator2";
            this.tllSeperator2.Size = new System.Drawing.Size(636, 16);
            this.tllSeperator2.TabIndex = 16;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label4.Location = new System.Drawing.Point(39, 217);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 18);
            this.label4.TabIndex = 17;
            this.label4.Text = "Direction:";
            // 
            // lblInputValue
            // 
            this.lblInputValue.AutoSize = true;
            this.lblInputValue.Location = new System.Drawing.Point(117, 155);
            this.lblInputValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInputValue.Name = "lblInputValue";
            this.lblInputValue.Size = new System.Drawing.Size(51, 16);
            this.lblInputValue.TabIndex = 19;
            this.lblInputValue.Text = "label22";
            this.lblInputValue.Visible = false;
            // 
            // pictureBoxInputTickMark
            // 
            this.pictureBoxInputTickMark.Location = new System.Drawing.Point(83, 154);
            this.pictureBoxInputTickMark.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBoxInputTickMark.Name = "pictureBoxInputTickMark";
            this.pictureBoxInputTickMark.Size = new System.Drawing.Size(27, 25);
            this.pictureBoxInputTickMark.TabIndex = 18;
            this.pictureBoxInputTickMark.TabStop = false;
            this.pictureBoxInputTickMark.Visible = false;
            // 
            // lblOutputValue
            // 
            this.lblOutputValue.AutoSize = true;
            this.lblOutputValue.Location = new System.Drawing.Point(409, 154);
            this.lblOutputValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblOutputValue.Name = "lblOutputValue";
            this.lblOutputValue.Size = new System.Drawing.Size(51, 16);
            this.lblOutputValue.TabIndex = 21;
            this.lblOutputValue.Text = "label22";
            this.lblOutputValue.Visible = false;
            // 
            // pictureBoxOutputTickMark
            // 
            this.pictureBoxOutputTickMark.Location = new System.Drawing.Point(375, 153);
            this.pictureBoxOutputTickMark.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBoxOutputTickMark.Name = "pictureBoxOutputTickMark";
            this.pictureBoxOutputTickMark.Size = new System.Drawing.Size(27, 25);
            this.pictureBoxOutputTickMark.TabIndex = 20;
            this.pictureBoxOutputTickMark.TabStop = false;
            this.pictureBoxOutputTickMark.Visible = false;
            // 
            // lblDirectionValue
            // 
            this.lblDirectionValue.AutoSize = true;
            this.lblDirectionValue.Location = new System.Drawing.Point(167, 219);
            this.lblDirectionValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDirectionValue.Name = "lblDirectionValue";
            this.lblDirectionValue.Size = new System.Drawing.Size(44, 16);
            this.lblDirectionValue.TabIndex = 9;
            this.lblDirectionValue.Text = "label2";
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnClose.Location = new System.Drawing.Point(561, 377);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 28);
            this.btnClose.TabIndex = 27;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // EfficiencyBlockInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(693, 418);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblOutputValue);
            this.Controls.Add(this.pictureBoxOutputTickMark);
            this.Controls.Add(this.lblInputValue);
            this.Controls.Add(this.pictureBoxInputTickMark);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tllSeperator2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblOptionalAnalysisValue);
            this.Controls.Add(this.pictureBoxOptionalAnalysisTickMark);
            this.Controls.Add(this.tllSeperator1);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.lblDirectionValue);
            this.Controls.Add(this.lblEfficiencyName);
            this.Controls.Add(this.lblEfficiency);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EfficiencyBlockInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EfficiencyBlockInfo";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOptionalAnalysisTickMark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInputTickMark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOutputTickMark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}

/*
 * Offers automatic, manual and from-recorder range selection as radio buttons and exposes the
 * choice as a rangeSelection value. Selection reads and writes the checked button, and each radio
 * CheckedChanged raises SelectionChanged. The from-recorder option stays hidden until
 * ShowFromRecorderOption is set, and Selectable reports whether the manual option is chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public class muRangeSelection : UserControl
    {
        private IContainer components;
        private Label lblRadioSelection;
        private RadioButton radioAutomatically;
        private RadioButton radioManual;
        private RadioButton radioFromRecorder;

        public event EventHandler SelectionChanged;

        [Description("Range selection")]
        [Category("Custom")]
        [DefaultValue(rangeSelection.Automatically)]
        public rangeSelection Selection
        {
            get 
            {
                // Any state in which neither of the first two buttons is checked reads as
                // FromRecorder, including all three unchecked.
                if (radioAutomatically.Checked)
                    return rangeSelection.Automatically;
                else if (radioManual.Checked)
                    return rangeSelection.Manually;
                else 
                    return rangeSelection.FromRecorder;
            }
            set 
            { 
                // An unchanged value returns early without touching the buttons, so no
                // SelectionChanged is raised; unknown values, such as an out-of-range cast from
                // Int2RangeSelection, check Automatically.
                if(value == Selection)
                    return;

                switch (value)
                {
                    case rangeSelection.Automatically:
                        radioAutomatically.Checked = true;
                        break;
                    case rangeSelection.Manually:
                        radioManual.Checked = true;
                        break;
                    case rangeSelection.FromRecorder:
                        radioFromRecorder.Checked = true;
                        break;
                    default:
                        radioAutomatically.Checked = true;
                        break;
                }
            }
        }

        [Description("Show From Recorder option")]
        [Category("Custom")]
        [DefaultValue(false)]
        public bool ShowFromRecorderOption
        {
            get { return radioFromRecorder.Visible; }
            set { radioFromRecorder.Visible = value; }
        }

        [Description("Indicates if related range selection control will be selectable or fixed")]
        [Category("Custom")]
        [DefaultValue(false)]
        public bool Selectable
        {
            get
            {
                // True only while the manual option is checked.
                return radioManual.Checked;
            }
        }

        [Description("Left location radio controls")]
        [Category("Custom")]
        [DefaultValue(63)]
        public int RadioLeftPosition
        {
            get { return radioAutomatically.Left; }
            set 
            {
                radioAutomatically.Left = value;
                radioManual.Left = value;
                radioFromRecorder.Left = value;
            }
        }

        public muRangeSelection()
        {
            InitializeComponent();
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Removing all subscribers on disposal drops the references the event holds.
            SelectionChanged = null;
        }

        public rangeSelection String2RangeSelection(string selctionRangeAsString)
        {
            // Both sides are upper-cased, so the comparison ignores case: "manually" gives
            // Manually, and any unmatched text gives Automatically.
            if (selctionRangeAsString.ToUpper() == "Automatically".ToUpper())
                return rangeSelection.Automatically;

            if (selctionRangeAsString.ToUpper() == "FromRecorder".ToUpper())
                return rangeSelection.FromRecorder;

            if (selctionRangeAsString.ToUpper() == "Manually".ToUpper())
                return rangeSelection.Manually;

            return rangeSelection.Automatically;
        }

        public static rangeSelection Int2RangeSelection(int selection)
        {
            // The cast does no range check, so an integer outside the enum's defined values yields
            // an unnamed value.
            return (rangeSelection)selection;
        }

        private void radioCheckedChanged(object sender, EventArgs e)
        {
            // Both the button being unchecked and the one being checked raise CheckedChanged, so a
            // single switch can raise SelectionChanged twice.
            SelectionChanged?.Invoke(this, new EventArgs());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblRadioSelection = new Label();
            radioAutomatically = new RadioButton();
            radioManual = new RadioButton();
            radioFromRecorder = new RadioButton();
            SuspendLayout();

            // lblRadioSelection
            lblRadioSelection.Location = new Point(0, 2);
            lblRadioSelection.Margin = new Padding(0, 0, 3, 0);
            lblRadioSelection.Name = "lblRadioSelection";
            lblRadioSelection.Size = new Size(53, 30);
            lblRadioSelection.TabIndex = 0;
            lblRadioSelection.Text = "Range selection:";

            // radioAutomatically
            radioAutomatically.AutoSize = true;
            radioAutomatically.Checked = true;
            radioAutomatically.Location = new Point(63, 2);
            radioAutomatically.Margin = new Padding(3, 0, 3, 1);
            radioAutomatically.Name = "radioAutomatically";
            radioAutomatically.Size = new Size(87, 17);
            radioAutomatically.TabIndex = 1;
            radioAutomatically.TabStop = true;
            radioAutomatically.Text = "&Automatically";
            radioAutomatically.UseVisualStyleBackColor = true;
            radioAutomatically.CheckedChanged += radioCheckedChanged;

            // radioManual
            radioManual.AutoSize = true;
            radioManual.Location = new Point(63, 21);
            radioManual.Margin = new Padding(3, 1, 3, 1);
            radioManual.Name = "radioManual";
            radioManual.Size = new Size(60, 17);
            radioManual.TabIndex = 2;
            radioManual.TabStop = true;
            radioManual.Text = "&Manual";
            radioManual.UseVisualStyleBackColor = true;
            radioManual.CheckedChanged += radioCheckedChanged;

            // radioFromRecorder
            radioFromRecorder.AutoSize = true;
            radioFromRecorder.Location = new Point(63, 40);
            radioFromRecorder.Margin = new Padding(3, 1, 3, 1);
            radioFromRecorder.Name = "radioFromRecorder";
            radioFromRecorder.Size = new Size(72, 17);
            radioFromRecorder.TabIndex = 3;
            radioFromRecorder.TabStop = true;
            radioFromRecorder.Text = "&From recorder";
            radioFromRecorder.UseVisualStyleBackColor = true;
            radioFromRecorder.Visible = false;
            radioFromRecorder.CheckedChanged += radioCheckedChanged;

            // muRangeSelection
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(radioFromRecorder);
            Controls.Add(radioManual);
            Controls.Add(radioAutomatically);
            Controls.Add(lblRadioSelection);
            Name = "muRangeSelection";
            Size = new Size(166, 59);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

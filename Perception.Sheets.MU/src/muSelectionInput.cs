/*
 * Selection row around a drop-down list. Each SelectedIndexChanged of the list runs UpdateUI,
 * which colors the name and enables the question-mark button only for a chosen IDataSheet with a
 * file name, and then raises SelectedItemChanged. A choice can be set by index, item, text or
 * number, and a value not found in the list ends as no selection (-1). A click on the button opens
 * the chosen item's data sheet through MUHelper.OpenPDF and shows the returned message if that
 * fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.MU.Interfaces;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Selection row: the variable's name, a drop-down list and a question-mark button that opens the
    /// data sheet of the selected device. The placeholder item ("Select") counts as no choice; with
    /// MarkMissingInformation set, no choice turns the name red. Reset empties the list down to the
    /// placeholder and lets the page add its items again (OnReset).
    /// </summary>
    public class muSelectionInput : UserControl
    {
        private readonly Label lblVariable;
        private readonly ComboBox cbxSelection;
        private readonly Button btnQuestionmark;
        private readonly ToolTip _toolTip = new ToolTip();
        private bool _markMissingInformation;

        public event EventHandler SelectedItemChanged;
        public event EventHandler OnReset;

        public muSelectionInput()
        {
            lblVariable = new Label { AutoSize = false, Location = new Point(0, 3), Size = new Size(63, 15) };
            cbxSelection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(63, 0), Size = new Size(100, 21) };
            btnQuestionmark = new Button { Location = new Point(165, 0), Size = new Size(21, 21), FlatStyle = FlatStyle.Flat, Image = Properties.Resources.Question16x16 };
            Controls.Add(lblVariable);
            Controls.Add(cbxSelection);
            Controls.Add(btnQuestionmark);
            Size = new Size(189, 21);
            cbxSelection.SelectedIndexChanged += (s, e) =>
            {
                // UpdateUI runs before the event, so handlers already see the name color and
                // button state of the new choice.
                UpdateUI();
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            };
            btnQuestionmark.Click += btnQuestionmark_Click;
            Disposed += (s, e) => _toolTip.Dispose();
        }

        [Category("Custom")]
        public string VariableName
        {
            get { return lblVariable.Text; }
            set { lblVariable.Text = value; }
        }

        [Category("Custom")]
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(cbxSelection); }
            set
            {
                _toolTip.SetToolTip(cbxSelection, value);
                _toolTip.SetToolTip(lblVariable, value);
            }
        }

        [Category("Custom")]
        public string DisplayMember
        {
            get { return cbxSelection.DisplayMember; }
            set { cbxSelection.DisplayMember = value; }
        }

        [Category("Custom")]
        public int Left_OutputValue
        {
            get { return cbxSelection.Left; }
            set
            {
                // Keeps the list's right edge in place: moving Left from 63 to 80 with the right
                // edge at 163 narrows the list from 100 to 83, and it never gets narrower than 20.
                int right = cbxSelection.Right;
                cbxSelection.Left = value;
                lblVariable.Width = value;
                cbxSelection.Width = Math.Max(20, right - value);
            }
        }

        [Category("Custom")]
        [DefaultValue(true)]
        public bool ShowQuestionmarkButton
        {
            get { return btnQuestionmark.Visible; }
            set { btnQuestionmark.Visible = value; }
        }

        [Category("Custom")]
        [DefaultValue(true)]
        public bool EnableQuestionmarkButton { get; set; } = true;

        [Category("Custom")]
        [DefaultValue(true)]
        public bool EnableSelection
        {
            get { return cbxSelection.Enabled; }
            set { cbxSelection.Enabled = value; }
        }

        [Category("Custom")]
        [DefaultValue(false)]
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set { _markMissingInformation = value; UpdateUI(); }
        }

        [Browsable(false)]
        public int SelectedIndex
        {
            get { return cbxSelection.SelectedIndex; }
            // An index past the end becomes no selection instead of an exception.
            set { cbxSelection.SelectedIndex = value < cbxSelection.Items.Count ? value : -1; }
        }

        [Browsable(false)]
        public object SelectedItem
        {
            get { return cbxSelection.SelectedItem; }
            // Matched by text, not by reference, so an object with equal text picks the list's
            // first matching item.
            set { cbxSelection.SelectedIndex = value == null ? -1 : IndexOf(value.ToString()); }
        }

        /// <summary>The text of the chosen item.</summary>
        [Browsable(false)]
        public override string Text
        {
            // GetItemText follows DisplayMember, so this text can differ from the item's ToString.
            get { return cbxSelection.SelectedIndex < 0 ? string.Empty : cbxSelection.GetItemText(cbxSelection.SelectedItem); }
            set { SelectedIndex = IndexOf(value); }
        }

        [Browsable(false)]
        public object SelectedValue
        {
            // No value member is kept; the value is the item itself.
            get { return SelectedItem; }
            set { SelectedItem = value; }
        }

        public int ItemsCount
        {
            get { return cbxSelection.Items.Count; }
        }

        /// <summary>True when an item other than the placeholder is chosen.</summary>
        public bool IsValid
        {
            // Compares ToString with the placeholder, so any item whose text equals
            // cbxHelper.SELECT counts as no choice.
            get { return SelectedItem != null && SelectedItem.ToString() != cbxHelper.SELECT; }
        }

        /// <summary>The number of the chosen item (e.g. 100 of "100Nm"); NaN without a choice.</summary>
        public double DoubleValue
        {
            get
            {
                if (!IsValid)
                    return double.NaN;
                // Items added as doubles come back directly; others are converted from their text.
                if (SelectedItem is double)
                    return (double)SelectedItem;
                return MUHelper.ConvertToDouble(SelectedItem.ToString());
            }
            set
            {
                // Takes the first item whose number equals the value exactly; a NaN value never
                // compares equal with ==, so it ends as no selection.
                for (int i = 0; i < ItemsCount; i++)
                {
                    object item = GetItem(i);
                    double itemValue = item is double ? (double)item : MUHelper.ConvertToDouble(item.ToString());
                    if (itemValue == value)
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
                SelectedIndex = -1;
            }
        }

        public object GetItem(int index)
        {
            return cbxSelection.Items[index];
        }

        /// <summary>The index of the first item of that text, or -1.</summary>
        public int IndexOf(string text)
        {
            for (int i = 0; i < cbxSelection.Items.Count; i++)
                if (cbxSelection.GetItemText(cbxSelection.Items[i]) == text || cbxSelection.Items[i].ToString() == text)
                    return i;
            return -1;
        }

        /// <summary>Adds an item; with select it becomes the choice.</summary>
        public void AddItem(object item, bool select)
        {
            // Items.Add returns the new item's index; selecting it raises SelectedIndexChanged and
            // so runs UpdateUI and SelectedItemChanged.
            int index = cbxSelection.Items.Add(item);
            if (select)
                cbxSelection.SelectedIndex = index;
        }

        public void AddRange(object[] items)
        {
            // Adds without changing the choice or running UpdateUI.
            cbxSelection.Items.AddRange(items);
        }

        /// <summary>The items become the given texts.</summary>
        public void SetDataSource(string[] items)
        {
            cbxSelection.Items.Clear();
            cbxSelection.Items.AddRange(items);
            // As a bound list does, the first item is chosen.
            cbxSelection.SelectedIndex = items.Length > 0 ? 0 : -1;
        }

        /// <summary>Empties the list; with addSelect the placeholder is put in and chosen.</summary>
        public void Clear(bool addSelect)
        {
            cbxSelection.Items.Clear();
            if (addSelect)
                AddItem(cbxHelper.SELECT, true);
            // Called here so the name color and button match the emptied list even if clearing
            // raised no index change.
            UpdateUI();
        }

        /// <summary>Down to the placeholder; the page adds its own items again through OnReset.</summary>
        public void Reset()
        {
            Clear(true);
            // Raised after the placeholder is in and chosen, so items the handlers add come after
            // it.
            OnReset?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateUI()
        {
            lblVariable.ForeColor = _markMissingInformation && !IsValid ? Color.Red : SystemColors.ControlText;
            IDataSheet dataSheet = SelectedItem as IDataSheet;
            // Enabled only when the option allows it and the choice is a data sheet with a
            // non-empty file name.
            btnQuestionmark.Enabled = EnableQuestionmarkButton && dataSheet != null && !string.IsNullOrEmpty(dataSheet.DataSheetFileName);
        }

        private void btnQuestionmark_Click(object sender, EventArgs e)
        {
            IDataSheet dataSheet = SelectedItem as IDataSheet;
            string msg;
            // Nothing happens for an item that is no data sheet; a warning appears only when
            // OpenPDF returns false.
            if (dataSheet != null && !MUHelper.OpenPDF(dataSheet.DataSheetFileName, out msg))
                MessageBox.Show(this, msg, VariableName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Property page of an efficiency block: its name, the direction the efficiency is computed
    /// in, the measurement points on its input and output side, and a button deleting it.
    /// </summary>
    internal class EfficiencyBlockProperties : UserControl
    {
        readonly TextBox _textBoxName = new TextBox { Dock = DockStyle.Top };
        readonly ComboBox _comboBoxDirection = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly CheckedListBox _listInputs = new CheckedListBox { Dock = DockStyle.Top, CheckOnClick = true };
        readonly CheckedListBox _listOutputs = new CheckedListBox { Dock = DockStyle.Top, CheckOnClick = true };
        readonly Button _buttonDelete = new Button { Dock = DockStyle.Top, Text = "Delete" };
        IPWEfficiencyBlock _efficiencyBlock;
        IPWSetup _powerWizardSetup;
        bool _filling;

        public EfficiencyBlockProperties()
        {
            // Controls docked to the top stack in reverse order of adding, so the name box added
            // last sits at the top and the delete button at the bottom.
            Controls.Add(_buttonDelete);
            Controls.Add(_listOutputs);
            Controls.Add(_listInputs);
            Controls.Add(_comboBoxDirection);
            Controls.Add(_textBoxName);
            foreach (PWEfficiencyDirections direction in Enum.GetValues(typeof(PWEfficiencyDirections)))
            {
                _comboBoxDirection.Items.Add(direction);
            }
            _textBoxName.Validated += OnNameValidated;
            _comboBoxDirection.SelectedIndexChanged += OnDirectionChanged;
            // The block is read each time the event fires, so these handlers follow whichever
            // block is set up later. With no block the collection is null and the check is
            // ignored.
            _listInputs.ItemCheck += (s, e) => OnItemCheck(_efficiencyBlock?.Inputs, _listInputs, e);
            _listOutputs.ItemCheck += (s, e) => OnItemCheck(_efficiencyBlock?.Outputs, _listOutputs, e);
            _buttonDelete.Click += OnDeleteClick;
        }

        internal void SetupEfficiencyBlockProperties(IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup)
        {
            _efficiencyBlock = efficiencyBlock;
            _powerWizardSetup = powerWizardSetup;

            // While _filling is set, the direction and check handlers do not write the values
            // being loaded back into the block.
            _filling = true;
            _textBoxName.Text = efficiencyBlock?.Name ?? string.Empty;
            _comboBoxDirection.SelectedItem = efficiencyBlock?.EfficiencyDirectionCalculation;
            FillItems(_listInputs, efficiencyBlock?.Inputs);
            FillItems(_listOutputs, efficiencyBlock?.Outputs);
            _filling = false;

            // With no block the whole page is disabled, so the name and delete handlers only run
            // while a block is set.
            Enabled = efficiencyBlock != null;
        }

        void FillItems(CheckedListBox list, System.Collections.ObjectModel.ObservableCollection<IPWEfficiencyItem> selected)
        {
            list.Items.Clear();
            // Only measurement points that are also efficiency items are listed. With no setup or
            // diagram, both lists stay empty.
            var points = _powerWizardSetup?.Diagram?.SortedMeasurementPoints;
            if (points == null)
            {
                return;
            }

            foreach (IPWEfficiencyItem item in points.OfType<IPWEfficiencyItem>())
            {
                list.Items.Add(new ComboItem<IPWEfficiencyItem>(item, item.Name), selected?.Contains(item) ?? false);
            }
        }

        void OnNameValidated(object sender, EventArgs e)
        {
            // The name is taken when the box is left, not on each keystroke. A blank name is
            // ignored and the old one kept.
            if (_efficiencyBlock != null && !string.IsNullOrWhiteSpace(_textBoxName.Text) && _efficiencyBlock.Name != _textBoxName.Text)
            {
                _efficiencyBlock.Name = _textBoxName.Text;
            }
        }

        void OnDirectionChanged(object sender, EventArgs e)
        {
            if (!_filling && _efficiencyBlock != null && _comboBoxDirection.SelectedItem is PWEfficiencyDirections direction)
            {
                _efficiencyBlock.EfficiencyDirectionCalculation = direction;
            }
        }

        void OnItemCheck(System.Collections.ObjectModel.ObservableCollection<IPWEfficiencyItem> items, CheckedListBox list, ItemCheckEventArgs e)
        {
            if (_filling || items == null)
            {
                return;
            }

            // ItemCheck fires before the list changes its state, so the new state comes from
            // e.NewValue and not from the list.
            IPWEfficiencyItem item = (list.Items[e.Index] as ComboItem<IPWEfficiencyItem>)?.Value;
            Deployer.Instance.BeginDeferDeploy();
            // The Contains check keeps an item from being added twice.
            if (e.NewValue == CheckState.Checked && !items.Contains(item))
            {
                items.Add(item);
            }
            else if (e.NewValue != CheckState.Checked)
            {
                items.Remove(item);
            }
            Deployer.Instance.EndDeferDeploy();
        }

        void OnDeleteClick(object sender, EventArgs e)
        {
            if (_efficiencyBlock != null)
            {
                BlockHelper.DeleteEfficiencyBlock(this, _efficiencyBlock, _powerWizardSetup);
                // After the delete the page is emptied and disabled, so it no longer refers to the
                // deleted block.
                SetupEfficiencyBlockProperties(null, null);
            }
        }
    }
}

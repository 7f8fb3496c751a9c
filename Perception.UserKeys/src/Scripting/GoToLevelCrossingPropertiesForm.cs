/*
 * A dialog for a level-crossing search with two settings. The level is typed as a number or picked
 * as a value or curve data source, and the crossing direction is picked from a fixed list. The
 * caller sets and reads both through LevelCrossingLevel and LevelCrossingType around ShowDialog.
 */
using System;
using System.Windows.Forms;
using Perception.NavigatorTrees;
using Perception.WavCalc;

namespace Perception.UserKeys.Scripting
{
    /// <summary>Lets the user set the level (a number or a data source) and the crossing direction of a level-crossing search.</summary>
    internal class GoToLevelCrossingPropertiesForm : Perception.DXperience.PerceptionForm
    {
        private readonly DataSourceSelector dssLevel = new DataSourceSelector { Dock = DockStyle.Top, BlockSearchResultListOnNumericalInput = true };
        private readonly ComboBox cbxCrossingType = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public GoToLevelCrossingPropertiesForm(String caption)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 110);
            // Only value and curve pool entries are offered as the level source.
            dssLevel.Filter = DataSrcManager.PoolEntryType.Value | DataSrcManager.PoolEntryType.Curve;
            // The combo holds the CrossingType values themselves, so SelectedItem can be cast back
            // and set by value.
            cbxCrossingType.Items.AddRange(new object[] { CrossingType.LtoU, CrossingType.UtoL, CrossingType.Both });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // WinForms docks controls in reverse of their order in Controls, so this add order
            // decides the stacking of each docked pair.
            Controls.Add(cbxCrossingType);
            Controls.Add(dssLevel);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        internal String LevelCrossingLevel
        {
            get { return dssLevel.DataSourceName; }
            set { dssLevel.DataSourceName = value; }
        }

        internal CrossingType LevelCrossingType
        {
            // With nothing selected the getter reports LtoU instead of failing the cast.
            get { return cbxCrossingType.SelectedItem is CrossingType ? (CrossingType)cbxCrossingType.SelectedItem : CrossingType.LtoU; }
            set { cbxCrossingType.SelectedItem = value; }
        }
    }
}

/*
 * Shows one field's conversion table. The caller sets DestinationSensorField, fills SourceValues
 * and calls FillTable. The Add, Modify and Delete buttons call the field's value convertor and
 * refill the table only when the call returns true. The list itself changes only in FillTable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.DXperience;

namespace Perception.SensorImporter
{
    /// <summary>
    /// The conversion table of one destination field: its pairs of source value and destination value, with
    /// buttons that add, change and delete pairs through the field's value convertor.
    /// </summary>
    public class ConvertorDefinitionDialog : PerceptionForm
    {
        private readonly ListView m_lvPairs = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };

        public ConvertorDefinitionDialog()
        {
            m_lvPairs.Columns.Add("Source", 160);
            m_lvPairs.Columns.Add("Destination", 160);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var delete = new Button { Text = "Delete" };
            var modify = new Button { Text = "Modify" };
            var add = new Button { Text = "Add" };
            // All offered source values go to the convertor as an array. DestinationSensorField
            // and its ValueConvertor must be set before a click.
            add.Click += (s, e) => { if (DestinationSensorField.ValueConvertor.Add(SourceValues.ToArray())) FillTable(); };
            // Modify and Delete act on the selected row's source text and do nothing without a
            // selection.
            modify.Click += (s, e) => { if (SelectedSource != null && DestinationSensorField.ValueConvertor.Modify(SelectedSource, SourceValues.ToArray())) FillTable(); };
            delete.Click += (s, e) => { if (SelectedSource != null && DestinationSensorField.ValueConvertor.Delete(SelectedSource)) FillTable(); };
            buttons.Controls.AddRange(new Control[] { cancel, ok, delete, modify, add });
            Controls.Add(m_lvPairs);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 320);
        }

        /// <summary>The distinct values of the column, offered as sources.</summary>
        public List<string> SourceValues { get; } = new List<string>();

        public DestinationSensorField DestinationSensorField { get; set; }

        private string SelectedSource
        {
            // MultiSelect is off, so at most one row is selected; its text is the first column,
            // the source.
            get { return m_lvPairs.SelectedItems.Count > 0 ? m_lvPairs.SelectedItems[0].Text : null; }
        }

        /// <summary>Lists the pairs of the field's convertor.</summary>
        public void FillTable()
        {
            m_lvPairs.Items.Clear();
            // A null field or convertor leaves the table empty.
            if (DestinationSensorField?.ValueConvertor == null)
                return;
            foreach (ConversionPair pair in DestinationSensorField.ValueConvertor.ConversionPairs)
                m_lvPairs.Items.Add(new ListViewItem(new[] { pair.Source, pair.DescriptiveDestination }));
        }
    }
}

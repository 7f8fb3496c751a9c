/*
 * Serves as the destination-row cell of SensorGrid: a combo box listing a blank entry, then every
 * field of the DestinationSensorFields singleton, shown by Name. Its context menu offers editing
 * the chosen field's conversion table. The Opening handler finds that field from the cell's text
 * and cancels the menu unless the field has a conversion table; the Click handler then passes the
 * column, grid and field to editConversionTable. That method fills a ConvertorDefinitionDialog
 * with the column's data values, and puts back the field's earlier conversion pairs when the
 * dialog is not confirmed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Perception.SensorImporter.Properties;

namespace Perception.SensorImporter
{
  public class SensorGridComboBox : DataGridViewComboBoxCell
  {
    DataGridViewCellStyle m_CellStyle;
    private IContainer components;
    private ContextMenuStrip ComboBoxContextMenuStrip;
    private ToolStripMenuItem ToolStripMenuItemEdit;
    /// <summary>
    /// Set in the menu's Opening handler and read by the Click handler, so Opening must run before
    /// Click.
    /// </summary>
    private DestinationSensorField m_SelectedField;    

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    public SensorGridComboBox()
      : base()
    {
      InitComponent();
      DisplayMember = "Name";
      ContextMenuStrip = ComboBoxContextMenuStrip;
      m_CellStyle = new DataGridViewCellStyle();
      m_CellStyle.BackColor = SystemColors.ButtonFace;
      DestinationSensorFields pDestinationSensorFields = DestinationSensorFields.Instance;
      // A blank first choice for a column that maps to no destination field.
      Items.Add("");
      for (int i = 0; i < pDestinationSensorFields.SensorFields.Count; i++)
      {
        // Items hold the singleton's field objects themselves, so conversion edits made through
        // one cell change the shared field.
        Items.Add(pDestinationSensorFields.SensorFields[i]);
      }

      DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;

      Style = m_CellStyle;
      FlatStyle = FlatStyle.Popup;
    }
   
    private void editConversionTableToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
      int nColumnIndex = ColumnIndex;
      editConversionTable(nColumnIndex, DataGridView, m_SelectedField );
    }
    internal static void editConversionTable(int nCol, DataGridView aDataGridView, DestinationSensorField aSelectedField)
    {
       ConvertorDefinitionDialog pCoverterefinitionDialog = new ConvertorDefinitionDialog();
      //----- fill source column with all rows "text" - except 1st and 2nd row
      
      for (int i = 2; i < aDataGridView.RowCount; i++)
      {
        // Rows 0 and 1 are the source and destination rows, so scanning starts at index 2; empty
        // cells are skipped.
        if (aDataGridView.Rows[i].Cells[nCol].Value == null)
        {
          continue;
        }
        string cText = aDataGridView.Rows[i].Cells[nCol].Value.ToString();
        cText = cText.Trim();
        // Values are trimmed and duplicates dropped: cells holding " 5", "5 " and null give the
        // single entry "5".
        if (!pCoverterefinitionDialog.SourceValues.Contains(cText))
        {
          pCoverterefinitionDialog.SourceValues.Add(cText);
        }
      }
      pCoverterefinitionDialog.DestinationSensorField = aSelectedField;
      pCoverterefinitionDialog.FillTable();
      pCoverterefinitionDialog.Text = String.Format(Perception.SensorImporter.Properties.Resources.TITLE_CONVERSION_TABLE, aSelectedField.Name);

      //------ after filling - see if we already have its table - and mark the checked items
      var oldPairs = new System.Collections.Generic.List<ConversionPair>();
      if (aSelectedField.HasConversionTable)
      {
        for (int i = 0; i < aSelectedField.ValueConvertor.ConversionPairs.Count; i++)
        {
          // Copied before ShowDialog, so this list holds the pairs as they were before any change
          // made in the dialog.
          oldPairs.Add(aSelectedField.ValueConvertor.ConversionPairs[i]);
        }
      }

      // Any result other than OK, such as Cancel, clears the converter and restores the saved
      // pairs in their old order.
      if (pCoverterefinitionDialog.ShowDialog() != DialogResult.OK)
      {
        if (aSelectedField.HasConversionTable)
        {
          aSelectedField.ValueConvertor.ClearAll();
          for (int i = 0; i < oldPairs.Count; i++)
          {
            aSelectedField.ValueConvertor.ConversionPairs.Add(oldPairs[i]);
          }
        }
      }
    }

    private void ComboBoxContextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
      m_SelectedField = null;
      for (int i = 0; i < Items.Count; i++)
      {
        if (Items[i] is DestinationSensorField)
        {
          DestinationSensorField pField = Items[i] as DestinationSensorField;
          // Compares with the text the cell currently shows, so a choice that has not been
          // committed yet is still found; the first field with that Name wins.
          if (pField.Name == EditedFormattedValue.ToString())
          {
            m_SelectedField = pField;
            break;
          }
        }
      }

      // The blank entry, or text matching no field, keeps the menu closed.
      if (m_SelectedField == null)
      {
        e.Cancel = true;
        return;
      }
      if (m_SelectedField.HasConversionTable)
      {
        e.Cancel = false;
        return;
      }
      e.Cancel = true;
    }
    private void InitComponent()
    {
      components = new System.ComponentModel.Container();
      // The menu belongs to components, so Dispose releases it together with the container.
      ComboBoxContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
      ToolStripMenuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
      ComboBoxContextMenuStrip.SuspendLayout();
      ComboBoxContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {ToolStripMenuItemEdit});
      ComboBoxContextMenuStrip.Name = "ComboBoxContextMenuStrip";
      ComboBoxContextMenuStrip.Size = new System.Drawing.Size(185, 48);

      ToolStripMenuItemEdit.Name = "ToolStripMenuItemEdit";
      ToolStripMenuItemEdit.Size = new System.Drawing.Size(184, 22);
      ToolStripMenuItemEdit.Text = Perception.SensorImporter.Properties.Resources.MENU_EditConversionTable;
      ToolStripMenuItemEdit.Click += new System.EventHandler(editConversionTableToolStripMenuItem_Click);

      ComboBoxContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ComboBoxContextMenuStrip_Opening);
      ComboBoxContextMenuStrip.ResumeLayout(false);
    }
  }
}

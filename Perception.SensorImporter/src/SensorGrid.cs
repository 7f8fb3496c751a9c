/*
 * Shows imported data in a DataGridView whose first two rows have fixed roles. Row 0 holds
 * read-only source entries, and row 1 holds editable SensorGridComboBox cells for picking a
 * destination field per column. Rows from index 2 on are read-only data rows numbered from 1.
 * OnRowsAdded reapplies these roles each time rows are added, and OnCellPainting draws rows 0 and
 * 1 with one-pixel black lines and their own background colours. SaveToXml and LoadFromXml keep
 * the row header width and each column's visibility and width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;

using Perception.Win32;
using Perception.XmlTools;

using Perception.SensorImporter.Properties;

namespace Perception.SensorImporter
{
  /// <summary>
  /// Extension of the DataGridView component
  /// </summary>
  [Description("Extension of the System.Windows.Forms.DataGridView")]
  [ToolboxBitmap(typeof(DataGridView))]
  public class SensorGrid : DataGridView
  {
    private IContainer components;
    /// <summary>
    /// Background of row 0 in OnCellPainting.
    /// </summary>
    private Color m_SourceBackGroundColor = SystemColors.ControlDark;
    /// <summary>
    /// Background of row 1. ButtonFace matches the style SensorGridComboBox gives its own cells.
    /// </summary>
    private Color m_DestinationBackGroundColor = SystemColors.ButtonFace;

    #region Properties
    /// <summary>
    /// Gets/Sets the source background color
    /// </summary>
    [Description("Source background color")]
    [DefaultValue(typeof(Color), "ControlDark")]
    public Color SourceBackGroundColor
    {
      set
      {
        m_SourceBackGroundColor = value;
        // Invalidate repaints the grid so the new colour shows at once.
        this.Invalidate();
      }
      get
      {
        return m_SourceBackGroundColor;
      }
    }
    /// <summary>
    /// Gets/Sets the destination background color
    /// </summary>
    [Description("Destination background color")]
    [DefaultValue(typeof(Color), "ButtonFace")]
    public Color DestinationBackGroundColor
    {
      set
      {
        m_DestinationBackGroundColor = value;
        // Repaints for the same reason as SourceBackGroundColor.
        this.Invalidate();
      }
      get
      {
        return m_DestinationBackGroundColor;
      }
    }
    #endregion

    #region Constructors / Destructors
    /// <summary>
    /// Default Ctor
    /// </summary>
    public SensorGrid()
    {
      InitializeComponent();
      Init();
    }
    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="container">The container of the object</param>
    public SensorGrid(IContainer container)
    {
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);

      InitializeComponent();
      Init();
    }
    #endregion

    private void Init()
    {
      // EditOnEnter starts editing as soon as a cell gets focus, so a destination combo box takes
      // input without a second click.
      ReadOnly = false;
      RowHeadersWidth = 95;

      EditMode = DataGridViewEditMode.EditOnEnter;
    }
    
    protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
    {
      base.OnCellPainting(e);

      // ColumnIndex -1 is the row header cell, which keeps its default painting.
      if (e.RowIndex == 0 && e.ColumnIndex >= 0)
      {
        Rectangle rectBounds = e.CellBounds;
        Rectangle paintingRect;
        
        if (e.ColumnIndex == 0)
        {
          // Column 0 is also inset on the left: a 100x20 cell at (0,0) gives (1,1,98,18), adding a
          // black line at x=0.
          paintingRect = new Rectangle(rectBounds.Left + 1, rectBounds.Top + 1, rectBounds.Width-2, rectBounds.Height - 2);
        }
        else
        {
          // For a 100x20 cell at (0,0), this gives (0,1,99,18). After the black fill, lines remain
          // on the top row y=0, the bottom row y=19 and the right column x=99.
          paintingRect = new Rectangle(rectBounds.Left, rectBounds.Top + 1, rectBounds.Width-1, rectBounds.Height - 2);
        }
        using (SolidBrush br = new SolidBrush(Color.Black))
        {
          // The whole cell is filled black first, and the smaller coloured rectangle on top leaves
          // the uncovered edges as grid lines.
          e.Graphics.FillRectangle(br, rectBounds);
        }
        using (SolidBrush br = new SolidBrush(m_SourceBackGroundColor))
        {
          e.Graphics.FillRectangle(br, paintingRect);
        }
        e.PaintContent(paintingRect);
        // Handled stops the default painting from drawing over this.
        e.Handled = true;
      }
      else if (e.RowIndex == 1 && e.ColumnIndex >= 0)
      {
        Rectangle rectBounds = e.CellBounds;
        Rectangle paintingRect;

        if (e.ColumnIndex == 0)
        {
          // Row 1 is not inset at the top, because row 0 already draws the line between them. Only
          // the bottom, the right side and, in column 0, the left side stay black.
          paintingRect = new Rectangle(rectBounds.Left + 1, rectBounds.Top , rectBounds.Width-2, rectBounds.Height - 1);
        }
        else
        {
          paintingRect = new Rectangle(rectBounds.Left, rectBounds.Top, rectBounds.Width-1, rectBounds.Height - 1);
        }

        using (SolidBrush br = new SolidBrush(Color.Black))
        {
          e.Graphics.FillRectangle(br, rectBounds);
        }
        using (SolidBrush br = new SolidBrush(m_DestinationBackGroundColor))
        {
          e.Graphics.FillRectangle(br, paintingRect);
        }
        // Content is clipped to the inset rectangle, so text does not cover the black edges.
        e.PaintContent(paintingRect);

        e.Handled = true;
      }
    }

    protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
    {
      base.OnRowsAdded(e);
      // Row 1 must exist before it can be given combo box cells.
      if (RowCount > 1)
      {
        Rows[0].HeaderCell.Value = Perception.SensorImporter.Properties.Resources.ROW_TITLE_Source;

        for (int i = 0; i < ColumnCount; i++)
        {
          // Cells that are already of this type are kept, so an earlier selection survives later
          // row additions.
          if (!(Rows[1].Cells[i] is SensorGridComboBox))
          {
            // Each new SensorGridComboBox fills its item list from
            // DestinationSensorFields.Instance when it is built.
            Rows[1].Cells[i] = new SensorGridComboBox();
          }
          Rows[1].Cells[i].ReadOnly = false;
          // The source row stays read-only; only the destination row is editable.
          Rows[0].Cells[i].ReadOnly = true;
        }
      }

      if (RowCount > 2)
      {
        // Every data row is made read-only again on each addition, so this work grows with rows
        // times columns.
        for (int i = 2; i < RowCount; i++)
          for (int j = 0; j < ColumnCount; j++)
          {
            Rows[i].Cells[j].ReadOnly = true;
          }

        // Row 1 is labelled only once at least one data row exists.
        Rows[1].HeaderCell.Value = Perception.SensorImporter.Properties.Resources.ROW_TITLE_Destination;
      }

      for (int i = 2; i < RowCount; i++)
      {
        // Data rows are numbered from 1: index 2 shows "1", and index 5 shows "4".
        Rows[i].HeaderCell.Value = String.Format("{0}", i - 1);
      }

    }
    /// <summary>
    /// to save all data grid settings to the Xml document - xmlNode is the root to
    /// where we write the settings into
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <param name="xmlNode"></param>
    public void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
    {
      // With no columns nothing is written, not even RowHeadersWidth.
      if (ColumnCount < 1)
      {
        return;
      }
      XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "RowHeadersWidth", RowHeadersWidth);
      XmlNode xmlColumnsNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "Columns");
      for (int i = 0; i < this.Columns.Count; i++)
      {
        XmlNode xmlColumnNode = XmlHelper.CreateNode(xmlDoc, xmlColumnsNode, "Column");
        // Stores the column's position and DisplayIndex alongside its visibility and width.
        XmlHelper.CreateAndFillElement(xmlDoc, xmlColumnNode, "ColumnIndex", i);
        XmlHelper.CreateAndFillElement(xmlDoc, xmlColumnNode, "DisplayIndex", Columns[i].DisplayIndex);
        XmlHelper.CreateAndFillElement(xmlDoc, xmlColumnNode, "Visible", Columns[i].Visible);
        XmlHelper.CreateAndFillElement(xmlDoc, xmlColumnNode, "Width", Columns[i].Width);
      }
    }

    public void LoadFromXml(XmlNode xmlNode)
    {
      // Matches SaveToXml: a grid with no columns reads nothing.
      if (ColumnCount < 1)
      {
        return;
      }
      try
      {
        if (xmlNode != null)
        {
          // The current value is passed as the fallback argument.
          RowHeadersWidth = XmlHelper.GetElement(xmlNode, "RowHeadersWidth", RowHeadersWidth);
          XmlNode xmlColumnsNode = XmlHelper.GetNode(xmlNode, "Columns");
          //---- need to update according to the saved table
          for (int i = 0; i < xmlColumnsNode.ChildNodes.Count; i++)
          {
            // Saved entries are applied by their position in the file, one to one with Columns.
            // Entries beyond the grid's column count are ignored.
            if (i >= Columns.Count)
            {
              break;
            }
            XmlNode myCurrentNode = xmlColumnsNode.ChildNodes[i];
            int nIndex = XmlHelper.GetElement(myCurrentNode, "ColumnIndex", -1);
            // The current visibility and width are passed as fallbacks, so a missing element
            // leaves the column as it is.
            Columns[i].Visible = XmlHelper.GetElement(myCurrentNode, "Visible", Columns[i].Visible);
            Columns[i].Width = XmlHelper.GetElement(myCurrentNode, "Width", Columns[i].Width);
          }
        }
      }
      catch (Exception ex)
      {
        // Errors are reported and swallowed. Columns updated before the failure keep their new
        // settings.
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
    }
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the container that Dispose later disposes.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
  }
}

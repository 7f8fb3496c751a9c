/*
 * Shows a grid of check boxes with one row per diagram, block, efficiency block and measurement
 * method, and one column per optional formula. SetDiagram builds the rows: each leaf row first
 * ensures its block and diagram rows exist, so parents come before their children. FillRow loads
 * leaf check states from the model, and FillLevelRows then derives the diagram and block rows from
 * the leaf rows below them. Clicks spread to child rows, dependent formulas and linked efficiency
 * blocks, and setup-icon clicks open dialogs whose results are stored in per-method caches. Apply
 * writes the checked formulas and the cached settings back to the model, and every cell is
 * custom-painted through an off-screen bitmap.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using Perception.Core;
using Perception.Core.Binding;
using System.Drawing.Drawing2D;
using Perception.Core.Extensions;
using Perception.Common;
using Perception.Win32;
using Perception.Common.Helpers;
using System.Drawing;
using Perception.MU.Interfaces;
using Perception.Sheets.PowerWizard.Controls.MU;
using Perception.ILO.Engine.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Row order is the main invariant: a block's method rows follow it directly, up to the next
    /// block or efficiency block row, and a diagram row covers everything after it.
    /// HandleCheckBoxClick, FillLevelRows, IsRowExpanded and SetRowExpanded all find a parent's
    /// children by scanning forward from the parent row under this rule, and they tell row kinds
    /// apart only by the type of the row's Tag.
    /// </summary>
    public class OptionalAnalysisDataGridView : UserControl
    {
        #region private variables

        /// <summary>
        /// Bits of the MU settings that mark an invalid setup.
        /// </summary>
        private const MUErrors MUSettingsErrorMask = (MUErrors)122864;

        /// <summary>
        /// Bits of the MU user settings that mark an invalid setup.
        /// </summary>
        private const MUErrors MUUserSettingsErrorMask = (MUErrors)131085;

        /// <summary>
        /// Whether the ambient temperature range is shared by every measurement method. It is set
        /// from the MU dialogs, SetupEfficiencyMU and SetSharedAmbTemp, and CreateMUCachedChanges
        /// reads it to seed each new MU cache.
        /// </summary>
        private bool _shareAmbTemp;
        /// <summary>
        /// Shared minimum ambient temperature. It is written together with the flag in
        /// SetAmbientTempForAllMethods and reset to 0 whenever sharing is turned off.
        /// </summary>
        private double _sharedMinAmbTemp;
        /// <summary>
        /// Shared maximum ambient temperature. It is reset to 0 together with the minimum whenever
        /// sharing is turned off.
        /// </summary>
        private double _sharedMaxAmbTemp;

        /// <summary>
        /// Bounds of the image that PaintImageInCell drew last, in control coordinates. Every
        /// painted cell overwrites it, so it only describes the last cell drawn; CellMouseMove
        /// hides the warning tooltip once the cursor leaves it.
        /// </summary>
        private Rectangle _cellImageRec;

        /// <summary>
        /// Created lazily by BorderPen from the grid line colour, so the border lines drawn by the
        /// painters match the grid's own lines.
        /// </summary>
        private Pen _borderPen;

        /// <summary>
        /// Holds dialog edits per measurement method until Apply copies them to the model. An entry
        /// is created lazily by SetupHarmonics or by the Get*CachedChanges methods. Each of its
        /// four parts stays null until something asks for it, and Apply skips the parts that are
        /// null.
        /// </summary>
        private Dictionary<IPWMeasurementMethod, MeasurementMethodCachedChanges> _measurementMethodCache = new Dictionary<IPWMeasurementMethod, MeasurementMethodCachedChanges>();
        private Dictionary<IPWEfficiencyBlock, EfficiencyBlockCachedChanges> _efficiencyBlockCache = new Dictionary<IPWEfficiencyBlock, EfficiencyBlockCachedChanges>();
        /// <summary>
        /// Shows the invalid-settings text when the cursor is over a warning icon drawn by
        /// PaintImageInCell, and is hidden by the mouse move, enter and leave handlers.
        /// </summary>
        ToolTip _cellImageToolTip = new ToolTip();

        /// <summary>
        /// Tracks if a diagram parent was collapsed by itself or by its blocks.
        /// </summary>
        List<DataGridViewRow> _collapsedClicked = new List<DataGridViewRow>();

        #endregion private variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionalAnalysisDataGridView"/> class.
        /// </summary>
        public OptionalAnalysisDataGridView()
        {
            // Must run first, because the column fields used below are created inside
            // InitializeComponent.
            InitializeComponent();
            dataGridView.SetupDataGridView();
            // Each check column's Tag holds its formula. FillRow, UpdatedDependentCells and the
            // Apply methods cast column.Tag to PWOptionalFormulas, so every column added to the
            // grid needs such a tag, or the unboxing cast throws.
            colFundamentalRMS.Tag = PWOptionalFormulas.FundamentalRMS;
            colPhiAndCosPhi.Tag = PWOptionalFormulas.PhaseAngles;
            colAnglesToFirstVoltage.Tag = PWOptionalFormulas.Phasors;
            colSpaceVectors.Tag = PWOptionalFormulas.SpaceVectors;
            colHarmonicAnlysis.Tag = PWOptionalFormulas.Harmonics;
            colTorqueRipple.Tag = PWOptionalFormulas.TorqueRipple;
            colHarmonicPowerAndRms.Tag = PWOptionalFormulas.HarmonicRMS;
            colMeasurementUncertainty.Tag = PWOptionalFormulas.MU;
            coldq0.Tag = PWOptionalFormulas.DQ0;

            //Set the names of the multiple columns.
            EnumDescriptionTypeConverter<PWOptionalFormulas> typeConverter = new EnumDescriptionTypeConverter<PWOptionalFormulas>();
            // Replaces the designer placeholder headers with the description text of each formula
            // value.
            colFundamentalRMS.HeaderText = typeConverter.Convert(PWOptionalFormulas.FundamentalRMS);
            colPhiAndCosPhi.HeaderText = typeConverter.Convert(PWOptionalFormulas.PhaseAngles);
            colAnglesToFirstVoltage.HeaderText = typeConverter.Convert(PWOptionalFormulas.Phasors);
            colSpaceVectors.HeaderText = typeConverter.Convert(PWOptionalFormulas.SpaceVectors);
            colHarmonicAnlysis.HeaderText = typeConverter.Convert(PWOptionalFormulas.Harmonics);
            colTorqueRipple.HeaderText = typeConverter.Convert(PWOptionalFormulas.TorqueRipple);
            colHarmonicPowerAndRms.HeaderText = typeConverter.Convert(PWOptionalFormulas.HarmonicRMS);
            colMeasurementUncertainty.HeaderText = typeConverter.Convert(PWOptionalFormulas.MU);
            coldq0.HeaderText = typeConverter.Convert(PWOptionalFormulas.DQ0);
            
            //Set the tooltip text of the multiple columns.
            string toolTipText = Properties.Resources.IDS_TOOLTIP_FORMULA_FUNDAMENTALRMS;
            // Only the fundamental RMS and phase angle columns get the extra latency line appended
            // to their tooltip.
            toolTipText += Environment.NewLine + Properties.Resources.IDS_TOOLTIP_LATENCY;
            colFundamentalRMS.ToolTipText = toolTipText;
            // Environment.NewLine is passed as the format argument, so any {0} placeholder in the
            // resource string becomes a line break in the tooltip.
            toolTipText = string.Format(Properties.Resources.IDS_TOOLTIP_FORMULA_PHIANDCOSPHI, Environment.NewLine);
            toolTipText += Environment.NewLine + Properties.Resources.IDS_TOOLTIP_LATENCY;
            colPhiAndCosPhi.ToolTipText = toolTipText;
            toolTipText = string.Format(Properties.Resources.IDS_TOOLTIP_FORMULA_PHASORS, Environment.NewLine);
            colAnglesToFirstVoltage.ToolTipText = toolTipText;
            toolTipText = string.Format(Properties.Resources.IDS_TOOLTIP_FORMULA_SPACEVECTORS, Environment.NewLine);
            colSpaceVectors.ToolTipText = toolTipText;
            toolTipText = string.Format(Properties.Resources.IDS_TOOLTIP_FORMULA_HARMONICS, Environment.NewLine);
            colHarmonicAnlysis.ToolTipText = toolTipText;
            // Torque ripple and harmonic power tooltips are used as they are, without
            // string.Format, so any placeholder in those resources would show up literally.
            toolTipText = Properties.Resources.IDS_TOOLTIP_FORMULA_TORQUERIPPLE;
            colTorqueRipple.ToolTipText = toolTipText;
            toolTipText = Properties.Resources.IDS_TOOLTIP_FORMULA_HARMONIC_POWER_RMS;
            colHarmonicPowerAndRms.ToolTipText = toolTipText;
            toolTipText = string.Format(Properties.Resources.IDS_TOOLTIP_FORMULA_MU, Environment.NewLine);
            colMeasurementUncertainty.ToolTipText = toolTipText;
            toolTipText = string.Format(Properties.Resources.IDS_TOOLTIP_FORMULA_DQ0, Environment.NewLine);
            coldq0.ToolTipText = toolTipText;

            // Grid events are subscribed here and removed in UnhookUIControls, which OnDisposed
            // calls, so each handler added here needs a matching removal there.
            HookUIControls();
            //Source: https://stackoverflow.com/questions/38772831/c-sharp-event-handler-not-properly-disposing?rq=3
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Runs when the control raises Disposed. It clears the grid first, while the caches still
        /// exist, then detaches the grid events, and only then drops both caches.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            // A null diagram skips both add loops in SetDiagram, so this only clears the rows and
            // refreshes the now-empty grid.
            SetDiagram(null);
            UnhookUIControls();
            _measurementMethodCache?.Dispose();
            _measurementMethodCache = null;
            _efficiencyBlockCache?.Dispose();
            _efficiencyBlockCache = null;
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Add a row to the grid for the measurement point.
        /// </summary>
        /// <param name="measurementPoint">The measurement point.</param>
        private void AddRow(IPWMeasurementPoint measurementPoint)
        {
            // Adds a leaf row for a measurement point's method. The recursive AddRow calls below
            // add the block and diagram rows first when they are missing. Example: the first point
            // P1 in block B gives rows [diagram, B, P1]; a second point P2 in B finds diagram and
            // B already present and appends P2 after P1. Grouping under a block therefore relies
            // on the points of one block arriving one after another; a point of B that arrives
            // after block C's rows would be placed under C.
            IPWMeasurementMethod measurementMethod = measurementPoint?.MeasurementMethod;
            // A point without a method gets no row, because the row's Tag must be the method.
            if (measurementPoint == null || measurementMethod == null) { return; }
            // Rows are matched by reference on Tag, so a method shared by two points is listed
            // once, under the first point's name. The check is a linear scan for each added row.
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Tag == measurementMethod)
                {
                    return;
                }
            }
            // If the point has no parent block, the block overload returns at once, so no block or
            // diagram row is added for this point.
            AddRow(measurementPoint.Parent?.Block);
            int index = dataGridView.Rows.Add();
            var dataGridViewRow = dataGridView.Rows[index];
            // The Tag is the only link between a row and the model; every later step decides the
            // row kind by testing the Tag's type.
            dataGridViewRow.Tag = measurementMethod;
            dataGridViewRow.HeaderCell.Value = measurementPoint.Name;
            // Loads the check states from the model's current optional formulas.
            FillRow(dataGridViewRow, measurementMethod);
        }

        /// <summary>
        /// Adds the row.
        /// </summary>
        /// <param name="efficiencyBlock">The efficiencyBlock.</param>
        private void AddRow(IPWEfficiencyBlock efficiencyBlock)
        {
            // Efficiency block rows hang directly under the diagram, with no block row between.
            // They are added after all points in SetDiagram, so they follow every method row and
            // also end the range of the last block.
            if (efficiencyBlock == null) { return; }
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Tag == efficiencyBlock)
                {
                    return;
                }
            }
            // Ensures the diagram row exists before the efficiency block row is appended.
            AddRow(efficiencyBlock.Diagram);
            int index = dataGridView.Rows.Add();
            var dataGridViewRow = dataGridView.Rows[index];
            dataGridViewRow.Tag = efficiencyBlock;
            dataGridViewRow.HeaderCell.Value = efficiencyBlock.Name;
            // Efficiency blocks load their check states without any dependent-formula handling.
            FillRow(dataGridViewRow, efficiencyBlock);
        }

        /// <summary>
        /// Adds the row.
        /// </summary>
        /// <param name="block">The block.</param>
        private void AddRow(IPWBlock block)
        {
            // Block rows hold no check values of their own; FillLevelRows derives their cells from
            // the method rows that follow them.
            if (block == null) { return; }
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Tag == block)
                {
                    return;
                }
            }
            // Adds the diagram row first, so it is always above the blocks.
            AddRow(block.Diagram);
            int index = dataGridView.Rows.Add();
            var dataGridViewRow = dataGridView.Rows[index];
            dataGridViewRow.Tag = block;
            dataGridViewRow.HeaderCell.Value = block.Name;
        }

        /// <summary>
        /// Adds the row.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        private void AddRow(IPWDiagram diagram)
        {
            // Only one diagram row can exist per diagram object, since duplicates are found by
            // reference on Tag.
            if (diagram == null) { return; }
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Tag == diagram)
                {
                    return;
                }
            }
            int index = dataGridView.Rows.Add();
            var dataGridViewRow = dataGridView.Rows[index];
            dataGridViewRow.Tag = diagram;
            // The header shows a fixed resource text, not the diagram's name.
            dataGridViewRow.HeaderCell.Value = Properties.Resources.IDS_OPTIONAL_ANALYSIS_GRID_DIAGRAM;
        }

        /// <summary>
        /// Fills the row.
        /// </summary>
        /// <param name="dataGridViewRow">The data grid view row.</param>
        /// <param name="measurementMethod">The measurement method.</param>
        private void FillRow(DataGridViewRow dataGridViewRow, IPWMeasurementMethod measurementMethod)
        {
            // A null method leaves the cells at their default values, which FillLevelRows and the
            // painters later read.
            if (measurementMethod == null)
            {
                return;
            }

            // The method's currently enabled formulas decide each cell's initial check state.
            RangeObservableCollection<PWOptionalFormulas> optionalFormulas = measurementMethod.OptionalFormulas;
            // The allowed formulas; when this is null, every column stays editable.
            var possibleOptionalFormulas = measurementMethod.PossibleOptionalFormulas;

            // Create a dictionary of formulas that might already want to be set for this method.
            Dictionary<PWOptionalFormulas, bool> dependentFormulas = new Dictionary<PWOptionalFormulas, bool>();
            // Columns are visited in collection order. A dependent formula therefore only
            // overrides cells whose column comes later. Example: if checking formula A lists B as
            // its dependent and B's column follows A's, B's cell is forced to true even when the
            // model lacks B; if B's column comes first, B has already been set and is not
            // revisited.
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                DataGridViewCheckBoxColumn checkColumn = column as DataGridViewCheckBoxColumn;
                if (checkColumn != null)
                {
                    DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[checkColumn.Index] as DataGridViewCheckBoxCell;
                    if (cell != null)
                    {
                        // The unboxing cast relies on the Tag set in the constructor; a check
                        // column without one would throw here.
                        PWOptionalFormulas optionalFormula = (PWOptionalFormulas)checkColumn.Tag;
                        //If we have a possible formulas set and our optional formulas isn't in it turn off the cell.
                        if (possibleOptionalFormulas != null && !possibleOptionalFormulas.Contains(optionalFormula))
                        {
                            // Formulas outside the allowed set become read-only. Painting then
                            // shows them as not applicable, and Apply ignores them even when
                            // checked.
                            cell.ReadOnly = true;
                        }
                        else
                        {
                            cell.ReadOnly = false;
                        }
                        // A null formula collection leaves the cell unchecked.
                        cell.Value = optionalFormulas?.Contains(optionalFormula) ?? false;
                        //If our value is checked and we should set a dependent value.
                        if (dependentFormulas.ContainsKey(optionalFormula))
                        {
                            // A dependency recorded by an earlier column wins over the model's own
                            // value for this formula.
                            cell.Value = dependentFormulas[optionalFormula];
                        }

                        // Asks the method which formulas depend on this one for the cell's final
                        // state; the casts are safe because every path above assigned a bool.
                        IReadOnlyList<PWOptionalFormulas> optionalDependents = measurementMethod.GetDependentOptionalFormulas(optionalFormula, (bool)cell.Value);
                        foreach (PWOptionalFormulas optionalFrm in optionalDependents)
                        {
                            // When several earlier formulas name the same dependent, the most
                            // recent one decides its value.
                            if (!dependentFormulas.ContainsKey(optionalFrm))
                            {
                                dependentFormulas.Add(optionalFrm, (bool)cell.Value);
                            }
                            else
                            {
                                dependentFormulas[optionalFrm] = (bool)cell.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the row.
        /// </summary>
        /// <param name="dataGridViewRow">The data grid view row.</param>
        /// <param name="efficiencyBlock">The efficiency block.</param>
        private void FillRow(DataGridViewRow dataGridViewRow, IPWEfficiencyBlock efficiencyBlock)
        {
            // Efficiency blocks have no dependent formulas, so only the allowed set and the
            // current formulas are applied.
            if (efficiencyBlock == null)
            {
                return;
            }

            // The block's enabled formulas decide each cell's initial check state.
            RangeObservableCollection<PWOptionalFormulas> optionalFormulas = efficiencyBlock.OptionalFormulas;
            // A null allowed set leaves every column editable, as for measurement methods.
            var possibleOptionalFormulas = efficiencyBlock.PossibleOptionalFormulas;


            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                DataGridViewCheckBoxColumn checkColumn = column as DataGridViewCheckBoxColumn;
                if (checkColumn != null)
                {
                    DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[checkColumn.Index] as DataGridViewCheckBoxCell;
                    if (cell != null)
                    {
                        PWOptionalFormulas optionalFormula = (PWOptionalFormulas)checkColumn.Tag;
                        //If we have a possible formulas set and our optional formulas isn't in it turn off the cell.
                        if (possibleOptionalFormulas != null && !possibleOptionalFormulas.Contains(optionalFormula))
                        {
                            // Same rule as for methods: a formula outside a non-null allowed set
                            // makes the cell read-only.
                            cell.ReadOnly = true;
                        }
                        else
                        {
                            cell.ReadOnly = false;
                        }
                        // A null formula collection leaves the cell unchecked.
                        cell.Value = optionalFormulas?.Contains(optionalFormula) ?? false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the check box click.
        /// </summary>
        private void HandleCheckBoxClick(DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with negative indexes and never hold a check box.
            if (e.RowIndex < 0) { return; }
            if (e.ColumnIndex < 0) { return; }
            DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
            if (dataGridViewRow == null) { return; }
            DataGridViewCheckBoxCell checkBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
            if (checkBoxCell == null) { return; }
            // EditedFormattedValue already holds the toggled state of the pending edit, so
            // isChecked is the value the user is switching to.
            bool isChecked = (bool)checkBoxCell.EditedFormattedValue;

            //Display message on enabling Harmonic Analysis.
            if (isChecked && e.ColumnIndex == colHarmonicAnlysis.Index)
            {
                // The warning appears only when harmonic analysis is being switched on, not when
                // it is switched off.
                string msgEnableHarmonicsMessage = string.Format(Properties.Resources.IDS_HARMONICS_ENABLED_MESSAGE, Environment.NewLine);
                string message = Application.ProductName;
                if (DialogResult.Cancel == PerceptionMessageBox.Show(this, msgEnableHarmonicsMessage, message, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
                {
                    isChecked = false;
                    // Cancel drops the pending toggle, and isChecked is forced to false so the
                    // code below writes an unchecked state.
                    dataGridView.CancelEdit();
                }
            }

            // Children of a parent row always follow it, so the scan starts right after the
            // clicked row.
            int startIndex = e.RowIndex + 1;
            int endIndex = dataGridView.Rows.Count;
            //Start at diagram
            if (dataGridViewRow.Tag is IPWDiagram)
            {
                // Select until end of collection
                for (int i = startIndex; i < endIndex; i++)
                {
                    DataGridViewRow row = dataGridView.Rows[i];
                    // A diagram click reaches every method and efficiency block row below it;
                    // block rows are skipped because their values are derived by FillLevelRows.
                    if (row.Tag is IPWMeasurementMethod || row.Tag is IPWEfficiencyBlock)
                    {
                        DataGridViewCheckBoxCell cell = row.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
                        // Read-only cells are formulas the item cannot use, so a parent click
                        // never switches them on.
                        if (cell != null && !cell.ReadOnly)
                        {
                            cell.Value = isChecked;
                            // Each changed child also updates its own dependent formulas and any
                            // MU link to efficiency blocks.
                            UpdatedDependentCells(row, e.ColumnIndex, isChecked);
                        }
                    }
                }
            }
            else if (dataGridViewRow.Tag is IPWBlock)
            {
                // Select until other block or end of collection
                for (int i = startIndex; i < endIndex; i++)
                {
                    // Finds the end of the block's range: the next block or efficiency block row,
                    // or the end of the grid.
                    DataGridViewRow row = dataGridView.Rows[i];
                    if (row.Tag is IPWBlock || row.Tag is IPWEfficiencyBlock)
                    {
                        // Example: rows [diagram 0, block 1, method 2, method 3, block 4, method
                        // 5]. Clicking block 1 gives startIndex 2 and endIndex 4, so only methods
                        // 2 and 3 change.
                        endIndex = i;
                        break;
                    }
                }
                // No Tag test is needed here, since only method rows lie between a block and its
                // end.
                for (int i = startIndex; i < endIndex; i++)
                {
                    DataGridViewRow row = dataGridView.Rows[i];
                    DataGridViewCheckBoxCell cell = row.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
                    if (cell != null && !cell.ReadOnly)
                    {
                        cell.Value = isChecked;
                        UpdatedDependentCells(row, e.ColumnIndex, isChecked);
                    }
                }
            }
            else
            {
                // A leaf click commits the new value directly rather than waiting for the grid to
                // end the edit.
                checkBoxCell.Value = isChecked;
                UpdatedDependentCells(dataGridViewRow, e.ColumnIndex, isChecked);
            }
            // Parent rows and slow-rate header labels are recomputed after every click.
            UpdateGrid();
        }

        /// <summary>
        /// Updated the dependent cells that change due to another cell's change.
        /// </summary>
        /// <param name="dataGridViewRow"></param>
        /// <param name="changedColumnIndex"></param>
        private void UpdatedDependentCells(DataGridViewRow dataGridViewRow, int changedColumnIndex, bool newValue)
        {
            // Only leaf rows have dependents; block and diagram rows are derived, so the call does
            // nothing for them.
            if (dataGridViewRow.Tag is IPWMeasurementMethod || dataGridViewRow.Tag is IPWEfficiencyBlock)
            {
                if (dataGridViewRow.Tag is IPWEfficiencyBlock)
                {
                    // For an efficiency block row only the MU link is updated, whichever column
                    // changed, and the method returns without dependent handling.
                    SetLinkedRelevancyEfficiency(dataGridViewRow.Tag, newValue);
                    return;
                }
                // Reads the changed formula from the column Tag that the constructor assigned.
                PWOptionalFormulas changedOptionalFormula = (PWOptionalFormulas)dataGridView.Columns[changedColumnIndex].Tag;
                // The method lists which formulas must follow the changed one for its new value.
                IReadOnlyList<PWOptionalFormulas> optionalDependents = (dataGridViewRow.Tag as IPWMeasurementMethod).GetDependentOptionalFormulas(changedOptionalFormula, newValue);

                foreach (DataGridViewColumn column in dataGridView.Columns)
                {
                    // Every column's Tag is cast here, not only the check columns', so all columns
                    // need a formula Tag.
                    if (optionalDependents.Contains((PWOptionalFormulas)column.Tag))
                    {
                        // Dependent cells get the same value directly, without checking ReadOnly
                        // and without following their own dependents.
                        dataGridViewRow.Cells[column.Index].Value = newValue;
                        //when turniung off the MU option all measurement points inside a linked efficiency block should become resolved
                        if (column.Index == colMeasurementUncertainty.Index && !newValue)
                        {
                            // When MU is switched off as a dependent, efficiency blocks that use
                            // this method have their MU cleared too.
                            SetLinkedRelevancyEfficiency(dataGridViewRow.Tag, newValue);
                        }
                    }
                }
                // Switching MU off on the method itself clears MU on every efficiency block that
                // uses the method.
                if (changedColumnIndex == colMeasurementUncertainty.Index && !newValue)
                {
                    SetLinkedRelevancyEfficiency(dataGridViewRow.Tag, newValue);
                }
            }
        }

        /// <summary>
        /// Sets the linked relevancy efficiency.
        /// </summary>
        /// <param name="setter">The setter.</param>
        /// <param name="newValue">new value.</param>
        private void SetLinkedRelevancyEfficiency(object setter, bool newValue)
        {
            // Links the MU check of efficiency blocks with the MU checks of their methods. With
            // false and a method, it unchecks MU on every efficiency row that has the method as an
            // input or output. With true and an efficiency block, it checks MU on every method row
            // that feeds that block. Any other kind of setter returns without doing anything.
            IPWMeasurementMethod mM = null;
            IPWEfficiencyBlock selectedEffBlock = null;
            if (setter is IPWMeasurementMethod)
            {
                mM = setter as IPWMeasurementMethod;
            }
            else if (setter is IPWEfficiencyBlock)
            {
                selectedEffBlock = setter as IPWEfficiencyBlock;

            }
            else
            {
                return;
            }
            // Efficiency rows are appended last, so scanning from the bottom reaches them first;
            // every row is still visited.
            for (int i = dataGridView.RowCount - 1; i >= 0; i--)
            {
                DataGridViewRow row = dataGridView.Rows[i];
                if (row.Tag is IPWEfficiencyBlock)
                {
                    IPWEfficiencyBlock effBlock = row.Tag as IPWEfficiencyBlock;
                    //since the inputs should always have their relevancy set, are they coming from measurement points, we need to check through all of them.
                    foreach (IPWEfficiencyItem input in effBlock.Inputs)
                    {
                        // Only measurement point items carry a method; other efficiency items are
                        // ignored.
                        if (input is IPWMeasurementPoint)
                        {
                            IPWMeasurementMethod mM2 = (input as IPWMeasurementPoint).MeasurementMethod;
                            if (!newValue)
                            {
                                // The clearing branch compares by reference with the method passed
                                // in.
                                if (mM2 == mM)
                                {
                                    // The efficiency row's MU cell is written directly, without
                                    // further propagation.
                                    row.Cells[colMeasurementUncertainty.Index].Value = false;
                                }

                            }
                            else
                            {//only uncheck the measurement methods inside the efficiency block that was selected.
                                // Only the efficiency block whose MU was switched on pulls its
                                // methods in; other blocks that share a method are left as they
                                // are.
                                if (effBlock == selectedEffBlock)
                                {
                                    //When the first measurement method is made relevant the whole efficiency block needs to become relevant.
                                    int mMIndex = GetMeasurementMethodRowIndex(mM2);
                                    // A method with no row in the grid is skipped.
                                    if (mMIndex != -1)
                                    {
                                        DataGridViewCell cell = dataGridView.Rows[mMIndex].Cells[colMeasurementUncertainty.Index];
                                        cell.Value = true;
                                        // Recursion ends here: with true, UpdatedDependentCells
                                        // never calls back into this method, because both of its
                                        // calls here run only for false.
                                        UpdatedDependentCells(dataGridView.Rows[mMIndex], colMeasurementUncertainty.Index, true);
                                    }
                                }

                            }
                        }
                    }
                    //outputs can never be part of two different efficiency blocks so they don't have to be checked as not relevant.
                    foreach (IPWEfficiencyItem output in effBlock.Outputs)
                    {
                        if (output is IPWMeasurementPoint)
                        {
                            IPWMeasurementMethod mM2 = (output as IPWMeasurementPoint).MeasurementMethod;
                            if (!newValue)
                            {
                                if (mM2 == mM)
                                {
                                    row.Cells[colMeasurementUncertainty.Index].Value = false;
                                }
                            }
                            else
                            {//only uncheck the measurement methods inside the efficiency block that was selected.
                                // As for inputs, only the block that was switched on checks the MU
                                // of its output methods.
                                if (effBlock == selectedEffBlock)
                                {
                                    //When the first measurement method is made relevant the whole efficiency block needs to become relevant.
                                    int mMIndex = GetMeasurementMethodRowIndex(mM2);
                                    if (mMIndex != -1)
                                    {
                                        DataGridViewCell cell = dataGridView.Rows[mMIndex].Cells[colMeasurementUncertainty.Index];
                                        cell.Value = true;
                                        // Propagates the MU switch-on to the output method's
                                        // dependent formulas; this cannot come back here with
                                        // true.
                                        UpdatedDependentCells(dataGridView.Rows[mMIndex], colMeasurementUncertainty.Index, true);

                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Updates the grid.
        /// </summary>
        private void UpdateGrid()
        {
            // Recomputes derived rows first so the repaint triggered by Invalidate shows current
            // values.
            FillLevelRows();
            dataGridView.Invalidate();
        }

        /// <summary>
        /// Setups the harmonics.
        /// </summary>
        private void SetupHarmonics(IPWMeasurementMethod measurementMethod)
        {
            // Opens the harmonic setup dialog for one method. The dialog works on a cached copy of
            // the settings, and OK only updates the cache; the method's own settings stay
            // untouched until Apply.
            if (measurementMethod == null) { return; }
            List<IPWChannel> availableChannels = new List<IPWChannel>();
            // The dialog may pick from every voltage channel followed by every current channel of
            // the method's setup.
            availableChannels.AddRange(measurementMethod.ConfigSetup.GetChannels(PWChannelType.Voltage));
            availableChannels.AddRange(measurementMethod.ConfigSetup.GetChannels(PWChannelType.Current));
            MeasurementMethodCachedChanges cachedChanges = null;
            // Three cases: no cache entry yet (create one with harmonic settings), an entry
            // created earlier for DQ0, space vector or MU with no harmonic part (add it), or a
            // complete entry (reuse it).
            if (!_measurementMethodCache.ContainsKey(measurementMethod))
            {
                cachedChanges = new MeasurementMethodCachedChanges();
                cachedChanges.CachedHarmonicSettings = new CachedHarmonicSettings();
                cachedChanges.CachedHarmonicSettings.HarmonicsRatedFundamentalFrequency = measurementMethod.HarmonicsRatedFundamentalFrequency;
                // The channel list is copied, so editing the cache never changes the model's
                // collection.
                cachedChanges.CachedHarmonicSettings.SelectedHarmonicsChannels = new List<IPWChannel>(measurementMethod.SelectedHarmonicsChannels);
                _measurementMethodCache.Add(measurementMethod, cachedChanges);
            }
            else if (_measurementMethodCache[measurementMethod].CachedHarmonicSettings == null)
            {
                _measurementMethodCache[measurementMethod].CachedHarmonicSettings = new CachedHarmonicSettings();
                _measurementMethodCache[measurementMethod].CachedHarmonicSettings.HarmonicsRatedFundamentalFrequency = measurementMethod.HarmonicsRatedFundamentalFrequency;
                _measurementMethodCache[measurementMethod].CachedHarmonicSettings.SelectedHarmonicsChannels = new List<IPWChannel>(measurementMethod.SelectedHarmonicsChannels);
                cachedChanges = _measurementMethodCache[measurementMethod];
            }
            else
            {
                cachedChanges = _measurementMethodCache[measurementMethod];
            }
            // The dialog gets a fresh collection. After OK its contents become the cached
            // selection; after Cancel the cache keeps the earlier list.
            RangeObservableCollection<IPWChannel> selectedChannels = new RangeObservableCollection<IPWChannel>();
            selectedChannels.AddRange(cachedChanges.CachedHarmonicSettings.SelectedHarmonicsChannels);
            HarmonicAnalysisSettings harmonicSettingsDlg = new HarmonicAnalysisSettings(
                availableChannels,
                selectedChannels,
                cachedChanges.CachedHarmonicSettings.HarmonicsRatedFundamentalFrequency,
                measurementMethod?.MeasurementPoint?.Identifier);
            // Cancel leaves the cached frequency and channels as they were.
            if (harmonicSettingsDlg.ShowDialog(this) == DialogResult.OK)
            {
                cachedChanges.CachedHarmonicSettings.HarmonicsRatedFundamentalFrequency = harmonicSettingsDlg.HarmonicsRatedFundamentalFrequency;
                // Copied into a new list so the cache does not share the collection that was
                // handed to the dialog.
                cachedChanges.CachedHarmonicSettings.SelectedHarmonicsChannels = new List<IPWChannel>(selectedChannels);
            }
        }

        /// <summary>
        /// Setups the space vector calculations per selected measurement method
        /// </summary>
        /// <param name="measurementMethod"></param>
        private void SetupSpaceVector(IPWMeasurementMethod measurementMethod)
        {
            // Methods that do not implement the space vector settings get no dialog, even when the
            // column is checked.
            if (measurementMethod == null || !(measurementMethod is ISpaceVectorSettings))
            {
                return;
            }

            // May create the cache entry, copying the method's current flags on first use.
            var cachedChanges = GetSpaceVectorCachedChanges(measurementMethod);

            // The dialog receives the cache object; on OK only the four flags are copied back.
            SpaceVectorSetup spaceVectorSettingsDlg = new SpaceVectorSetup(cachedChanges, measurementMethod?.MeasurementPoint?.Identifier);
            if (spaceVectorSettingsDlg.ShowDialog(this) == DialogResult.OK)
            {
                cachedChanges.CalculateCurrentAlpha = spaceVectorSettingsDlg.CalculateCurrentAlpha;
                cachedChanges.CalculateCurrentBeta = spaceVectorSettingsDlg.CalculateCurrentBeta;
                cachedChanges.CalculateCurrentAngle = spaceVectorSettingsDlg.CalculateCurrentAngle;
                cachedChanges.CalculateVoltageAngle = spaceVectorSettingsDlg.CalculateVoltageAngle;
            }
        }

        /// <summary>
        /// Setups the DQ0 setup for the given measurement method.
        /// </summary>
        /// <param name="measurementMethod"></param>
        private void SetupDQ0(IPWMeasurementMethod measurementMethod)
        {
            // Methods without DQ0 settings get no dialog.
            if (measurementMethod == null || !(measurementMethod is IDQ0Settings))
            {
                return;
            }

            // Creates the DQ0 part from the model on first use and otherwise returns the earlier
            // edits.
            var cachedChanges = GetDQ0CachedChanges(measurementMethod);
            
            // The dialog receives the cache object, and its results are copied back only on OK.
            DQ0Setup dq0SettingsDlg = new DQ0Setup(cachedChanges, measurementMethod?.MeasurementPoint?.Identifier);
            if (dq0SettingsDlg.ShowDialog(this) == DialogResult.OK)
            {
                // On OK every edited field is copied into the cache, and the cache stays the only
                // copy until Apply.
                cachedChanges.IsMechanicalReferenceAngle = dq0SettingsDlg.IsMechanicalReferenceAngle;
                // The dialog's selected connector object replaces the cached one.
                cachedChanges.SelectedMechanicalConnectorProperties = dq0SettingsDlg.SelectedMechanicalConnector;
                cachedChanges.SelectedOtherFormula = dq0SettingsDlg.SelectedOtherFormula;
                cachedChanges.AlignAxis = dq0SettingsDlg.AlignAxis;
                cachedChanges.ComputeDQVoltages = dq0SettingsDlg.ComputeDQVoltages;
                cachedChanges.ComputeDQCurrents = dq0SettingsDlg.ComputeDQCurrents;
                cachedChanges.ComputeZeroCurrents = dq0SettingsDlg.ComputeZeroCurrents;
                cachedChanges.ComputeZeroVoltages = dq0SettingsDlg.ComputeZeroVoltages;
                cachedChanges.ComputeMean = dq0SettingsDlg.ComputeMean;
                // The invalid flag is cached so PaintCell can show the DQ0 warning icon before
                // Apply.
                cachedChanges.IsInvalidSetup = dq0SettingsDlg.IsInvalidSetup;
            }
        }

        /// <summary>
        /// Setups the MU settings for the given measurement method.
        /// </summary>
        /// <param name="muSettings"></param>
        private void SetupMU(IMUCommonUserSettings muSettings)
        {
            // The argument is a row Tag; it must also be a measurement method, since the cache is
            // keyed by method.
            if (muSettings == null) { return; }
            if (!(muSettings is IPWMeasurementMethod)) { return; }
            // Identifier of the method's measurement point, shown by the dialog; it is null when
            // the point is missing.
            var measurementPoint = (muSettings as IPWMeasurementMethod)?.MeasurementPoint?.Identifier;
            // Creates the MU cache on first use. It is null for methods that are neither
            // electrical nor mechanical, and then neither dialog below is opened.
            var cachedChanges = GetMUCachedChanges(muSettings as IPWMeasurementMethod);
            // Electrical and mechanical methods get different dialogs, each working on the cached
            // copy and reading limits from the method's MU settings.
            if (muSettings is IMUUserSettingsElectrical)
            {
                MUElectricalSettingsAll muSettingsDlg = new MUElectricalSettingsAll(cachedChanges as IMUUserSettingsElectrical, measurementPoint, muSettings as IMUSettingsElectrical);
                if (muSettingsDlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Copies the dialog's values into the cache and spreads the ambient
                    // temperature sharing choice to every method.
                    SetMUCachedChanges(cachedChanges, muSettingsDlg);
                    // Validity flags are taken from the dialog after the copy, so the warning icon
                    // reflects the latest edit.
                    cachedChanges.ValidMUUserSettings = muSettingsDlg.ValidMUUserSettings;
                    
                }
            }
            else if (muSettings is IMUUserSettingsMechanical)
            {
                // Same flow for mechanical methods, with the mechanical settings dialog.
                MUMechanicalHWSettings muSettingsDlg = new MUMechanicalHWSettings(cachedChanges as IMUUserSettingsMechanical, measurementPoint, muSettings as IMUSettingsMechanical);
                if (muSettingsDlg.ShowDialog(this) == DialogResult.OK)
                {
                   // Copies the dialog values into the cache and spreads the ambient temperature
                   // choice to every method.
                   SetMUCachedChanges(cachedChanges, muSettingsDlg);
                   cachedChanges.ValidMUUserSettings = muSettingsDlg.ValidMUUserSettings;

                }
            }

        }

        /// <summary>
        /// Setups the MU settings for all the measurement methods with a efficiency block.
        /// </summary>
        /// <param name="muEffSettings">The mu eff settings.</param>
        private void SetupEfficiencyMU(IPWEfficiencyBlock muEffSettings)
        {
            // Opens one MU dialog covering every measurement method that feeds or leaves an
            // efficiency block, working on their MU caches.
            if (muEffSettings == null) { return; }
            // A block with no inputs or no outputs gets no dialog.
            if (muEffSettings.Inputs.Count <= 0 || muEffSettings.Outputs.Count <= 0) { return; }
            // The three lists are filled together, so entry i of each belongs to the same
            // measurement point: inputs first, then outputs.
            List<IMUCommonUserSettings> muCommonSettingsList = new List<IMUCommonUserSettings>();
            List<IMUSettings> muSettingsList = new List<IMUSettings>();
            List<string> names = new List<string>();
            foreach (IPWEfficiencyItem item in muEffSettings.Inputs)
            {
                if (item is IPWMeasurementPoint)
                {
                    IPWMeasurementMethod mM = (item as IPWMeasurementPoint).MeasurementMethod;

                    // May add null when the method has no MU settings; the list still stays
                    // aligned with the names.
                    muSettingsList.Add(mM as IMUSettings);
                    // Creates the method's MU cache on first use so the dialog edits the cached
                    // copy, not the model.
                    var cachedChanges = GetMUCachedChanges(mM);
                    muCommonSettingsList.Add(cachedChanges);

                    names.Add(item.Name);

                }
            }
            foreach (IPWEfficiencyItem item in muEffSettings.Outputs)
            {
                if (item is IPWMeasurementPoint)
                {
                    IPWMeasurementMethod mM = (item as IPWMeasurementPoint).MeasurementMethod;

                    muSettingsList.Add(mM as IMUSettings);
                    // Output methods get a cache on first use too, appended after all inputs.
                    var cachedChanges = GetMUCachedChanges(mM);
                    muCommonSettingsList.Add(cachedChanges);

                    // Names are collected in the same order as the settings, so the dialog can
                    // label each entry.
                    names.Add(item.Name);

                }
            }
            MUEfficiencyHWSettings muSettingsDlg = new MUEfficiencyHWSettings(muCommonSettingsList, names, muEffSettings.Name, muSettingsList);
            // The dialog result is not checked; whatever the first list entry holds afterwards
            // decides the ambient temperature handling below.
            muSettingsDlg.ShowDialog(this);
            // Propagates when the first entry shares, or when its flag differs from the stored
            // one. Example: stored true, first entry now false; the inequality makes the condition
            // true, _shareAmbTemp becomes false and every method's sharing is cleared.
            if (muCommonSettingsList[0].ShareAmbientTemp || _shareAmbTemp != muCommonSettingsList[0].ShareAmbientTemp)
            {
                _shareAmbTemp = muCommonSettingsList[0].ShareAmbientTemp;
                SetAmbientTempForAllMethods(muCommonSettingsList[0].ShareAmbientTemp, muCommonSettingsList[0].MinAmbientTemp, muCommonSettingsList[0].MaxAmbientTemp);
            }
            else
            {
                // Neither sharing nor a change: the shared range is reset to zero.
                _sharedMinAmbTemp = 0;
                _sharedMaxAmbTemp = 0;
            }
        }
        /// <summary>
        /// Gets the mu cached changes. Creates one if it doesn't exist.
        /// </summary>
        /// <param name="MeasurementMethod">The measurement method.</param>
        /// <returns>IMUCommonUserSettings.</returns>
        private IMUCommonUserSettings GetMUCachedChanges(IPWMeasurementMethod MeasurementMethod)
        {
            // Returns the method's MU cache, creating the whole cache entry or only its MU part as
            // needed. The result is null for methods that are neither electrical nor mechanical.
            MeasurementMethodCachedChanges cachedChanges = null;

            // First contact with this method: a new entry is created holding only the MU part.
            if (!_measurementMethodCache.ContainsKey(MeasurementMethod))
            {
                cachedChanges = new MeasurementMethodCachedChanges();
                
                IMUCommonUserSettings mUSettings = CreateMUCachedChanges(MeasurementMethod);
                cachedChanges.MUSettings = mUSettings;
                _measurementMethodCache.Add(MeasurementMethod, cachedChanges);

                // The new entry's MU part may be null, and null is then returned.
                return mUSettings;
            }
            cachedChanges = _measurementMethodCache[MeasurementMethod];
            // Only electrical or mechanical methods can gain an MU part later; for other methods
            // the null part is returned as it is.
            if (MeasurementMethod is IMUUserSettingsElectrical
                || MeasurementMethod is IMUUserSettingsMechanical)
            {
                //In the case that this method has been cached for its space vector or dq0
                //but it wasn't created because it was neither Electrical or Mechanical.
                if (cachedChanges.MUSettings == null)
                {
                    IMUCommonUserSettings mUSettings = CreateMUCachedChanges(MeasurementMethod);
                    cachedChanges.MUSettings = mUSettings;

                    // The entry existed already (from harmonics, DQ0 or space vector), so only the
                    // MU part is added.
                    return mUSettings;
                }
            }

            // Returns the earlier edits for this method.
            return cachedChanges.MUSettings;
        }

        /// <summary>
        /// Creates a MU cached changes IMUCommonUserSettings.
        /// </summary>
        /// <param name="MeasurementMethod"></param>
        private IMUCommonUserSettings CreateMUCachedChanges(IPWMeasurementMethod MeasurementMethod)
        {
            // Snapshots the method's MU user settings into a private cache object of the matching
            // kind, so dialog edits stay apart from the model until Apply.
            IMUCommonUserSettings mUSettings = null;
            if (MeasurementMethod is IMUUserSettingsElectrical)
            {
                mUSettings = new ElectricalMeasurementMethodCachedChanges();
                (mUSettings as IMUUserSettingsElectrical).CTCalibrationTimes = (MeasurementMethod as IMUUserSettingsElectrical).CTCalibrationTimes;
                (mUSettings as IMUUserSettingsElectrical).ShareCalibrationTime = (MeasurementMethod as IMUUserSettingsElectrical).ShareCalibrationTime;
                // Validity flags are snapshotted too; PaintCell masks them to choose between the
                // warning and set icons.
                mUSettings.ValidMUUserSettings = ((IMUCommonUserSettings)(MeasurementMethod as IMUUserSettingsElectrical)).ValidMUUserSettings;
            }
            else if (MeasurementMethod is IMUUserSettingsMechanical)
            {
                mUSettings = new MechanicalMeasurementMethodCachedChanges();
                (mUSettings as IMUUserSettingsMechanical).MinTorqueRange = (MeasurementMethod as IMUUserSettingsMechanical).MinTorqueRange;
                (mUSettings as IMUUserSettingsMechanical).MaxTorqueRange = (MeasurementMethod as IMUUserSettingsMechanical).MaxTorqueRange;
                (mUSettings as IMUUserSettingsMechanical).ShareWorkingRange = (MeasurementMethod as IMUUserSettingsMechanical).ShareWorkingRange;
                (mUSettings as IMUUserSettingsMechanical).LongitudinalForceMaxLoad = (MeasurementMethod as IMUUserSettingsMechanical).LongitudinalForceMaxLoad;
                (mUSettings as IMUUserSettingsMechanical).LateralForceMaxLoad = (MeasurementMethod as IMUUserSettingsMechanical).LateralForceMaxLoad;
                (mUSettings as IMUUserSettingsMechanical).BendingTorqueMaxLoad = (MeasurementMethod as IMUUserSettingsMechanical).BendingTorqueMaxLoad;
                (mUSettings as IMUUserSettingsMechanical).IrregularStress = (MeasurementMethod as IMUUserSettingsMechanical).IrregularStress;
                (mUSettings as IMUUserSettingsMechanical).UseDefaultValue = (MeasurementMethod as IMUUserSettingsMechanical).UseDefaultValue;
                (mUSettings as IMUUserSettingsMechanical).ShareParasiticLoad = (MeasurementMethod as IMUUserSettingsMechanical).ShareParasiticLoad;
                (mUSettings as IMUUserSettingsMechanical).SensorAccuracy = (MeasurementMethod as IMUUserSettingsMechanical).SensorAccuracy;
                // The same validity snapshot for mechanical methods.
                mUSettings.ValidMUUserSettings = ((IMUCommonUserSettings)(MeasurementMethod as IMUUserSettingsMechanical)).ValidMUUserSettings;
            }
            else
            {
                // Other methods get no MU cache; callers must handle null.
                return null;
            }
            // When sharing is on, the shared range replaces the method's own range, so a newly
            // cached method joins the shared setting.
            mUSettings.ShareAmbientTemp = _shareAmbTemp;
            if (_shareAmbTemp)
            {
                mUSettings.MinAmbientTemp = _sharedMinAmbTemp;
                mUSettings.MaxAmbientTemp = _sharedMaxAmbTemp;
            }
            else
            {
                // Without sharing, the method's own range is copied.
                mUSettings.MinAmbientTemp = (MeasurementMethod as IMUCommonUserSettings).MinAmbientTemp;
                mUSettings.MaxAmbientTemp = (MeasurementMethod as IMUCommonUserSettings).MaxAmbientTemp;
            }

            return mUSettings;
        }



        /// <summary>
        /// Applies the changes made in the dialog to the cache.
        /// </summary>
        /// <param name="cachedChanges">The cached changes.</param>
        /// <param name="muSettings">The mu settings.</param>
        private void SetMUCachedChanges(IMUCommonUserSettings cachedChanges, IMUCommonUserSettings muSettings)
        {

            // The dialog's sharing choice becomes global. SetAmbientTempForAllMethods then updates
            // every method's cache, including this one.
            _shareAmbTemp = muSettings.ShareAmbientTemp;
            SetAmbientTempForAllMethods(_shareAmbTemp, muSettings.MinAmbientTemp, muSettings.MaxAmbientTemp);
            // Set after the global update, so the edited method keeps the dialog's range even when
            // sharing is off and the loop had reset its range to zero.
            cachedChanges.MinAmbientTemp = muSettings.MinAmbientTemp;
            cachedChanges.MaxAmbientTemp = muSettings.MaxAmbientTemp;
            // The kind-specific fields are copied through casts, so the cache and the dialog
            // settings must be of the same kind.
            if (muSettings is IMUUserSettingsElectrical)
            {
                (cachedChanges as IMUUserSettingsElectrical).CTCalibrationTimes = (muSettings as IMUUserSettingsElectrical).CTCalibrationTimes;
                (cachedChanges as IMUUserSettingsElectrical).ShareCalibrationTime = (muSettings as IMUUserSettingsElectrical).ShareCalibrationTime;

            }
            else if (muSettings is IMUUserSettingsMechanical)
            {
                (cachedChanges as IMUUserSettingsMechanical).MinTorqueRange = (muSettings as IMUUserSettingsMechanical).MinTorqueRange;
                (cachedChanges as IMUUserSettingsMechanical).MaxTorqueRange = (muSettings as IMUUserSettingsMechanical).MaxTorqueRange;
                (cachedChanges as IMUUserSettingsMechanical).ShareWorkingRange = (muSettings as IMUUserSettingsMechanical).ShareWorkingRange;
                (cachedChanges as IMUUserSettingsMechanical).LongitudinalForceMaxLoad = (muSettings as IMUUserSettingsMechanical).LongitudinalForceMaxLoad;
                (cachedChanges as IMUUserSettingsMechanical).LateralForceMaxLoad = (muSettings as IMUUserSettingsMechanical).LateralForceMaxLoad;
                (cachedChanges as IMUUserSettingsMechanical).BendingTorqueMaxLoad = (muSettings as IMUUserSettingsMechanical).BendingTorqueMaxLoad;
                (cachedChanges as IMUUserSettingsMechanical).IrregularStress = (muSettings as IMUUserSettingsMechanical).IrregularStress;
                (cachedChanges as IMUUserSettingsMechanical).UseDefaultValue = (muSettings as IMUUserSettingsMechanical).UseDefaultValue;
                (cachedChanges as IMUUserSettingsMechanical).ShareParasiticLoad = (muSettings as IMUUserSettingsMechanical).ShareParasiticLoad;
                (cachedChanges as IMUUserSettingsMechanical).SensorAccuracy = (muSettings as IMUUserSettingsMechanical).SensorAccuracy;
            }
        }

        /// <summary>
        /// Sets the ambient temperature range for all the measurement methods.
        /// </summary>
        /// <param name="ShareTemp">if set to <c>true</c> [share temp].</param>
        /// <param name="MinTemp">The minimum temp.</param>
        /// <param name="MaxTemp">The maximum temp.</param>
        private void SetAmbientTempForAllMethods(bool ShareTemp, double MinTemp, double MaxTemp)
        {
            // Updates the MU cache of every method row, creating caches on first use.
            foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
            {
                IPWMeasurementMethod measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
                if (measurementMethod != null)
                {
                    IMUCommonUserSettings methodMUCachedChanges = GetMUCachedChanges(measurementMethod);
                    // Methods without MU support have no cache and are skipped.
                    if (methodMUCachedChanges != null)
                    {
                        if (ShareTemp)
                        {
                            // The chained assignments store the range both in the cache and in the
                            // shared fields, so later caches start from the same range.
                            methodMUCachedChanges.MinAmbientTemp = _sharedMinAmbTemp = MinTemp;
                            methodMUCachedChanges.MaxAmbientTemp = _sharedMaxAmbTemp = MaxTemp;
                            methodMUCachedChanges.ShareAmbientTemp = true;
                            //if valid turn off, else turn on
                            if (_sharedMinAmbTemp < _sharedMaxAmbTemp)
                            {
                                methodMUCachedChanges.ValidMUUserSettings &= ~MUErrors.MU_VALID_USER_AMB_TEMP;
                            }
                            else
                            {
                                methodMUCachedChanges.ValidMUUserSettings |= MUErrors.MU_VALID_USER_AMB_TEMP;
                            }
                        }
                        else
                        {
                            // Sharing off: every method's flag is cleared and the shared range is
                            // reset.
                            methodMUCachedChanges.ShareAmbientTemp = false;

                            _sharedMinAmbTemp = 0;
                            _sharedMaxAmbTemp = 0;

                            // Only rows whose MU box is unchecked (pending edits included) get the
                            // zero range and the invalid bit; checked rows keep their own range.
                            if (!(bool)dataGridViewRow.Cells[colMeasurementUncertainty.Index].EditedFormattedValue)
                            {
                                methodMUCachedChanges.MinAmbientTemp = _sharedMinAmbTemp;
                                methodMUCachedChanges.MaxAmbientTemp = _sharedMaxAmbTemp;
                                methodMUCachedChanges.ValidMUUserSettings |= MUErrors.MU_VALID_USER_AMB_TEMP;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the shared ambient temperature.
        /// </summary>
        /// <remarks>This is done to set the temps from the MU settings, incase the user wasn't used.</remarks>
        private void SetSharedAmbTemp()
        {
            // Reads the rows' model objects rather than the caches, so an existing shared setting
            // is picked up after SetDiagram even when no dialog was opened. The last sharing row
            // found decides the range, and _shareAmbTemp is never set back to false here.
            foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
            {
                IMUCommonUserSettings MUCachedChanges = dataGridViewRow.Tag as IMUCommonUserSettings;
                if (MUCachedChanges != null)
                {
                    if (MUCachedChanges.ShareAmbientTemp)
                    {
                        _shareAmbTemp = true;
                        _sharedMinAmbTemp = MUCachedChanges.MinAmbientTemp;
                        _sharedMaxAmbTemp = MUCachedChanges.MaxAmbientTemp;
                    }
                }
            }
        }
        /// <summary>
        /// Gets the index of the measurement method row.
        /// </summary>
        /// <param name="MeasurementMethod">The measurement method.</param>
        /// <returns>System.Int32.</returns>
        private int GetMeasurementMethodRowIndex(IPWMeasurementMethod MeasurementMethod)
        {
            // Finds a method row by reference; returns -1 when the method has no row.
            for (int i = 0; i < dataGridView.RowCount; i++)
            {
                DataGridViewRow dataGridViewRow = dataGridView.Rows[i];
                if (dataGridViewRow.Tag == MeasurementMethod)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the dq0 cached changes. Creates one if it doesn't exist.
        /// </summary>
        /// <param name="MeasurementMethod">The measurement method.</param>
        /// <returns>CachedDQ0Settings.</returns>
        private CachedDQ0Settings GetDQ0CachedChanges(IPWMeasurementMethod MeasurementMethod)
        {
            // Same pattern as GetMUCachedChanges: a new entry holds only the DQ0 part, and an
            // existing entry gains that part when it is missing.
            MeasurementMethodCachedChanges cachedChanges = null;

            if (!_measurementMethodCache.ContainsKey(MeasurementMethod))
            {
                // The new entry's DQ0 part is null for methods without DQ0 settings.
                cachedChanges = new MeasurementMethodCachedChanges();

                CachedDQ0Settings dQ0CachedChanges = CreateDQ0CachedChanges(MeasurementMethod);
                cachedChanges.CachedDQ0Settings = dQ0CachedChanges;
                _measurementMethodCache.Add(MeasurementMethod, cachedChanges);

                return dQ0CachedChanges;
            }

            cachedChanges = _measurementMethodCache[MeasurementMethod];
            //Nullcheck is in here to prevent it from being created at the wrong time.
            if (MeasurementMethod is IDQ0Settings && cachedChanges.CachedDQ0Settings == null)
            {
                // Adds the DQ0 part to an entry first created for another setting.
                CachedDQ0Settings dQ0CachedChanges = CreateDQ0CachedChanges(MeasurementMethod);
                cachedChanges.CachedDQ0Settings = dQ0CachedChanges;
                return dQ0CachedChanges;
            }

            // Earlier DQ0 edits, or null when the method has no DQ0 settings.
            return cachedChanges.CachedDQ0Settings;
        }
        
        /// <summary>
        /// Gets the space vector cached changes. Creates one if it doesn't exist.
        /// </summary>
        /// <param name="MeasurementMethod">The measurement method.</param>
        /// <returns>CachedSpaceVectorSettings.</returns>
        private CachedSpaceVectorSettings GetSpaceVectorCachedChanges(IPWMeasurementMethod MeasurementMethod)
        {
            // Same pattern for the space vector part of the cache entry.
            MeasurementMethodCachedChanges cachedChanges = null;

            if (!_measurementMethodCache.ContainsKey(MeasurementMethod))
            {
                // The new entry's space vector part is null for methods without space vector
                // settings.
                cachedChanges = new MeasurementMethodCachedChanges();

                CachedSpaceVectorSettings spaceVectorCachedChanges = CreateSpaceVectorCachedChanges(MeasurementMethod);
                cachedChanges.CachedSpaceVectorSettings = spaceVectorCachedChanges;
                _measurementMethodCache.Add(MeasurementMethod, cachedChanges);

                return spaceVectorCachedChanges;
            }

            cachedChanges = _measurementMethodCache[MeasurementMethod];
            //Nullcheck is in here to prevent it from being created at the wrong time.
            if (MeasurementMethod is ISpaceVectorSettings && cachedChanges.CachedSpaceVectorSettings == null)
            {
                // Adds the space vector part to an entry first created for another setting.
                CachedSpaceVectorSettings spaceVectorCachedChanges = CreateSpaceVectorCachedChanges(MeasurementMethod);
                cachedChanges.CachedSpaceVectorSettings = spaceVectorCachedChanges;
                return spaceVectorCachedChanges;
            }

            return cachedChanges.CachedSpaceVectorSettings;
        }
        
        /// <summary>
        /// Creates a  dq0 cached changes.
        /// </summary>
        private CachedDQ0Settings CreateDQ0CachedChanges(IPWMeasurementMethod measurementMethod)
        {
            // Snapshots a method's DQ0 settings into a cache object that the DQ0 dialog edits and
            // Apply copies back.
            IDQ0Settings dQ0Settings = measurementMethod as IDQ0Settings;
            // Callers store this null as a missing DQ0 part.
            if (dQ0Settings == null) { return null; }
            CachedDQ0Settings cachedDQ0Settings = new CachedDQ0Settings()
            {
                IsMechanicalReferenceAngle = dQ0Settings.IsMechanicalReferenceAngle,
                IsInvalidSetup = dQ0Settings.IsInvalidSetup,
                SelectedMechanicalConnectorProperties = new CachedMechanicalConnectorProperties()
                {
                    MechanicalConnector = dQ0Settings.SelectedMechanicalConnectorProperties?.MechanicalConnector,
                    OffsetAngle = dQ0Settings.SelectedMechanicalConnectorProperties?.OffsetAngle ?? 0,
                    PolePairs = dQ0Settings.SelectedMechanicalConnectorProperties?.PolePairs ?? 1
                },
                ValidMechanicalConnectors = dQ0Settings.ValidMechanicalConnectors,
                AllOtherAngleFormulas = dQ0Settings.AllOtherAngleFormulas,
                SelectedOtherFormula = dQ0Settings.SelectedOtherFormula,
                AlignAxis = dQ0Settings.AlignAxis,
                ComputeDQVoltages = dQ0Settings.ComputeDQVoltages,
                ComputeDQCurrents = dQ0Settings.ComputeDQCurrents,
                ComputeZeroVoltages = dQ0Settings.ComputeZeroVoltages,
                ComputeZeroCurrents = dQ0Settings.ComputeZeroCurrents,
                ComputeMean = dQ0Settings.ComputeMean,
                InvalidSetupReason = dQ0Settings.InvalidSetupReason
            };
            // The cached connector is always a new object: offset 0 and 1 pole pair when the
            // method has no selected connector. Apply copies it back only when the method does
            // have one.
            return cachedDQ0Settings;
        }

        /// <summary>
        /// Creates a space vector cached changes.
        /// </summary>
        private CachedSpaceVectorSettings CreateSpaceVectorCachedChanges(IPWMeasurementMethod measurementMethod)
        {
            // Null is returned for methods that do not implement the space vector settings.
            ISpaceVectorSettings spaceVectorSettings = measurementMethod as ISpaceVectorSettings;
            if (spaceVectorSettings == null) { return null; }
            CachedSpaceVectorSettings cachedSpaceVectorSettings = new CachedSpaceVectorSettings()
            {
                CalculateCurrentAlpha = spaceVectorSettings.CalculateCurrentAlpha,
                CalculateCurrentBeta = spaceVectorSettings.CalculateCurrentBeta,
                CalculateCurrentAngle = spaceVectorSettings.CalculateCurrentAngle,
                CalculateVoltageAngle = spaceVectorSettings.CalculateVoltageAngle

            };
            // Only the four calculation flags are cached; they are what the dialog edits and what
            // Apply writes back.
            return cachedSpaceVectorSettings;
        }


        /// <summary>
        /// Fills the level rows.
        /// </summary>
        private void FillLevelRows()
        {
            // The groups are computed once per pass and used for every method row's label.
            var slowSampleRateChannelGroups = GetSlowSampleRateChannelGroups();

            // Parent rows get values derived from their range of children; method rows only get
            // their header label; efficiency block rows are left alone.
            for (int i = 0; i < dataGridView.RowCount; i++)
            {
                DataGridViewRow dataGridViewRow = dataGridView.Rows[i];

                // The range includes the parent row itself, but the Contains helpers only look at
                // method and efficiency rows, so the parent is never counted.
                int startIndex = i;
                int endIndex = dataGridView.RowCount;

                //Start at diagram
                if (dataGridViewRow.Tag is IPWDiagram)
                {
                    // A diagram covers all rows until the end of the collection
                }
                else if (dataGridViewRow.Tag is IPWBlock)
                {
                    // Select until other block or end of collection
                    for (int j = i + 1; j < dataGridView.RowCount; j++)
                    {
                        // Scans forward for the end of the block's range, as in
                        // HandleCheckBoxClick.
                        DataGridViewRow row = dataGridView.Rows[j];
                        if (row.Tag is IPWBlock || row.Tag is IPWEfficiencyBlock)
                        {
                            endIndex = j;
                            break;
                        }
                    }
                }
                else
                {
                    // A method row's header is rebuilt on every pass, so the slow-rate marker
                    // follows the harmonic checks.
                    if (dataGridViewRow.Tag is IPWMeasurementMethod)
                    {
                        IPWMeasurementMethod measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
                        IPWMeasurementPoint measurementPoint = measurementMethod?.MeasurementPoint;
                        if(measurementPoint == null)
                        {
                            // Rows whose method has no measurement point keep their header as it
                            // is.
                            continue;
                        }
                        // True when any of this method's channels shares a channel group with a
                        // method that has harmonics enabled.
                        bool isPartOfSlowSampleRate = PartOfSlowSampleRateChannelGroups(slowSampleRateChannelGroups, measurementMethod);
                        string slowRateText = isPartOfSlowSampleRate ? " (" + Properties.Resources.IDS_SLOWRATE + ")" : string.Empty;
                        dataGridViewRow.HeaderCell.Value = measurementPoint.Name + slowRateText;
                        continue;
                    }
                    else if (dataGridViewRow.Tag is IPWEfficiencyBlock)
                    {
                        // Efficiency rows keep their own values; they are not derived from other
                        // rows.
                        continue;
                    }
                }
                foreach (var item in dataGridViewRow.Cells)
                {
                    var dataGridViewCheckBoxCell = item as DataGridViewCheckBoxCell;
                    if (dataGridViewCheckBoxCell != null)
                    {
                        // Only the first editable child decides the parent's value. Example: block
                        // range [method read-only, method checked, method unchecked] makes the
                        // parent checked, because the checked method is the first editable one; if
                        // the two editable ones swapped values, the parent would be unchecked.
                        dataGridViewCheckBoxCell.Value = ContainsCheckedItem(dataGridViewCheckBoxCell.OwningColumn, startIndex, endIndex);
                        // A parent is editable when any child cell in the column is editable, so
                        // parents show not-applicable only when no child can use the formula.
                        dataGridViewCheckBoxCell.ReadOnly = !ContainsValidItem(dataGridViewCheckBoxCell.OwningColumn, startIndex, endIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the slow sample rate channel groups.
        /// </summary>
        /// <returns>List&lt;ICtrlChannelGroup&gt;.</returns>
        private List<ICtrlChannelGroup> GetSlowSampleRateChannelGroups()
        {
            // Collects, without duplicates, the channel groups of every method row whose harmonic
            // cell is checked and editable.
            List<ICtrlChannelGroup> slowSampleRateGroups = new List<ICtrlChannelGroup>();
            for (int i = 0; i < dataGridView.RowCount; i++)
            {
                DataGridViewRow dataGridViewRow = dataGridView.Rows[i];
                if (dataGridViewRow.Tag is IPWMeasurementMethod)
                {
                    DataGridViewCheckBoxCell harmonicCell = dataGridViewRow.Cells[colHarmonicAnlysis.Index] as DataGridViewCheckBoxCell;
                    if (harmonicCell != null)
                    {
                        // EditedFormattedValue counts a pending click, so the labels update during
                        // the edit.
                        if ((bool)harmonicCell.EditedFormattedValue && !harmonicCell.ReadOnly)
                        {
                            // Any null link in the chain yields no channels, and the method adds
                            // no group.
                            IReadOnlyList<IPWChannel> channels = (dataGridViewRow.Tag as IPWMeasurementMethod)?.ConfigSetup?.ConfigSetupInfo?.Channels;
                            if (channels != null)
                            {
                                foreach (IPWChannel channel in channels)
                                {
                                    ICtrlChannelGroup channelGroup = channel?.ChannelGroup;
                                    if (channelGroup != null && !slowSampleRateGroups.Contains(channelGroup))
                                    {
                                        slowSampleRateGroups.Add(channelGroup);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // An empty list means no method shows the slow-rate marker.
            return slowSampleRateGroups;
        }

        /// <summary>
        /// Determines whether [part of slow sample rate channel groups] [the specified measurement method].
        /// </summary>
        private bool PartOfSlowSampleRateChannelGroups(List<ICtrlChannelGroup> slowSampleRateGroups, IPWMeasurementMethod measurementMethod)
        {
            // A method with harmonics enabled is always marked itself, and so is any other method
            // whose channels fall in one of those groups.
            IReadOnlyList<IPWChannel> channels = measurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
            if (channels == null) { return false; }
            foreach (IPWChannel channel in channels)
            {
                ICtrlChannelGroup channelGroup = channel?.ChannelGroup;
                if (channelGroup != null && slowSampleRateGroups.Contains(channelGroup))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether [contains valid item] [the specified column].
        /// </summary>
        /// <returns></returns>
        private bool ContainsValidItem(DataGridViewColumn column, int startIndex, int endIndex)
        {
            // Returns true on the first editable method or efficiency cell in the column within
            // [startIndex, endIndex); an empty range gives false.
            for (int i = startIndex; i < endIndex; i++)
            {
                DataGridViewRow dataGridViewRow = dataGridView.Rows[i];
                if (dataGridViewRow.Tag is IPWMeasurementMethod || dataGridViewRow.Tag is IPWEfficiencyBlock)
                {
                    DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[column.Index] as DataGridViewCheckBoxCell;
                    if (cell != null)
                    {
                        if (!cell.ReadOnly)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether [contains checked item] [the specified column].
        /// </summary>
        /// <returns></returns>
        private bool ContainsCheckedItem(DataGridViewColumn column, int startIndex, int endIndex)
        {
            // Returns the check value of the first editable leaf cell in the range, pending edits
            // included; false when none is editable.
            for (int i = startIndex; i < endIndex; i++)
            {
                DataGridViewRow dataGridViewRow = dataGridView.Rows[i];
                if (dataGridViewRow.Tag is IPWMeasurementMethod || dataGridViewRow.Tag is IPWEfficiencyBlock)
                {
                    DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[column.Index] as DataGridViewCheckBoxCell;
                    if (cell != null)
                    {
                        if (!cell.ReadOnly)
                        {
                            return (bool)cell.EditedFormattedValue;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Called when [cell painting].
        /// </summary>
        /// <remarks>Referenced http://stackoverflow.com/questions/9616663/outlook-icons-drawing-in-gridview-using-c-sharp </remarks>
        private void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // Each cell is drawn on an off-screen bitmap and then copied onto the grid, since the
            // grid's own cell background and border drawing cannot be used here.
            try
            {
                int cellWidth = e.CellBounds.Width;

                //Width calculation is incorrect due to the checked box width.
                if (e.ColumnIndex == coldq0.Index)
                {
                    // The bitmap for the dq0 column is three pixels narrower than the cell.
                    cellWidth -= 3;
                }

                //Since both DrawCellBackground and DrawBorder in DataGridView cell style are transparent, we need to draw on a bitmap first then display it
                int destinationWidth = cellWidth;
                Rectangle cellBounds = e.CellBounds;
                //Draw the cell on a bitmap
                using (Bitmap memBitmap = new Bitmap(destinationWidth, cellBounds.Height))
                {
                    using (Graphics memGraphics = Graphics.FromImage(memBitmap))
                    {
                        // Index -1 marks the header cells: both -1 is the top-left corner, row -1
                        // a column header, column -1 a row header.
                        if (e.RowIndex == -1)
                        {
                            if (e.ColumnIndex == -1)
                            {
                                PaintSourceCell(e, memGraphics);
                            }
                            else
                            {
                                PaintColumnHeader(e, memGraphics);
                            }
                        }
                        else
                        {
                            if (e.ColumnIndex == -1)
                            {
                                PaintRowHeader(e, memGraphics);
                            }
                            else
                            {
                                PaintCell(e, memGraphics);
                            }
                        }

                        // The painters set Handled; when it stays false, the grid paints the cell
                        // itself and the bitmap is thrown away.
                        if (e.Handled)
                        {
                            // Copies the bitmap's top-left area, the size of the cell, into the
                            // cell bounds.
                            e.Graphics.DrawImage(
                                memBitmap,
                                e.CellBounds,
                                0,
                                0,
                                e.CellBounds.Width,
                                e.CellBounds.Height,
                                GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            catch (Exception ex) // Catch of last resort try correcting what ever is going on by forcing a redraw.
            {
                // Report the problem
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                // Reports the exception and then repaints the whole control, children included,
                // instead of letting a paint error escape.
                Invalidate(true);
            }
        }

        /// <summary>
        /// Called when [cell mouse click].
        /// </summary>
        private void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Only left clicks are handled. Each hit test below runs on its own, but they test
            // different columns or row kinds.
            if (e.Button != MouseButtons.Left) { return; }
            if (MouseInRowHeaderExpand(e))
            {
                // The wait cursor covers the visibility changes on many rows.
                Cursor = Cursors.WaitCursor;
                DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
                // Toggles the state found from the first child row's visibility.
                bool isExpanded = IsRowExpanded(dataGridViewRow);
                SetRowExpanded(dataGridViewRow, !isExpanded);
                Cursor = Cursors.Default;
            }
            // Each setup hit test also requires the cell to be checked, so unchecked formulas
            // never open a dialog.
            if (MouseInHASetupRectangle(e, out IPWMeasurementMethod measurementMethod))
            {
                SetupHarmonics(measurementMethod);
            }
            // The MU tests for methods and for efficiency blocks use the same column; the row's
            // Tag type decides which one matches.
            if (MouseInMUSetupRectangle(e, out IMUCommonUserSettings muSettings))
            {
                SetupMU(muSettings);
            }
            if (MouseInEfficiencyMUSetupRectangle(e, out IPWEfficiencyBlock muEffSettings))
            {
                SetupEfficiencyMU(muEffSettings);
            }
            // DQ0 dialog for the clicked method row.
            if (MouseInDQ0SetupRectangle(e, out IPWMeasurementMethod measurementMethodDQ0))
            {
                SetupDQ0(measurementMethodDQ0);
            }
            // Space vector dialog for the clicked method row.
            if (MouseInSpaceVectorSetupRectangle(e, out IPWMeasurementMethod measurementMethodSpaceVector))
            {
                SetupSpaceVector(measurementMethodSpaceVector);
            }
        }

        /// <summary>
        /// Determines whether the mouse is in the dq0 setup rectangle.
        /// </summary>
        /// <param name="e">E.</param>
        /// <param name="measurementMethod">The measurement method</param>
        /// <returns>True or false</returns>
        private bool MouseInDQ0SetupRectangle(DataGridViewCellMouseEventArgs e, out IPWMeasurementMethod measurementMethod)
        {
            // Hit test for the DQ0 setup icon. e.Location is relative to the cell, so the
            // rectangle is built from the cell size at Point.Empty. Example: a 100x20 cell and a
            // 23x11 icon give x 75, y 4; a click at (80, 10) hits.
            measurementMethod = null;
            if (e.ColumnIndex != coldq0.Index) { return false; }
            if (e.RowIndex < 0) { return false; }
            DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
            if (dataGridViewRow == null) { return false; }
            measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
            if (measurementMethod == null) { return false; }
            DataGridViewCheckBoxCell checkBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
            if (checkBoxCell == null) { return false; }
            // An unchecked cell shows no setup icon, so it cannot be hit.
            if ((bool)checkBoxCell.EditedFormattedValue == false) { return false; }
            // Uses the enabled icon's size, the same size the painter uses for the enabled,
            // disabled and hot variants.
            Rectangle setupRect = GetSetupRectangle(new Rectangle(Point.Empty, checkBoxCell.Size), Properties.Resources.Perc_options_Black_23x11);
            return setupRect.Contains(e.Location);
        }

        /// <summary>
        /// Determines whether the mouse is in the space vector setup rectangle.
        /// </summary>
        /// <param name="e">E.</param>
        /// <param name="measurementMethod">The measurement method.</param>
        /// <returns>True or false</returns>
        private bool MouseInSpaceVectorSetupRectangle(DataGridViewCellMouseEventArgs e, out IPWMeasurementMethod measurementMethod)
        {
            // Same hit test in the space vector column.
            measurementMethod = null;
            if (e.ColumnIndex != colSpaceVectors.Index) { return false; }
            if (e.RowIndex < 0) { return false; }
            DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
            if (dataGridViewRow == null) { return false; }
            measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
            if (measurementMethod == null) { return false; }
            DataGridViewCheckBoxCell checkBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
            if (checkBoxCell == null) { return false; }
            if ((bool)checkBoxCell.EditedFormattedValue == false) { return false; }
            Rectangle setupRect = GetSetupRectangle(new Rectangle(Point.Empty, checkBoxCell.Size), Properties.Resources.Perc_options_Black_23x11);
            return setupRect.Contains(e.Location);
        }

        /// <summary>
        /// Determines whether the mouse is in the ha setup rectangle.
        /// </summary>
        /// <param name="e">E.</param>
        /// <returns>System.Boolean.</returns>
        private bool MouseInHASetupRectangle(DataGridViewCellMouseEventArgs e, out IPWMeasurementMethod measurementMethod)
        {
            // Same hit test in the harmonic analysis column, for method rows only.
            measurementMethod = null;
            if (e.ColumnIndex != colHarmonicAnlysis.Index) { return false; }
            if (e.RowIndex < 0) { return false; }
            DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
            if (dataGridViewRow == null) { return false; }
            measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
            if (measurementMethod == null) { return false; }
            DataGridViewCheckBoxCell checkBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
            if (checkBoxCell == null) { return false; }
            if ((bool)checkBoxCell.EditedFormattedValue == false) { return false; }
            Rectangle setupRect = GetSetupRectangle(new Rectangle(Point.Empty, checkBoxCell.Size), Properties.Resources.Perc_options_Black_23x11);
            return setupRect.Contains(e.Location);
        }

        /// <summary>
        /// Determines whether the mouse is in the mu setup rectangle.
        /// </summary>
        /// <param name="e">E.</param>
        /// <returns>System.Boolean.</returns>
        private bool MouseInMUSetupRectangle(DataGridViewCellMouseEventArgs e, out IMUCommonUserSettings muSettings)
        {
            // Same hit test in the MU column, for rows whose Tag carries MU user settings.
            muSettings = null;
            if (e.ColumnIndex != colMeasurementUncertainty.Index) { return false; }
            if (e.RowIndex < 0) { return false; }
            DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
            if (dataGridViewRow == null) { return false; }
            muSettings = dataGridViewRow.Tag as IMUCommonUserSettings;
            if (muSettings == null) { return false; }
            DataGridViewCheckBoxCell checkBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
            if (checkBoxCell == null) { return false; }
            if ((bool)checkBoxCell.EditedFormattedValue == false) { return false; }
            Rectangle setupRect = GetSetupRectangle(new Rectangle(Point.Empty, checkBoxCell.Size), Properties.Resources.Perc_options_Black_23x11);
            return setupRect.Contains(e.Location);
        }

        /// <summary>
        /// Determines whether the mouse is in the mu setup rectangle for the efficiency block.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="muSettings"></param>
        /// <returns></returns>
        private bool MouseInEfficiencyMUSetupRectangle(DataGridViewCellMouseEventArgs e, out IPWEfficiencyBlock muSettings)
        {
            // Same hit test in the MU column, for efficiency block rows.
            muSettings = null;
            if (e.ColumnIndex != colMeasurementUncertainty.Index) { return false; }
            if (e.RowIndex < 0) { return false; }
            DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
            if (dataGridViewRow == null) { return false; }
            muSettings = dataGridViewRow.Tag as IPWEfficiencyBlock;
            if (muSettings == null) { return false; }
            DataGridViewCheckBoxCell checkBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
            if (checkBoxCell == null) { return false; }
            if ((bool)checkBoxCell.EditedFormattedValue == false) { return false; }
            Rectangle setupRect = GetSetupRectangle(new Rectangle(Point.Empty, checkBoxCell.Size), Properties.Resources.Perc_options_Black_23x11);
            return setupRect.Contains(e.Location);
        }

        /// <summary>
        /// Determines whether [is row expanded] [the specified source].
        /// </summary>
        /// <returns><c>true</c> if [is row expanded] [the specified source]; otherwise, <c>false</c>.</returns>
        private bool IsRowExpanded(DataGridViewRow dataGridViewRow)
        {
            // Children are found with the same range rules as in SetRowExpanded; leaf rows report
            // false.
            int startIndex = dataGridViewRow.Index + 1;
            int endIndex = dataGridView.RowCount;

            //Start at diagram
            if (dataGridViewRow.Tag is IPWDiagram)
            {
                // A diagram covers all rows until the end of the collection
            }
            else if (dataGridViewRow.Tag is IPWBlock)
            {
                // Select until other block or end of collection
                for (int i = startIndex; i < endIndex; i++)
                {
                    DataGridViewRow row = dataGridView.Rows[i];
                    if (row.Tag is IPWBlock || row.Tag is IPWEfficiencyBlock)
                    {
                        endIndex = i;
                        break;
                    }
                }
            }
            else
            {
                return false;
            }

            // The first child's visibility stands for the whole range; a parent without children
            // counts as expanded.
            if (startIndex < endIndex)
            {
                DataGridViewRow firstChildRow = dataGridView.Rows[startIndex];
                return firstChildRow.Visible;
            }
            return true;
        }
        /// <summary>
        /// Sets the row expanded.
        /// </summary>
        /// <param name="dataGridViewRow">The source.</param>
        /// <param name="expand">if set to <c>true</c> [expand].</param>
        private void SetRowExpanded(DataGridViewRow dataGridViewRow, bool expand)
        {
            // Remembers which rows were collapsed directly, so expanding the diagram can leave
            // those blocks closed.
            if (expand)
            {
                _collapsedClicked.Remove(dataGridViewRow);
            }
            else
            {
                _collapsedClicked.Add(dataGridViewRow);
            }
            // Children start right after the parent row.
            int startIndex = dataGridViewRow.Index + 1;
            int endIndex = dataGridView.RowCount;


            //Start at diagram
            if (dataGridViewRow.Tag is IPWDiagram)
            {
                // A diagram covers all rows until the end of the collection
            }
            else if (dataGridViewRow.Tag is IPWBlock)
            {
                // Select until other block or end of collection
                for (int i = startIndex; i < endIndex; i++)
                {
                    DataGridViewRow row = dataGridView.Rows[i];
                    if (row.Tag is IPWBlock || row.Tag is IPWEfficiencyBlock)
                    {
                        endIndex = i;
                        break;
                    }
                }
            }
            else
            {
                // Leaf rows cannot be expanded or collapsed.
                return;
            }

            // While expanding the diagram, a block row found in _collapsedClicked sets this flag,
            // and the method rows that follow stay hidden; the next block row clears it. Example:
            // rows [diagram, B1, M2, B3, M4] with B1 collapsed: B1 is shown, M2 stays hidden, B3
            // and M4 are shown.
            bool getBlockState = false;
            for (int i = startIndex; i < endIndex; i++)
            {
                DataGridViewRow row = dataGridView.Rows[i];
                //When expanding a diagram need to make sure the previously collapsed blocks stay not visible.
                if (expand && dataGridViewRow.Tag is IPWDiagram)
                {
                    if (row.Tag is IPWBlock)
                    {
                        if (getBlockState)
                        {
                            getBlockState = false;
                        }
                        else
                        {
                            getBlockState = _collapsedClicked.Contains(row);
                        }
                    }
                    // Block and efficiency rows are always shown; only their method rows stay
                    // hidden.
                    if (getBlockState && row.Tag is IPWMeasurementMethod) { continue; }
                }

                // Collapsing hides every row in the range, and expanding a block shows all of its
                // methods.
                row.Visible = expand;
            }
        }
        /// <summary>
        /// Determines whether [is mouse in row header].
        /// </summary>
        /// <param name="e">The <see cref="DataGridViewCellMouseEventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if [is mouse in row header] [the specified e]; otherwise, <c>false</c>.</returns>
        private bool MouseInRowHeader(DataGridViewCellMouseEventArgs e)
        {
            // A row header is column -1 with a real row.
            return e.ColumnIndex == -1 && e.RowIndex >= 0;
        }
        /// <summary>
        /// Determines whether [is mouse in cell] [the specified e].
        /// </summary>
        /// <param name="e">The <see cref="DataGridViewCellMouseEventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if [is mouse in cell] [the specified e]; otherwise, <c>false</c>.</returns>
        private bool MouseInCell(DataGridViewCellMouseEventArgs e)
        {
            // True only for the top-left corner cell, where both indexes are -1.
            return e.ColumnIndex == -1 && e.RowIndex == -1;
        }

        /// <summary>
        /// Determines whether [is mouse in column header] [the specified e].
        /// </summary>
        /// <param name="e">The <see cref="DataGridViewCellMouseEventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if [is mouse in column header] [the specified e]; otherwise, <c>false</c>.</returns>
        private bool MouseInColumnHeader(DataGridViewCellMouseEventArgs e)
        {
            // A column header is row -1 with a real column.
            return e.ColumnIndex >= 0 && e.RowIndex == -1;
        }

        /// <summary>
        /// Determines whether [is mouse in row header expand] [the specified e].
        /// </summary>
        /// <param name="e">The <see cref="DataGridViewCellMouseEventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if [is mouse in row header expand] [the specified e]; otherwise, <c>false</c>.</returns>
        private bool MouseInRowHeaderExpand(DataGridViewCellMouseEventArgs e)
        {
            // Hit test for the expand icon, using the same placement as PaintRowHeader: 13 pixels
            // per indent level plus 3, with the icon moved 10 pixels left. Example: a block row
            // has indent 1, so curX is 16 and the icon starts at x 6.
            if (!MouseInRowHeader(e)) { return false; }
            Bitmap levelIcon = GetLevelIcon(e.RowIndex);
            // Leaf rows have no icon and cannot be toggled.
            if (levelIcon == null) { return false; }
            using (Image icon = levelIcon)
            {
                int intentSize = 13;
                Rectangle headerBounds = dataGridView.Rows[e.RowIndex].HeaderCell.ContentBounds;
                int curX = GetRowIndent(e.RowIndex) * intentSize + 3;
                // Centred vertically using the header's content bounds height.
                Rectangle levelIconRect = new Rectangle(curX - 10, (headerBounds.Height - icon.Height) / 2, icon.Width, icon.Height);
                if (levelIconRect.Contains(e.Location))
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Checks the invalidate cell.
        /// </summary>
        private void CheckInvalidateCell(int rowIndex, int columnIndex)
        {
            // Repaints the harmonic or MU cell under the mouse so its setup icon can switch to the
            // hover image; only checked, editable leaf cells have such an icon.
            if (rowIndex < 0) { return; }
            if (columnIndex != colHarmonicAnlysis.Index && columnIndex != colMeasurementUncertainty.Index) { return; }
            DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];
            if (dataGridViewRow == null) { return; }
            if (!(dataGridViewRow.Tag is IPWMeasurementMethod) && !(dataGridViewRow.Tag is IPWEfficiencyBlock)) { return; }
            DataGridViewCheckBoxCell checkBoxCell = dataGridViewRow.Cells[columnIndex] as DataGridViewCheckBoxCell;
            if (checkBoxCell == null) { return; }
            if (checkBoxCell.ReadOnly) { return; }
            if ((bool)checkBoxCell.EditedFormattedValue == false) { return; }
            dataGridView.InvalidateCell(columnIndex, rowIndex);
        }

        /// <summary>
        /// Apply measurement methods.
        /// </summary>
        private void ApplyMeasurementMethods()
        {
            // Writes each method row's checked, editable formulas to the model, then copies every
            // cached dialog edit to its method.
            foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
            {
                IPWMeasurementMethod measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
                if (measurementMethod != null)
                {
                    List<PWOptionalFormulas> optionalFormulas = new List<PWOptionalFormulas>();

                    foreach (DataGridViewColumn column in dataGridView.Columns)
                    {
                        DataGridViewCheckBoxColumn checkColumn = column as DataGridViewCheckBoxColumn;
                        if (checkColumn != null)
                        {
                            DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[checkColumn.Index] as DataGridViewCheckBoxCell;
                            // Cells whose Value is not a bool are skipped; EditedFormattedValue
                            // counts an edit in progress.
                            if (cell != null && cell.Value is bool && (bool)cell.EditedFormattedValue == true && !cell.ReadOnly)
                            {
                                optionalFormulas.Add((PWOptionalFormulas)checkColumn.Tag);
                            }
                        }
                    }

                    // SyncRange makes the model collection match this list.
                    measurementMethod.OptionalFormulas.SyncRange(optionalFormulas);
                }
            }

            // Every cache entry is applied, whether or not its dialog was confirmed; parts that
            // are still null are skipped.
            foreach (KeyValuePair<IPWMeasurementMethod, MeasurementMethodCachedChanges> valuePair in _measurementMethodCache)
            {
                IPWMeasurementMethod measurementMethod = valuePair.Key;
                MeasurementMethodCachedChanges cachedChanges = valuePair.Value;

                if (cachedChanges.CachedHarmonicSettings != null)
                {
                    // Harmonic settings are written only when the harmonic dialog created a cache
                    // part.
                    measurementMethod.HarmonicsRatedFundamentalFrequency = cachedChanges.CachedHarmonicSettings.HarmonicsRatedFundamentalFrequency;
                    measurementMethod.SelectedHarmonicsChannels.SyncRange(cachedChanges.CachedHarmonicSettings.SelectedHarmonicsChannels);
                }
                if (cachedChanges.CachedDQ0Settings != null)
                {
                    IDQ0Settings dQ0Settings = measurementMethod as IDQ0Settings;
                    if (dQ0Settings != null)
                    {
                        dQ0Settings.IsMechanicalReferenceAngle = cachedChanges.CachedDQ0Settings.IsMechanicalReferenceAngle;
                        // Connector fields are copied into the method's existing connector object;
                        // nothing is written when the method has none.
                        if (dQ0Settings.SelectedMechanicalConnectorProperties != null 
                            && cachedChanges.CachedDQ0Settings.SelectedMechanicalConnectorProperties != null)
                        {
                            dQ0Settings.SelectedMechanicalConnectorProperties.MechanicalConnector = cachedChanges.CachedDQ0Settings.SelectedMechanicalConnectorProperties.MechanicalConnector;
                            dQ0Settings.SelectedMechanicalConnectorProperties.OffsetAngle = cachedChanges.CachedDQ0Settings.SelectedMechanicalConnectorProperties.OffsetAngle;
                            dQ0Settings.SelectedMechanicalConnectorProperties.PolePairs = cachedChanges.CachedDQ0Settings.SelectedMechanicalConnectorProperties.PolePairs;
                        }
                        dQ0Settings.SelectedOtherFormula = cachedChanges.CachedDQ0Settings.SelectedOtherFormula;
                        dQ0Settings.AlignAxis = cachedChanges.CachedDQ0Settings.AlignAxis;
                        dQ0Settings.ComputeDQVoltages = cachedChanges.CachedDQ0Settings.ComputeDQVoltages;
                        dQ0Settings.ComputeDQCurrents = cachedChanges.CachedDQ0Settings.ComputeDQCurrents;
                        dQ0Settings.ComputeZeroCurrents = cachedChanges.CachedDQ0Settings.ComputeZeroCurrents;
                        dQ0Settings.ComputeZeroVoltages = cachedChanges.CachedDQ0Settings.ComputeZeroVoltages;
                        dQ0Settings.ComputeMean = cachedChanges.CachedDQ0Settings.ComputeMean;
                    }
                }
                if (cachedChanges.CachedSpaceVectorSettings != null)
                {
                    ISpaceVectorSettings spaceVectorSettings = measurementMethod as ISpaceVectorSettings;
                    if (spaceVectorSettings != null)
                    {
                        spaceVectorSettings.CalculateCurrentAlpha = cachedChanges.CachedSpaceVectorSettings.CalculateCurrentAlpha;
                        spaceVectorSettings.CalculateCurrentBeta = cachedChanges.CachedSpaceVectorSettings.CalculateCurrentBeta;
                        spaceVectorSettings.CalculateCurrentAngle = cachedChanges.CachedSpaceVectorSettings.CalculateCurrentAngle;
                        spaceVectorSettings.CalculateVoltageAngle = cachedChanges.CachedSpaceVectorSettings.CalculateVoltageAngle;

                    }
                }
                
                // Methods without MU user settings, or without an MU part in the cache, are left
                // alone.
                if (measurementMethod is IMUCommonUserSettings && cachedChanges.MUSettings != null)
                {
                    (measurementMethod as IMUCommonUserSettings).ShareAmbientTemp = cachedChanges.MUSettings.ShareAmbientTemp;
                    (measurementMethod as IMUCommonUserSettings).MinAmbientTemp = cachedChanges.MUSettings.MinAmbientTemp;
                    (measurementMethod as IMUCommonUserSettings).MaxAmbientTemp = cachedChanges.MUSettings.MaxAmbientTemp;
                    if (measurementMethod is IMUUserSettingsElectrical)
                    {
                        (measurementMethod as IMUUserSettingsElectrical).CTCalibrationTimes = (cachedChanges.MUSettings as IMUUserSettingsElectrical).CTCalibrationTimes;
                        (measurementMethod as IMUUserSettingsElectrical).ShareCalibrationTime = (cachedChanges.MUSettings as IMUUserSettingsElectrical).ShareCalibrationTime;
                    }
                    else if (measurementMethod is IMUUserSettingsMechanical)
                    {
                        // Always true here, since the outer condition already required the MU
                        // part.
                        if (cachedChanges.MUSettings != null)
                        {
                            (measurementMethod as IMUUserSettingsMechanical).MinTorqueRange = (cachedChanges.MUSettings as IMUUserSettingsMechanical).MinTorqueRange;
                            (measurementMethod as IMUUserSettingsMechanical).MaxTorqueRange = (cachedChanges.MUSettings as IMUUserSettingsMechanical).MaxTorqueRange;
                            (measurementMethod as IMUUserSettingsMechanical).ShareWorkingRange = (cachedChanges.MUSettings as IMUUserSettingsMechanical).ShareWorkingRange;
                            (measurementMethod as IMUUserSettingsMechanical).LongitudinalForceMaxLoad = (cachedChanges.MUSettings as IMUUserSettingsMechanical).LongitudinalForceMaxLoad;
                            (measurementMethod as IMUUserSettingsMechanical).LateralForceMaxLoad = (cachedChanges.MUSettings as IMUUserSettingsMechanical).LateralForceMaxLoad;
                            (measurementMethod as IMUUserSettingsMechanical).BendingTorqueMaxLoad = (cachedChanges.MUSettings as IMUUserSettingsMechanical).BendingTorqueMaxLoad;
                            (measurementMethod as IMUUserSettingsMechanical).IrregularStress = (cachedChanges.MUSettings as IMUUserSettingsMechanical).IrregularStress;
                            (measurementMethod as IMUUserSettingsMechanical).UseDefaultValue = (cachedChanges.MUSettings as IMUUserSettingsMechanical).UseDefaultValue;
                            (measurementMethod as IMUUserSettingsMechanical).ShareParasiticLoad = (cachedChanges.MUSettings as IMUUserSettingsMechanical).ShareParasiticLoad;
                            (measurementMethod as IMUUserSettingsMechanical).SensorAccuracy = (cachedChanges.MUSettings as IMUUserSettingsMechanical).SensorAccuracy;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the efficiency blocks.
        /// </summary>
        private void ApplyEfficiencyBlocks()
        {
            // Same collection as for methods: checked, editable cells become the block's optional
            // formulas.
            foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
            {
                IPWEfficiencyBlock efficiencyBlock = dataGridViewRow.Tag as IPWEfficiencyBlock;
                if (efficiencyBlock != null)
                {
                    List<PWOptionalFormulas> optionalFormulas = new List<PWOptionalFormulas>();

                    foreach (DataGridViewColumn column in dataGridView.Columns)
                    {
                        DataGridViewCheckBoxColumn checkColumn = column as DataGridViewCheckBoxColumn;
                        if (checkColumn != null)
                        {
                            DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[checkColumn.Index] as DataGridViewCheckBoxCell;
                            if (cell != null && cell.Value is bool && (bool)cell.EditedFormattedValue == true && !cell.ReadOnly)
                            {
                                optionalFormulas.Add((PWOptionalFormulas)checkColumn.Tag);
                            }
                        }
                    }

                    // SyncRange makes the block's formulas match the grid's checked, editable
                    // cells.
                    efficiencyBlock.OptionalFormulas.SyncRange(optionalFormulas);
                }
            }
        }

        #region UI Events

        /// <summary>
        /// Hooks the UI controls.
        /// </summary>
        private void HookUIControls()
        {
            // Double clicks also go to HandleCheckBoxClick, so fast repeated clicks toggle each
            // time.
            dataGridView.CellContentClick += DataGridView_CellContentClick;
            dataGridView.CellContentDoubleClick += DataGridView_CellContentClick;
            dataGridView.CellPainting += DataGridView_CellPainting;
            dataGridView.CellMouseClick += DataGridView_CellMouseClick;
            dataGridView.CellMouseMove += DataGridView_CellMouseMove;
            // Enter and leave share one handler, which hides the tooltip and may repaint the cell.
            dataGridView.CellMouseEnter += DataGridView_CellMouseEnterLeave;
            dataGridView.CellMouseLeave += DataGridView_CellMouseEnterLeave;
            dataGridView.CellMouseDown += DataGridView_CellMouseDown;
            Invalidated += OptionalAnalysisDataGridView_Invalidated;
        }

        /// <summary>
        /// Unhooks the UI controls.
        /// </summary>
        private void UnhookUIControls()
        {
            // Removes exactly the handlers added in HookUIControls.
            dataGridView.CellContentClick -= DataGridView_CellContentClick;
            dataGridView.CellContentDoubleClick -= DataGridView_CellContentClick;
            dataGridView.CellPainting -= DataGridView_CellPainting;
            dataGridView.CellMouseClick -= DataGridView_CellMouseClick;
            dataGridView.CellMouseMove -= DataGridView_CellMouseMove;
            dataGridView.CellMouseEnter -= DataGridView_CellMouseEnterLeave;
            dataGridView.CellMouseLeave -= DataGridView_CellMouseEnterLeave;
            dataGridView.CellMouseDown -= DataGridView_CellMouseDown;
            Invalidated -= OptionalAnalysisDataGridView_Invalidated;
        }

        /// <summary>
        /// Handles the CellContentClick event of the DataGridView control.
        /// </summary>
        private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Check box handling for both single and double content clicks.
            HandleCheckBoxClick(e);
        }
        /// <summary>
        /// Handles the CellPainting event of the DataGridView control.
        /// </summary>
        private void DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // All painting goes through OnCellPainting.
            OnCellPainting(e);
        }

        /// <summary>
        /// Handles the CellMouseClick event of the DataGridView control.
        /// </summary>
        private void DataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Expand toggling and setup dialogs run from the mouse click.
            OnCellMouseClick(e);
        }
        
        /// <summary>
        /// Handles the CellMouseMove event of the DataGridView control.
        /// </summary>
        private void DataGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Hides the warning tooltip once the cursor leaves the last painted image area.
            if (!RectangleToScreen(_cellImageRec).Contains(Cursor.Position))
            {
                _cellImageToolTip.Hide(this);
            }
            // Lets the setup icon under the mouse repaint its hover state.
            CheckInvalidateCell(e.RowIndex, e.ColumnIndex);
        }
        
        /// <summary>
        /// Handles the CellMouseEnter and CellMouseLeave events of the DataGridView control.
        /// </summary>
        private void DataGridView_CellMouseEnterLeave(object sender, DataGridViewCellEventArgs e)
        {
            // The tooltip is always hidden when the cursor crosses a cell boundary.
            _cellImageToolTip.Hide(this);
            CheckInvalidateCell(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// Handles the MouseDown event of the DataGridView control.
        /// </summary>
        private void DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The selection mode follows what is pressed: a row header selects rows, a column
            // header selects columns, and the top-left corner switches to cell selection.
            if (e.Button != MouseButtons.Left) { return; }
            //Determine which one should be selectionMode. If the column clicked is the header, the rows below should be selected. Etc.
            if (MouseInRowHeader(e))
            {
                dataGridView.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            }
            else if (MouseInColumnHeader(e))
            {
                dataGridView.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
            }
            else if (MouseInCell(e))
            {
                dataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            }
        }

        /// <summary>
        /// Handles the Invalidated event of the OptionalAnalysisDataGridView control.
        /// </summary>
        /// <remarks>By invalidating dataGridView when the main control is invalidated old cells aren't left behind.</remarks>
        private void OptionalAnalysisDataGridView_Invalidated(object sender, InvalidateEventArgs e)
        {
            // Keeps the inner grid repainting together with the control.
            dataGridView.Invalidate();
        }
        #endregion UI Events

        #endregion Private Methods
        #region Internal Methods

        /// <summary>
        /// Sets the diagram.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        internal void SetDiagram(IPWDiagram diagram)
        {
            // Rebuilds the grid from scratch: method rows (with their parents) first, then
            // efficiency blocks, so efficiency rows always come last and end the last block's
            // range.
            dataGridView.Rows.Clear();
            if (diagram?.SortedMeasurementPoints != null)
            {
                foreach (IPWMeasurementPoint item in diagram.SortedMeasurementPoints)
                {
                    // Each point adds its own row and, when missing, its block and diagram rows.
                    AddRow(item);
                }
            }
            if (diagram?.EfficiencyBlocks != null)
            {
                foreach (IPWEfficiencyBlock item in diagram.EfficiencyBlocks)
                {
                    // Efficiency blocks are appended after every method row.
                    AddRow(item);
                }
            }
            // Parent rows are derived only after every leaf has its value, and the shared
            // temperature is read after the rows exist.
            UpdateGrid();
            // Reads the rows just added to find any shared ambient temperature range.
            SetSharedAmbTemp();
        }

        /// <summary>
        /// Applies the changes in this control to the cached collections.
        /// </summary>
        internal void Apply()
        {
            // Grid states and cached edits are written between BeginDeferDeploy and
            // EndDeferDeploy(true).
            Deployer.Instance.BeginDeferDeploy();
            ApplyMeasurementMethods();
            ApplyEfficiencyBlocks();
            Deployer.Instance.EndDeferDeploy(true);
        }

        #endregion Internal Methods

        #region Painting

        /// <summary>
        /// Pen for the grid lines drawn by the custom painters.
        /// </summary>
        private Pen BorderPen
        {
            get
            {
                // Created on first use from the grid's line colour.
                if (_borderPen == null) { _borderPen = new Pen(dataGridView.GridColor); }
                // Falls back to a gray system pen only if the pen is still null.
                return _borderPen ?? Pens.Gray;
            }
        }
        /// <summary>
        /// Returns a new brush that the caller must dispose; the painters use it inside using
        /// blocks.
        /// </summary>
        private Brush GetColumnHeaderBackBrush(DataGridViewCellPaintingEventArgs e)
        {
            return new SolidBrush(GetColumnHeaderBackColor(e));
        }

        private Color GetColumnHeaderBackColor(DataGridViewCellPaintingEventArgs e)
        {
            // Selected headers use the selection colours of the cell style, others the normal
            // ones.
            return (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
        }

        private Color GetColumnHeaderForeColor(DataGridViewCellPaintingEventArgs e)
        {
            // Text colour for column headers, chosen the same way.
            return (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
        }

        private Brush GetRowHeaderBackBrush(DataGridViewCellPaintingEventArgs e)
        {
            // New brush for row header backgrounds; the caller disposes it.
            return new SolidBrush(GetRowHeaderBackColor(e));
        }

        private Color GetRowHeaderBackColor(DataGridViewCellPaintingEventArgs e)
        {
            // Selection colours for selected row headers, normal colours otherwise.
            return (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
        }

        private Color GetRowHeaderForeColor(DataGridViewCellPaintingEventArgs e)
        {
            // Text colour for row headers, chosen the same way.
            return (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
        }

        private Brush GetCellBackBrush(DataGridViewCellPaintingEventArgs e)
        {
            // New brush for data cell backgrounds; the caller disposes it.
            return new SolidBrush(GetCellBackColor(e));
        }

        private Color GetCellBackColor(DataGridViewCellPaintingEventArgs e)
        {
            // Data cells follow the same selected-state rule as the headers.
            return (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
        }

        private Color GetCellForeColor(DataGridViewCell cell)
        {
            // Read-only cells get the gray text colour; others use their own style colour or, when
            // that is empty, the row's default colour.
            return !cell.ReadOnly ? (cell.Style.ForeColor.IsEmpty ? cell.DataGridView.Rows[cell.RowIndex].DefaultCellStyle.ForeColor : cell.Style.ForeColor) : SystemColors.GrayText;
        }
        /// <summary>
        /// Paints the top-left corner cell: a vertical gradient, a border, and centred white text.
        /// </summary>
        private void PaintSourceCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
        {
            e.Handled = true;  // This tells grid that DataGridView is handling the painting.

            //Format the cell drawing
            Rectangle rectNoBorder = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
            // One pixel smaller than the bitmap, so the right and bottom border lines stay inside
            // it.
            Rectangle rect = new Rectangle(0, 0, e.CellBounds.Width - 1, e.CellBounds.Height - 1);
            using (Brush brush = new LinearGradientBrush(e.CellBounds, ColorHelper.SELDAVIK_NAVY_BLUE, ColorHelper.SELDAVIK_MACHINE_BLUE, LinearGradientMode.Vertical))  // Set the background color
            {


                memGraphics.FillRectangle(brush, rectNoBorder);  // Rectangle with no border so back is at edges of control
            }

            memGraphics.DrawRectangle(BorderPen, rect);  // Rectangle with the border (at upper left) so grid lines show

            //Draw the top left text
            Bitmap tempBitmap = null;
            Graphics tempGraphics = null;
            try
            {
                // The text is drawn on a temporary bitmap with antialiasing and then composited
                // onto the cell bitmap.
                tempBitmap = new Bitmap(e.CellBounds.Width, e.CellBounds.Height);
                tempGraphics = Graphics.FromImage(tempBitmap);
                tempGraphics.SmoothingMode = SmoothingMode.AntiAlias;

                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
                // Centred and word-wrapped in white, so the label stands out on the gradient.
                TextRenderer.DrawText(tempGraphics,
                    Properties.Resources.IDS_OPTIONAL_ANALYSIS_GRID_TOPLEFT,
                    e.CellStyle.Font,
                    rectNoBorder,
                    Color.White, Color.Transparent, flags);
                //Draw the Image on the original GFX
                memGraphics.DrawImage(tempBitmap, rectNoBorder);
            }
            finally
            {
                tempGraphics?.Dispose();
                tempBitmap?.Dispose();
            }
        }

        /// <summary>
        /// Paints a column header: background, right and bottom border lines, and the header text
        /// wrapped and centred.
        /// </summary>
        private void PaintColumnHeader(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
        {
            e.Handled = true;

            //Format the cell drawing
            Rectangle cellNoBorder = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
            // Starting at x -1 puts the left border line outside the bitmap, leaving only the
            // right edge at width-1 and the bottom edge at height-1 visible.
            Rectangle headerCell = new Rectangle(-1, 0, e.CellBounds.Width, e.CellBounds.Height - 1);
            // Columns beyond the grid's columns get only a plain control-coloured background.
            if (e.ColumnIndex >= dataGridView.ColumnCount)
            {
                memGraphics.FillRectangle(SystemBrushes.Control, cellNoBorder);
                memGraphics.DrawRectangle(BorderPen, headerCell);
                return;
            }


            using (Brush backBrush = GetColumnHeaderBackBrush(e))  // Set the background color
            {
                memGraphics.FillRectangle(backBrush, cellNoBorder);  // Rectangle with no border so back is at edges of control
            }

            memGraphics.DrawRectangle(BorderPen, headerCell);  // Rectangle with the border (at upper left) so grid lines show

            // A header without text keeps only its background and border.
            if (e.FormattedValue == null) { return; }
            // Keeps 2 pixels free on each side of the text.
            cellNoBorder.Inflate(-2, 0);
            TextFormatFlags textFormat = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
            TextRenderer.DrawText(memGraphics,
                e.FormattedValue.ToString().Trim(),
                e.CellStyle.Font, cellNoBorder,
                GetColumnHeaderForeColor(e),
                GetColumnHeaderBackColor(e), textFormat);
        }

        /// <summary>
        /// Paints a row header: background, border, an expand or collapse icon for parent rows, and
        /// the indented name.
        /// </summary>
        private void PaintRowHeader(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
        {
            e.Handled = true;

            //Format the cell drawing
            Rectangle cellNoBorder = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
            // Starting at y -1 moves the top border line outside the bitmap, so only the lower and
            // side lines show.
            Rectangle rowHeaderCell = new Rectangle(0, -1, e.CellBounds.Width - 1, e.CellBounds.Height);

            using (Brush backBrush = GetRowHeaderBackBrush(e))  // Set the background color
            {
                memGraphics.FillRectangle(backBrush, cellNoBorder);  // Rectangle with no border so back is at edges of control
            }

            memGraphics.DrawRectangle(BorderPen, rowHeaderCell);  // Rectangle with the border (at upper left) so grid lines show
            // Example: a method row has indent 2, so the text starts at x 29; a block row starts
            // at 16, draws its icon at x 6 and moves the text start right by half the icon width.
            int intentSize = 13;
            // Rows past the grid's end get only the background and border.
            if (e.RowIndex >= dataGridView.RowCount) { return; }
            int curX = (GetRowIndent(e.RowIndex) * intentSize) + 3;
            var levelIcon = GetLevelIcon(e.RowIndex);
            if (levelIcon != null)
            {
                using (Image icon = levelIcon)
                {
                    // Same placement as the hit test in MouseInRowHeaderExpand, so clicks match
                    // the drawn icon.
                    Rectangle levelIconRect = new Rectangle(curX - 10, (e.CellBounds.Height - icon.Height) / 2, icon.Width, icon.Height);
                    memGraphics.DrawImage(icon, levelIconRect);
                    curX += icon.Width / 2;
                }
            }

            if (e.FormattedValue == null) { return; }

            int textStart = curX;
            // The text rectangle narrows by the indent, so long names are clipped at the right
            // edge.
            Rectangle textRectangle = new Rectangle(textStart, cellNoBorder.Top, cellNoBorder.Width - textStart, cellNoBorder.Height);
            TextFormatFlags textFormat = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
            var text = e.FormattedValue.ToString().Trim();
            TextRenderer.DrawText(memGraphics,
                text,
                e.CellStyle.Font, textRectangle,
                GetRowHeaderForeColor(e),
                GetRowHeaderBackColor(e), textFormat);
        }

        /// <summary>
        /// Gets the level icon.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns>Bitmap.</returns>
        private Bitmap GetLevelIcon(int rowIndex)
        {
            // Returns null for negative indexes and for leaf rows, which have no icon.
            if (rowIndex < 0) { return null; }
            if (rowIndex > dataGridView.RowCount) { return null; }
            DataGridViewRow row = dataGridView.Rows[rowIndex];
            if (row.Tag is IPWMeasurementMethod || row.Tag is IPWEfficiencyBlock) { return null; }
            // Parent rows show the collapsed or expanded icon according to the first child row's
            // visibility.
            bool isExpanded = IsRowExpanded(row);
            if (!isExpanded)
            {
                return Properties.Resources.Collapsed_32x32;
            }
            return Properties.Resources.Expanded_32x32;
        }

        /// <summary>
        /// Gets the indent amount of the row.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private int GetRowIndent(int rowIndex)
        {
            // Indent levels: diagram 0, block and efficiency block 1, measurement method 2;
            // indexes outside the grid give 0.
            if (rowIndex >= 0 && rowIndex < dataGridView.RowCount)
            {
                DataGridViewRow row = dataGridView.Rows[rowIndex];
                if (row.Tag is IPWMeasurementMethod) { return 2; }
                else if (row.Tag is IPWBlock) { return 1; }
                else if (row.Tag is IPWEfficiencyBlock) { return 1; }
            }
            return 0;
        }
        /// <summary>
        /// Chooses the images for a data cell: not applicable for read-only cells, not set for
        /// unchecked ones, and set for checked ones, plus warning and setup icons in the MU,
        /// harmonics, DQ0 and space vector columns.
        /// </summary>
        private void PaintCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
        {
            if (e.ColumnIndex >= dataGridView.ColumnCount)
            {
                PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_NA_GRAY);
                return;
            }
            // The row Tag decides which extra icons a checked cell gets.
            DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
            DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
            if (cell == null || dataGridViewRow.Tag == null)
            {
                if (!cell.ReadOnly)
                {
                    cell.ReadOnly = true;
                }
                PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_NA_GRAY);
                return;
            }
            bool isReadonly = cell.ReadOnly;
            // FormattedValue is unboxed directly, so every data cell reaching this point must
            // format to a bool.
            bool isChecked = (bool)e.FormattedValue;
            // Read-only cells always show the not-applicable image, whatever their value.
            if (isReadonly)
            {
                PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_NA_GRAY);
                return;
            }
            if (isChecked)
            {
                // MU cells get their image below, so it is not drawn twice.
                if (e.ColumnIndex != colMeasurementUncertainty.Index)
                {
                    PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_SET);
                }

                // Only method rows get the harmonic setup icon, matching MouseInHASetupRectangle.
                if (e.ColumnIndex == colHarmonicAnlysis.Index && dataGridViewRow.Tag is IPWMeasurementMethod)
                {
                    PaintSetupImageInCell(e, memGraphics);
                }
                if (e.ColumnIndex == colMeasurementUncertainty.Index)
                {
                    // A row without MU settings shows only the set image, with no setup icon.
                    if (!(dataGridViewRow.Tag is IMUSettings))
                    {
                        PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_SET);
                    }
                    else
                    {
                        // A warning is shown when the method's MU settings or the cached user
                        // settings have any bit inside their mask. This may create the method's MU
                        // cache during painting.
                        if ((int)((dataGridViewRow.Tag as IMUSettings).ValidMUSettings & MUSettingsErrorMask) > 0 ||
                            (int)(GetMUCachedChanges(dataGridViewRow.Tag as IPWMeasurementMethod).ValidMUUserSettings & MUUserSettingsErrorMask) > 0)
                        {
                            PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_WARNING, Properties.Resources.IDS_MU_WARNING_TOOLTIP_INVALIDSETTINGS);
                        }
                        else
                        {
                            PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_SET);
                        }


                        // The setup icon is drawn over the status image whether or not a warning
                        // is shown.
                        PaintSetupImageInCell(e, memGraphics);
                    }

                }
                // Efficiency rows show a warning unless every measurement method on both sides has
                // valid MU settings.
                if (e.ColumnIndex == colMeasurementUncertainty.Index && dataGridViewRow.Tag is IPWEfficiencyBlock)
                {
                    if (!IsEfficiencyBlockValid(dataGridViewRow.Tag as IPWEfficiencyBlock))
                    {
                        PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_WARNING, Properties.Resources.IDS_MU_WARNING_TOOLTIP_INVALIDSETTINGS);
                    }
                    else
                    {
                        PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_SET);
                    }
                    PaintSetupImageInCell(e, memGraphics);

                }
                // The invalid flag is read from the DQ0 cache, creating it if needed, so dialog
                // results show before Apply.
                if (e.ColumnIndex == coldq0.Index && dataGridViewRow.Tag is IDQ0Settings)
                {
                    IDQ0Settings dQ0Settings = GetDQ0CachedChanges(dataGridViewRow.Tag as IPWMeasurementMethod);
                    if (dQ0Settings.IsInvalidSetup)
                    {
                        PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_WARNING, Properties.Resources.IDS_DQ0_WARNING_TOOLTIP_INVALIDSETTINGS);
                    }
                    else
                    {
                        PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_SET);
                    }
                    PaintSetupImageInCell(e, memGraphics);
                }
                // Space vector cells of supporting methods always show the set image with a setup
                // icon.
                if (e.ColumnIndex == colSpaceVectors.Index && dataGridViewRow.Tag is ISpaceVectorSettings)
                {
                    PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_SET);
                    PaintSetupImageInCell(e, memGraphics); 
                }
            }
            else
            {
                // Any checked state false paints the not-set image, in every column.
                PaintImageInCell(e, memGraphics, Properties.Resources.SPREADSHEET_MISC_NOTSET);
            }
        }
        /// <summary>
        /// Determines whether [is efficiency block valid] [the specified efficiency block].
        /// </summary>
        /// <param name="efficiencyBlock">The efficiency block.</param>
        /// <returns><c>true</c> if [is efficiency block valid] [the specified efficiency block]; otherwise, <c>false</c>.</returns>
        private bool IsEfficiencyBlockValid(IPWEfficiencyBlock efficiencyBlock)
        {
            // Valid only when the block has at least one input and one output, and every
            // measurement point on either side has MU settings with no bits inside the error
            // masks. Checking may create MU caches.
            if(efficiencyBlock == null) { return false; }
            if (efficiencyBlock.Inputs.Count <= 0 || efficiencyBlock.Outputs.Count <= 0) { return false; }
            foreach (IPWEfficiencyItem item in efficiencyBlock.Inputs)
            {
                if (item is IPWMeasurementPoint)
                {
                    IPWMeasurementMethod mM = (item as IPWMeasurementPoint).MeasurementMethod;
                    // A method without MU settings makes the whole block invalid.
                    if (!(mM is IMUSettings)) { return false; }
                    if ((int)((mM as IMUSettings).ValidMUSettings & MUSettingsErrorMask) > 0 ||
                            (int)(GetMUCachedChanges(mM).ValidMUUserSettings & MUUserSettingsErrorMask) > 0)
                    {
                        return false;
                    }
                }
            }
            foreach (IPWEfficiencyItem item in efficiencyBlock.Outputs)
            {
                if (item is IPWMeasurementPoint)
                {
                    IPWMeasurementMethod mM = (item as IPWMeasurementPoint).MeasurementMethod;
                    // Outputs are checked with the same rules as inputs.
                    if (!(mM is IMUSettings)) { return false; }
                    if ((int)((mM as IMUSettings).ValidMUSettings & MUSettingsErrorMask) > 0 ||
                            (int)(GetMUCachedChanges(mM).ValidMUUserSettings & MUUserSettingsErrorMask) > 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Paints the setup image in cell.
        /// </summary>
        /// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs"/> instance containing the event data.</param>
        /// <param name="memGraphics">The mem graphics.</param>
        private void PaintSetupImageInCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
        {
            // Picks the setup icon: a disabled variant when the control is disabled, and the hot
            // variant when the cursor is over it.
            Image setupImage;
            if (Enabled)
            {
                setupImage = Properties.Resources.Perc_options_Black_23x11;
            }
            else
            {
                setupImage = Properties.Resources.Perc_options_Black_Disabled_23x11;
            }
            // Only the width and height of CellBounds are used, so the rectangle is relative to
            // the cell and matches the bitmap's coordinates.
            Rectangle setupRect = GetSetupRectangle(e.CellBounds, setupImage);
            Rectangle setupRectAbs = setupRect;
            // Shifted by the clip bounds' location before conversion to screen coordinates, for
            // the hover test against the cursor.
            setupRectAbs.Offset(e.ClipBounds.Location);
            if (RectangleToScreen(setupRectAbs).Contains(Cursor.Position))
            {
                setupImage = Properties.Resources.Perc_options_Black_Hot_23x11;
            }
            memGraphics.DrawImage(setupImage, setupRect);
        }
        /// <summary>
        /// Gets the setup rectangle for the cell.
        /// </summary>
        /// <param name="cellBounds">The cell bounds.</param>
        /// <param name="image">The image.</param>
        /// <returns>Rectangle.</returns>
        private Rectangle GetSetupRectangle(Rectangle cellBounds, Image image)
        {
            // Right-aligned with a 2-pixel margin and centred vertically. Example: a 100x20 cell
            // with a 23x11 icon gives (75, 4, 23, 11).
            return new Rectangle(cellBounds.Width - image.Width - 2, (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
        }

        /// <summary>
        /// Paints the image in cell.
        /// </summary>
        private void PaintImageInCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics, Image image, string toolTipText = null)
        {
            // Fills the background, draws the right and bottom border lines, centres the image,
            // and shows the tooltip when one is given and the cursor is over the image.
            e.Handled = true;  // This tells grid that DataGridView is handling the painting.

            //Format the cell drawing
            Rectangle rectNoBorder = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
            Rectangle rect = rectNoBorder;
            // Moving the border rectangle by -1,-1 leaves only the right and bottom lines inside
            // the bitmap. Example: a 100x20 cell draws the lines at x 99 and y 19.
            rect.Offset(-1, -1);
            using (Brush brush = GetCellBackBrush(e))  // Set the background color
            {
                memGraphics.FillRectangle(brush, rectNoBorder);  // Rectangle with no border so back is at edges of control
            }

            memGraphics.DrawRectangle(BorderPen, rect);  // Rectangle with the border (at upper left) so grid lines show

            //Draw the image
            Rectangle imageRec = new Rectangle(
                (e.CellBounds.Width - image.Width) / 2
                , (e.CellBounds.Height - image.Height) / 2
                , image.Width
                , image.Height);
            // The image is centred in the cell using integer division.
            memGraphics.DrawImage(image,
                imageRec);
            Rectangle tempArea = imageRec;
            tempArea.Offset(e.ClipBounds.Location);
            // Stored so CellMouseMove can hide the tooltip once the cursor leaves this area.
            _cellImageRec = tempArea;
            if (!string.IsNullOrEmpty(toolTipText))
            {

                // The tooltip appears just below the image while the cursor is over it.
                if (RectangleToScreen(tempArea).Contains(Cursor.Position))
                {
                    _cellImageToolTip.Show(toolTipText, this, _cellImageRec.X, _cellImageRec.Y + _cellImageRec.Height);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here. base.Dispose raises Disposed, which runs
            // OnDisposed for the grid and cache cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Painting

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView = new Perception.Controls.Extended_Controls.DataGridViewDoubleBuffered();
            this.colFundamentalRMS = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colPhiAndCosPhi = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colAnglesToFirstVoltage = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colSpaceVectors = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colHarmonicAnlysis = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colTorqueRipple = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colHarmonicPowerAndRms = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colMeasurementUncertainty = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.coldq0 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowDrop = true;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView.CausesValidation = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.BottomCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.FormatProvider = new System.Globalization.CultureInfo("en-US");
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.ColumnHeadersHeight = 60;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFundamentalRMS,
            this.colPhiAndCosPhi,
            this.colAnglesToFirstVoltage,
            this.colSpaceVectors,
            this.colHarmonicAnlysis,
            this.colTorqueRipple,
            this.colHarmonicPowerAndRms,
            this.coldq0,
            this.colMeasurementUncertainty});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.FormatProvider = new System.Globalization.CultureInfo("en-US");
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.EnableHeadersVisualStyles = false;
            this.dataGridView.Location = new System.Drawing.Point(0, 0);
            this.dataGridView.Name = "dataGridView";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.FormatProvider = new System.Globalization.CultureInfo("en-US");
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersWidth = 150;
            this.dataGridView.RowTemplate.Height = 20;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.ColumnHeaderSelect;
            this.dataGridView.ShowCellErrors = false;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.ShowRowErrors = false;
            this.dataGridView.Size = new System.Drawing.Size(150, 150);
            this.dataGridView.TabIndex = 1;
            // 
            // colFundamentalRMS
            // 
            this.colFundamentalRMS.HeaderText = "Column1";
            this.colFundamentalRMS.Name = "colFundamentalRMS";
            // 
            // colPhiAndCosPhi
            // 
            this.colPhiAndCosPhi.HeaderText = "Column2";
            this.colPhiAndCosPhi.Name = "colPhiAndCosPhi";
            // 
            // colAnglesToFirstVoltage
            // 
            this.colAnglesToFirstVoltage.HeaderText = "Column3";
            this.colAnglesToFirstVoltage.Name = "colAnglesToFirstVoltage";
            // 
            // colSpaceVectors
            // 
            this.colSpaceVectors.HeaderText = "Column4";
            this.colSpaceVectors.Name = "colSpaceVectors";
            // 
            // colHarmonicAnlysis
            // 
            this.colHarmonicAnlysis.HeaderText = "Column5";
            this.colHarmonicAnlysis.Name = "colHarmonicAnlysis";
            // 
            // colTorqueRipple
            // 
            this.colTorqueRipple.HeaderText = "Column6";
            this.colTorqueRipple.Name = "colTorqueRipple";
            // 
            // colHarmonicPowerAndRms
            // 
            this.colHarmonicPowerAndRms.HeaderText = "Column7";
            this.colHarmonicPowerAndRms.Name = "colHarmonicPowerAndRms";
            // 
            // colMeasurementUncertainty
            // 
            this.colMeasurementUncertainty.HeaderText = "Column7";
            this.colMeasurementUncertainty.Name = "colMU";
            // 
            // coldq0
            // 
            this.coldq0.HeaderText = "Column9";
            this.coldq0.Name = "coldq0";
            // 
            // OptionalAnalysisDataGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView);
            this.Name = "OptionalAnalysisDataGridView";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Double-buffered grid subclass that hosts every row and column of this control.
        /// </summary>
        private Perception.Controls.Extended_Controls.DataGridViewDoubleBuffered dataGridView;
        private DataGridViewCheckBoxColumn colFundamentalRMS;
        private DataGridViewCheckBoxColumn colPhiAndCosPhi;
        private DataGridViewCheckBoxColumn colAnglesToFirstVoltage;
        private DataGridViewCheckBoxColumn colSpaceVectors;
        private DataGridViewCheckBoxColumn colHarmonicAnlysis;
        private DataGridViewCheckBoxColumn colTorqueRipple;
        private DataGridViewCheckBoxColumn colHarmonicPowerAndRms;
        /// <summary>
        /// Named colMU in the designer; the code refers to it only through this field.
        /// </summary>
        private DataGridViewCheckBoxColumn colMeasurementUncertainty;
        private DataGridViewCheckBoxColumn coldq0;

        #region Cached Settings Classes

        /// <summary>
        /// MU cache for electrical methods. The defaults here (one NaN calibration time and no
        /// shared calibration) are replaced by CreateMUCachedChanges before the cache is used.
        /// </summary>
        private class ElectricalMeasurementMethodCachedChanges : IMUUserSettingsElectrical, IMUCommonUserSettings
        {
            //Cached IMUCommonUserSettings
            public double MinAmbientTemp { get; set; }
            public double MaxAmbientTemp { get; set; }
            public bool ShareAmbientTemp { get; set; }
            public MUErrors ValidMUUserSettings { get; set; }
            //Cached IMUUserSettingsElectrical
            public IReadOnlyList<double> CTCalibrationTimes { get; set; } = new List<double> { Double.NaN };
            public bool? ShareCalibrationTime { get; set; } = false;
        }
        /// <summary>
        /// MU cache for mechanical methods; every field is filled from the method in
        /// CreateMUCachedChanges and copied back by Apply.
        /// </summary>
        private class MechanicalMeasurementMethodCachedChanges : IMUUserSettingsMechanical, IMUCommonUserSettings
        {
            //Cached IMUCommonUserSettings
            public double MinAmbientTemp { get; set; }
            public double MaxAmbientTemp { get; set; }
            public bool ShareAmbientTemp { get; set; }
            public MUErrors ValidMUUserSettings { get; set; }
            //Cached IMUUserSettingsMechanical
            public IReadOnlyList<double> MinTorqueRange { get; set; }
            public IReadOnlyList<double> MaxTorqueRange { get; set; }
            public bool? ShareWorkingRange { get; set; }
            public IReadOnlyList<double> LongitudinalForceMaxLoad { get; set; }
            public IReadOnlyList<double> LateralForceMaxLoad { get; set; }
            public IReadOnlyList<double> BendingTorqueMaxLoad { get; set; }
            public IReadOnlyList<double> IrregularStress { get; set; }
            public IReadOnlyList<bool> UseDefaultValue { get; set; }
            public bool? ShareParasiticLoad { get; set; } = false;
            public Dictionary<PWSignalType, IReadOnlyList<string>> SensorAccuracy { get; set; }

        }
        /// <summary>
        /// Harmonic dialog results: the chosen channels and the rated fundamental frequency.
        /// </summary>
        private class CachedHarmonicSettings
        {
            public List<IPWChannel> SelectedHarmonicsChannels { get; set; }
            public double HarmonicsRatedFundamentalFrequency { get; set; }
        }
        /// <summary>
        /// Implements the space vector settings interface so the dialog can take the cache object
        /// directly.
        /// </summary>
        private class CachedSpaceVectorSettings : ISpaceVectorSettings
        {
            public bool CalculateCurrentAlpha { get; set; }
            public bool CalculateCurrentBeta { get; set; }
            public bool CalculateCurrentAngle { get; set; }
            public bool CalculateVoltageAngle { get; set; }

        }
        /// <summary>
        /// Connector snapshot inside the DQ0 cache; its three fields are copied into the method's
        /// connector object on Apply.
        /// </summary>
        private class CachedMechanicalConnectorProperties : IMechanicalConnectorProperties
        {
            public IPWMeasurementPoint MechanicalConnector { get; set; }
            public int PolePairs { get; set; }
            public double OffsetAngle { get; set; }
        }
        /// <summary>
        /// Implements the DQ0 settings interface so the dialog and PaintCell can treat it like the
        /// method's own settings.
        /// </summary>
        private class CachedDQ0Settings : IDQ0Settings
        {
            public bool IsMechanicalReferenceAngle { get; set; }
            public bool IsInvalidSetup { get; set; }
            public IMechanicalConnectorProperties SelectedMechanicalConnectorProperties { get; set; }
            public IReadOnlyList<IMechanicalConnectorProperties> ValidMechanicalConnectors { get; set; }
            public IReadOnlyList<IPWFormulaOperation> AllOtherAngleFormulas { get; set; }
            public IPWFormulaOperation SelectedOtherFormula { get; set; }
            public bool AlignAxis { get; set; }
            public bool ComputeDQVoltages { get; set; }
            public bool ComputeDQCurrents { get; set; }
            public bool ComputeZeroVoltages { get; set; }
            public bool ComputeZeroCurrents { get; set; }
            public bool ComputeMean { get; set; }
            public InvalidDQ0SetupReason InvalidSetupReason { get; set; }
        }
        /// <summary>
        /// One entry per method in _measurementMethodCache. Each part stays null until the matching
        /// getter or SetupHarmonics creates it, and Apply skips the null parts.
        /// </summary>
        private class MeasurementMethodCachedChanges
        {
            public CachedHarmonicSettings CachedHarmonicSettings;
            public CachedDQ0Settings CachedDQ0Settings;
            public CachedSpaceVectorSettings CachedSpaceVectorSettings;
            public IMUCommonUserSettings MUSettings { get; set; }

        }
        private class EfficiencyBlockCachedChanges
        {

        }
        #endregion Cached Settings Classes

    }
}

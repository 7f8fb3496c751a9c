/*
 * Shows a fixed two-point 1:1 table that the user cannot edit. The Owner constructor disables
 * every editing control on the inherited tabular view. SetLinearizationSettings ignores the data
 * it receives and always fills the grid with the points (0, 0) and (1, 1), formatted in the
 * electrical and technical units.
 */
namespace Perception.Sheets.Sensors.Sections.Linearization
{
    using System;
    using System.Windows.Forms;
    using Perception.Core.Conversion;
    using PerceptionCommon;

    internal class Tabular1to1Linearization : TabularLinearization
    {
        #region Member Declarations

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors and Destructor

        public Tabular1to1Linearization()
        {
        }

        /// <summary>
        /// Hides the excitation option, shows the 1:1 explanation, and disables the grid, measure,
        /// import, row and polynomial controls. The selection-change handler is detached, so
        /// selecting in the grid no longer reaches the base handler.
        /// </summary>
        public Tabular1to1Linearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            InitializeComponent();
            chkUseExcitation.Visible = false;
            lblLinearizationComment.Text = Perception.Sheets.Sensors.Properties.Resources.IDS_LIN_TWO_POINT_TEXT_1TO1;
            lblLinearizationComment_Bold.Text = String.Empty;
            lblLinearizationComment.Visible = true;
            lblLinearizationComment_Bold.Visible = false;
            dgvTabular.Enabled = btnMeasureNow.Enabled = btnImport.Enabled = btnAddRow.Enabled = btnRemoveRow.Enabled = chkPolynomial.Enabled = nudPolynomial.Enabled = false;

            dgvTabular.SelectionChanged -= new System.EventHandler(this.dgvTabular_SelectionChanged);
        }

        #endregion

        #region Overridden Members

        /// <summary>
        ///  Sets the linearization settings.
        /// </summary>
        /// <param name="linearizationType">Type of the linearization.</param>
        /// <param name="linearizationData">The linearization data.</param>
        /// <param name="linConversionType">Type of the conversion.</param>
        /// <returns><b>True</b> if no error.  <b>False</b> in case of an error.</returns>
        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            // The change handler is detached while the cells are written and reattached
            // afterwards, so filling the grid does not fire it once per cell.
            dgvTabular.CellValueChanged -= new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTabular_CellValueChanged);
            dgvTabular.Rows.Clear();
            int index = dgvTabular.Rows.Add();
            this.dgvTabular.Rows[index].Cells[dgvcElectrical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, this.m_strElectricalUnits).Trim();
            this.dgvTabular.Rows[index].Cells[dgvcPhysical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, this.m_strTechnicalunits).Trim();
            index = dgvTabular.Rows.Add();
            this.dgvTabular.Rows[index].Cells[dgvcElectrical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed(1, 7, this.m_strElectricalUnits).Trim();
            this.dgvTabular.Rows[index].Cells[dgvcPhysical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed(1, 7, this.m_strTechnicalunits).Trim();
            dgvTabular.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTabular_CellValueChanged);

            // The control itself is the row comparer. SetMaxPolynomial then runs against the two
            // fixed rows, and the selection is cleared so no row shows as selected. The method
            // always returns true.
            this.dgvTabular.Sort(this);
            SetMaxPolynomial();

            this.dgvTabular.ClearSelection();

            return true;
        }

        #endregion

        #region IDisposable Support


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Tabular1to1Linearization));
            ((System.ComponentModel.ISupportInitialize)(this.nudPolynomial)).BeginInit();
            this.SuspendLayout();
            // 
            // Tabular1to1Linearization
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "Tabular1to1Linearization";
            ((System.ComponentModel.ISupportInitialize)(this.nudPolynomial)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}

/*
 * Builds the MU sheet body: the efficiency panel and splitter bar docked at the top, and a tab
 * control with the power pages filling the rest. Most sheet-level commands (load, reset, samples,
 * calculation, test data, settings, unregister) are passed to each page in turn. The AC page is
 * skipped whenever it could not be created. ShowResults takes a page's finished result, publishes
 * it through the DataSourceManager and recomputes the efficiency pairs that include that page.
 * Each successful pair is stored in _efficiencies and shown in the panel, where
 * GetEfficiencyResults reads it and ResetEfficiencyResults drops it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.MU.Calculations;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Body of the MU sheet: the DC, AC and mechanical power pages on tabs, the efficiency results
    /// above them (shown or hidden through the splitter bar), and the data manager that publishes
    /// every result to the data pool. A power result recalculates the efficiencies it is part of.
    /// </summary>
    public class MU_CalculationsControl : UserControl
    {
        /// <summary>
        /// This manager lives as long as the control; UnRegister disposes it.
        /// </summary>
        private readonly DataSourceManager _dataSourceManager = new DataSourceManager();
        private readonly TabControl tabPages;
        private readonly DCPowerControl dcPowerControl;
        /// <summary>The AC page (ACPowerControl). It hosts a WPF chart, so it is reached only through the AC* methods
        /// below: where WPF is missing (Mono) the sheet runs without it.</summary>
        private readonly Control acPowerControl;
        private readonly MechanicalPowerControl mechanicalPowerControl;
        private readonly Panel pnlEfficiency;
        /// <summary>
        /// The three dictionaries here are keyed by EfficiencyType. The label and arrow maps are
        /// filled for all three pairs in the constructor, so the indexers in CalculateEfficiency
        /// and ClearEfficiency always find an entry. _efficiencies holds only pairs with a current
        /// successful result.
        /// </summary>
        private readonly Dictionary<EfficiencyType, Label> _efficiencyLabels = new Dictionary<EfficiencyType, Label>();
        private readonly Dictionary<EfficiencyType, PictureBox> _efficiencyArrows = new Dictionary<EfficiencyType, PictureBox>();
        private readonly Dictionary<EfficiencyType, EfficiencyCalculator> _efficiencies = new Dictionary<EfficiencyType, EfficiencyCalculator>();
        /// <summary>
        /// Kept here so that Main_Load can push the current setting to the pages again.
        /// </summary>
        private TemperatureUnits _temperatureUnits = TemperatureUnits.Kelvin;
        private bool _markMissingInformation;
        internal SplitterControl splitterControl1;

        public event EventHandler OnShowEfficiencyResultsChanged;

        public MU_CalculationsControl()
        {
            pnlEfficiency = new Panel { Dock = DockStyle.Top, Height = 96, Visible = false };
            int y = 6;
            // One row per pair, 28 px apart from y = 6 (6, 34, 62), within the panel's height of
            // 96. The caption comes from the enum name, so DC_AC shows as "DC/AC:".
            foreach (EfficiencyType type in new[] { EfficiencyType.DC_AC, EfficiencyType.AC_Mechanical, EfficiencyType.DC_Mechanical })
            {
                pnlEfficiency.Controls.Add(new Label { Text = type.ToString().Replace('_', '/') + ":", Location = new Point(8, y + 2), Size = new Size(110, 15) });
                // Starts with the unknown-direction arrow, the same image ClearEfficiency
                // restores.
                var arrow = new PictureBox { Location = new Point(120, y), Size = new Size(24, 20), SizeMode = PictureBoxSizeMode.CenterImage, Image = Resources.energy_arrow_unk };
                var result = new Label { Location = new Point(150, y + 2), Size = new Size(400, 15) };
                pnlEfficiency.Controls.Add(arrow);
                pnlEfficiency.Controls.Add(result);
                _efficiencyArrows[type] = arrow;
                _efficiencyLabels[type] = result;
                y += 28;
            }
            splitterControl1 = new SplitterControl { Dock = DockStyle.Top };
            // A click on the bar flips the panel's visibility through ShowEfficiencyResults, which
            // also raises OnShowEfficiencyResultsChanged.
            splitterControl1.StatusToggled += (s, e) => ShowEfficiencyResults(!EfficiencyVisible);

            dcPowerControl = new DCPowerControl { Dock = DockStyle.Fill, ParentControl = this };
            // ACPowerControl is created in its own method so that its type is resolved when that
            // method is compiled at this call. A TypeLoadException there is caught, and the sheet
            // then runs with acPowerControl null and no AC tab.
            try
            {
                acPowerControl = CreateACPage();
            }
            catch (TypeLoadException)
            {
                acPowerControl = null;
            }
            mechanicalPowerControl = new MechanicalPowerControl { Dock = DockStyle.Fill, ParentControl = this };
            tabPages = new TabControl { Dock = DockStyle.Fill };
            AddPage(Resources.IDS_DC, dcPowerControl);
            if (acPowerControl != null)
                AddPage(Resources.IDS_AC, acPowerControl);
            AddPage(Resources.IDS_Mechanical, mechanicalPowerControl);

            // The order matters for docking: WinForms docks the last added control first. So
            // pnlEfficiency takes the top, the splitter goes below it, and the Fill tab control,
            // added first, gets the remaining space.
            Controls.Add(tabPages);
            Controls.Add(splitterControl1);
            Controls.Add(pnlEfficiency);
            Size = new Size(600, 900);
            Load += Main_Load;
        }

        /// <summary>
        /// The sheet gives the height its pages need as the minimum size: it is the height scrolled through, so a lower
        /// window shows the pages with a scroll bar down to their Calculate panel.
        /// </summary>
        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            // Setting the minimum size never restricts the control: the value becomes
            // AutoScrollMinSize, and the getter keeps returning the unchanged base value.
            set { AutoScrollMinSize = value; }
        }

        /// <summary>Publishes the results to the data pool.</summary>
        public DataSourceManager DataSourceMan
        {
            get { return _dataSourceManager; }
        }

        /// <summary>The recorder catalogue the pages offer.</summary>
        public Recorders Recorders
        {
            get { return Recorders.Instance; }
        }

        public TemperatureUnits TemperatureUnits
        {
            get { return _temperatureUnits; }
            set
            {
                _temperatureUnits = value;
                dcPowerControl.SetTemperatureUnits(value);
                if (acPowerControl != null)
                    ACSetTemperatureUnits(value);
                mechanicalPowerControl.SetTemperatureUnits(value);
            }
        }

        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set
            {
                _markMissingInformation = value;
                dcPowerControl.MarkMissingInformation = value;
                if (acPowerControl != null)
                    ACSetMarkMissingInformation(value);
                mechanicalPowerControl.MarkMissingInformation = value;
            }
        }

        public bool EfficiencyVisible
        {
            get { return pnlEfficiency.Visible; }
        }

        public void ShowEfficiencyResults(bool visible)
        {
            pnlEfficiency.Visible = visible;
            // Raised on every call, even when the visibility did not change.
            OnShowEfficiencyResultsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Starts every page afresh.</summary>
        public void Main_Load(object sender, EventArgs e)
        {
            dcPowerControl.Main_Load(sender, e);
            if (acPowerControl != null)
                ACMainLoad(sender, e);
            mechanicalPowerControl.Main_Load();
            // Reassigning the stored settings pushes them to the freshly loaded pages through the
            // property setters.
            TemperatureUnits = _temperatureUnits;
            MarkMissingInformation = _markMissingInformation;
        }

        /// <summary>Starts the selected page (or all) afresh.</summary>
        public void Main_Reset(PageSelect pageSelect)
        {
            // Unlike Main_Load, this calls the pages' parameterless Main_Load and does not reapply
            // the temperature units or the missing-information marking.
            if (pageSelect == PageSelect.All || pageSelect == PageSelect.DC)
                dcPowerControl.Main_Load();
            if ((pageSelect == PageSelect.All || pageSelect == PageSelect.AC) && acPowerControl != null)
                ACMainLoad();
            if (pageSelect == PageSelect.All || pageSelect == PageSelect.Mechanical)
                mechanicalPowerControl.Main_Load();
        }

        /// <summary>Loads the sample values; the clicked menu item's text tells the pages which (All, DC, AC, Mechanical).</summary>
        public void DoLoadSample(object sender)
        {
            dcPowerControl.DoLoadSample(sender);
            if (acPowerControl != null)
                ACDoLoadSample(sender);
            mechanicalPowerControl.DoLoadSample(sender);
        }

        public bool DoCalculations(PageSelect pageSelect)
        {
            switch (pageSelect)
            {
                case PageSelect.DC:
                    return dcPowerControl.DoCalculations();
                case PageSelect.AC:
                    // Without an AC page the AC calculation reports false.
                    return acPowerControl != null && ACDoCalculations();
                case PageSelect.Mechanical:
                    return mechanicalPowerControl.DoCalculations();
                default:
                    // Each page is calculated in its own statement, so a failure on one page does
                    // not skip the others. All succeeds only when all three do, which can never
                    // happen without an AC page.
                    bool dc = dcPowerControl.DoCalculations();
                    bool ac = acPowerControl != null && ACDoCalculations();
                    bool mechanical = mechanicalPowerControl.DoCalculations();
                    return dc && ac && mechanical;
            }
        }

        /// <summary>Loads test data ("Name;value" lines) into the selected page (or all).</summary>
        public bool LoadTestData(PageSelect pageSelect, string testData)
        {
            switch (pageSelect)
            {
                case PageSelect.DC:
                    return dcPowerControl.LoadTestData(testData);
                case PageSelect.AC:
                    return acPowerControl != null && ACLoadTestData(testData);
                case PageSelect.Mechanical:
                    return mechanicalPowerControl.LoadTestData(testData);
                default:
                    // As in DoCalculations, every page gets the data even if an earlier one fails,
                    // and without an AC page the combined result is false.
                    bool dc = dcPowerControl.LoadTestData(testData);
                    bool ac = acPowerControl != null && ACLoadTestData(testData);
                    bool mechanical = mechanicalPowerControl.LoadTestData(testData);
                    return dc && ac && mechanical;
            }
        }

        /// <summary>The power results of one page; false for All.</summary>
        public bool GetPowerResults(PageSelect pageSelect, out double P, out double PRange, out double u, out double w)
        {
            switch (pageSelect)
            {
                case PageSelect.DC:
                    return dcPowerControl.GetPowerResults(out P, out PRange, out u, out w);
                case PageSelect.AC:
                    if (acPowerControl != null)
                        return ACGetPowerResults(out P, out PRange, out u, out w);
                    P = PRange = u = w = double.NaN;
                    return false;
                case PageSelect.Mechanical:
                    return mechanicalPowerControl.GetPowerResults(out P, out PRange, out u, out w);
                // All and any other selection have no single power result, so every output is NaN.
                default:
                    P = PRange = u = w = double.NaN;
                    return false;
            }
        }

        /// <summary>The last efficiency result of that pair: powers in W, efficiency and uncertainties in %.</summary>
        public bool GetEfficiencyResults(EfficiencyType efficiencyType, out double P1, out double P2, out double efficiency, out double u, out double w)
        {
            EfficiencyCalculator calculator;
            // No entry means the pair was never calculated, its last calculation failed, or it was
            // reset.
            if (!_efficiencies.TryGetValue(efficiencyType, out calculator))
            {
                P1 = P2 = efficiency = u = w = double.NaN;
                return false;
            }
            P1 = calculator.Pin;
            P2 = calculator.Pout;
            // The calculator holds fractions; for example, an efficiency of 0.953 is reported as
            // 95.3.
            efficiency = 100 * calculator.Efficiency;
            u = 100 * calculator.Efficiency_Uncertainty_Abs;
            w = 100 * calculator.Efficiency_Uncertainty_Rel;
            return true;
        }

        /// <summary>Publishes a page's result and recalculates the efficiencies it is part of.</summary>
        internal void ShowResults(CalculationType calculationType, Calculator calculator)
        {
            // The page's own result is published before any efficiency is recomputed.
            _dataSourceManager.ShowResults(calculationType, calculator);
            // A pair is recomputed when the changed page is one of its two ends. DC updates DC/AC
            // and DC/Mechanical, AC updates DC/AC and AC/Mechanical, and Mechanical updates
            // AC/Mechanical and DC/Mechanical.
            if (calculationType != CalculationType.Mechanical)
                CalculateEfficiency(EfficiencyType.DC_AC, dcPowerControl.Calculator, ACCalculator());
            if (calculationType != CalculationType.DC)
                CalculateEfficiency(EfficiencyType.AC_Mechanical, ACCalculator(), mechanicalPowerControl.Calculator);
            if (calculationType != CalculationType.AC)
                CalculateEfficiency(EfficiencyType.DC_Mechanical, dcPowerControl.Calculator, mechanicalPowerControl.Calculator);
        }

        /// <summary>Drops the efficiency results the page's power is part of.</summary>
        public void ResetEfficiencyResults(CalculationType calculationType)
        {
            // Uses the same page-to-pair mapping as ShowResults.
            if (calculationType != CalculationType.Mechanical)
                ClearEfficiency(EfficiencyType.DC_AC);
            if (calculationType != CalculationType.DC)
                ClearEfficiency(EfficiencyType.AC_Mechanical);
            if (calculationType != CalculationType.AC)
                ClearEfficiency(EfficiencyType.DC_Mechanical);
        }

        /// <summary>Lists the data sheets of the catalogues (all, or one category) in a dialog.</summary>
        public void useDataSheetsCommand(bool all, DocCategory category)
        {
            var documents = new DocumentInfos();
            // InitDocuments receives this control. The list then shows each document whose
            // MainCategory matches, or every document when all is true.
            documents.InitDocuments(this);
            // The using block disposes the dialog and its list after ShowDialog returns.
            using (var form = new Form { Text = "Data Sheets", StartPosition = FormStartPosition.CenterParent, Size = new Size(640, 360), MinimizeBox = false })
            {
                var list = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
                list.Columns.Add("Name", 160);
                list.Columns.Add("Information", 300);
                list.Columns.Add("Date", 120);
                foreach (DocumentInfo document in documents.Documents)
                {
                    if (!all && document.MainCategory != category)
                        continue;
                    var item = new ListViewItem(document.Name);
                    item.SubItems.Add(document.Info);
                    item.SubItems.Add(document.DocDate);
                    list.Items.Add(item);
                }
                form.Controls.Add(list);
                form.ShowDialog(this);
            }
        }

        /// <summary>Keeps the pages' settings and takes the sheet's values out of the data pool.</summary>
        public void UnRegister()
        {
            dcPowerControl.UnRegister();
            if (acPowerControl != null)
                ACUnRegister();
            mechanicalPowerControl.UnRegister();
            // Disposed last, after every page has been unregistered.
            _dataSourceManager.Dispose();
        }

        #region AC page
        /// <summary>
        /// Each AC helper here names ACPowerControl only inside its own body, so a missing type
        /// matters only when a helper actually runs; callers check acPowerControl for null first.
        /// </summary>
        private Control CreateACPage()
        {
            return new ACPowerControl { Dock = DockStyle.Fill, ParentControl = this };
        }

        private void ACSetTemperatureUnits(TemperatureUnits value)
        {
            ((ACPowerControl)acPowerControl).SetTemperatureUnits(value);
        }

        private void ACSetMarkMissingInformation(bool value)
        {
            ((ACPowerControl)acPowerControl).MarkMissingInformation = value;
        }

        private void ACMainLoad(object sender, EventArgs e)
        {
            ((ACPowerControl)acPowerControl).Main_Load(sender, e);
        }

        private void ACMainLoad()
        {
            ((ACPowerControl)acPowerControl).Main_Load();
        }

        private void ACDoLoadSample(object sender)
        {
            ((ACPowerControl)acPowerControl).DoLoadSample(sender);
        }

        private bool ACDoCalculations()
        {
            return ((ACPowerControl)acPowerControl).DoCalculations();
        }

        private bool ACLoadTestData(string testData)
        {
            return ((ACPowerControl)acPowerControl).LoadTestData(testData);
        }

        private bool ACGetPowerResults(out double P, out double PRange, out double u, out double w)
        {
            return ((ACPowerControl)acPowerControl).GetPowerResults(out P, out PRange, out u, out w);
        }

        private Calculator ACCalculator()
        {
            // The null check sits in this method, which never names ACPowerControl. ShowResults
            // can therefore ask for the AC calculator even without an AC page, and gets null.
            return acPowerControl == null ? null : GetACCalculator();
        }

        private Calculator GetACCalculator()
        {
            return ((ACPowerControl)acPowerControl).Calculator;
        }

        private void ACUnRegister()
        {
            ((ACPowerControl)acPowerControl).UnRegister();
        }
        #endregion AC page

        private void AddPage(string title, Control page)
        {
            // AutoScroll on the tab lets a page taller than the tab scroll instead of being cut
            // off.
            var tab = new TabPage(title) { AutoScroll = true };
            tab.Controls.Add(page);
            tabPages.TabPages.Add(tab);
        }

        private void CalculateEfficiency(EfficiencyType efficiencyType, Calculator calculator1, Calculator calculator2)
        {
            // If either page's calculator is missing, nothing changes: any previous result for
            // this pair, and its label and arrow, stay as they were.
            if (calculator1 == null || calculator2 == null)
                return;
            var efficiency = new EfficiencyCalculator(calculator1, calculator2);
            string msg;
            // The message from Execute is not shown; a failed calculation just clears this pair.
            if (!efficiency.Execute(out msg))
            {
                ClearEfficiency(efficiencyType);
                return;
            }
            // The result is stored only after a successful Execute, so GetEfficiencyResults never
            // returns a failed calculation.
            _efficiencies[efficiencyType] = efficiency;
            _dataSourceManager.ShowEffResults(efficiencyType, efficiency);
            string[] eta = MUHelper.Round2Number(100 * efficiency.Efficiency, "%", false);
            string[] u = MUHelper.Round2Number(100 * efficiency.Efficiency_Uncertainty_Abs, "%", true);
            // Shows eta and its absolute uncertainty, both in percent, from the strings
            // Round2Number returns at index 1.
            _efficiencyLabels[efficiencyType].Text = "η = " + eta[1] + " %  ± " + u[1] + " %";
            _efficiencyArrows[efficiencyType].Image = efficiency.Flow == EnergyFlow.Right ? Resources.energy_arrow_left : efficiency.Flow == EnergyFlow.Unknown ? Resources.energy_arrow_unk : Resources.energy_arrow_right;
        }

        private void ClearEfficiency(EfficiencyType efficiencyType)
        {
            // Remove does nothing when the pair has no stored result.
            _efficiencies.Remove(efficiencyType);
            _efficiencyLabels[efficiencyType].Text = string.Empty;
            _efficiencyArrows[efficiencyType].Image = Resources.energy_arrow_unk;
        }
    }
}

/*
 * Hosts an MU_CalculationsControl as a sheet and connects it to the surrounding application. The
 * host gets this sheet's context-menu and toolbar items through GetDynamicMenu and
 * GetDynamicToolBar, and IMU calls are forwarded straight to the inner control. Temperature units,
 * missing-information marking and efficiency visibility live in the project's Settings:
 * LoadSettings applies them on Load, and the setup dialog, clear-and-restart and the
 * efficiency-changed handler write them back. The efficiency toggles act through the inner
 * control, whose OnShowEfficiencyResultsChanged event drives the label, image and settings updates
 * here. Disposal unregisters the inner control once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception;
using Perception.Interfaces;
using Perception.Sheets.MU.Properties;
using Bitmap = System.Drawing.Bitmap;

namespace Perception.Sheets.MU
{
    [SheetInfoRetriever(typeof(SheetControlInfoRetriever))]
    [SheetInformationProvider(typeof(SheetControlInfoProvider))]
    public partial class SheetControl : SheetBase, Perception.IMU
    {
        /// <summary>
        /// Set after the first run of SheetDisposed so that UnRegister is not repeated if the
        /// Disposed event is raised again.
        /// </summary>
        private bool _disposed;

        #region Construction and setup

        /// <summary>
        /// Both constructors go through Construct so that a new sheet and a deserialized one end up
        /// with the same controls and handlers.
        /// </summary>
        public SheetControl()
        {
            this.Construct();
        }
        /// <summary>
        /// The base class restores its own state from the serialization data first; the controls
        /// are built afterwards by Construct.
        /// </summary>
        protected SheetControl(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.Construct();
        }

        /// <summary>
        /// InitializeComponent must run first, because the following lines use
        /// muCalculationsControl1, which only exists after it has been created there.
        /// </summary>
        void Construct()
        {
            InitializeComponent();

            UserName = MUVersionInfo.Instance.VersionAsTitle;

            // Cleanup is attached to the Disposed event because Dispose(bool) is already defined
            // in the designer part of this class.
            this.Disposed += new EventHandler(SheetDisposed);

            muCalculationsControl1.AutoScroll = true;
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Gets the icon that is used on the Enterprise tab
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return Resources.SheetIcon;
            }
        }

        /// <summary>
        /// Returns a new array that holds the same ToolStripItem instances as contextMenuStrip1, so
        /// clicks on them in the host still reach the handlers here; null is returned while the
        /// control is disposed or disposing.
        /// </summary>
        public override ToolStripItem[] GetDynamicMenu()
        {
            ContextMenuStrip cMenu = this.contextMenuStrip1;
            if (this.IsDisposed || this.Disposing || cMenu == null)
            {
                return null;
            }
            ToolStripItem[] items = new ToolStripItem[cMenu.Items.Count];
            cMenu.Items.CopyTo(items, 0);
            return items;
        }

        /// <summary>
        /// Works the same way as GetDynamicMenu, but for toolStrip1's items; that strip is hidden
        /// on the sheet itself, so the items are seen only through the host.
        /// </summary>
        public override ToolStripItem[] GetDynamicToolBar()
        {
            ToolStrip cToolbar = this.toolStrip1;
            if (this.IsDisposed || this.Disposing || cToolbar == null)
            {
                return null;
            }
            ToolStripItem[] items = new ToolStripItem[cToolbar.Items.Count];
            cToolbar.Items.CopyTo(items, 0);
            return items;
        }
        #endregion Construction and cleanup
        #region Disposal
        /// <summary>
        /// Any exception from UnRegister is swallowed so that disposal is not interrupted;
        /// _disposed is set whether or not it failed.
        /// </summary>
        private void SheetDisposed(object sender, EventArgs e)
        {
            if (_disposed)
                return;
            try { this.UnRegister(); }
            catch { }

            _disposed = true;
        }

        /// <summary>
        /// Do all necessary book keeping before releasing the sheet from the
        /// selected sheets collection.
        /// </summary>
        void UnRegister()
        {
            muCalculationsControl1.UnRegister();
        }
        #endregion Disposal

        #region Event handlers

        /// <summary>
        /// The dialog is seeded with the inner control's current values and with an MUSetup folder
        /// next to the executable. Values are copied back and saved only when the dialog returns
        /// OK; Cancel leaves everything unchanged.
        /// </summary>
        private void setupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SetupForm form = new SetupForm())
            {

                string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "MUSetup");
                form.SetupLocation = path;
                form.TemperatureUnits = muCalculationsControl1.TemperatureUnits;
                form.MarkMissingInformation = muCalculationsControl1.MarkMissingInformation;
                if( form.ShowDialog(this) == DialogResult.OK)
                {
                    muCalculationsControl1.TemperatureUnits = form.TemperatureUnits;
                    muCalculationsControl1.MarkMissingInformation = form.MarkMissingInformation;
                    this.SaveSettings();
                }
            }

        }


        /// <summary>
        /// Clears MarkMissingInformation and saves it before Main_Load reloads the inner control,
        /// so the cleared flag is persisted as well as shown.
        /// </summary>
        private void ClearAndRestartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.MarkMissingInformation = false;
            this.SaveSettings();
            muCalculationsControl1.Main_Load(sender, e);
        }

        /// <summary>
        /// The four Clear handlers differ only in the PageSelect value they pass to Main_Reset.
        /// </summary>
        private void ClearAll_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.Main_Reset(PageSelect.All);
        }

        private void ClearDC_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.Main_Reset(PageSelect.DC);
        }

        private void ClearAC_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.Main_Reset(PageSelect.AC);
        }

        private void ClearMechanicaltoolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.Main_Reset(PageSelect.Mechanical);
        }

        private void onlyMechanicalPowerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.MechnicalTransducer);
        }



        #endregion Event handlers

        #region Local 

        /// <summary>
        /// Maps the stored integer to a unit. Negative means no stored choice and falls back on the
        /// culture: en-US gives Fahrenheit, anything else Celsius (e.g. -1 under de-DE gives
        /// Celsius). 0 gives Fahrenheit, 1 Celsius, 2 Kelvin, and any other value Celsius.
        /// </summary>
        private void LoadSettings()
        {
            int temperatureUnits = Perception.Sheets.MU.Properties.Settings.Default.TemperatureUnits;
            if (temperatureUnits < 0)
            { 
                if (System.Globalization.CultureInfo.CurrentCulture.Name.Equals("en-US"))
                {
                    muCalculationsControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
                }
                else
                {
                    muCalculationsControl1.TemperatureUnits = TemperatureUnits.Celsius;
                }
            }
            else if (temperatureUnits == 0)
            {
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
            }
            else if (temperatureUnits == 1)
            {
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Celsius;
            }
            else if (temperatureUnits == 2)
            {
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Kelvin;
            }
            else
            {
                muCalculationsControl1.TemperatureUnits = TemperatureUnits.Celsius;
            }
            muCalculationsControl1.MarkMissingInformation = Perception.Sheets.MU.Properties.Settings.Default.MarkMissingInformation;
            muCalculationsControl1.ShowEfficiencyResults(Perception.Sheets.MU.Properties.Settings.Default.ShowEfficiencyResults);
        }

        /// <summary>
        /// Settings are applied on Load rather than in Construct, after the designer defaults such
        /// as Kelvin have been set.
        /// </summary>
        private void SheetControl_Load(object sender, EventArgs e)
        {
            this.LoadSettings();
        }

        /// <summary>
        /// Stores the unit as its enum value cast to int. ShowEfficiencyResults is not written
        /// here; the efficiency-changed handler saves it.
        /// </summary>
        private void SaveSettings()
        {
            int x = (int)muCalculationsControl1.TemperatureUnits;

            Perception.Sheets.MU.Properties.Settings.Default.TemperatureUnits = x;
            Perception.Sheets.MU.Properties.Settings.Default.MarkMissingInformation = muCalculationsControl1.MarkMissingInformation;
            Perception.Sheets.MU.Properties.Settings.Default.Save();

        } 

        #endregion Local

        #region Form Event Handlers
 
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox frm = new AboutBox();
            frm.ShowDialog(this);        
        }

        /// <summary>
        /// Returns the Version number based on the last build date
        /// </summary>
        /// <param name="VersionNumber"></param>
        /// <param name="VersionDate"></param>
        /// <returns></returns>
        public bool GetVersionNumber(out string VersionNumber, out string VersionDate)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                //Get assembly name
                AssemblyName assemblyName = assembly.GetName();
                Version ver = assemblyName.Version;
                VersionNumber = ver.Major.ToString() + "." + ver.Minor.ToString();
                string bString = ver.Build.ToString();
                // The build number is read as YYDDD: the first two digits are the year after 2000
                // and the next three are the day of the year. A build with fewer than five digits
                // makes Substring throw, and the method then returns false.
                string yString = bString.Substring(0, 2);


                int result = 0;
                if (!int.TryParse(yString, out result))
                    result = DateTime.Now.Year;
                else
                {
                    result = 2000 + result;
                }
                // A day part that does not parse becomes 0, which AddDays(-1) turns into 31
                // December of the previous year.
                string dString = bString.Substring(2, 3);
                int value = 0;
                if (!int.TryParse(dString, out value))
                    value = 0;

                // Example: build 24045 gives year 2024 and day 45, so 1 January plus 44 days is 14
                // February, formatted as "14 02 2024".
                DateTime dt = new DateTime(result, 1, 1).AddDays(value - 1);
                VersionDate = dt.ToString("dd MM yyyy");

                return true;
            }
            catch (Exception)
            {
                // Both out values are cleared on failure so that callers never read unassigned
                // text.
                VersionNumber = string.Empty;
                VersionDate = string.Empty;

            }

            return false;
        }

        #endregion Form Event Handlers


        /// <summary>
        /// All four Load samples items share this handler; the clicked item is passed on as sender
        /// so that DoLoadSample can tell which set to load.
        /// </summary>
        private void LoadAllSamplesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.DoLoadSample(sender);
        }

        /// <summary>
        /// Keeps the inner control 20 pixels narrower than the sheet, e.g. a width of 1322 gives
        /// 1302.
        /// </summary>
        private void SheetControl_SizeChanged(object sender, EventArgs e)
        {
            muCalculationsControl1.Width = this.Width - 20;
        }


        #region Interface IMU

        /// <summary>
        /// The IMU members are implemented explicitly, so they can be called only through an IMU
        /// reference; each one returns the inner control's result unchanged.
        /// </summary>
        bool IMU.DoCalculations(PageSelect pageSelect)
        {
            return muCalculationsControl1.DoCalculations(pageSelect);
        }

        bool IMU.GetPowerResults(PageSelect pageSelect, out double P, out double PRange, out double u, out double w)
        {
            return muCalculationsControl1.GetPowerResults(pageSelect, out P, out PRange, out u, out w);

        }
        bool IMU.LoadTestData(PageSelect pageSelect, string testData)
        {
            return muCalculationsControl1.LoadTestData(pageSelect, testData);
        }


        /// <summary>
        /// Returns the results of efficiency tests
        /// </summary>
        /// <param name="efficiencyType"></param>
        /// <param name="P1">Power associated with input measurement in W</param>
        /// <param name="P2">Power associated with output measurement in W</param>
        /// <param name="efficiency">Ratio as percent</param>
        /// <param name="u">Uncertainty in %</param>
        /// <param name="w">Uncertainty range in +/- %</param>
        /// <returns></returns>
        bool IMU.GetEfficiencyResults(EfficiencyType efficiencyType, out double P1, out double P2, out double efficiency, out double u, out double w)
        {
            return muCalculationsControl1.GetEfficiencyResults(efficiencyType, out P1, out P2, out efficiency, out u, out w);
        }
        #endregion Interface IMU

        /// <summary>
        /// Passes true with the Recorder category, while the three "Only ..." items pass false with
        /// their own transducer category.
        /// </summary>
        private void allToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(true, DocCategory.Recorder);
        }

        private void onlyCurrentTransducerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.CurrentTransducer);
        }

        private void onlyVoltageTransducersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.Voltagetransducer);
        }

        private void onlyMechanicalTransducersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.useDataSheetsCommand(false, DocCategory.MechnicalTransducer);
        }

        private void quickStartGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string result;
            // When the PDF cannot be opened, the message returned through result is shown as a
            // warning.
            if (!MUHelper.OpenSetupPDF("Perception_MU_QuickStartGuide.pdf", out result))
            {
                MessageBox.Show(this, result, "Show Quick Start Guide", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }        
        }

        /// <summary>
        /// The toolbar button and the menu item both invert the inner control's current
        /// EfficiencyVisible, so each click flips the state.
        /// </summary>
        private void toolStripButtonShowEfficiencyResults_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.ShowEfficiencyResults(!muCalculationsControl1.EfficiencyVisible);
        }

        private void toolStripMenuItemShowEfficiency_Click(object sender, EventArgs e)
        {
            muCalculationsControl1.ShowEfficiencyResults(!muCalculationsControl1.EfficiencyVisible);
        }

        /// <summary>
        /// Persists the new visibility, then updates both entry points together. While the results
        /// are visible they show the disabled image and "Hide"; otherwise they show the normal
        /// image and "Show". splitterControl1.UpStatus is set to the same state.
        /// </summary>
        private void muCalculationsControl1_OnShowEfficiencyResultsChanged(object sender, EventArgs e)
        {
            Perception.Sheets.MU.Properties.Settings.Default.ShowEfficiencyResults = muCalculationsControl1.EfficiencyVisible;

            if (muCalculationsControl1.EfficiencyVisible)
            {
                this.toolStripButtonShowEfficiencyResults.Image = Resources.efficiencyDisabled16x16;
                this.toolStripMenuItemShowEfficiency.Image = Resources.efficiencyDisabled16x16;
               
                this.toolStripButtonShowEfficiencyResults.Text = "Hide Efficiency Results";
                this.toolStripMenuItemShowEfficiency.Text = "Hide Efficiency Results";
                muCalculationsControl1.splitterControl1.UpStatus = true;
            }
            else
            {
                this.toolStripButtonShowEfficiencyResults.Image = Resources.efficiency16x16;
                this.toolStripMenuItemShowEfficiency.Image = Resources.efficiency16x16;
                this.toolStripButtonShowEfficiencyResults.Text = "Show Efficiency Results";
                this.toolStripMenuItemShowEfficiency.Text = "Show Efficiency Results";

                muCalculationsControl1.splitterControl1.UpStatus = false;

            }
            Perception.Sheets.MU.Properties.Settings.Default.Save();

            // The host holds the item arrays returned by GetDynamicMenu and GetDynamicToolBar, so
            // it is asked to rebuild them so that the new text and images appear there.
            OnRebuildDynamicMenuRequested(EventArgs.Empty);
            OnToolItemsUpdated(EventArgs.Empty);
        }
    }
}

/*
 * Builds the Sensors sheet's layout and keeps its sections in step with the tree selection. Both
 * constructors run Construct, which hands the one tree to every side bar, docks the side bars
 * left, the sections right and the tree into the rest, and hooks up the handlers. Changing the
 * selection first applies pending edits (BeforeSelect) and then loads the newly selected sensor
 * (AfterSelect). Two flags shared by the change handlers, ShowSensor and ApplyChanges record which
 * section was edited, so only that section is applied. The import button opens a modal import
 * window and rebuilds the tree once it closes.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls.NavigatorTrees;
using Perception.SensorImporter;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Properties;
using Perception.Sheets.Sensors.Sections;
using Perception.Sheets.Sensors.SideBarControls;

namespace Perception.Sheets.Sensors
{
    /// <summary>
    /// The Sensors sheet: the sensor tree of the open databases between the side bars (search, new sensor,
    /// database, measurement channel) and the sections of the selected sensor (general info, transducer).
    /// </summary>
    [SheetInfoRetriever(typeof(SensorsSheetInfoRetriever))]
    [SheetInformationProvider(typeof(SensorsSheetInfoProvider))]
    public class SensorsSheet : SheetBase
    {
        /// <summary>
        /// Set by the GeneralInfo change event; while it is true, ApplyChanges calls
        /// GeneralInfo.Apply. ShowSensor and ApplyChanges clear it, and m_bTransducerChanged works
        /// the same way for the transducer section.
        /// </summary>
        private bool m_bGeneralInfoChanged;
        private bool m_bTransducerChanged;
        /// <summary>
        /// The one tree every side bar gets in Construct; Fill docking gives it whatever space the
        /// two docked panels leave.
        /// </summary>
        internal readonly SensorsTree Tree = new SensorsTree { Dock = DockStyle.Fill };
        internal readonly Search SearchBar = new Search { Dock = DockStyle.Top };
        internal readonly SideBarControls.Sensors SensorsBar = new SideBarControls.Sensors { Dock = DockStyle.Top };
        internal readonly DataBase DataBaseBar = new DataBase { Dock = DockStyle.Top };
        internal readonly MeasurementChannel ChannelBar = new MeasurementChannel { Dock = DockStyle.Top };
        internal readonly GeneralInfoUserControl GeneralInfo = new GeneralInfoUserControl { Dock = DockStyle.Top };
        internal readonly TransducerCharacteristicsUserControl Transducer = new TransducerCharacteristicsUserControl { Dock = DockStyle.Fill };
        /// <summary>
        /// Sits in the side bar between the database bar and the channel bar; its Text becomes the
        /// title of the import window.
        /// </summary>
        private readonly Button m_btnImport = new Button { Dock = DockStyle.Top, Height = 32, Image = Resources.sensdbtask_importCSV_icon_26x26 };

        public SensorsSheet()
        {
            // Both constructors share Construct, so a sheet restored from serialization gets the
            // same controls and handlers as a new one.
            Construct();
        }

        /// <summary>
        /// The base constructor runs first, so the name check in Construct sees whatever UserName
        /// the base holds by then.
        /// </summary>
        protected SensorsSheet(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Construct();
        }

        private void Construct()
        {
            // Keeps a name the sheet already has; only a null or empty name is replaced by the
            // resource name.
            if (string.IsNullOrEmpty(UserName))
                UserName = Resources.IDS_SHEETNAME;
            SearchBar.SetSensorsTree(Tree);
            SensorsBar.SetSensorsTree(Tree);
            DataBaseBar.SetSensorsTree(Tree);
            ChannelBar.SetSensorsTree(Tree);
            // The transducer section reads its measurement channel from the channel bar, which is
            // itself bound to the tree.
            Transducer.SetMeasurementChannelSource(ChannelBar);
            var sideBar = new Panel { Dock = DockStyle.Left, Width = 220, AutoScroll = true };
            // WinForms docks controls from the last one added to the first, so the bars stack top
            // to bottom as search, sensors, database, import button, channel.
            sideBar.Controls.AddRange(new Control[] { ChannelBar, m_btnImport, DataBaseBar, SensorsBar, SearchBar });
            var sections = new Panel { Dock = DockStyle.Right, Width = 480, AutoScroll = true };
            // Added last, GeneralInfo docks first and takes the top; Transducer fills the space
            // below it.
            sections.Controls.AddRange(new Control[] { Transducer, GeneralInfo });
            // The Fill control must dock last to take the remainder, so Tree comes first here and
            // sideBar, added last, docks left first.
            Controls.AddRange(new Control[] { Tree, sections, sideBar });
            // BeforeSelect runs before AfterSelect, so edits reach the old sensor before the
            // sections load the new one.
            Tree.BeforeSelect += Tree_BeforeSelect;
            Tree.AfterSelect += Tree_AfterSelect;
            GeneralInfo.SensorInformationChanged += GeneralInfo_SensorInformationChanged;
            Transducer.SensorInformationChanged += Transducer_SensorInformationChanged;
            m_btnImport.Click += btnImport_Click;
            // Starts with empty sections and both flags cleared.
            ShowSensor(null);
        }

        /// <summary>Writes the edits of the sensor shown to it before another node is shown.</summary>
        private void Tree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The event is never cancelled, so the selection always moves, whether or not Apply
            // succeeded.
            ApplyChanges();
        }

        /// <summary>Shows the sensor of the selected node in the sections (none for a group or database).</summary>
        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Group and database nodes are not SensorNode, and a SensorNode whose Sensor is not a
            // Sensor also gives null; both leave the sections empty.
            var node = e.Node as SensorNode;
            ShowSensor(node == null ? null : node.Sensor as Sensor);
        }

        private void ShowSensor(Sensor sensor)
        {
            GeneralInfo.SetCurrentSensor(sensor);
            Transducer.SetCurrentSensor(sensor, true);
            // Loading the sensor into the sections raises their change events too.
            m_bGeneralInfoChanged = m_bTransducerChanged = false;
        }

        /// <summary>Writes the edits made in the sections to the sensor shown; its database stores them.</summary>
        internal void ApplyChanges()
        {
            // Applies only the sections that raised a change since the last show or apply, then
            // clears both flags so a second call does nothing.
            if (m_bGeneralInfoChanged)
                GeneralInfo.Apply();
            if (m_bTransducerChanged)
                Transducer.Apply();
            m_bGeneralInfoChanged = m_bTransducerChanged = false;
        }

        private void GeneralInfo_SensorInformationChanged()
        {
            m_bGeneralInfoChanged = true;
        }

        private void Transducer_SensorInformationChanged()
        {
            m_bTransducerChanged = true;
        }

        /// <summary>Shows the sensor import screen in a window of its own.</summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            // ShowDialog with this as owner blocks until the window closes; the using disposes the
            // window afterwards.
            using (var form = new Form { Text = m_btnImport.Text, Size = new Size(900, 600), StartPosition = FormStartPosition.CenterParent })
            {
                var importForm = new SensorImportForm { Dock = DockStyle.Fill };
#pragma warning disable CS0618
                importForm.Initialize(ProgramProvider.Program);
#pragma warning restore CS0618
                // A close request from the import screen closes the host window, which ends
                // ShowDialog.
                importForm.OnCloseRequested += (s, args) => form.Close();
                form.Controls.Add(importForm);
                form.ShowDialog(this);
            }
            // Runs after the dialog returns, however the import ended, so the tree is rebuilt from
            // the databases.
            Tree.RefreshTree();
        }

        public override Icon Icon
        {
            get { return Resources.SheetSensors; }
        }

        /// <summary>
        /// Tells the host that Delete is available; DeleteActiveItem deletes only when the selected
        /// node is a SensorNode and otherwise does nothing.
        /// </summary>
        public override bool DeleteActiveItemSupported
        {
            get { return true; }
        }

        /// <summary>Deletes the selected sensor.</summary>
        public override void DeleteActiveItem()
        {
            (Tree.SelectedNode as SensorNode)?.Delete();
        }
    }
}

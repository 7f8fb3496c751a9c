/*
 * Shows the setpoints of the "Active" collection as a sorted name list in a combo box and passes
 * the chosen identifier to a table view and a map view. The constructor builds a sorted snapshot
 * of that collection and fills the combo from it, and the combo's item order must match the
 * snapshot because selection is looked up by index. The snapshot is rebuilt when the collection
 * reports a change or a recording with reference name "Active" is opened, and it is cleared when
 * such a recording is closed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using Perception.Components;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;

namespace Perception.Sheets.PowerWizard.Controls
{
    internal partial class SetpointsEditorControl : UserControl
    {
        /// <summary>
        /// Identifier the user last picked; stays empty until a pick, so refills fall back to the
        /// first entry.
        /// </summary>
        private string selectedSetpointIdentifier = string.Empty;
        /// <summary>
        /// Sorted copy of the active setpoints, not the live collection; the combo's items are
        /// added in this same order.
        /// </summary>
        private ReadOnlyObservableCollection<ISetpoints> _activeSetpoints;
        private IRecordingManager _recordingManager;

        public SetpointsEditorControl()
        {
            InitializeComponent();
            // Syncs the toggle with the designer's panel state before any handler relies on it.
            cbMapVisible.Checked = !splitContainer.Panel1Collapsed;
            GetActiveSetpoints();
            FillActiveSetpoints();
            // all modifications should be done in SetpointsEditor
            if (setpointTable != null)
            {
                new ComponentBuilder(setpointTable).WithRestrictions().WithOptions(false, false);
            }
            if (setpointMap != null)
            {
                new ComponentBuilder(setpointMap).WithRestrictions().WithOptions(false, false);
            }
            setpointTable.EditMode = true;
            setpointTable.PropertiesEnabled = true;
            setpointTable.HeaderVisible = true;
            setpointTable.SetpointsIdentifierEnabled = false;
            setpointMap.PropertiesEnabled = true;
            setpointMap.HeaderVisible = true;
            setpointMap.SetpointsIdentifierEnabled = false;
            setpointMap.InfoVisible = false;
            IPWSetpointMapSetup mapSetup = setpointMap;
            mapSetup.ShowPoints = true;
            mapSetup.IsoLinesType = EditorIsoLinesType.None;
            // Rebuilds the list whenever the active collection raises a property change.
            _activeSetpoints.HookPropertyChanged(ActiveSetpointsChanged);
            _recordingManager = RecordingManagerFactory.Create();
            _recordingManager.RecordingOpenend += RecordingManager_RecordingOpenend;
            _recordingManager.RecordingClosed += RecordingManager_RecordingClosed;
            Disposed += SetpointsEditorControl_Disposed;
        }

        /// <summary>
        /// Walks every collection with no early exit, so if several are named "Active" the last one
        /// wins. If none is found, the previous snapshot is kept unchanged.
        /// </summary>
        private void GetActiveSetpoints()
        {
            ReadOnlyObservableCollection<ISetpoints> activeSetpoints = null;
            ReadOnlyObservableCollection<ISetpointsCollection> collections = SetpointsCollectionManager.Instance.SetpointsCollections;
            foreach (var setpointsCollection in collections)
            {
                if (string.Equals(setpointsCollection.ReferenceName, "Active"))
                {
                    activeSetpoints = setpointsCollection.Setpoints;
                }
            }
            if (activeSetpoints != null)
            {
                // Sorts by identifier, ordinal and case-insensitive: "b", "A", "c" becomes "A",
                // "b", "c".
                _activeSetpoints = new ReadOnlyObservableCollection<ISetpoints>(new ObservableCollection<ISetpoints>(activeSetpoints.OrderBy(x => x.Identifier, StringComparer.OrdinalIgnoreCase).ToList()));
            }
        }

        private void FillActiveSetpoints()
        {
            cmbSetpoints.Items.Clear();
            if (_activeSetpoints != null)
            {
                foreach (var setpoints in _activeSetpoints)
                {
                    cmbSetpoints.Items.Add(setpoints.Identifier);
                }
                // On a first fill the first sorted entry is selected; otherwise the previous pick
                // is reapplied so a refresh does not change the user's choice.
                if (_activeSetpoints.Count > 0 && string.IsNullOrEmpty(selectedSetpointIdentifier))
                {
                    UpdateSelectedItem(_activeSetpoints[0].Identifier);
                }
                else
                {
                    UpdateSelectedItem(selectedSetpointIdentifier);
                }
            }
        }

        private void cbMapVisible_CheckedChanged(object sender, EventArgs e)
        {
            splitContainer.Panel1Collapsed = !cbMapVisible.Checked;
            UpdateImage(!cbMapVisible.Checked);
        }

        /// <summary>
        /// Resets to the original icon first so a repeated hide does not fade an already faded
        /// image; the faded copy is shown only while the map is hidden.
        /// </summary>
        private void UpdateImage(bool bUpdateImage)
        {
            cbMapVisible.BackgroundImage = Perception.PowerWizard.Properties.Resources.Heatmap_32x32;
            if (bUpdateImage)
            {
                Bitmap bitmap = BitmapCreator.CreateClearBitmap(cbMapVisible.BackgroundImage,
                    600f);
                ImageAttributes attr = BitmapCreator.CreateTransparencyAttributes(180);
                BitmapCreator.TransformBitmap(cbMapVisible.BackgroundImage, bitmap, attr);
                cbMapVisible.BackgroundImage = bitmap;
            }
        }

        /// <summary>
        /// Keeps the combo, table and map on one identifier; assigning SelectedItem can raise
        /// SelectedIndexChanged, which calls back here with the same value.
        /// </summary>
        private void UpdateSelectedItem(string selectedItem)
        {
            cmbSetpoints.SelectedItem = selectedItem;
            ((IPWSetpointTableSetup)setpointTable).SetpointsIdentifier = selectedItem;
            ((IPWSetpointMapSetup)setpointMap).SetpointsIdentifier = selectedItem;
        }

        private void CmbSetpoints_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            int index = cmb.SelectedIndex;
            // Clearing the items leaves index -1, which is ignored here.
            if (index < 0 || _activeSetpoints == null)
            {
                return;
            }
            // Valid only because the combo's items mirror the snapshot's order.
            selectedSetpointIdentifier = _activeSetpoints[index].Identifier;
            UpdateSelectedItem(_activeSetpoints[index].Identifier);
        }

        protected void SetpointsEditor_Load(object sender, EventArgs e)
        {
            // Falls back to the first entry when the remembered identifier is not among the loaded
            // items.
            if (_activeSetpoints != null && _activeSetpoints.Count > 0 && !cmbSetpoints.Items.Contains(selectedSetpointIdentifier))
            {
                UpdateSelectedItem(_activeSetpoints[0].Identifier);
            }
        }

        private void SetpointsEditorControl_Disposed(object sender, EventArgs e)
        {
            _activeSetpoints.UnhookPropertyChanged(ActiveSetpointsChanged);
        }

        private void ActiveSetpointsChanged(object sender, PropertyChangedEventArgs e)
        {
            GetActiveSetpoints();
            FillActiveSetpoints();
        }

        private void RecordingManager_RecordingClosed(string fileName, string referenceName)
        {
            if (string.Equals(referenceName, "Active"))
            {
                // Clearing the items drops the selection; the index handler then returns early
                // because the index is -1.
                cmbSetpoints.Items.Clear();
                _activeSetpoints = null;
            }
        }

        private void RecordingManager_RecordingOpenend(string fileName, string referenceName)
        {
            if (string.Equals(referenceName, "Active"))
            {
                GetActiveSetpoints();
                FillActiveSetpoints();
            }
        }
    }
}

#region Using directives

using System;
using System.Windows.Forms;
using Perception.Controls.NavigatorTrees;
using PerceptionCommon;
using Perception;
using Perception.Common;

#endregion

namespace Perception.Sheets.Sensors.SideBarControls {
	/// <summary>
	/// Implementation of the Channel selector component
	/// </summary>
	internal partial class MeasurementChannel : UserControl {
		#region Members

		protected SensorsTree m_SensorsTree = null;		

		#endregion

        /// <summary>
        /// Initializes a new instance of the MeasurementChannel class. 
        /// </summary>
		public MeasurementChannel() {
			InitializeComponent();
		}

        /// <summary>
        /// Get the channel selected.
        /// Will check if a channel is select and if not ask the user 
        /// first select a channel else give him the option not to do any
        /// analysis. The only problem is that at this point we are not in 
        /// context of the Data Engine so we can only give the Ok option
        /// for a message box.
        /// </summary>
        /// <returns>the selected channel</returns>
		internal object GetChannel() {
			// With no channel selected, a warning is shown with only an OK button, and any other
			// result returns null. After OK, SelectChannel runs and whatever it leaves selected is
			// returned, which can still be null.
			if (channelSelector.SelectedChannel == null) {
				// The message resource takes the newline as its first format argument.
				string message = String.Format(Properties.Resources.IDS_NO_MEAS_CHANNEL_MESSAGE, Environment.NewLine);
				DialogResult dres = PerceptionMessageBox.Show(this, message, Properties.Resources.IDS_NO_MEAS_CHANNEL_CAPTION, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				if (dres != DialogResult.OK) {
					return null;
				}
				channelSelector.SelectChannel();
			}
			return channelSelector.SelectedChannel;
		}

        /// <summary>
        /// Sets the sensor tree from which to take channels.
        /// </summary>
        /// set the sensors tree to use.
        internal void SetSensorsTree(SensorsTree sensorstree) {
            // Unhooking first keeps the old tree's selection changes from resetting this selector.
            UnhookTree(m_SensorsTree);
            m_SensorsTree = sensorstree;

            ResetSelectedChannel();
            HookTree(m_SensorsTree);
        }

		/// <summary>
		/// Resets the selected channel to null.
		/// </summary>
		private void ResetSelectedChannel() {
			// BeginInvoke needs a window handle, so calls made before the handle exists are
			// dropped. The filter is then only set on the next selection.
			if (IsDisposed || !IsHandleCreated)
				return;

			if (InvokeRequired) {
				BeginInvoke(new MethodInvoker(ResetSelectedChannel));
				return;
			}

			channelSelector.SelectedChannel = null;
			// The selection is cleared before the filter changes, so a channel picked for the
			// previous sensor does not carry over.
			channelSelector.Filter = GetAmpMode(m_SensorsTree != null ? m_SensorsTree.SelectedNode as SensorNode : null);
		}

        /// <summary>
        /// Retrieves the amplifier mode of the sensor node.
        /// </summary>
        /// <param name="sensorNode">the sensor node</param>
        /// <returns>Amplifier type</returns>
        private AmplifierType GetAmpMode(SensorNode sensorNode) {
            // This value is returned when no sensor node or sensor is selected, and it is passed
            // to the filter unchanged.
            AmplifierType type = (AmplifierType)(-1);
            if (sensorNode == null)
                return type;

            // Retrieve the sensor.
            ISensor sensor = sensorNode.Sensor;
            if (sensor == null)
                return type;

            // Retrieve the amplifier.
			type = sensor.SupportedAmplifierTypes;

            // Return the amplifier mode.
            return type;
        }

        /// <summary>
        /// hook events on tree
        /// </summary>
        /// <param name="sensorstree">the sensors tree</param>
        private void HookTree(SensorsTree sensorstree) {
            if (sensorstree == null) {
                return;
            }

            sensorstree.AfterSelect += new TreeViewEventHandler(sensorstree_AfterSelect);
        }

        /// <summary>
        /// unhook events on tree
        /// </summary>
        /// <param name="sensorstree">the sensors tree</param>
        private void UnhookTree(SensorsTree sensorstree) {
            if (sensorstree == null) {
                return;
            }
            sensorstree.AfterSelect -= new TreeViewEventHandler(sensorstree_AfterSelect);
        }

		/// <summary>
		/// Event handler for tree node selection
		/// </summary>
		/// <param name="sender">tree</param>
		/// <param name="e">Mouse clicked flag</param>
		private void sensorstree_AfterSelect(object sender, TreeViewEventArgs e) {
			ResetSelectedChannel();
		}

        #region Dispose

        /// <summary>
        /// Clean up any resource being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                UnhookTree(m_SensorsTree);

                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
	}
}

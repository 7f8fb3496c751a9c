#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.SensorManagement;
using Perception.Controls.NavigatorTrees;
using PerceptionCommon;
using Perception;

#endregion

namespace Perception.Sheets.Sensors.SideBarControls {
	internal partial class DataBase : UserControl, IRestrictions {

        #region Members

        private SensorManager m_SensorManager;
        protected SensorsTree m_SensorsTree = null;
		private RestrictionsType m_Restrictions;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the DataBase class. 
		/// </summary>
		public DataBase() { 			
			InitializeComponent();

			m_SensorManager = SensorManager.Instance;
			// Might be null in design time
			if (m_SensorManager == null) {				
				return;
			}

			// The manager outlives this control, so Dispose removes this subscription. Otherwise
			// the manager would keep calling into the control after it is gone.
			m_SensorManager.DatabaseCollectionChanged +=new SensorManager.DatabaseCollectionChangedDelegate(m_SensorManager_DatabaseCollectionChanged);
			// The panel stays disabled while a database is loading. The collection-changed handler
			// and OnHandleCreated keep it in step afterwards.
			this.Enabled = !m_SensorManager.LoadingDB;

			InitImages();
			SetButtonStates(null);
		}

        /// <summary>
        /// Set to the SensorsTree that this task pane will use as the source of  
        /// sensors/channels to act upon. 
        /// </summary>
        /// <param name="sensorstree">the sensors tree</param>
        internal void SetSensorsTree(SensorsTree sensorstree) {
            // The old tree is unhooked before the field changes. Otherwise its AfterSelect and
            // MouseUp would still reach this control and set the buttons from the new tree's
            // selection.
            UnhookTree(m_SensorsTree);
            m_SensorsTree = sensorstree;
            if (sensorstree != null) {
                SetButtonStates(m_SensorsTree.SelectedNode);
            } else {
                SetButtonStates(null);
            }
            HookTree(m_SensorsTree);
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
            // MouseUp also refreshes the buttons. This covers clicks that leave the selection
            // unchanged and so raise no AfterSelect.
            sensorstree.MouseUp += new MouseEventHandler(sensorstree_MouseUp);
            sensorstree.SensorVisibilityChanged += new SensorsTree.SensorVisibilityDelegate(UpdateShowAllSensorButtonStatus);
            sensorstree.SensorSortingMethodChanged += new SensorsTree.SensorSortingMethodDelegate(UpdateSortingMethodButtonStatus);
            sensorstree.SensorDatabaseViewChanged += new SensorsTree.SensorDatabaseViewDelegate(UpdateDatabaseViewButtonStatus);
        }

        /// <summary>
        /// unhook events on tree
        /// </summary>
        /// <param name="sensorstree">the sensors tree</param>
        private void UnhookTree(SensorsTree sensorstree) {
            if (sensorstree == null) {
                return;
            }

            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            sensorstree.AfterSelect -= new TreeViewEventHandler(sensorstree_AfterSelect);
            sensorstree.MouseUp -= new MouseEventHandler(sensorstree_MouseUp);
            sensorstree.SensorVisibilityChanged -= new SensorsTree.SensorVisibilityDelegate(UpdateShowAllSensorButtonStatus);
            sensorstree.SensorSortingMethodChanged -= new SensorsTree.SensorSortingMethodDelegate(UpdateSortingMethodButtonStatus);
            sensorstree.SensorDatabaseViewChanged -= new SensorsTree.SensorDatabaseViewDelegate(UpdateDatabaseViewButtonStatus);
        }

        /// <summary>
        /// Event handler for tree node selection
        /// </summary>
        /// <param name="sender">tree</param>
        /// <param name="e">Mouse clicked flag</param>
        private void sensorstree_MouseUp(object sender, MouseEventArgs e) {
            SetButtonStates(m_SensorsTree.SelectedNode);
        }

        /// <summary>
        /// Fired from the tree whenever we go from one node to another.
        /// </summary>
        /// <param name="sender">the nav bar</param>
        /// <param name="e">event args</param>
        private void sensorstree_AfterSelect(object sender, TreeViewEventArgs e) {
            SetButtonStates(e.Node);
        }

        /// <summary>
        /// Event handler for database collection changed
        /// </summary>
        /// <param name="database">the database</param>
        void m_SensorManager_DatabaseCollectionChanged(ISensorDatabase database) {
            // The handle check comes first because BeginInvoke throws when no window handle
            // exists. A disposed control is left alone. Changes ignored here are picked up again
            // in OnHandleCreated.
            if ((IsDisposed) || !IsHandleCreated)
                return;

            // The manager may raise this from another thread. BeginInvoke queues the call on the
            // UI thread without making that thread wait.
            if (InvokeRequired) {
                BeginInvoke(new SensorManager.DatabaseCollectionChangedDelegate(m_SensorManager_DatabaseCollectionChanged), database);
                return;
            }

			if (m_SensorManager.LoadingDB) {
				this.Enabled = false;
			}
			else {
				this.Enabled = true;
			}
        }

		/// <summary>
		/// Create the Handle.
		/// </summary>
		/// <param name="e">The EventArgs.</param>
		protected override void OnHandleCreated(EventArgs e) {	
			// Resyncs with the loading state, because collection changes raised before the handle
			// existed were ignored.
			base.OnHandleCreated(e);
			if (m_SensorManager != null) {
				this.Enabled = !m_SensorManager.LoadingDB;
			}
		}

		#endregion	

		#region Event Handling

		/// <summary>
		/// Event handler for mouse hoovered.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The EventArgs</param>
		private void Radio_MouseEnter(object sender, EventArgs e) {
			RadioButton radioButton = sender as RadioButton;

			if (radioButton == null) {
				return;
			}

			if (radioButton.ImageList == null) {
				return;
			}

			// The image list holds the normal images in its first half and the hover images at the
			// same positions in its second half. For example, with 8 images, index 2 becomes 6.
			// Enter and leave must stay paired, or the index drifts out of range.
			radioButton.ImageIndex += radioButton.ImageList.Images.Count/2;
		}

		/// <summary>
		/// Event handler for mouse leave.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The EventArgs</param>
		private void Radio_MouseLeave(object sender, EventArgs e) {
			RadioButton radioButton = sender as RadioButton;

			if (radioButton == null) {
				return;
			}

			if (radioButton.ImageList == null) {
				return;
			}
	
			radioButton.ImageIndex -= radioButton.ImageList.Images.Count/2;
		}

		/// <summary>
		/// Event handler for open database button clicked.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The EventArgs</param>
		private void btnOpenUserDatabase_Click(object sender, EventArgs e) {			
			OpenDatabase();
		}

		/// <summary>
		/// Event handler for save database button clicked.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The EventArgs</param>
		private void btnSaveDatabase_Click(object sender, EventArgs e) {
			SaveDatabase();
		}
    
        /// <summary>
        /// Event handler for delete sensor button clicked.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void btnDeleteSensor_Clicked(object sender, EventArgs e) {
            SensorNode node = GetActiveTreeNode() as SensorNode;
            if (node == null) {
                return;
            }
            node.Delete();
        }

        /// <summary>
        /// Event handler for add group button clicked.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void btnAddGroup_Clicked(object sender, EventArgs e) {
            TreeNode node = GetActiveTreeNode();
            SensorGroupNode groupNode;
            if (node is SensorNode) {
                // With a sensor selected, the new group goes into the sensor's parent group. If
                // that parent is not a group node, nothing is added.
                groupNode = ((SensorNode)node).Parent as SensorGroupNode;
            } else {
                groupNode = node as SensorGroupNode;
            }
            if (groupNode == null) {
                return;
            }
            groupNode.AddNewGroup();
        }

        /// <summary>
        /// Event handler for remove group button clicked.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void btnRemoveGroup_Clicked(object sender, EventArgs e) {
            SensorGroupNode node = GetActiveTreeNode() as SensorGroupNode;
            if (node == null) {
                return;
            }
            node.Delete();
        }

        /// <summary>
        /// Event handler for duplicate sensors button clicked.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void btnDuplicate_Click(object sender, EventArgs e) {
            SensorNode node = GetActiveTreeNode() as SensorNode;
            if (node == null) {
                return;
            }
            node.DuplicateSensor();
        }

        /// <summary>
        /// When "Show All Sensors" button is pressed, set the tree
        /// control to show all sensors and sensor groups in the database
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void cbShowAllSensors_Click(object sender, EventArgs e) {
            if (m_SensorsTree == null) {
                return;
            }

            // The tree's value is toggled and copied back, so the check box always shows what the
            // tree holds, whatever the box's own click toggling did.
            m_SensorsTree.ShowAllSensors = !m_SensorsTree.ShowAllSensors;
            cbShowAllSensors.Checked = m_SensorsTree.ShowAllSensors;
            m_SensorsTree.Focus();
        }

        private void UpdateShowAllSensorButtonStatus(bool showAllSensors) {
            if (InvokeRequired) {
                // Invoke is synchronous, so the thread raising the tree event waits until the
                // check box is updated.
                Invoke(new SensorsTree.SensorVisibilityDelegate(UpdateShowAllSensorButtonStatus), showAllSensors);
            } else {
                if (m_SensorsTree != null) {
                    cbShowAllSensors.Checked = showAllSensors;
                }
            }
        }

        /// <summary>
        /// When cbDatabaseView button is pressed, change the sensor tree display between 
        /// a flat and hierarchical view
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void cbDatabaseView_Click(object sender, EventArgs e) {
            if (m_SensorsTree == null) {
                return;
            }

            if (m_SensorsTree.DatabaseView == SensorDatabaseView.HIERARCHICAL) {
                m_SensorsTree.DatabaseView = SensorDatabaseView.FLAT;
            } else {
                m_SensorsTree.DatabaseView = SensorDatabaseView.HIERARCHICAL;
            }
			
            // Checked means flat view.
            cbDatabaseView.Checked = m_SensorsTree.DatabaseView == SensorDatabaseView.FLAT;
            m_SensorsTree.Focus();
        }

        private void UpdateSortingMethodButtonStatus(SensorSortingMethod SortingMethod) {
        }

        private void UpdateDatabaseViewButtonStatus(SensorDatabaseView databaseView) {
            if (InvokeRequired) {
                Invoke(new SensorsTree.SensorDatabaseViewDelegate(UpdateDatabaseViewButtonStatus), databaseView);
            } else {
                if (m_SensorsTree != null) {
                    cbDatabaseView.Checked = (databaseView == SensorDatabaseView.FLAT);
                }
            }
        }
		#endregion	

		#region Sensor Database Operations

		/// <summary>
		/// Opens the sensor database
		/// </summary>
		private void OpenDatabase() {
			m_SensorsTree.OpenUserDataBase();
		}

		/// <summary>
		/// Saves the sensor database
		/// </summary>
		private void SaveDatabase() {
			m_SensorsTree.SaveUserDataBase();
		}

		#endregion	
    
        #region Misc Helper Functions
    
        /// <summary>
        /// GivenTheSelected treenode determine which buttons are enabled
        /// </summary>
        /// <param name="tn">the tree node</param>
        private void SetButtonStates(TreeNode tn) {
            if (m_SensorsTree != null && tn != null) {
                // Delete needs an enabled sensor that is not FIXED, while duplicate needs only an
                // enabled sensor. Every editing button also requires IsReadWrite.
                bool isSensor = tn is SensorNode;
                bool isFixed = false;
                bool isEnabled = false;
                if (isSensor) {
                    ISensor sensor = ((SensorNode)tn).Sensor;
                    if (sensor != null) {
                        isFixed = ((sensor.Status & SensorStatus.FIXED) == SensorStatus.FIXED);
                        isEnabled = ((sensor.Status & SensorStatus.ENABLE) == SensorStatus.ENABLE);
                    }
                }
                bool isGroup = tn is SensorGroupNode;
                bool isDeleted = false;
                if (isGroup) {
					// A group node wraps a list of groups and counts as deleted if any of them has
					// DELETED. An empty list leaves it not deleted.
					List<SensorGroup> groupList = ((SensorGroupNode)tn).SensorGroup;
					foreach (SensorGroup sensorGroup in groupList) {
						isDeleted = isDeleted || (sensorGroup.Status & SensorStatus.DELETED) == SensorStatus.DELETED;
					};
                }
                bool isDatabase = tn is DataBaseNode;
                bool isReadOnly = false;
                if (isDatabase) {
                    ISensorDatabase database = ((DataBaseNode)tn).DataBase;
                    if (database != null) {
                        isReadOnly = database.ReadOnly;
                    }
                }
                bool isRoot = tn is RootSensorGroupNode;

                btnDeleteSensor.Enabled = (isSensor && !isFixed && isEnabled && IsReadWrite());
                btnDuplicate.Enabled = (isSensor && isEnabled && IsReadWrite());
                if (m_SensorsTree.DatabaseView == SensorDatabaseView.FLAT) {
                    // In flat view a group can be added from a non-fixed sensor, a non-deleted
                    // group or a writable database node, but never from the root group.
                    btnAddGroup.Enabled = ((isSensor && !isFixed) || (isGroup && !isDeleted && !isDatabase) || (isDatabase && !isReadOnly)) && !isRoot && IsReadWrite();
                    btnRemoveGroup.Enabled = (isGroup && !isDeleted && !isDatabase && !isRoot && IsReadWrite());
                } else {
                    // In hierarchical view any sensor or group node allows adding a group. Fixed,
                    // deleted and root states are not checked here.
                    btnAddGroup.Enabled = ((isSensor || isGroup) && IsReadWrite());
                    btnRemoveGroup.Enabled = (isGroup && !isDeleted && !isDatabase && !isRoot && IsReadWrite());
                }
                cbShowAllSensors.Checked = m_SensorsTree.ShowAllSensors;
            } else {
                btnAddGroup.Enabled = false;
                btnRemoveGroup.Enabled = false;
                btnDeleteSensor.Enabled = false;
                btnDuplicate.Enabled = false;
            }
			
            // Saving needs only a tree, so it stays available under the read-write restriction.
            // Opening a database does not.
            btnOpenUserDatabase.Enabled = (m_SensorsTree != null) && IsReadWrite();
            btnSaveDatabase.Enabled = (m_SensorsTree != null);
        }

        /// <summary>
        /// Initializes the images.
        /// </summary>
        private void InitImages() {
               
        }

        /// <summary>
        /// Get the currently selected node in the sensors tree.
        /// </summary>
        /// <returns>BaseNode object, or null if the tree is not initialized </returns>
        private TreeNode GetActiveTreeNode() {
            if (m_SensorsTree == null) {
                return null;
            }
            return m_SensorsTree.SelectedNode;
        }

        #endregion

        #region IRestrictions Members

        public RestrictionsType Restrictions {
            get {
                return this.m_Restrictions;
            }
            set {
                // Assigning the same value again skips recomputing the buttons.
                if (m_Restrictions == value)
                    return;
                m_Restrictions = value;
                SetRestrictions();
			}
        }

        private void SetRestrictions() {
            if (m_SensorsTree != null) {
                SetButtonStates(m_SensorsTree.SelectedNode);
            } else {
                SetButtonStates(null);
            }
        }

        private bool IsReadWrite() {
            // Only RESTRICT_READWRITE blocks editing. Any other value leaves the edit buttons
            // governed by the selected node alone.
            return m_Restrictions != RestrictionsType.RESTRICT_READWRITE;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resource being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Unhooking the tree and the manager stops these longer-lived objects from calling
                // into this control once it is disposed.
                UnhookTree(m_SensorsTree);
                m_SensorsTree = null;

                if (btnDuplicate != null && btnDuplicate.ImageList != null) {
                    btnDuplicate.ImageList.Dispose();
                    btnDuplicate.ImageList = null;
                }

				if (m_SensorManager != null) {
					m_SensorManager.DatabaseCollectionChanged -= new SensorManager.DatabaseCollectionChangedDelegate(m_SensorManager_DatabaseCollectionChanged);
				}

                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}

#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using Perception.Common;
using Perception.SensorManagement;
using PerceptionCommon;
using Perception;
using Perception.Controls.NavigatorTrees;
using Perception.Controls.Search;
using Perception.Sheets.Sensors;

#endregion

namespace Perception.Sheets.Sensors.SideBarControls {
	/// <summary>
	/// Class that implements the sensor search operations
	/// </summary>
    internal partial class Search : UserControl, ISearchControlInfoProvider{
		
		#region Members
		
        protected SensorsTree m_SensorsTree = null;	

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the Search class. 
		/// </summary>
		public Search() { 			

			InitializeComponent();

			searchControl.SearchControlInfoProvider = this;

		}

        /// <summary>
        /// Sets the sensor tree to use as the source of  
        /// sensors/channels to act upon. 
        /// </summary>
        /// set the sensors tree to use.
        internal void SetSensorsTree(SensorsTree sensorstree) {
            m_SensorsTree = sensorstree;
        }

		#endregion	

		#region Search functions
		/// <summary>
		/// Get the objects to be searched for.
		/// </summary>
		/// <param name="query">object name</param>
		/// <returns> the list of objects</returns>
		public List<ISearchControlResultObject> GetObjects(string query) {
			List<SearchObject> results = new List<SearchObject>();
			// The visibility checks below read the tree's ShowAllSensors, so without a tree the
			// result is empty.
			if (m_SensorsTree == null) { 
				return new List<ISearchControlResultObject>(results);
			}
			foreach (SensorDatabase database in SensorManager.Instance.DatabaseCollections) {                
				foreach (ISensor sensor in database.GetAllSensors()) {                    
					if (sensor.Name == null) {
						continue;
					}
					// Disabled sensors are skipped unless the tree shows all sensors. Deleted
					// sensors are skipped even then.
					if (!m_SensorsTree.ShowAllSensors && !((sensor.Status & SensorStatus.ENABLE) == SensorStatus.ENABLE)) {
						continue;
					}
					if ((sensor.Status & SensorStatus.DELETED) == SensorStatus.DELETED) {
						continue;
					}
					// Matching ignores case by upper-casing both sides. An empty query matches
					// every sensor, while GetGroups returns no groups for it.
					if (sensor.Name.ToUpper().Contains(query.ToUpper()))
						results.Add(new SearchObject(sensor));
				}
				List<SearchObject> foundGroups = GetGroups(database.Groups as SensorGroupsCollection, query);
				results.AddRange(foundGroups);
			}
			// Sensors and groups from all databases are merged and ordered by SearchObject's own
			// comparison.
			results.Sort();
			return new List<ISearchControlResultObject>(results);
		}

		/// <summary>
		/// Recursive search function
		/// </summary>
		/// <param name="sensorGroupsCollection">Collection of sensors and groups</param>
		/// <param name="query">object name</param>
		/// <returns>list of search results</returns>
		private List<SearchObject> GetGroups(SensorGroupsCollection sensorGroupsCollection, string query) {			
			List<SearchObject> results = new List<SearchObject>();
			if (sensorGroupsCollection == null ||
				sensorGroupsCollection.Count <= 0 ||
				string.IsNullOrEmpty(query)) {
				return results;
			}

			foreach (SensorGroup sensorGroup in sensorGroupsCollection) {
				// A disabled group that has subgroups is kept, so enabled groups below it are
				// still reached. It is listed itself if its name matches.
				if (!m_SensorsTree.ShowAllSensors && !((sensorGroup.Status & SensorStatus.ENABLE) == SensorStatus.ENABLE) && !((sensorGroup.Status & SensorStatus.HAS_SUB_GROUPS) == SensorStatus.HAS_SUB_GROUPS)) {
					continue;
				}
				if (sensorGroup.Name.ToUpper().Contains(query.ToUpper()))
					results.Add(new SearchObject(sensorGroup));
				// Subgroups are searched whether or not this group matched. The recursion goes as
				// deep as the groups are nested.
				if (sensorGroup.Groups != null) {
					results.AddRange(GetGroups(sensorGroup.Groups as SensorGroupsCollection, query));
				}
			}
			return results;
		}

		/// <summary>
		/// Sets the selected object
		/// </summary>
		public ISearchControlResultObject SelectedObject {
			set {
				if (m_SensorsTree == null) {
					return;
				}
				SearchObject selected = value as SearchObject;
				if (selected == null) {
					return;
				}
				selected.SelectInTree(m_SensorsTree);
			}
		}

		/// <summary>
		/// Sets the selected object
		/// </summary>
		public ISearchControlResultObject SelectedListObject {
			set {				
				SelectedObject = value;
			}
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resource being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
	}
}

using System.Collections.Generic;
using System.Windows.Forms;
using Perception.SensorManagement;
using PerceptionCommon;

namespace Perception.Controls.NavigatorTrees
{
    /// <summary>A group of the sensor tree: one group, or in the flat view the groups of that name in all databases.</summary>
    public class SensorGroupNode : TreeNode
    {
        public SensorGroupNode(string text, List<SensorGroup> groups) : base(text)
        {
            SensorGroup = groups;
        }

        public List<SensorGroup> SensorGroup { get; private set; }

        /// <summary>The group new sensors and groups go into: the first writable one.</summary>
        protected virtual ISensorGroup TargetGroup
        {
            get
            {
                foreach (SensorGroup group in SensorGroup)
                    if (group.SensorDatabase == null || !group.SensorDatabase.ReadOnly)
                        return group;
                return null;
            }
        }

        /// <summary>Creates a sensor of the type (a voltage or current sensor of the given kind) in the group and selects it.</summary>
        public void AddNewSensor(SensorType sensorType, object subtype)
        {
            ISensorGroup group = TargetGroup;
            if (group == null)
                return;
            ISensor sensor = SensorManager.Instance.CreateSensor(sensorType, sensorType.ToString());
            if (sensor == null)
                return;
            if (subtype is VoltageSensor.VoltageSensorType && sensor is VoltageSensor)
                ((VoltageSensor)sensor).VoltageSensorSubType = (VoltageSensor.VoltageSensorType)subtype;
            if (subtype is CurrentSensor.CurrentSensorType && sensor is CurrentSensor)
                ((CurrentSensor)sensor).CurrentSensorSubType = (CurrentSensor.CurrentSensorType)subtype;
            AddToGroup(sensor, group);
        }

        /// <summary>Creates a sensor from a virtual TEDS file in the group and selects it.</summary>
        public void AddNewSensor(string strVirtualTEDSLocation)
        {
            ISensorGroup group = TargetGroup;
            if (group == null)
                return;
            ISensor sensor = SensorManager.Instance.CreateSensorFromVirtualTEDSFile(strVirtualTEDSLocation);
            if (sensor != null)
                AddToGroup(sensor, group);
        }

        /// <summary>Creates a sub-group and selects it.</summary>
        public virtual void AddNewGroup()
        {
            ISensorGroup group = TargetGroup;
            if (group == null)
                return;
            ISensorGroup newGroup = group.Groups.CreateGroup(UniqueGroupName(group.Groups));
            SensorsTree tree = TreeView as SensorsTree;
            tree?.RefreshTree();
            tree?.SelectGroup(newGroup);
        }

        /// <summary>Removes the groups of the node from their parents.</summary>
        public void Delete()
        {
            foreach (SensorGroup group in SensorGroup)
            {
                var parentGroups = (group.Parent != null ? group.Parent.Groups : group.SensorDatabase?.Groups) as SensorGroupsCollection;
                parentGroups?.RemoveGroup(group);
            }
            SensorsTree tree = TreeView as SensorsTree;
            Remove();
            tree?.RefreshTree();
        }

        protected static string UniqueGroupName(ISensorGroups groups)
        {
            string name = "Group";
            for (int i = 1; groups[name] != null; i++)
                name = "Group " + i;
            return name;
        }

        private void AddToGroup(ISensor sensor, ISensorGroup group)
        {
            sensor.Group = group;
            SensorManager.Instance.AddSensor(sensor);
            SensorsTree tree = TreeView as SensorsTree;
            tree?.RefreshTree();
            tree?.SelectSensor(sensor);
        }
    }
}

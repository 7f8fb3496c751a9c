using System.Windows.Forms;
using Perception.SensorManagement;
using PerceptionCommon;

namespace Perception.Controls.NavigatorTrees
{
    /// <summary>A sensor in the sensor tree.</summary>
    public class SensorNode : TreeNode
    {
        public SensorNode(ISensor sensor) : base(sensor.Name)
        {
            Sensor = sensor;
        }

        public ISensor Sensor { get; private set; }

        /// <summary>Removes the sensor from its database.</summary>
        public void Delete()
        {
            SensorManager.Instance.RemoveSensor(Sensor);
            SensorsTree tree = TreeView as SensorsTree;
            Remove();
            tree?.RefreshTree();
        }

        /// <summary>Adds a copy of the sensor to its group and selects it.</summary>
        public void DuplicateSensor()
        {
            ISensor copy = SensorManager.Instance.Duplicate(Sensor);
            SensorsTree tree = TreeView as SensorsTree;
            tree?.RefreshTree();
            tree?.SelectSensor(copy);
        }
    }
}

using System.Collections.Generic;
using Perception.SensorManagement;

namespace Perception.Controls.NavigatorTrees
{
    /// <summary>The top node of the sensor tree, above all open databases.</summary>
    public class RootSensorGroupNode : SensorGroupNode
    {
        public RootSensorGroupNode(string text) : base(text, new List<SensorGroup>())
        {
        }
    }
}

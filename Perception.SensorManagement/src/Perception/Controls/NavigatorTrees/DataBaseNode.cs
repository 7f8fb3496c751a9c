using System.Collections.Generic;
using Perception.SensorManagement;
using PerceptionCommon;

namespace Perception.Controls.NavigatorTrees
{
    /// <summary>An open sensor database in the sensor tree, holding its top groups.</summary>
    public class DataBaseNode : SensorGroupNode
    {
        public DataBaseNode(ISensorDatabase database) : base(database.DisplayName ?? database.Path, new List<SensorGroup>())
        {
            DataBase = database;
        }

        public ISensorDatabase DataBase { get; private set; }

        /// <summary>Creates a top group in the database and selects it.</summary>
        public override void AddNewGroup()
        {
            if (DataBase.ReadOnly)
                return;
            ISensorGroup newGroup = DataBase.Groups.CreateGroup(UniqueGroupName(DataBase.Groups));
            SensorsTree tree = TreeView as SensorsTree;
            tree?.RefreshTree();
            tree?.SelectGroup(newGroup);
        }
    }
}

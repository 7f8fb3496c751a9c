namespace Perception.Controls.NavigatorTrees
{
    /// <summary>How the sensor tree lays out the open databases.</summary>
    public enum SensorDatabaseView
    {
        /// <summary>Each database with its groups nested as they are.</summary>
        HIERARCHICAL,
        /// <summary>The groups of all databases side by side, groups of the same name joined.</summary>
        FLAT,
        /// <summary>Each database with the groups in use.</summary>
        UsageView,
    }
}

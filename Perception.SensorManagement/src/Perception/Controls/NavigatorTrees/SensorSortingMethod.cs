namespace Perception.Controls.NavigatorTrees
{
    /// <summary>The order of the sensors under a group of the sensor tree.</summary>
    public enum SensorSortingMethod
    {
        ByName,
    }
}

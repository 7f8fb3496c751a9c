namespace Perception.Sheets.Sensors.Sections.Graph
{
    /// <summary>Tells a yes/no state, such as whether the sensor's linearization is valid.</summary>
    internal delegate void BoolEventHandler(bool BoolValue);
}

namespace Perception.SensorImporter
{
    /// <summary>Turns a sensor type name of an imported list into the sensor kind and its sub type.</summary>
    public interface ISensorTypeConvertor
    {
        bool GetSensorTypeAndSubType(string cOrgSensorTypeName, out SensorTypeImporter sensorType, out object objSubType);
    }
}

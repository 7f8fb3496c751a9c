// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensor with the members the program uses.
using System;

namespace PerceptionCommon
{
    public interface ISensor
    {
        string Barcode { get; set; }
        DateTime CalibrationDate { get; set; }
        DateTime CalibrationExpiration { get; set; }
        string CalibratorName { get; set; }
        ISensor Clone();
        string Comment { get; set; }
        string Description { get; set; }
        void Dispose();
        void GetLinearizationSettings(out SensorLinearizationType linearizationType, out Array linearizationData, out SensorLinConversionType linConversionType);
        void GetSetting(SensorSettingType SensorSettingType, out object pVal);
        ISensorGroup Group { get; set; }
        string ID { get; set; }
        string Manufacturer { get; set; }
        string Model { get; set; }
        string Name { get; set; }
        long PositionIndex { get; set; }
        bool RMSRange { get; set; }
        bool Save_Delay { get; set; }
        ISensorDatabase SensorDatabase { get; set; }
        SensorType SensorType { get; set; }
        string SerialNumber { get; set; }
        void SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType);
        void SetSetting(SensorSettingType SensorSettingType, object newVal);
        SensorStatusMask Status { get; }
        string StorageLocation { get; set; }
        string UniqueName { get; }
        bool UniqueSensor { get; set; }
        AmplifierType SupportedAmplifierTypes { get; }
    }
}

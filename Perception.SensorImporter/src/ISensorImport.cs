namespace Perception.SensorImporter
{
    /// <summary>A reader of sensor lists of one file format; the built-in CSV reader and the plug-ins in SensorImporters.</summary>
    public interface ISensorImport
    {
        string Name { get; }
        string Filename { get; }
        string Description { get; }
        string[] DataSets { get; }
        string DataSet { get; }
        string DataSetName { get; }
        string Extension { get; }
        string FileFilters { get; }
        bool HasMultipleDataSets { get; }

        /// <summary>How well the reader handles the file: 0 not at all, higher is better.</summary>
        int CanLoadRecording(string Name);
        bool OpenSensorFile(string Filename, string aDataSet);
        bool ReadHeader(out string[] aHeader);
        bool ReadNextLine(out object[] aData);
        void CloseSensorFile();
    }
}

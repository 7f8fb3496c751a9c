namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>The data of one input for a time slice: equally spaced samples, time-stamped samples, or both.</summary>
    public class SampleData
    {
        public SampleData(string yUnit, DataSegment data, AsyncDataSegment asyncData)
        {
            YUnit = yUnit;
            Data = data;
            AsyncData = asyncData;
        }

        public string YUnit { get; private set; }
        public DataSegment Data { get; private set; }
        public AsyncDataSegment AsyncData { get; private set; }

        public bool DataAvailable
        {
            get { return Data != null; }
        }

        public bool AsyncDataAvailable
        {
            get { return AsyncData != null; }
        }
    }
}

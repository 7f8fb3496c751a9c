namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>One input of a synchronization: its name and its data for the time slice.</summary>
    public class InputData
    {
        public InputData(string name, SampleData sampleData)
        {
            Name = name;
            SampleData = sampleData;
        }

        public string Name { get; private set; }
        public SampleData SampleData { get; private set; }
    }
}

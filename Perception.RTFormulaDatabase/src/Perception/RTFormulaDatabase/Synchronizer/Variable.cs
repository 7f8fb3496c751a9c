namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// An input of a synchronization block, named by its data source. An input that creates its own data source
    /// gets no output variable; an excluded one does not trigger the block; an optional one may be missing.
    /// </summary>
    public class Variable
    {
        public Variable(string name, string unit, bool createDataSource, bool exclude, bool optional)
        {
            Name = name;
            Unit = unit;
            CreateDataSource = createDataSource;
            Exclude = exclude;
            Optional = optional;
        }

        public string Name { get; private set; }
        public string Unit { get; private set; }
        public bool CreateDataSource { get; private set; }
        public bool Exclude { get; private set; }
        public bool Optional { get; private set; }
    }
}

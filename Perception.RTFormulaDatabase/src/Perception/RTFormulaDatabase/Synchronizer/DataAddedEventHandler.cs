namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>A subscription got the data of the section.</summary>
    public delegate void DataAddedEventHandler(object sender, Section section);
}

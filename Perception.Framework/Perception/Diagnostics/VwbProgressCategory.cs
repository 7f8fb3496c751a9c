namespace Perception.Diagnostics
{
    /// <summary>The parts of loading a workbench that report progress.</summary>
    public enum VwbProgressCategory
    {
        Workbench = 0,
        Workbook = 1,
        Sheet = 2,
    }
}

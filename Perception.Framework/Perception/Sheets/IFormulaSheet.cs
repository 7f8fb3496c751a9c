namespace Perception.Sheets
{
    /// <summary>The formula sheet: the sheet that edits the formula database of the workbench.</summary>
    public interface IFormulaSheet : ISheet
    {
    }
}

namespace Perception
{
    /// <summary>The kinds of workbooks; a workbook's name starts with its kind.</summary>
    public enum WorkbookType
    {
        Normal = 0,
    }
}

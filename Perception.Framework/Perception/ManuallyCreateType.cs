namespace Perception
{
    /// <summary>Whether and how the user may create or close a sheet of a type.</summary>
    public enum ManuallyCreateType
    {
        MustNotCreate = 0,
        Creatable = 1,
        Allow_AssignName = 2,
        Close = 3,
        AUTOMATIC_ONLY = 4,
        CreateForStandardMeasurement = 5,
        CreateWithOtherSheetsInATG = 6,
    }
}

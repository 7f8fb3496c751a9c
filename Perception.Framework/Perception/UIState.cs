namespace Perception
{
    /// <summary>The state of a sheet's window: shown active, shown inactive, default, closed (Dispose), or open for editing its components (Design).</summary>
    public enum UIState
    {
        Default = 0,
        Active = 1,
        Inactive = 2,
        Dispose = 3,
        Navigation = 4,
        Normal = 5,
        Rest = 6,
        Design = 7,
        Configure = 8,
        ShowInvisible = 9,
    }
}

namespace Perception
{
    /// <summary>The state of a sheet's window: shown active, shown inactive, default, or closed (Dispose).</summary>
    public enum UIState
    {
        Default = 0,
        Active = 1,
        Inactive = 2,
        Dispose = 3,
        Navigation = 4,
        Normal = 5,
        Rest = 6,
    }
}

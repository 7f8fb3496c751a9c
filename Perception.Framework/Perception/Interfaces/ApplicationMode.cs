namespace Perception.Interfaces
{
    /// <summary>The mode the program was started in (environment variable PERCEPTION_APPLICATION_MODE or /appmode).</summary>
    public enum ApplicationMode
    {
        Default = 0,
    }
}

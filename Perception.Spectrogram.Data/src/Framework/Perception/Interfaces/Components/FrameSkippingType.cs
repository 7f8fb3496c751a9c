namespace Perception.Interfaces.Components
{
    /// <summary>
    /// How the RPM frame thinning skips frames: keep one of every N frames, or one frame per speed step.
    /// </summary>
    public enum FrameSkippingType
    {
        OneOfNFrames,
        StepInDegrees
    }
}

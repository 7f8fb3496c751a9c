namespace Perception.MU.Interfaces
{
    /// <summary>The MU checks' problems (MUErrors) under the names the electrical MU page uses.</summary>
    public static class MUSettingsValidationResult
    {
        public const MUErrors AmbTempRangeInvalid = MUErrors.AmbTemp;
        public const MUErrors CycleDetectorNumberOfCyclesInvalid = MUErrors.CycleProvider;
    }
}

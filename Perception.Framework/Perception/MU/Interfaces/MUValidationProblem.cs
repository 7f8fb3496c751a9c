namespace Perception.MU.Interfaces
{
    /// <summary>The MU checks' problems (MUErrors) under the names the mechanical MU page uses.</summary>
    public static class MUValidationProblem
    {
        public const MUErrors AmbientTemp = MUErrors.AmbTemp;
        public const MUErrors Cycle_Dropped_again_may_not_have_enough_Cycles = MUErrors.CycleProvider;
    }
}

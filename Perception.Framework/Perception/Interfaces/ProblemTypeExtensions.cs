namespace Perception.Interfaces
{
    public static class ProblemTypeExtensions
    {
        /// <summary>True for an error: severity 2 in the code's high byte (1 is a warning).</summary>
        public static bool IsError(this ProblemType type)
        {
            return ((uint)type >> 24) == 2;
        }
    }
}

namespace Perception.Core.Conversion
{
    /// <summary>Whether a value is written with an engineering prefix (m, k, M, ...) scaling it.</summary>
    public enum EngineeringAllowedFlags
    {
        None = 0,
        Allowed = 1,
    }
}

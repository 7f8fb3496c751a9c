namespace Perception.MU.Interfaces
{
    /// <summary>
    /// Marks an efficiency block whose measurement uncertainty is computed from its inputs and
    /// outputs.
    /// </summary>
    public interface IMUSettingsEfficiency
    {
    }
}

/*
 * Four flags choosing which space-vector outputs are calculated: current alpha, current beta,
 * current angle and voltage angle.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface ISpaceVectorSettings
    {
        bool CalculateCurrentAlpha { get; set; }

        bool CalculateCurrentBeta { get; set; }

        bool CalculateCurrentAngle { get; set; }

        bool CalculateVoltageAngle { get; set; }
    }
}

/*
 * Receives a new double value through Update.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWUpdateValue
    {
        void Update(double value);
    }
}

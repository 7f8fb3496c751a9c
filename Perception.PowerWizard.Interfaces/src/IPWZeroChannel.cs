/*
 * A zeroable channel identified by name, sensor and data source name, with Zero and UndoZero
 * operations.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWZeroChannel
    {
        string Name { get; }

        string Sensor { get; }

        string DataSourceName { get; }

        void Zero();

        void UndoZero();
    }
}

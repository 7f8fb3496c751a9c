using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Node to connect to a block input/output
    /// </summary>
    public interface IPWBlockConnector : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Parent block
        /// </summary>
        IPWBlock Block { get; }

        /// <summary>
        /// Name of the connector
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// An optional measurement point connected to this block
        /// </summary>
        IPWMeasurementPoint MeasurementPoint { get; }

        /// <summary>
        /// Collection of alle the links going out from or ending at this node.
        /// </summary>
        ObservableCollection<IPWBlockConnectorLink> Connections { get; }

        /// <summary>
        /// True if the block connector is valid, i.e. properly set up (e.g. all required connections are done).
        /// False if not.
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Gets an identifier for this block connector.
        /// </summary>
        string Identifier { get; }
    }
}

using System;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A wire of the diagram from an output connector (Source) to an input connector (Destination).
    /// </summary>
    [Serializable]
    public class BlockConnectorLink : IPWBlockConnectorLink, ISerializable
    {
        /// <summary>
        /// These key names are the stream format and must stay stable for stored diagrams to load.
        /// </summary>
        const string serSource = "BlockConnectorLink.Source";
        const string serDestination = "BlockConnectorLink.Destination";

        public BlockConnectorLink()
        {
        }

        protected BlockConnectorLink(SerializationInfo info, StreamingContext context)
        {
            // A missing entry leaves that end null, so a loaded link may have no source or
            // destination.
            Source = SerializationHelper.GetValue<IPWBlockConnector>(info, serSource, null);
            Destination = SerializationHelper.GetValue<IPWBlockConnector>(info, serDestination, null);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Both ends are stored under the interface type.
            info.AddValue(serSource, Source, typeof(IPWBlockConnector));
            info.AddValue(serDestination, Destination, typeof(IPWBlockConnector));
        }

        public IPWBlockConnector Source { get; set; }

        public IPWBlockConnector Destination { get; set; }
    }
}

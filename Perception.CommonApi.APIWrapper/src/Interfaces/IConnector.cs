using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface IConnector
    {
        /// <summary>
        /// WConnector builds Channels once, typed by channel kind, then reuses it.
        /// </summary>
        List<IChannel> Channels { get; }
    }
}

// Stand-in for the vendor device API type Connector (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
using System.Collections.Generic;
using Hbm.Api.Common.Entities.Channels;

namespace Hbm.Api.Common.Entities.Connectors
{
    public class Connector
    {
        public Connector(string shortLocationHint)
        {
            ShortLocationHint = shortLocationHint;
            Channels = new List<Channel>();
        }

        public string ShortLocationHint { get; private set; }

        public List<Channel> Channels { get; private set; }
    }
}

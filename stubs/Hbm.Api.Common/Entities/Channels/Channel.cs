// Stand-in for the vendor device API type Channel (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
using System.Collections.Generic;
using Hbm.Api.Common.Entities.Signals;

namespace Hbm.Api.Common.Entities.Channels
{
    public class Channel
    {
        public Channel(string name)
        {
            Name = name;
            Enabled = true;
            Signals = new List<Signal>();
        }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public bool IsActivated { get; set; }

        public List<Signal> Signals { get; private set; }
    }
}

using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface IChannel
    {
        string Name { get; }
        bool Enabled { get; }
        bool IsActivated { get; }
        bool IsSynchronous { get; }
        /// <summary>
        /// WChannel builds this list once and returns the same list afterwards.
        /// </summary>
        List<ISignal> Signals { get; }
    }
}

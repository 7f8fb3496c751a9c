using System;
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// A live subscription to a data source of the data pool, shared by reference count: it reports each
    /// stretch of new data through DataAdded between Start and Stop.
    /// </summary>
    public interface ISubscriptionBase : IDisposable
    {
        string Name { get; }
        string GroupName { get; }
        event DataAddedEventHandler DataAdded;
        void Start();
        void Stop();
        /// <summary>Stops and ends the subscription.</summary>
        void Close();
        void AddRef();
        /// <summary>True when the last reference is gone; the subscription is then closed.</summary>
        bool Release();
        void SetLength(double lengthInSeconds, double interval);
        /// <summary>The source's segments within the section.</summary>
        IDataSegments Segments(Section section);
        /// <summary>The spans of the source's segments within the section.</summary>
        List<Section> Sections(Section section);
    }
}

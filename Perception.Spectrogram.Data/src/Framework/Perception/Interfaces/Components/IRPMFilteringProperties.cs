/*
 * Declares the RPM filtering settings: an X range, a step or a one-of-N factor chosen by the
 * skipping type, a reference pool entry, a time range and a direction.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface IRPMFilteringProperties : INotifyPropertyChanged, IDisposable
    {
            double XMin { get; set; }
        double XMax { get; set; }
        double Step { get; set; }
        int OneOfNFactor { get; set; }
        FrameSkippingType SkippingType { get; set; }
        Perception.DataSrc.Core.Interfaces.IPoolEntryEx ReferencePoolEntry { get; set; }
        double MinTime { get; set; }
        double MaxTime { get; set; }
        int Direction { get; set; }
    }
}

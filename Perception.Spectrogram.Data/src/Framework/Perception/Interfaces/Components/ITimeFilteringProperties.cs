/*
 * Declares the time filtering settings, all settable: fixed X bounds, a one-of-N factor and an
 * auto-scale flag.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface ITimeFilteringProperties : INotifyPropertyChanged, IDisposable
    {
            double XMinFixed { get; set; }
        double XMaxFixed { get; set; }
        int OneOfNFactor { get; set; }
        bool AutoScale { get; set; }
    }
}

/*
 * Declares a change-notifying, disposable Z axis setup with a colour bar matrix and gradient
 * stops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface ISpectrogramZAxisSetup : INotifyPropertyChanged, IDisposable
    {
            double[,] Colorbar { get; set; }
        List<Tuple<int, System.Drawing.Color>> GradientStops { get; set; }
    }
}

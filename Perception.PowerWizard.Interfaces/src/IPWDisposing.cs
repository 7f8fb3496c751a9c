/*
 * Exposes a single Disposing event, an EventHandler that subscribers can attach to.
 */
using System;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWDisposing
    {
        event EventHandler Disposing;
    }
}

using System;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for events that indicate the beginning and end of changes on the IPW type)
    /// </summary>
    public interface IPWChangeEvent
    {
        /// <summary>
        /// Event that marks the start of changes on the IPW type. This event is for example used for creating undo operations.
        /// </summary>
        event EventHandler BeginChange;

        /// <summary>
        /// Event that marks the end of changes on the IPW type. This event is for example used for creating undo operations.
        /// </summary>
        event EventHandler EndChange;
    }
}

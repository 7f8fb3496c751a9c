namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Readout maximized request event arguments.
    /// </summary>
    public class ReadoutMaximizedRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Readout group.
        /// </summary>
        private readonly IReadoutGroup group;

        /// <summary>
        /// Maximized state requested.
        /// </summary>
        private readonly MaximizedRequest request;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadoutMaximizedRequestEventArgs"/> class.
        /// </summary>
        /// <param name="group">Readout group.</param>
        /// <param name="request">Request.</param>
        public ReadoutMaximizedRequestEventArgs(IReadoutGroup group, MaximizedRequest request)
        {
            // Both values are stored as given; the group is not checked for null and the request
            // is not validated.
            this.group = group;
            this.request = request;
        }

        /// <summary>
        /// Gets readout group.
        /// </summary>
        public IReadoutGroup Group
        {
            get { return this.group; }
        }

        /// <summary>
        /// Gets maximized state requested.
        /// </summary>
        public MaximizedRequest Request
        {
            // Returns the request as passed, with no interpretation applied here.
            get { return this.request; }
        }
    }
}

namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Template changed event arguments.
    /// </summary>
    public class TemplateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateChangedEventArgs"/> class.
        /// </summary>
        public TemplateChangedEventArgs()
        {
        }
    }
}

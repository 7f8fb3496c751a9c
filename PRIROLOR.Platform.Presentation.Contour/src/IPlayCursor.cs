namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// The vertical cursor that marks the play position.
    /// </summary>
    public interface IPlayCursor : IVerticalCursor, IPlotCursor, ICursor, ICloneable
    {
    }
}

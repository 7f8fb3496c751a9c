namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// The single index cursor that marks the reference position of a graph.
    /// </summary>
    public interface IReferenceGraphCursor : ISingleIndexCursor, IGraphCursor, ICursor, ICloneable
    {
    }
}

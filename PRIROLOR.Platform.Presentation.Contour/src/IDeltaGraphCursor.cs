namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// The double index cursor that measures the difference (and the band total) between two positions of a graph.
    /// </summary>
    public interface IDeltaGraphCursor : IDoubleIndexCursor, IGraphCursor, ICursor, ICloneable
    {
    }
}

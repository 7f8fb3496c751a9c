namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Where a scroll through graph data ended: the index and its value.
    /// </summary>
    public class ScrollResult
    {
        public ScrollResult(int index, IValueUnit value)
        {
            this.Index = index;
            this.Value = value;
        }

        public int Index { get; private set; }

        public IValueUnit Value { get; private set; }
    }
}

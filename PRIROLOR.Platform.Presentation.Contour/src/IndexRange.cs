namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// A range of indices, Start to Stop, both included.
    /// </summary>
    public struct IndexRange
    {
        private readonly int start;
        private readonly int stop;

        public IndexRange(int start, int stop)
        {
            this.start = start;
            this.stop = stop;
        }

        public int Start { get { return this.start; } }

        public int Stop { get { return this.stop; } }

        public int Length { get { return this.stop - this.start + 1; } }
    }
}

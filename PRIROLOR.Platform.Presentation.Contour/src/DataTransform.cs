namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Base class for implementing data transformations.
    /// </summary>
    public abstract class DataTransform : IDataTransform
    {
        /// <inheritdoc />
        public string Name => this.GetNameCore();

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected abstract string GetNameCore();

        /// <summary>
        /// Exposes Name from GetNameCore so each subclass supplies its own name.
        /// </summary>
        protected DataTransform()
        {
        }
    }
}

namespace Perception.Common
{
    /// <summary>Event data carrying one value.</summary>
    public class GenericEventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// Data is set once here; handlers cannot replace it.
        /// </summary>
        public GenericEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}

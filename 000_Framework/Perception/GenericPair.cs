namespace Perception
{
    /// <summary>Two values kept together; both can be changed.</summary>
    public class GenericPair<T1, T2>
    {
        public GenericPair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; set; }
        public T2 Second { get; set; }
    }
}

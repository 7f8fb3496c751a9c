namespace Perception
{
    /// <summary>Two values kept together; both can be changed.</summary>
    public class GenericPair<T1, T2>
    {
        public GenericPair(T1 key, T2 value)
        {
            Key = key;
            Value = value;
        }

        public T1 Key { get; set; }
        public T2 Value { get; set; }
    }
}

namespace Perception.UserKeys
{
    /// <summary>
    /// Common information of all key actions
    /// </summary>
    public interface IBaseKeyAction
    {
        /// <summary>
        /// Name and Description are what the drop-down list of key actions shows.
        /// </summary>
        string Description { get; }
        string Name { get; }
    }
}

namespace Perception.UserKeys
{
    /// <summary>A user key by name.</summary>
    public class UserKey : IUserKey
    {
        public UserKey(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

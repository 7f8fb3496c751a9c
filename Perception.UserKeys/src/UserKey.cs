namespace Perception.UserKeys
{
    /// <summary>A user key by name. (Interim piece of part 036 for the main program.)</summary>
    public class UserKey : IUserKey
    {
        public UserKey(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

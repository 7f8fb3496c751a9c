using System.Collections.Generic;

namespace Perception.UserKeys
{
    /// <summary>A group of user keys. (Interim piece of part 036 for the main program.)</summary>
    public class UserKeyGroup : IUserKeyGroup
    {
        private readonly List<IUserKey> _keys = new List<IUserKey>();

        public UserKeyGroup(string name, string resourceId)
        {
            Name = name;
            ResourceId = resourceId;
        }

        public string Name { get; private set; }
        public string ResourceId { get; private set; }
        public IList<IUserKey> UserKeys { get { return _keys; } }

        public void AddUserKey(IUserKey key)
        {
            _keys.Add(key);
        }

        public void RemoveUserKey(IUserKey key)
        {
            _keys.Remove(key);
        }
    }
}

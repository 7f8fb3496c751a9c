using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    /// <summary>A group of user keys.</summary>
    public class UserKeyGroup : IUserKeyGroup
    {
        private readonly List<IUserKey> _keys = new List<IUserKey>();
        private UserKeysControl _keysControl;

        public UserKeyGroup(string name, string resourceId)
        {
            Name = name;
            ResourceId = resourceId;
        }

        public string Name { get; private set; }
        public string ResourceId { get; private set; }
        public IList<IUserKey> UserKeys { get { return _keys; } }

        /// <summary>The formula, calculator and display cursor keys its pane shows, made when first asked for.</summary>
        public Control KeysControl { get { return _keysControl ?? (_keysControl = new UserKeysControl()); } }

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

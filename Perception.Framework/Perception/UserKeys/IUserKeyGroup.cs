using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    /// <summary>A named group of user keys shown in a docking pane.</summary>
    public interface IUserKeyGroup
    {
        string Name { get; }
        string ResourceId { get; }
        IList<IUserKey> UserKeys { get; }
        /// <summary>The control that shows the group's keys in its pane.</summary>
        Control KeysControl { get; }
        void AddUserKey(IUserKey key);
        void RemoveUserKey(IUserKey key);
    }
}

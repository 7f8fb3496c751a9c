using System.Collections.Generic;

namespace Perception.UserKeys
{
    /// <summary>A named group of user keys shown in a docking pane. (Interim piece of part 036 for the main program.)</summary>
    public interface IUserKeyGroup
    {
        string Name { get; }
        string ResourceId { get; }
        IList<IUserKey> UserKeys { get; }
        void AddUserKey(IUserKey key);
        void RemoveUserKey(IUserKey key);
    }
}

using System;

namespace Perception.UserKeys
{
    /// <summary>User key group lookup and text form. (Interim piece of part 036 for the main program.)</summary>
    public static class Helper
    {
        public static IUserKeyGroup GetUserKeyGroupByName(string name)
        {
            foreach (IUserKeyGroup group in UserKeyManager.Instance.UserKeyGroups)
                if (string.Equals(group.Name, name, StringComparison.Ordinal))
                    return group;
            return null;
        }

        /// <summary>Reads "group;key;key;..." into a group; null for empty text.</summary>
        public static IUserKeyGroup ReadUserKeyGroupFromString(string text, out string groupName)
        {
            groupName = null;
            if (string.IsNullOrEmpty(text))
                return null;
            string[] parts = text.Split(';');
            groupName = parts[0];
            var group = new UserKeyGroup(groupName, string.Empty);
            for (int i = 1; i < parts.Length; i++)
                if (parts[i].Length > 0)
                    group.AddUserKey(new UserKey(parts[i]));
            return group;
        }
    }
}

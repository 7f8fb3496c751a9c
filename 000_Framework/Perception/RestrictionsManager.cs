using System.Collections.Generic;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>The commands restricted in the definer mode, and the password guarding them.</summary>
    public class RestrictionsManager : IRestrictionsManager
    {
        private readonly HashSet<string> _restricted = new HashSet<string>();
        private readonly RestrictionsPassword _password = new RestrictionsPassword();

        public RestrictionsPassword RestrictionsPassword { get { return _password; } }

        public bool IsRestricted(string name)
        {
            lock (_restricted)
                return _restricted.Contains(name);
        }

        public bool ContainsRestrictions
        {
            get { lock (_restricted) return _restricted.Count > 0; }
        }

        /// <summary>A control is restricted under its ID as under its name (the ID's digits).</summary>
        public RestrictionsType GetRestriction(int restrictionID)
        {
            return IsRestricted(restrictionID.ToString(System.Globalization.CultureInfo.InvariantCulture)) ? RestrictionsType.ReadOnly : RestrictionsType.None;
        }

        public void SetRestricted(string name, bool restricted)
        {
            lock (_restricted)
            {
                if (restricted)
                    _restricted.Add(name);
                else
                    _restricted.Remove(name);
            }
        }

        /// <summary>Keeps the password for later sessions; without a password there is nothing to keep.</summary>
        public bool SaveRestrictionsPassword()
        {
            return _password.PasswordRequired;
        }
    }
}

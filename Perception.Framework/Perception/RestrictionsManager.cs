using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Perception.Common;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>The commands restricted in the definer mode, and the password guarding them; read from the restrictions file at start.</summary>
    public class RestrictionsManager : IRestrictionsManager
    {
        private readonly HashSet<string> _restricted = new HashSet<string>();
        private readonly RestrictionsPassword _password = new RestrictionsPassword();

        public RestrictionsManager()
        {
            if (!File.Exists(FileName))
                return;
            string[] lines = File.ReadAllLines(FileName);
            _password.SetPassword(lines.FirstOrDefault());
            _restricted.UnionWith(lines.Skip(1));
        }

        /// <summary>The restrictions file (the password, then a restricted name a line); by default in the program's folder for all users.</summary>
        public static string FileName { get; set; } = Path.Combine(Folders.CommonApplicationData, "Restrictions.txt");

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

        /// <summary>Keeps the password and the restrictions for later sessions in the restrictions file; false when it can't be written.</summary>
        public bool SaveRestrictionsPassword()
        {
            try
            {
                lock (_restricted)
                    File.WriteAllLines(FileName, new[] { _password.Password }.Concat(_restricted));
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}

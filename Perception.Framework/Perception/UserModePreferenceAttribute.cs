using System;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>The user mode a sheet class is meant for (e.g. Advanced): the sheet is offered from that mode on.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class UserModePreferenceAttribute : Attribute
    {
        public UserModePreferenceAttribute(UserMode userMode)
        {
            UserMode = userMode;
        }

        public UserMode UserMode { get; private set; }
    }
}

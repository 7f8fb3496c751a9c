using System;
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>
    /// The link of a component to a display: the provider keeping the display's user name, the name first
    /// linked, how the component tells its linked name and which names it accepts.
    /// </summary>
    public class ComponentLink
    {
        public ComponentLink(ILinkedDisplayProvider provider, string linkedUserName, Func<string> getLinkedUserName, Func<string, bool> checkName)
        {
            Provider = provider;
            LinkedUserName = linkedUserName;
            GetLinkedUserName = getLinkedUserName;
            CheckName = checkName;
        }

        public ILinkedDisplayProvider Provider { get; }
        public string LinkedUserName { get; }
        public Func<string> GetLinkedUserName { get; }
        public Func<string, bool> CheckName { get; }
    }
}

using System;

namespace Perception.Interfaces.Attributes
{
    /// <summary>The storage and stream names of a region of a workbench file.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NssRegionDescriptionAttribute : Attribute
    {
        public NssRegionDescriptionAttribute(string store, string stream)
        {
            Store = store;
            Stream = stream;
        }

        public string Store { get; private set; }
        public string Stream { get; private set; }
    }
}

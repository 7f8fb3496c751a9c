using System;

namespace Perception
{
    /// <summary>Marks a sheet class with the class that gives its name, icon and creation rule.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SheetInformationProviderAttribute : Attribute
    {
        public SheetInformationProviderAttribute(Type providerType)
        {
            ProviderType = providerType;
        }

        public Type ProviderType { get; private set; }
    }
}

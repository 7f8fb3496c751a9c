using System;

namespace Perception.Core.Attributes
{
    /// <summary>Marks a class or member that the CSI (scripting interface) does not publish.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class CSIExcludeAttribute : Attribute
    {
    }
}

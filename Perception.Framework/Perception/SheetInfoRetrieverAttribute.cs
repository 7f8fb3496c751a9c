using System;

namespace Perception
{
    /// <summary>Marks a sheet class with the class that tells its information; the sheet manager finds sheets by it.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SheetInfoRetrieverAttribute : Attribute
    {
        public SheetInfoRetrieverAttribute(Type retrieverType)
        {
            RetrieverType = retrieverType;
        }

        public Type RetrieverType { get; private set; }
    }
}

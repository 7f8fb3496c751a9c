using System;

namespace Perception.FormulaDatabase.Functions
{
    /// <summary>
    /// Marks a formula function (or a whole function assembly) as needing a licensed option of the
    /// security key; the function registries leave it out unless the key allows the option.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false)]
    public class FunctionLicenseAttribute : Attribute
    {
        /// <summary>Options of the security key (values as the key's option bits).</summary>
        public enum FunctionLicenseOption
        {
            /// <summary>The eDrive option, which the power-technology functions need.</summary>
            AllPTTTechnologies = 0x800000,
        }

        public FunctionLicenseAttribute(FunctionLicenseOption requiredOption)
        {
            RequiredOption = requiredOption;
        }

        public FunctionLicenseOption RequiredOption { get; private set; }
    }
}

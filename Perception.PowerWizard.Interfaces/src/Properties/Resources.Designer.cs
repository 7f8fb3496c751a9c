namespace Perception.PowerWizard.Interfaces.Properties {
    using System;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Perception.PowerWizard.Interfaces.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string PWOptionalFormulas_AnglesToFirstVoltage {
            get { return ResourceManager.GetString("PWOptionalFormulas_AnglesToFirstVoltage", resourceCulture); }
        }

        internal static string PWOptionalFormulas_DQ0 {
            get { return ResourceManager.GetString("PWOptionalFormulas_DQ0", resourceCulture); }
        }

        internal static string PWOptionalFormulas_FundamentalRMS {
            get { return ResourceManager.GetString("PWOptionalFormulas_FundamentalRMS", resourceCulture); }
        }

        internal static string PWOptionalFormulas_HarmonicAnlysis {
            get { return ResourceManager.GetString("PWOptionalFormulas_HarmonicAnlysis", resourceCulture); }
        }

        internal static string PWOptionalFormulas_HarmonicsPowerAndRMS {
            get { return ResourceManager.GetString("PWOptionalFormulas_HarmonicsPowerAndRMS", resourceCulture); }
        }

        internal static string PWOptionalFormulas_MU {
            get { return ResourceManager.GetString("PWOptionalFormulas_MU", resourceCulture); }
        }

        internal static string PWOptionalFormulas_PhiAndCosPhi {
            get { return ResourceManager.GetString("PWOptionalFormulas_PhiAndCosPhi", resourceCulture); }
        }

        internal static string PWOptionalFormulas_SpaceVectors {
            get { return ResourceManager.GetString("PWOptionalFormulas_SpaceVectors", resourceCulture); }
        }

        internal static string PWOptionalFormulas_TorqueRipple {
            get { return ResourceManager.GetString("PWOptionalFormulas_TorqueRipple", resourceCulture); }
        }
    }
}

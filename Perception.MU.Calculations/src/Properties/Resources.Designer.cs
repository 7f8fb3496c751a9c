namespace Perception.MU.Calculations.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("Perception.MU.Calculations.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string IDS_MU_BURDEN_RESISTOR {
            get { return ResourceManager.GetString("IDS_MU_BURDEN_RESISTOR", resourceCulture); }
        }

        internal static string IDS_MU_COMBINED {
            get { return ResourceManager.GetString("IDS_MU_COMBINED", resourceCulture); }
        }

        internal static string IDS_MU_CURRENT_SENSOR {
            get { return ResourceManager.GetString("IDS_MU_CURRENT_SENSOR", resourceCulture); }
        }

        internal static string IDS_MU_ELECTRICAL_AMPLIFIER {
            get { return ResourceManager.GetString("IDS_MU_ELECTRICAL_AMPLIFIER", resourceCulture); }
        }

        internal static string IDS_MU_ELECTRICAL_MULTI_PHASE_POWER {
            get { return ResourceManager.GetString("IDS_MU_ELECTRICAL_MULTI_PHASE_POWER", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_NO_BURDEN {
            get { return ResourceManager.GetString("IDS_MU_ERROR_NO_BURDEN", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_NO_SENSOR {
            get { return ResourceManager.GetString("IDS_MU_ERROR_NO_SENSOR", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_SPEED_INCREMENTS {
            get { return ResourceManager.GetString("IDS_MU_ERROR_SPEED_INCREMENTS", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_SPEED_MEASURINGTIME {
            get { return ResourceManager.GetString("IDS_MU_ERROR_SPEED_MEASURINGTIME", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_SPEED_PRECISION {
            get { return ResourceManager.GetString("IDS_MU_ERROR_SPEED_PRECISION", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_SPEED_SENSOR_NO_SPEED_MEASURING {
            get { return ResourceManager.GetString("IDS_MU_ERROR_SPEED_SENSOR_NO_SPEED_MEASURING", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_TORQUE_FREQUENCY {
            get { return ResourceManager.GetString("IDS_MU_ERROR_TORQUE_FREQUENCY", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_TORQUE_MEASURINGTIME {
            get { return ResourceManager.GetString("IDS_MU_ERROR_TORQUE_MEASURINGTIME", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_TORQUE_SENSOR_NO_K0_DRIFT {
            get { return ResourceManager.GetString("IDS_MU_ERROR_TORQUE_SENSOR_NO_K0_DRIFT", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_TORQUE_SENSOR_NO_KC_DRIFT {
            get { return ResourceManager.GetString("IDS_MU_ERROR_TORQUE_SENSOR_NO_KC_DRIFT", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_TORQUE_SENSOR_NO_LINEARITY {
            get { return ResourceManager.GetString("IDS_MU_ERROR_TORQUE_SENSOR_NO_LINEARITY", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_UNSUPPORTED_RECORDER {
            get { return ResourceManager.GetString("IDS_MU_ERROR_UNSUPPORTED_RECORDER", resourceCulture); }
        }

        internal static string IDS_MU_ERROR_UNSUPPORTED_SENSOR {
            get { return ResourceManager.GetString("IDS_MU_ERROR_UNSUPPORTED_SENSOR", resourceCulture); }
        }

        internal static string IDS_MU_SPEED {
            get { return ResourceManager.GetString("IDS_MU_SPEED", resourceCulture); }
        }

        internal static string IDS_MU_SPEED_AMPLIFIER {
            get { return ResourceManager.GetString("IDS_MU_SPEED_AMPLIFIER", resourceCulture); }
        }

        internal static string IDS_MU_SPEED_SENSOR {
            get { return ResourceManager.GetString("IDS_MU_SPEED_SENSOR", resourceCulture); }
        }

        internal static string IDS_MU_TORQUE {
            get { return ResourceManager.GetString("IDS_MU_TORQUE", resourceCulture); }
        }

        internal static string IDS_MU_TORQUE_AMPLIFIER {
            get { return ResourceManager.GetString("IDS_MU_TORQUE_AMPLIFIER", resourceCulture); }
        }

        internal static string IDS_MU_TORQUE_SENSOR {
            get { return ResourceManager.GetString("IDS_MU_TORQUE_SENSOR", resourceCulture); }
        }
    }
}

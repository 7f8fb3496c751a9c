namespace Perception.Spectrogram.Data.Properties {
    using System.Drawing;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Perception.Spectrogram.Data.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static System.Drawing.Bitmap Delete_Icon_16x16 {
            get {
                object obj = ResourceManager.GetObject("Delete_Icon_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EventIcons16x16_std {
            get {
                object obj = ResourceManager.GetObject("EventIcons16x16_std", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string IDS_AVERAGING_OFF {
            get {
                return ResourceManager.GetString("IDS_AVERAGING_OFF", resourceCulture);
            }
        }
        
        public static string IDS_AVERAGING_ON {
            get {
                return ResourceManager.GetString("IDS_AVERAGING_ON", resourceCulture);
            }
        }
        
        public static string IDS_AWEIGHTED {
            get {
                return ResourceManager.GetString("IDS_AWEIGHTED", resourceCulture);
            }
        }
        
        public static string IDS_CROSSHAIR_MODE {
            get {
                return ResourceManager.GetString("IDS_CROSSHAIR_MODE", resourceCulture);
            }
        }
        
        public static string IDS_DECIBEL {
            get {
                return ResourceManager.GetString("IDS_DECIBEL", resourceCulture);
            }
        }
        
        public static string IDS_DELETEME {
            get {
                return ResourceManager.GetString("IDS_DELETEME", resourceCulture);
            }
        }
    
        public static string IDS_FREQUENCY_LABEL {
            get {
                return ResourceManager.GetString("IDS_FREQUENCY_LABEL", resourceCulture);
            }
        }
        
        public static string IDS_HIGHLIGHT_FRAME {
            get {
                return ResourceManager.GetString("IDS_HIGHLIGHT_FRAME", resourceCulture);
            }
        }
        
        public static string IDS_HZ {
            get {
                return ResourceManager.GetString("IDS_HZ", resourceCulture);
            }
        }
        
        public static string IDS_LINEAR {
            get {
                return ResourceManager.GetString("IDS_LINEAR", resourceCulture);
            }
        }
        
        public static string IDS_LINEARUNITS {
            get {
                return ResourceManager.GetString("IDS_LINEARUNITS", resourceCulture);
            }
        }
        
        public static string IDS_LOGARTHMIC {
            get {
                return ResourceManager.GetString("IDS_LOGARTHMIC", resourceCulture);
            }
        }
        
        public static string IDS_LOGARTHMICUNITS {
            get {
                return ResourceManager.GetString("IDS_LOGARTHMICUNITS", resourceCulture);
            }
        }
        
        public static string IDS_MODE_RPM {
            get {
                return ResourceManager.GetString("IDS_MODE_RPM", resourceCulture);
            }
        }
        
        public static string IDS_MODE_RPM_ZOOMED {
            get {
                return ResourceManager.GetString("IDS_MODE_RPM_ZOOMED", resourceCulture);
            }
        }
        
        public static string IDS_MODE_TIME {
            get {
                return ResourceManager.GetString("IDS_MODE_TIME", resourceCulture);
            }
        }
        
        public static string IDS_MODE_TIME_ZOOMED {
            get {
                return ResourceManager.GetString("IDS_MODE_TIME_ZOOMED", resourceCulture);
            }
        }
        
        public static string IDS_PROPERTIES {
            get {
                return ResourceManager.GetString("IDS_PROPERTIES", resourceCulture);
            }
        }
        
        public static string IDS_REFERENCE_NONE {
            get {
                return ResourceManager.GetString("IDS_REFERENCE_NONE", resourceCulture);
            }
        }
        
        public static string IDS_RPM_LABEL {
            get {
                return ResourceManager.GetString("IDS_RPM_LABEL", resourceCulture);
            }
        }
        
        public static string IDS_SCALING_AUTOMATIC {
            get {
                return ResourceManager.GetString("IDS_SCALING_AUTOMATIC", resourceCulture);
            }
        }
        
        public static string IDS_SCALING_FIXED {
            get {
                return ResourceManager.GetString("IDS_SCALING_FIXED", resourceCulture);
            }
        }
        
        public static string IDS_SETCURSORSATPOSITION {
            get {
                return ResourceManager.GetString("IDS_SETCURSORSATPOSITION", resourceCulture);
            }
        }
        
        public static string IDS_SHOWCONTROLBAR {
            get {
                return ResourceManager.GetString("IDS_SHOWCONTROLBAR", resourceCulture);
            }
        }
        
        public static string IDS_SHOWCURSORTABLE {
            get {
                return ResourceManager.GetString("IDS_SHOWCURSORTABLE", resourceCulture);
            }
        }
        
        public static string IDS_SHOWHORIZONTALCURSORS {
            get {
                return ResourceManager.GetString("IDS_SHOWHORIZONTALCURSORS", resourceCulture);
            }
        }
        
        public static string IDS_SHOWSPECTRALPANE {
            get {
                return ResourceManager.GetString("IDS_SHOWSPECTRALPANE", resourceCulture);
            }
        }
        
        public static string IDS_SHOWSPECTRALPANE_DONOTSHOW {
            get {
                return ResourceManager.GetString("IDS_SHOWSPECTRALPANE_DONOTSHOW", resourceCulture);
            }
        }
        
        public static string IDS_SHOWSPECTRALPANE_ONTHEBOTTOM {
            get {
                return ResourceManager.GetString("IDS_SHOWSPECTRALPANE_ONTHEBOTTOM", resourceCulture);
            }
        }
        
        public static string IDS_SHOWSPECTRALPANE_ONTHELEFT {
            get {
                return ResourceManager.GetString("IDS_SHOWSPECTRALPANE_ONTHELEFT", resourceCulture);
            }
        }
        
        public static string IDS_SHOWSPECTRALPANE_ONTHERIGHT {
            get {
                return ResourceManager.GetString("IDS_SHOWSPECTRALPANE_ONTHERIGHT", resourceCulture);
            }
        }
        
        public static string IDS_SHOWSPECTRALPANE_ONTOP {
            get {
                return ResourceManager.GetString("IDS_SHOWSPECTRALPANE_ONTOP", resourceCulture);
            }
        }
        
        public static string IDS_SHOWVERTICALCURSORS {
            get {
                return ResourceManager.GetString("IDS_SHOWVERTICALCURSORS", resourceCulture);
            }
        }
        
        public static string IDS_SpectralDisplay_YUNIT_TECH {
            get {
                return ResourceManager.GetString("IDS_SpectralDisplay_YUNIT_TECH", resourceCulture);
            }
        }
        
        public static string IDS_SWAP_AXIS {
            get {
                return ResourceManager.GetString("IDS_SWAP_AXIS", resourceCulture);
            }
        }
        
        public static string IDS_TIME_LABEL {
            get {
                return ResourceManager.GetString("IDS_TIME_LABEL", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_AVERAGING {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_AVERAGING", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_LINES {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_LINES", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_END {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_END", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_MODE {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_MODE", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_REFSIGNAL {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_REFSIGNAL", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_RPM_STEP {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_RPM_STEP", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_SCALING {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_SCALING", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_START {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_START", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_START_AT {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_START_AT", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_STOP_AT {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_STOP_AT", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_PROPS_TIME_STEP {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_PROPS_TIME_STEP", resourceCulture);
            }
        }
        
        public static string IDS_TOOLBAR_RESOLUTION {
            get {
                return ResourceManager.GetString("IDS_TOOLBAR_RESOLUTION", resourceCulture);
            }
        }
        
        public static string IDS_UNZOOM {
            get {
                return ResourceManager.GetString("IDS_UNZOOM", resourceCulture);
            }
        }
        
        public static string IDS_YSCALE {
            get {
                return ResourceManager.GetString("IDS_YSCALE", resourceCulture);
            }
        }
        
        public static string IDS_ZOOMBACK {
            get {
                return ResourceManager.GetString("IDS_ZOOMBACK", resourceCulture);
            }
        }
        
        public static string IDS_ZSCALE {
            get {
                return ResourceManager.GetString("IDS_ZSCALE", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Panel_Maximize_10x10 {
            get {
                object obj = ResourceManager.GetObject("Panel_Maximize_10x10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Panel_Minimize_10x10 {
            get {
                object obj = ResourceManager.GetObject("Panel_Minimize_10x10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Spectrogram_properties_32x32 {
            get {
                object obj = ResourceManager.GetObject("Spectrogram_properties_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

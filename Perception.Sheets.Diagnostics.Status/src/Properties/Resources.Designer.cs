namespace Perception.Sheets.Diagnostics.Status.Properties
{
    /// <summary>The sheet's strings and images (Properties/Resources.resx).</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("Perception.Sheets.Diagnostics.Status.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string IDS_FAN_TOOLTIP
        {
            get { return ResourceManager.GetString("IDS_FAN_TOOLTIP", resourceCulture); }
        }

        internal static string IDS_NO_POOLENTRY_INFO
        {
            get { return ResourceManager.GetString("IDS_NO_POOLENTRY_INFO", resourceCulture); }
        }

        internal static string IDS_SHEET_DESCRIPTION
        {
            get { return ResourceManager.GetString("IDS_SHEET_DESCRIPTION", resourceCulture); }
        }

        internal static string IDS_TEMPERATURE_TOOLTIP
        {
            get { return ResourceManager.GetString("IDS_TEMPERATURE_TOOLTIP", resourceCulture); }
        }

        internal static string IDS_USERNAME
        {
            get { return ResourceManager.GetString("IDS_USERNAME", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Refresh
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Refresh", resourceCulture); }
        }

        internal static global::System.Drawing.Icon SheetIcon
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("SheetIcon", resourceCulture); }
        }
    }
}

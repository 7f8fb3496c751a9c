/*
 * Gives typed static access to the settings-menu strings and toolbar images of this assembly.
 * Strings come from the resource set named by this namespace through one lazily created
 * ResourceManager, looked up in Culture; images are read from embedded PNG files and copied into a
 * new Bitmap on each call.
 */
namespace Perception.Sheets.Settings.Properties
{
    /// <summary>
    /// The strings and images the sheets share for their settings menus (show header, show settings): the strings
    /// in Resources.resx, the images as files in Images/.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created on the first ResourceManager access and kept for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Null by default, in which case GetString looks strings up in the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("Perception.Sheets.Settings.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Copying into a new Bitmap detaches the image from the stream, which GDI+ needs open for
        /// the life of an image made by Image.FromStream; the stream can then be closed at the end
        /// of the using.
        /// </summary>
        private static global::System.Drawing.Bitmap GetImage(string name)
        {
            // The manifest name joins the namespace, Images, the name and .png, e.g.
            // IMG_TOOLBAR_MODE1 reads
            // Perception.Sheets.Settings.Properties.Images.IMG_TOOLBAR_MODE1.png.
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Perception.Sheets.Settings.Properties.Images." + name + ".png"))
                return new global::System.Drawing.Bitmap(global::System.Drawing.Image.FromStream(stream));
        }

        public static string IDS_MENU_SHOWSETTINGS
        {
            // GetString returns null when the key is missing from the resource set.
            get { return ResourceManager.GetString("IDS_MENU_SHOWSETTINGS", resourceCulture); }
        }

        public static string IDS_MENU_SETTINGS_ADVANCED
        {
            get { return ResourceManager.GetString("IDS_MENU_SETTINGS_ADVANCED", resourceCulture); }
        }

        public static string IDS_MENU_SETTINGS_BASIC
        {
            get { return ResourceManager.GetString("IDS_MENU_SETTINGS_BASIC", resourceCulture); }
        }

        public static string IDS_MENU_SHOWHEADER
        {
            get { return ResourceManager.GetString("IDS_MENU_SHOWHEADER", resourceCulture); }
        }

        public static string IDS_MENU_HEADER_IMAGE
        {
            get { return ResourceManager.GetString("IDS_MENU_HEADER_IMAGE", resourceCulture); }
        }

        public static string IDS_MENU_HEADER_TEXT
        {
            get { return ResourceManager.GetString("IDS_MENU_HEADER_TEXT", resourceCulture); }
        }

        public static string IDS_MENU_HEADER_BOTH
        {
            get { return ResourceManager.GetString("IDS_MENU_HEADER_BOTH", resourceCulture); }
        }

        /// <summary>
        /// Each read builds a fresh Bitmap, so the caller owns and disposes what it receives.
        /// </summary>
        public static global::System.Drawing.Bitmap IMG_TOOLBAR_MODE1
        {
            get { return GetImage("IMG_TOOLBAR_MODE1"); }
        }

        public static global::System.Drawing.Bitmap IMG_TOOLBAR_MODE2
        {
            get { return GetImage("IMG_TOOLBAR_MODE2"); }
        }

        public static global::System.Drawing.Bitmap IMG_TOOLBAR_MODE3
        {
            get { return GetImage("IMG_TOOLBAR_MODE3"); }
        }

        public static global::System.Drawing.Bitmap IMG_TOOLBAR_HEADER1
        {
            get { return GetImage("IMG_TOOLBAR_HEADER1"); }
        }

        public static global::System.Drawing.Bitmap IMG_TOOLBAR_HEADER2
        {
            get { return GetImage("IMG_TOOLBAR_HEADER2"); }
        }

        public static global::System.Drawing.Bitmap IMG_TOOLBAR_HEADER3
        {
            get { return GetImage("IMG_TOOLBAR_HEADER3"); }
        }
    }
}

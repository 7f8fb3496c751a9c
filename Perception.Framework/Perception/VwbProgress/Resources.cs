/*
 * Serves the workbench loading texts from the assembly's embedded resource table, creating the
 * ResourceManager on first read; each text property looks its key up through it.
 */
using System.Resources;

namespace Perception.VwbProgress
{
    /// <summary>The texts of the workbench loading progress (VwbProgress/Resources.resx).</summary>
    public static class Resources
    {
        private static ResourceManager s_resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("Perception.VwbProgress.Resources", typeof(Resources).Assembly)); }
        }

        public static string IDS_LOAD_WORKBOOK
        {
            // GetString with no culture argument uses the current UI culture, so the text follows
            // the language the calling thread is set to.
            get { return ResourceManager.GetString("IDS_LOAD_WORKBOOK"); }
        }

        public static string IDS_LOAD_WORKBOOK_END
        {
            get { return ResourceManager.GetString("IDS_LOAD_WORKBOOK_END"); }
        }
    }
}

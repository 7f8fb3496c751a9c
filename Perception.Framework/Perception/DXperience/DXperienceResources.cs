/*
 * Looks the texts of the bars and panes up by name in a resource manager made on first use.
 */
using System.Resources;

namespace Perception.DXperience
{
    /// <summary>The texts of the bars and panes (DXperience/DXperienceResources.resx).</summary>
    public static class DXperienceResources
    {
        private static ResourceManager s_resourceManager;

        public static ResourceManager ResourceManager
        {
            // Created on the first access, then reused for every later lookup.
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("Perception.DXperience.DXperienceResources", typeof(DXperienceResources).Assembly)); }
        }

        public static string IDS_NONE
        {
            get { return ResourceManager.GetString("IDS_NONE"); }
        }
    }
}

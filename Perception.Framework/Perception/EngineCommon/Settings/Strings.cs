using System.Resources;

namespace Perception.EngineCommon.Settings
{
    /// <summary>The texts of the engine settings (their values' display names).</summary>
    public static class Strings
    {
        private static ResourceManager s_resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("Perception.EngineCommon.Settings.Strings", typeof(Strings).Assembly)); }
        }
    }
}

namespace Perception
{
    /// <summary>
    /// Answers whether the security key grants an option. No key can be read here, so no option is granted:
    /// the program runs as its unlicensed mode allows.
    /// </summary>
    public class SecurityKeyHelper
    {
        private static readonly SecurityKeyHelper s_instance = new SecurityKeyHelper();

        public static SecurityKeyHelper Instance { get { return s_instance; } }

        public bool OptionAllowed(PerceptionOptions option)
        {
            return false;
        }

        public bool OptionAllowed(IndicationSystem.PerceptionOption option)
        {
            return false;
        }

        public bool OptionAllowed(int option)
        {
            return false;
        }
    }
}

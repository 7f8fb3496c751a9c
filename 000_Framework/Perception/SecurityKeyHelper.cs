namespace Perception
{
    /// <summary>
    /// Answers which licensed options the security key allows. No key can be had here: every option is
    /// refused, so the program runs as its unlicensed mode allows.
    /// </summary>
    public class SecurityKeyHelper
    {
        private static readonly SecurityKeyHelper g_Instance = new SecurityKeyHelper();

        private SecurityKeyHelper()
        {
        }

        public static SecurityKeyHelper Instance
        {
            get { return g_Instance; }
        }

        public bool OptionAllowed(int option)
        {
            return false;
        }
    }
}

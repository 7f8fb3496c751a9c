namespace Perception
{
    /// <summary>Whether the program runs as a demo: it does unless the key grants the full version, which it never does here.</summary>
    public class DemoHelper
    {
        private static readonly DemoHelper s_instance = new DemoHelper();

        public static DemoHelper Instance { get { return s_instance; } }

        public bool IsDemo { get; private set; } = true;

        public void CheckDemo()
        {
            IsDemo = !SecurityKeyHelper.Instance.OptionAllowed(IndicationSystem.PerceptionOption.opFullVersion);
        }
    }
}

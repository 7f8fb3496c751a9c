using System.Drawing;

namespace Perception.Common
{
    /// <summary>
    /// The system's standard icons.
    /// </summary>
    public static class StandardIcons
    {
        public static Icon VistaInformation
        {
            get { return SystemIcons.Information; }
        }
    }
}

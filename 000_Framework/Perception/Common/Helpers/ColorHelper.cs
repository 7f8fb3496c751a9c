using System.Drawing;

namespace Perception.Common.Helpers
{
    /// <summary>The program's colours.</summary>
    public static class ColorHelper
    {
        public static readonly Color SELDAVIK_DARK_BLUE = Color.FromArgb(0, 51, 102);
        public static readonly Color SELDAVIK_MACHINE_BLUE = Color.FromArgb(70, 110, 160);
        public static readonly Color SELDAVIK_LIGHT_BLUE = Color.FromArgb(214, 228, 242);
        public static readonly Color SELDAVIK_SILVER_GRAY = Color.FromArgb(192, 196, 200);
    }
}

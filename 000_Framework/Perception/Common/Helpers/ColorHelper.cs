using System.Drawing;

namespace Perception.Common.Helpers
{
    /// <summary>The program's house colours.</summary>
    public static class ColorHelper
    {
        public static readonly Color SELDAVIK_MACHINE_BLUE = Color.FromArgb(0, 84, 159);
        public static readonly Color SELDAVIK_DARK_BLUE = Color.FromArgb(0, 45, 98);
        public static readonly Color SELDAVIK_LIGHT_BLUE = Color.FromArgb(204, 224, 242);
    }
}

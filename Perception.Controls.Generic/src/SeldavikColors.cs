using System.Windows.Media;

namespace Perception.Controls.Generic
{
    /// <summary>The program's brand colours for WPF views (PanelHeaderControl's default header brush).</summary>
    public static class SeldavikColors
    {
        public static readonly Color MachineBlue = Color.FromRgb(0, 84, 159);
    }
}

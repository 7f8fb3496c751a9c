using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Perception.Controls.Engine.Controls;

/// <summary>
/// Control for showing the timebase group rates
/// with the additional info: low rate, low rate clock and low rate selector.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class TimebaseGroupRatesControl : UserControl
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public TimebaseGroupRatesControl()
    {
        // Loads the XAML; LowRate, LowRate2 and LowRateSelector are null until this has run.
        InitializeComponent();
    }
}

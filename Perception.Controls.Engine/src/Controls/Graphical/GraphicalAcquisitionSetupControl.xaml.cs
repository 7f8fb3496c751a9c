using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Perception.Controls.Engine.Controls.Graphical;

/// <summary>
/// GraphicalAcquisitionSetupControl.
/// This is the control that hosts the graphical representation of the acuisition setup.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class GraphicalAcquisitionSetupControl : UserControl
{
    /// <summary>
    /// Constructor
    /// </summary>
    public GraphicalAcquisitionSetupControl()
    {
        // Loads the XAML, an empty Grid; code touching child elements must come after this.
        InitializeComponent();
    }
}

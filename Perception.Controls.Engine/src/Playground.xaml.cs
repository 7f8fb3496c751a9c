/*
 * Code-behind for a WPF user control whose content comes from its XAML markup; it adds no logic of
 * its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Perception.Controls.Engine
{
    /// <summary>
    /// Interaction logic for Playground.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class Playground : UserControl
    {
        public Playground()
        {
            // Loads the content declared in the XAML; named elements are unset until this call
            // runs.
            InitializeComponent();
        }
    }
}

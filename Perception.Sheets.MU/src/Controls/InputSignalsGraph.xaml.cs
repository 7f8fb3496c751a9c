/*
 * Code-behind for a WPF user control whose only logic is building its XAML-defined content when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Perception.Sheets.MU.Models;

namespace Perception.Sheets.MU.Controls
{
    /// <summary>
    /// Interaction logic for InputSignalsGraph.xaml
    /// </summary>
    public partial class InputSignalsGraph : UserControl
    {
        public InputSignalsGraph()
        {
            this.InitializeComponent();
        }
    }
}

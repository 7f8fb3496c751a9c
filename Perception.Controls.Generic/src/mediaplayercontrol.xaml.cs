/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Perception.Controls.Generic
{
    public partial class MediaPlayerControl : UserControl
    {
        public MediaPlayerControl()
        { 
            InitializeComponent();
        }
    }
}

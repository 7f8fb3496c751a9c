namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows the readout data (its data context, an <see cref="IReadoutData"/>): the groups the
    /// cursors and readout providers fill, in the short or the extended view.
    /// </summary>
    public class Readout : Control
    {
        public static readonly DependencyProperty ExtendedViewProperty = DependencyProperty.Register("ExtendedView", typeof(bool), typeof(Readout), new PropertyMetadata(false));

        static Readout()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Readout), new FrameworkPropertyMetadata(typeof(Readout)));
        }

        public bool ExtendedView
        {
            get { return (bool)GetValue(ExtendedViewProperty); }
            set { SetValue(ExtendedViewProperty, value); }
        }
    }
}

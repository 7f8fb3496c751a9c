/*
 * Couples the Time and VisibilityMilliseconds dependency properties with a TimeSpanViewModel that
 * serves as the edit grid's DataContext. A change to either property, or loss of focus, copies
 * both values into the view model. When the view model reports a Time change, the control writes
 * it back into Time. The view model's equality check stops this round trip from repeating.
 */
using System.Windows;
using System.Windows.Controls;
using Perception.Controls.Generic.ViewModels;
using Perception.Core.Property;

namespace Perception.Controls.Generic
{
    /// <summary>
    /// Interaction logic for TimeSpanSelectionControl.xaml
    /// </summary>
    public partial class TimeSpanSelectionControl : UserControl
    {
        /// <summary>
        /// Registered as "Time" to match the CLR property. Both properties share one callback that
        /// resyncs the whole view model. The constructor does not sync, so the view model keeps its
        /// own one-minute start until a property changes or focus is lost.
        /// </summary>
        public static readonly DependencyProperty TimeSpanProperty = DependencyProperty.Register("Time", typeof(System.TimeSpan), typeof(TimeSpanSelectionControl), new PropertyMetadata(new System.TimeSpan(hours: 0, minutes: 0, seconds: 0), TimeSpanPropertyChanged));

        /// <summary>
        /// Property put used to persist/load the property value
        /// </summary>
        public System.TimeSpan Time
        {
            get { return (System.TimeSpan)GetValue(TimeSpanProperty); }
            // Bindings and styles call SetValue directly and skip this setter; the change callback
            // covers that path.
            set
            {
                _viewmodel.Time = value;
                SetValue(TimeSpanProperty, value);
            }
        }

        public static readonly DependencyProperty VisibilityMillisecondsProperty = DependencyProperty.Register("VisibilityMilliseconds", typeof(Visibility), typeof(TimeSpanSelectionControl), new PropertyMetadata(Visibility.Hidden, TimeSpanPropertyChanged));

        /// <summary>
        /// Property put used to persist/load the property value
        /// </summary>
        public Visibility VisibilityMilliseconds
        {
            get { return (Visibility)GetValue(VisibilityMillisecondsProperty); }
            set
            {
                SetValue(VisibilityMillisecondsProperty, value);
                _viewmodel.VisibilityMilliseconds = value;
            }
        }

        /// <summary>
        /// The cast relies on both properties being registered with this control as owner type.
        /// </summary>
        private static void TimeSpanPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = d as TimeSpanSelectionControl;
            viewer.UpdateView();
        }

        /// <summary>
        /// only be called when properties set using binding in the XAML and also the user finish some changes
        /// </summary>
        private void UpdateView()
        {
            _viewmodel.Time = Time;
            _viewmodel.VisibilityMilliseconds = VisibilityMilliseconds;
        }
        
        private readonly TimeSpanViewModel _viewmodel = new TimeSpanViewModel();

        public TimeSpanSelectionControl()
        {
            InitializeComponent();

            gridEditControls.DataContext = _viewmodel;
            _viewmodel.HookPropertyChanged(OnPropertyChanged);
        }

        /// <summary>
        /// Only Time flows back from the view model; visibility goes one way, from control to view
        /// model.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Time":
                    Time = _viewmodel.Time;
                    break;
            }
        }

        /// <summary>
        /// Focus loss resyncs the view model with the current dependency property values.
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            UpdateView();
        }
    }
}

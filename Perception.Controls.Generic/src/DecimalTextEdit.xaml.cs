/*
 * Holds the settings for a decimal number editor as WPF dependency properties: a value, its lower
 * and upper bounds, a step size, a display mask and a flag for when edits are committed. Each
 * property has a CLR wrapper that only reads or writes the dependency property, and all six share
 * one change callback.
 */
using System.Windows;
using System.Windows.Controls;
namespace Perception.Controls.Generic
{
    public partial class DecimalTextEdit : UserControl
    {

        /// <summary>
        /// Value, MinValue and MaxValue all default to zero, so the range is 0 to 0 until the
        /// bounds are set; nothing in this class clamps Value to the range or checks MinValue
        /// against MaxValue.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =DependencyProperty.Register("Value", typeof(decimal), typeof(DecimalTextEdit), new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal), typeof(DecimalTextEdit), new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(DecimalTextEdit), new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(decimal), typeof(DecimalTextEdit), new PropertyMetadata(decimal.One, DependencyPropertyChanged));

        /// <summary>
        /// Read as a .NET numeric format string, the default "N0" shows group separators and no
        /// decimal places, so 1234.4 would appear as 1,234 under an en-US culture.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(DecimalTextEdit), new PropertyMetadata("N0", DependencyPropertyChanged));

        public static readonly DependencyProperty UpdateOnFocusLostProperty = DependencyProperty.Register("UpdateOnFocusLost", typeof(bool), typeof(DecimalTextEdit), new PropertyMetadata(false, DependencyPropertyChanged));

        /// <summary>
        /// The body is empty, so a change to any of these properties runs no code here.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public DecimalTextEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings, styles and XAML set the dependency property directly rather than calling this
        /// setter, so logic placed in it would not run for them.
        /// </summary>
        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public decimal Increment
        {
            get { return (decimal)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public bool UpdateOnFocusLost
        {
            get { return (bool)GetValue(UpdateOnFocusLostProperty); }
            set { SetValue(UpdateOnFocusLostProperty, value); }
        }


    }
}

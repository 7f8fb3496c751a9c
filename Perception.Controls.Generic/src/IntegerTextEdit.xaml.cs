/*
 * Holds the settings for an integer number editor as WPF dependency properties: a value, lower and
 * upper bounds and a step size. Each has a CLR wrapper that only reads or writes the dependency
 * property, and all four share one change callback.
 */
using System.Windows;
using System.Windows.Controls;
namespace Perception.Controls.Generic
{
    public partial class IntegerTextEdit : UserControl
    {

        /// <summary>
        /// Value is stored as a decimal, so a fraction such as 2.5 is accepted; nothing here rounds
        /// it, and with MinValue and MaxValue both defaulting to zero no range is enforced either.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(IntegerTextEdit), new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal), typeof(IntegerTextEdit), new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(IntegerTextEdit), new PropertyMetadata(decimal.Zero, DependencyPropertyChanged));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(decimal), typeof(IntegerTextEdit), new PropertyMetadata(decimal.One, DependencyPropertyChanged));

        /// <summary>
        /// The body is empty, so property changes run no code in this class.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public IntegerTextEdit()
        {
            InitializeComponent();
        }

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
    }
}

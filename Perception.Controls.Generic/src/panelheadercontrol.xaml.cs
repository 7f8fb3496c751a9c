/*
 * Gives a header control a brush and a caption as dependency properties, each wrapped by a CLR
 * property and sharing an empty change callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Perception.Controls.Generic
{
    public partial class PanelHeaderControl : UserControl
    {
        public PanelHeaderControl()
        {            
            InitializeComponent();
        }

        /// <summary>
        /// The single brush built here is the default for every instance that leaves ColorBrush
        /// unset.
        /// </summary>
        public static readonly DependencyProperty ColorBrushProperty =DependencyProperty.Register("ColorBrush", typeof(Brush),typeof(PanelHeaderControl), new PropertyMetadata(new System.Windows.Media.SolidColorBrush(SeldavikColors.MachineBlue), DependencyObjectChanged));

        /// <summary>
        /// Registered under the name "Text" to match the Text wrapper, so bindings and styles use
        /// "Text", not "Caption"; the default caption is the literal string "Text".
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =DependencyProperty.Register("Text", typeof(string), typeof(PanelHeaderControl), new PropertyMetadata("Text", DependencyObjectChanged));

        
        public Brush ColorBrush
        {
            get { return (Brush)GetValue(ColorBrushProperty); }
            set { SetValue(ColorBrushProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }


        private static void DependencyObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {           
        }
    }
}

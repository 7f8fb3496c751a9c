namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Holds one vertical axis per axis data of its data context (an <see cref="IAxisDataCollection"/>);
    /// the axes it holds report their limit and selection changes to it.
    /// </summary>
    public class MultiVerticalAxis : ItemsControl
    {
        static MultiVerticalAxis()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiVerticalAxis), new FrameworkPropertyMetadata(typeof(MultiVerticalAxis)));
        }

        public event EventHandler AxisLimitsChanged;

        public event EventHandler AxisIsSelectedChanged;

        internal void OnInternalAxisLimitsChanged(Axis axis)
        {
            AxisLimitsChanged?.Invoke(axis, EventArgs.Empty);
            InvalidateArrange();
        }

        internal void OnInternalAxisIsSelectedChanged(Axis axis)
        {
            AxisIsSelectedChanged?.Invoke(axis, EventArgs.Empty);
        }
    }
}

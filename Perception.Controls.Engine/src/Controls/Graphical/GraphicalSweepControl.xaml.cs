/*
 * WPF user control that exposes three dependency properties for a sweep step: a continuous-mode
 * flag, and visibility values for start and stop acquisition elements. Each CLR property only
 * wraps GetValue and SetValue on its registered dependency property, so values can come from
 * bindings, styles or code.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Perception.Controls.Engine.Controls.Graphical;

/// <summary>
/// GraphicalSweepControl
/// Sweep control for both Block Repetitions and Continuous Capture steps.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class GraphicalSweepControl : UserControl
{
    /// <summary>
    /// IsContinuousControlProperty.
    /// </summary>
    public static readonly DependencyProperty IsContinuousControlProperty =
        DependencyProperty.Register(
            "IsContinuousControl",
            typeof(bool),
            typeof(GraphicalSweepControl),
            new PropertyMetadata(false));

    /// <summary>
    /// StartAcqVisibilityProperty.
    /// </summary>
    public static readonly DependencyProperty StartAcqVisibilityProperty =
        DependencyProperty.Register(
            "StartAcqVisibility",
            typeof(Visibility),
            typeof(GraphicalSweepControl),
            new PropertyMetadata(Visibility.Collapsed));

    /// <summary>
    /// StopAcqVisibilityProperty.
    /// </summary>
    public static readonly DependencyProperty StopAcqVisibilityProperty =
        DependencyProperty.Register(
            "StopAcqVisibility",
            typeof(Visibility),
            typeof(GraphicalSweepControl),
            new PropertyMetadata(Visibility.Collapsed));

    /// <summary>
    /// Constructor.
    /// </summary>
    public GraphicalSweepControl()
    {
        // Loads the control's XAML markup, which must happen before any named child element is
        // used.
        InitializeComponent();
    }

    /// <summary>
    /// IsContinuousControlProperty.
    /// </summary>
    public bool IsContinuousControl
    {
        // The cast matches the bool type registered above, so this reads false until something
        // sets it.
        get => (bool)GetValue(IsContinuousControlProperty);

        // WPF bindings call SetValue directly rather than this setter, so logic added here would
        // not run for XAML-bound values.
        set => SetValue(IsContinuousControlProperty, value);
    }

    /// <summary>
    /// StartAcqVisibility.
    /// </summary>
    public Visibility StartAcqVisibility
    {
        // Defaults to Collapsed, so the start element stays hidden unless a host sets it.
        get => (Visibility)GetValue(StartAcqVisibilityProperty);

        set => SetValue(StartAcqVisibilityProperty, value);
    }

    /// <summary>
    /// StopAcqVisibility.
    /// </summary>
    public Visibility StopAcqVisibility
    {
        // Also defaults to Collapsed, independently of StartAcqVisibility.
        get => (Visibility)GetValue(StopAcqVisibilityProperty);

        set => SetValue(StopAcqVisibilityProperty, value);
    }
}

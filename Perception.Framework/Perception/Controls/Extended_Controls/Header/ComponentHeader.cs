using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Perception.Controls.Extended_Controls.Header
{
    /// <summary>
    /// The header bar of a sheet component (hosted in an ElementHost): the caption, the component's own buttons,
    /// the properties button and the close button, bound to a HeaderViewModel as its data context.
    /// </summary>
    public class ComponentHeader : UserControl
    {
        public ComponentHeader()
        {
            // The caption is added last and takes the width that remains. Right-docked children
            // stack inward from the right edge: close, then properties, then the custom buttons.
            var panel = new DockPanel { LastChildFill = true };

            var close = new Button { Content = "x", Margin = new Thickness(2, 0, 0, 0) };
            close.SetBinding(Button.CommandProperty, new Binding(nameof(HeaderViewModel.CloseCommand)));
            // Enabling follows CloseEnabled as well as the command, so the button greys out when
            // closing is not allowed.
            close.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(HeaderViewModel.CloseEnabled)));
            DockPanel.SetDock(close, Dock.Right);
            panel.Children.Add(close);

            var properties = new Button { Margin = new Thickness(2, 0, 0, 0) };
            properties.SetBinding(Button.CommandProperty, new Binding(nameof(HeaderViewModel.PropertiesCommand)));
            // The properties button shows PropertiesText as its content.
            properties.SetBinding(ContentControl.ContentProperty, new Binding(nameof(HeaderViewModel.PropertiesText)));
            DockPanel.SetDock(properties, Dock.Right);
            panel.Children.Add(properties);

            var buttonsPanel = new FrameworkElementFactory(typeof(StackPanel));
            buttonsPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // The horizontal StackPanel puts the custom buttons side by side in one row.
            var buttons = new ItemsControl { ItemsPanel = new ItemsPanelTemplate(buttonsPanel) };
            buttons.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(HeaderViewModel.CustomButtons)));
            var buttonFactory = new FrameworkElementFactory(typeof(Button));
            // The template's bindings resolve against each ICustomButtom item in CustomButtons,
            // not against the view model.
            buttonFactory.SetBinding(Button.CommandProperty, new Binding(nameof(ICustomButtom.CustomCommand)));
            buttonFactory.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(ICustomButtom.Visible)));
            buttonFactory.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(ICustomButtom.Enabled)));
            buttonFactory.SetBinding(FrameworkElement.ToolTipProperty, new Binding(nameof(ICustomButtom.ToolTip)));
            buttons.ItemTemplate = new DataTemplate { VisualTree = buttonFactory };
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);

            var caption = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            // None of these bindings names a source, so all of them resolve against the
            // DataContext.
            caption.SetBinding(TextBlock.TextProperty, new Binding(nameof(HeaderViewModel.Caption)));
            panel.Children.Add(caption);

            Content = panel;
        }
    }
}

/*
 * A WPF button that shows "?" with a help tooltip. Its HelpTopicType dependency property, None by
 * default, chooses which topic a click opens through PerceptionHelp.OpenPerceptionHelpFile.
 */
using System.Windows;
using System.Windows.Controls;
using Perception.Interfaces.Help;

namespace Perception.Controls.Generic.Help
{
    /// <summary>A "?" button that opens the context help document of its topic.</summary>
    public class HelpButtonWPF : Button
    {
        public static readonly DependencyProperty HelpTopicTypeProperty = DependencyProperty.Register(
            nameof(HelpTopicType), typeof(ContextHelpTopicType), typeof(HelpButtonWPF), new PropertyMetadata(ContextHelpTopicType.None));

        public HelpButtonWPF()
        {
            Content = "?";
            ToolTip = Properties.Resources.IDS_CONTEXT_HELP_TOOLTIP;
        }

        public ContextHelpTopicType HelpTopicType
        {
            get { return (ContextHelpTopicType)GetValue(HelpTopicTypeProperty); }
            set { SetValue(HelpTopicTypeProperty, value); }
        }

        protected override void OnClick()
        {
            // The base call comes first, so Click handlers and any bound command run before the
            // help opens.
            base.OnClick();
            PerceptionHelp.OpenPerceptionHelpFile(HelpTopicType);
        }
    }
}

namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Automation.Peers;

    /// <summary>
    /// Shows a contour control to screen readers under its class name; its item status is the
    /// status document of the control (or the disabled document while automation is off).
    /// </summary>
    public abstract class ContourAutomationPeer : FrameworkElementAutomationPeer
    {
        private readonly string className;

        protected ContourAutomationPeer(FrameworkElement owner, string className)
            : base(owner)
        {
            this.className = className;
        }

        protected override string GetClassNameCore()
        {
            return this.className;
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }

        protected override string GetItemStatusCore()
        {
            if (!AutomationSettings.IsEnabled)
                return AutomationSettings.GetDisabledItemStatusXml(this.className);
            return AutomationSettings.GetItemStatusXml(this.className, this.Owner.ToString());
        }
    }
}

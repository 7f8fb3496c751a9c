using System.Windows;
using System.Windows.Automation.Peers;
using System.ComponentModel;

namespace PRIROLOR.Platform.Presentation.Contour
{
  /// <summary>
  /// Settings of the screen automation (accessibility) features.
  /// </summary>
	public class AutomationSettings : INotifyPropertyChanged
	{
    #region Fields

    private bool isEnabledCore;

    private static AutomationSettings instance;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the AutomationSettings class.
    /// </summary>
    private AutomationSettings()
		{
		}

    #endregion

    #region Utility methods
    /// <summary>
    /// Copies the status text of a UI element to the application clipboard.
    /// </summary>
    /// <param name="element">The UI element whose status text is required.</param>
    /// <returns>true if the status was available and copied; otherwise, false.</returns>
    public static bool StatusToClipboard(UIElement element)
    {
      // A null peer means the element exposes no automation peer, so nothing is copied.
      AutomationPeer peer = UIElementAutomationPeer.CreatePeerForElement(element);
      if (peer == null)
      {
        return false;
      }

      string status = peer.GetItemStatus();
      // A null or empty status leaves the clipboard untouched and returns false.
      if (string.IsNullOrEmpty(status))
      {
        return false;
      }

      Clipboard.SetText(status);
      return true;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether nofication events for screen automation
    /// are raised.
    /// </summary>
    public bool IsEnabledCore
    {
      get
      {
        return this.isEnabledCore;
      }

      set
      {
        // Assigning the current value returns here, so listeners are notified only on an actual
        // change.
        if (this.isEnabledCore == value)
        {
          return;
        }

        this.isEnabledCore = value;
        // This string must match the property name exactly, because bindings match change
        // notifications by name.
        this.NotifyPropertyChanged("IsEnabledCore");
      }
    }

    /// <summary>
    /// Gets the singleton instance of the AutomationSettings class.
    /// </summary>
    public static AutomationSettings Instance
    {
      get
      {
        // The instance is created on first access; the private constructor leaves this as the only
        // way to obtain one.
        if (instance == null)
        {
          instance = new AutomationSettings();
        }

        return instance;
      }
    }
    #endregion

    #region Events

    /// <summary>
    /// Notifies clients that a property value has changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Methods

    /// <summary>
    /// Raises a PropertyChanged event if handlers have been registered.
    /// </summary>
    /// <param name="propertyName">Name of the property that changed.</param>
    private void NotifyPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    #region Static members

    /// <summary>
    /// Gets or sets a value indicating whether the feature is enabled.
    /// </summary>
    public static bool IsEnabled
    {
      get
      {
        // The static property reads and writes the shared instance, so bindings to
        // Instance.IsEnabledCore receive PropertyChanged when IsEnabled is set.
        return AutomationSettings.Instance.IsEnabledCore;
      }

      set
      {
        AutomationSettings.Instance.IsEnabledCore = value;
      }
    }


    /// <summary>
    /// Creates a status-document XML string.
    /// </summary>
    /// <param name="className">Name of the class displayed by the screen reader.</param>
    /// <param name="status">Status text displayed by the screen reader.</param>
    /// <returns>The generated XML text.</returns>
    public static string GetItemStatusXml(string className, string status)
    {
      // Both values are inserted unchanged into single-quoted attributes; ("Button", "Ready")
      // gives <itemstatus class='Button' status='Ready'/>.
      return string.Format("<itemstatus class='{0}' status='{1}'/>",
                            className,
                            status);
    }

    /// <summary>
    /// Returns a status-document for objects that are not currently enabled.
    /// </summary>
    /// <param name="className">Name of the class displayed by the screen reader.</param>
    /// <returns>The generated XML text.</returns>
    public static string GetDisabledItemStatusXml(string className)
    {
      return AutomationSettings.GetItemStatusXml(className, "Automation disabled");
    }
    #endregion
  }
}

using System.Windows.Forms;
using Perception.Components;
using RecordingInterface;
using System.Xml;

namespace Perception.UserKeys
{
    /// <summary>
    /// Interface that all new custom key actions must implement.
    /// Key actions will be shown in the drop down list of custom key actions.
    /// </summary>
    public interface ICustomKeyAction : IBaseKeyAction
    {
        /// <summary>
        /// Runs the action with the owner window, display, data source and time range from the
        /// info.
        /// </summary>
        void DoKeyAction(ICustomKeyActionInfo info);

        // Serialization of configuration
        bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode);
        /// <summary>
        /// Persists the action's own settings, separate from those of the key button.
        /// </summary>
        bool LoadFromXml(XmlNode xmlNode);
    }
}

using System.Collections.Generic;
using System.Configuration;

namespace Perception
{
    /// <summary>A settings store with its preferences pages, by page name.</summary>
    public interface ISettings
    {
        ApplicationSettingsBase Settings { get; }
        Dictionary<string, ISettingsControl> SettingControls { get; }
    }
}

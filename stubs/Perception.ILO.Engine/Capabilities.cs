// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the capabilities of a setting.
namespace Perception.ILO.Engine
{
    public class Capabilities
    {
        public Capabilities(CtrlSettingUsage settingUsage)
        {
            SettingUsage = settingUsage;
        }

        public CtrlSettingUsage SettingUsage { get; private set; }
    }
}

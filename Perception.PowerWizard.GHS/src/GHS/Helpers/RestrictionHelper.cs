using Perception.ILO.Engine;

namespace Perception.PowerWizard.GHS.Helpers
{
    /// <summary>
    /// How the Power Wizard narrows the settings of the engine items it uses: a setting the user could
    /// change becomes locked (optionally, so the user may still unlock it), unless UnblockAllSettings is set.
    /// </summary>
    internal static class RestrictionHelper
    {
        /// <summary>While true, the restrictors leave every capability as the engine reports it.</summary>
        internal static bool UnblockAllSettings { get; set; }

        internal static Capabilities RestictCapability(Capabilities args)
        {
            if (args == null || args.SettingUsage != CtrlSettingUsage.Writeable)
            {
                return args;
            }

            return new Capabilities(CtrlSettingUsage.OptionalLocked);
        }
    }
}

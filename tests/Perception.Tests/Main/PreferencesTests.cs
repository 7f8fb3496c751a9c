/*
 * Builds the Preferences dialog and checks which settings pages it lists, by resource title. The
 * basic pages must be there, while the remoting, wake-on-LAN and eDrive pages must not appear,
 * since no licence option is granted. PageListExtensions adds a lookup of a page by its title.
 */
using Perception.Dialogs;
using Perception.Settings.Controls;
using Xunit;

namespace Perception.Tests.Main
{
    public class PreferencesTests
    {
        [Fact]
        public void PreferencesHoldThePagesTheLicenceAllows()
        {
            var preferences = new Preferences();
            var pages = preferences.SettingControls;
            Assert.Contains(Perception.Properties.Resources.IDS_SETTINGS_APP_WARNINGS, pages.Keys);
            Assert.Contains(Perception.Properties.Resources.IDS_SETTINGS_USERTABLE_SETUP, pages.Keys);
            Assert.Contains(Perception.Properties.Resources.IDS_SETTINGS_DISPLAY_ZOOMSTYLE, pages.Keys);
            // The key stand-in grants no option: no remoting, wake-on-LAN or eDrive pages.
            Assert.DoesNotContain(Perception.Properties.Resources.IDS_SETTINGS_APP_REMOTING, pages.Keys);
            Assert.DoesNotContain(Perception.Properties.Resources.IDS_SETTINGS_APP_WAKEONLAN, pages.Keys);
            Assert.DoesNotContain(Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_GENERIC_AVERAGING, pages.Keys);
        }

    }

    /// <summary>
    /// Lets a page list be searched by title.
    /// </summary>
    internal static class PageListExtensions
    {
        /// <summary>
        /// A linear scan that returns the first pair whose key equals the name, compared as exact
        /// ordinal text. When no key matches, it returns the default pair, with a null key and a
        /// null control.
        /// </summary>
        public static System.Collections.Generic.KeyValuePair<string, ISettingsControl> Find(this System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, ISettingsControl>> pages, string name)
        {
            foreach (var page in pages)
                if (page.Key == name)
                    return page;
            return default(System.Collections.Generic.KeyValuePair<string, ISettingsControl>);
        }
    }
}

using Perception.Dialogs;
using Perception.Settings.Controls;
using Xunit;

namespace Perception.Tests.Part009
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

        [Fact]
        public void ApplyWritesTheSettingsAndDefaultPutsTheEditorBack()
        {
            MainProgram.OnUIThread(() =>
            {
                var dialog = new PreferencesDialog();
                dialog.Init(new ISettings[] { new Preferences() });
                int warnings = dialog.Pages.IndexOf(dialog.Pages.Find(Perception.Properties.Resources.IDS_SETTINGS_APP_WARNINGS));
                dialog.ShowPage(warnings);
                var editor = (WarningsControl)dialog.ShownPage.CreateUserControl();

                editor.Setting_ShowFolderRemoveWarning = false;
                Assert.True(dialog.ApplyAll());
                Assert.False(Perception.Properties.Settings.Default.ShowFolderRemoveWarning);

                dialog.DefaultShown();
                Assert.True(editor.Setting_ShowFolderRemoveWarning);
                Assert.True(dialog.ApplyAll());
                Assert.True(Perception.Properties.Settings.Default.ShowFolderRemoveWarning);
                dialog.Dispose();
            });
        }

        [Fact]
        public void RemotingDefaultReadsTheSettingItsApplyWrites()
        {
            MainProgram.OnUIThread(() =>
            {
                ISettingsControl page = new Perception.Settings.Remoting();
                var editor = (RemotingControl)page.CreateUserControl();
                editor.Setting_RpcServerAutoStart = true;
                page.Apply();
                Assert.True(Perception.Properties.Settings.Default.RemotingServerRpcAutoStart);
                page.Default();
                Assert.False(editor.Setting_RpcServerAutoStart);
                page.Apply();
                Assert.False(Perception.Properties.Settings.Default.RemotingServerRpcAutoStart);
            });
        }
    }

    internal static class PageListExtensions
    {
        public static System.Collections.Generic.KeyValuePair<string, ISettingsControl> Find(this System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, ISettingsControl>> pages, string name)
        {
            foreach (var page in pages)
                if (page.Key == name)
                    return page;
            return default(System.Collections.Generic.KeyValuePair<string, ISettingsControl>);
        }
    }
}

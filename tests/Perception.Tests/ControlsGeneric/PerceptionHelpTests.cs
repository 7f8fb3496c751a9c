/*
 * Checks that PerceptionHelp finds the manual only in the folder named by
 * InstallHelper.EnglishManualsVariable. Each test points that variable at a fresh temporary folder
 * and restores the earlier value in finally, so the process environment is left as it was found.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls.Generic.Help;
using Perception.Tests.Cloud;
using Xunit;

namespace Perception.Tests.ControlsGeneric
{
    public class PerceptionHelpTests
    {
        [Fact]
        public void HelpIsAvailableOnlyWhereTheManualIs()
        {
            string old = Environment.GetEnvironmentVariable(InstallHelper.EnglishManualsVariable);
            // A GUID in "N" format gives each run its own folder name.
            string folder = Path.Combine(Path.GetTempPath(), "perception-manuals-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, null);
                Assert.False(PerceptionHelp.IsHelpAvailable);
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, folder);
                // The variable is set, but the folder holds no manual yet.
                Assert.False(PerceptionHelp.IsHelpAvailable);
                // Only a file of this exact name makes help available. Its contents need only be a
                // few bytes.
                File.WriteAllText(Path.Combine(folder, "A02689 User Manual.pdf"), "%PDF");
                Assert.True(PerceptionHelp.IsHelpAvailable);
            }
            finally
            {
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, old);
            }
        }

        [Fact]
        public void WithTheManualButNoReaderTheManualShowsTheReaderMessage()
        {
            string old = Environment.GetEnvironmentVariable(InstallHelper.EnglishManualsVariable);
            string folder = Path.Combine(Path.GetTempPath(), "perception-manuals-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "A02689 User Manual.pdf"), "%PDF");
            try
            {
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, folder);
                // DialogDriver expects one message box with the reader-not-installed caption and
                // answers it with OK.
                using (var driver = new DialogDriver(DialogDriver.MessageBox(Perception.Controls.Generic.Properties.Resources.IDS_ADOBE_READER_NOT_INSTALLED_CAPTION, DialogResult.OK)))
                {
                    PerceptionHelp.OpenPerceptionManual(null);
                    // A count of zero shows that the expected dialog actually appeared.
                    Assert.Equal(0, driver.Remaining);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, old);
            }
        }
    }
}

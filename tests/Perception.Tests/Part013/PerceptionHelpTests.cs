using System;
using System.IO;
using Perception.Common.Helpers;
using Perception.Controls.Generic.Help;
using Xunit;

namespace Perception.Tests.Part013
{
    public class PerceptionHelpTests
    {
        [Fact]
        public void HelpIsAvailableOnlyWhereTheManualIs()
        {
            string old = Environment.GetEnvironmentVariable(InstallHelper.EnglishManualsVariable);
            string folder = Path.Combine(Path.GetTempPath(), "perception-manuals-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, null);
                Assert.False(PerceptionHelp.IsHelpAvailable);
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, folder);
                Assert.False(PerceptionHelp.IsHelpAvailable);
                File.WriteAllText(Path.Combine(folder, "A02689 User Manual.pdf"), "%PDF");
                Assert.True(PerceptionHelp.IsHelpAvailable);
            }
            finally
            {
                Environment.SetEnvironmentVariable(InstallHelper.EnglishManualsVariable, old);
            }
        }
    }
}

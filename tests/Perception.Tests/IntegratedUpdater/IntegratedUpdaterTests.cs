/*
 * Runs the private static Main of Perception.IntegratedUpdater.Program through reflection, with
 * the integrated system type set in an environment variable. The test then checks whether the
 * mainframe upgrader consumer was given a parent. Before each run, RunUpdater resets the
 * acquisition system factory and clears the consumer's parent, so a run does not see the state
 * left by an earlier one. The variable is cleared afterwards even when Main throws.
 */
using System;
using System.Reflection;
using Perception.Controls;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Tests.IntegratedUpdater
{
    public class IntegratedUpdaterTests
    {
        private static void RunUpdater(string integratedSystem)
        {
            Environment.SetEnvironmentVariable(CtrlAcquisitionSystemFactory.IntegratedSystemSetting, integratedSystem);
            CtrlAcquisitionSystemFactory.Reset();
            MainframeUpgraderConsumer.Instance.SetParent(null);
            var program = Assembly.Load("Perception.IntegratedUpdater").GetType("Perception.IntegratedUpdater.Program");
            try
            {
                // Main takes a string array, so the empty argument list is wrapped as the one
                // element of the parameter array.
                program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Environment.SetEnvironmentVariable(CtrlAcquisitionSystemFactory.IntegratedSystemSetting, null);
            }
        }

        [Fact]
        public void IntegratedMainframeGetsTheUpgraderAndAConnectCycle()
        {
            RunUpdater("GEN7i");
            Assert.NotNull(MainframeUpgraderConsumer.Instance.Parent);
            // After the updater ends, the GEN7i configuration must be disconnected again, which
            // shows the connect cycle was completed.
            Assert.False(CtrlAcquisitionSystemFactory.Create().Configuration["GEN7i"].Connected);
        }

        [Fact]
        public void OtherSystemTypesEndAtOnce()
        {
            RunUpdater("None");
            // For a system type other than GEN7i, Main must return without attaching the upgrader.
            Assert.Null(MainframeUpgraderConsumer.Instance.Parent);
        }
    }
}

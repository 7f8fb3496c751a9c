/*
 * Checks that a timed cycle provider, created through the setup's cycle detector manager, builds
 * its formulas in a database. It also checks that the formulas reference the provider's own
 * identifier and that the manager keeps the provider. Asking the provider for its cycle formulas
 * afterwards must return the same instances it built.
 */
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DemoChannelProvider;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class CycleProviderTests
    {
        [Fact]
        public void ATimedCycleProviderBuildsItsCycleFormulas()
        {
            using (var setup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWCycleProviderManager manager = ((IPWSetup)setup).CycleDetectorManager;
                // Single requires the setup to offer exactly one interval-type provider
                // description.
                IPWCycleProviderInfo info = manager.AvailableProviders.OfType<IPWCycleIntervalInfo>().Single();
                IPWCycleProvider provider = manager.CreateCycleProvider(info);
                ((IPWCycleInterval)provider).Interval = 0.25;

                IPWFormulaDatabase database = new DemoFormulaDatabase();
                IPWFormulaInput master = provider.GenerateFormulas(database, null, out var operations, out var check, out var frequency);
                Assert.Contains(provider, manager.ExistingCycleProviders);
                string id = ((Perception.PowerWizard.Data.CycleDetector.CycleProvider)provider).Identifier;
                // The master formula's expression embeds the provider identifier, so formulas from
                // two providers do not collide.
                Assert.Equal("@CycleInterval(" + id + ".Cycle_interval)", master.RealTimeExpression);
                Assert.Equal("@CycleFrequency(" + master.RealTimeExpression + ")", check.RealTimeExpression);
                Assert.Contains(operations, op => op.Name == id + ".Frequency");
                // Assert.Same shows the instances built by GenerateFormulas are handed back, not
                // rebuilt.
                Assert.Same(master, provider.GetCycleFormulas(database, out var check2, out var frequency2, out var count));
                Assert.Same(check, check2);
            }
        }
    }
}

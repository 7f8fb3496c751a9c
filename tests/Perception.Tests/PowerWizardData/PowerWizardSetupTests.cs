/*
 * Checks that a newly built PowerWizardSetup finds every measurement method plugin and creates its
 * diagram and hardware manager.
 */
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class PowerWizardSetupTests
    {
        [Fact]
        public void ANewSetupGathersTheMeasurementMethodPlugins()
        {
            using (var setup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWSetup pwSetup = setup;
                // Type names are compared, so the check does not depend on instance equality.
                var names = pwSetup.MeasurementMethodFactory.GetAvailableMeasurementMethodInfo()
                                   .Select(info => info.GetType().Name).ToList();

                // The exact count of 12 means any added or removed plugin makes this test fail.
                Assert.Equal(12, names.Count);
                Assert.Contains("DC1PhaseMMInfo", names);
                Assert.Contains("AC1PhaseMMInfo", names);
                Assert.Contains("eAxleMMInfo", names);
                Assert.Contains("MechanicalMM_AllDigitalInfo", names);
                Assert.NotNull(pwSetup.Diagram);
                Assert.NotNull(pwSetup.PowerWizardHardwareManager);
            }
        }
    }
}

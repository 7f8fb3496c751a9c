/*
 * Checks that storing optional analysis defaults that hold only the fluctuation group returns a
 * list with the group's members added. The shared preference is restored afterwards.
 */
using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    using Preferences = Perception.PowerWizard.Data.Preferences;

    public class PreferencesTests
    {
        [Fact]
        public void StoredOptionalAnalysisDefaultsComeBackWithTheFluctuationGroupCompleted()
        {
            // Preferences.Instance is shared, so the old value is put back in finally.
            List<PWOptionalFormulas> previous = Preferences.Instance.OptionalFormulasDefault;
            try
            {
                Preferences.Instance.OptionalFormulasDefault = new List<PWOptionalFormulas> { PWOptionalFormulas.GroupFluctuation };

                // Reading back gives the group together with its members, VoltageFluctuation and
                // VoltageFactor.
                List<PWOptionalFormulas> stored = Preferences.Instance.OptionalFormulasDefault;

                Assert.Contains(PWOptionalFormulas.GroupFluctuation, stored);
                Assert.Contains(PWOptionalFormulas.VoltageFluctuation, stored);
                Assert.Contains(PWOptionalFormulas.VoltageFactor, stored);
                // The factory default stays empty, whatever is stored as the user default.
                Assert.Empty(Preferences.OptionalFormulasFactoryDefault);
            }
            finally
            {
                Preferences.Instance.OptionalFormulasDefault = previous;
            }
        }
    }
}

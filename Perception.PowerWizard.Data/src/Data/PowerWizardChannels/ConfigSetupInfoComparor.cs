/*
 * Compares configuration setup infos by their ToString text, so two distinct objects count as
 * equal when they print the same. It hashes that same text, so the infos can key dictionaries or
 * sets.
 */
using System;
using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    public class ConfigSetupInfoComparor : IEqualityComparer<IPWConfigSetupInfo>
    {
        #region member functions

        public bool Equals(IPWConfigSetupInfo configSetupInfo1, IPWConfigSetupInfo configSetupInfo2)
        {
            return AreEqual(configSetupInfo1, configSetupInfo2);
        }

        private static bool AreEqual(IPWConfigSetupInfo configSetupInfo1, IPWConfigSetupInfo configSetupInfo2)
        {
            // Null equals only null; a null and a non-null info are unequal.
            if (configSetupInfo1 is null || configSetupInfo2 is null)
            {
                return configSetupInfo1 == configSetupInfo2;
            }

            return string.Equals(configSetupInfo1.ToString(), configSetupInfo2.ToString());
        }

        public int GetHashCode(IPWConfigSetupInfo configSetupInfo)
        {
            if (configSetupInfo is null)
            {
                return 0;
            }

            // A null info and a null ToString result both hash to 0, which matches AreEqual, where
            // two null strings compare equal.
            return configSetupInfo.ToString()?.GetHashCode() ?? 0;
        }

        #endregion member functions
    }
}

/*
 * Hands out one shared measurement uncertainty provider. It is created on the first request under
 * a static lock, so concurrent callers get the same instance.
 */
using Perception.ILO.Engine;
using System.ComponentModel;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    class MeasurementUncertaintyProblemProviderFactory
    {
        private static MeasurementUncertaintyProblemProvider s_MeasurementUncertaintyProblemProvider;
        private static object s_Lock = new object();

        internal static MeasurementUncertaintyProblemProvider Create()
        {
            lock (s_Lock)
            {
                // This won't work in design mode since we will create a different instance of the FSC.
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                    return s_MeasurementUncertaintyProblemProvider;

                if (s_MeasurementUncertaintyProblemProvider == null)
                    s_MeasurementUncertaintyProblemProvider = new MeasurementUncertaintyProblemProvider();

                return s_MeasurementUncertaintyProblemProvider;
            }
        }
    }
}

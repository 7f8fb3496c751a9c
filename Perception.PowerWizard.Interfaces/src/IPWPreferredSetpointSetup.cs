/*
 * Read-only data providers for a setpoint table, plus one provider each for the X, Y and Z axes of
 * a map.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWPreferredSetpointSetup
    {
        IReadOnlyList<IPWDataProvider> TableDataProviders { get; }

        IPWDataProvider MapXDataProvider { get; }

        IPWDataProvider MapYDataProvider { get; }
        
        IPWDataProvider MapZDataProvider { get; }
    }
}

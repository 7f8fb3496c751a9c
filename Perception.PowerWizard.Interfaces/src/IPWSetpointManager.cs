/*
 * A setpoint processor with an enabled flag, an output file type, a settable setpoints folder and
 * a read-only setpoints file. SetupOutput connects it to a data providers source, a data slicer
 * and the hardware manager. GetStartTimeUtc returns its start time as a DateTime.
 */
using System;
using Perception.SetpointData.Interfaces;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWSetpointManager : ISetpointProcessor
    {
        bool Enabled { get; set; }

        PWSetpointManagerOutputFileType OutputFileType { get; set; }

        string SetpointsFileFolder { get; set; }

        string SetpointsFile { get; }

        void SetupOutput(IPWDataProvidersSource dataProvidersSource,
            IPWDataSlicer dataSlicer,
            IPWHardwareManager powerWizardHardwareManager);
        
        DateTime GetStartTimeUtc();
    }
}

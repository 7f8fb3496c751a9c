/*
 * Declares the operations the wrapper performs against the vendor API: connecting and scanning
 * devices, building a measurement from signals, and running data acquisition, plus network and
 * firmware changes for one device. Wrappers such as WQXDevice hold this interface and call Connect
 * and Disconnect around work that needs a live connection.
 */
using System.Collections.Generic;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;

namespace Perception.CommonApi.APIWrapper
{
    internal interface ICommonApiFacade
    {
        /// <summary>
        /// Returns whether the connection succeeded, and problems receives what the vendor API
        /// reported. WQXDevice.Reboot uses only the returned flag.
        /// </summary>
        bool Connect(Hbm.Api.Common.Entities.Device device, out System.Collections.Generic.List<Hbm.Api.Common.Entities.Problems.Problem> problems);
        void Disconnect(Hbm.Api.Common.Entities.Device device);

        List<Hbm.Api.Common.Entities.Device> Scan();
        void CreateMeasurement();
        void CloseMeasurement();

        double MeasurementStartUTCTime { get; }
        double MeasurementTotalTime { get; }

        void AddSignals(Hbm.Api.Common.Entities.Device device, Hbm.Api.Common.Entities.Signals.Signal signal);
        void RemoveSignals(Hbm.Api.Common.Entities.Device device, Hbm.Api.Common.Entities.Signals.Signal signal);

        void FillMeasurementValues();

        void PrepareDaq(int bufferTimeout, int maxNumberOfConcurrentDaqThreads);
        double StartDaq(DataAcquisitionMode acquisitionMode, int syncTimeOut = 5000);
        void StopDaq();
        bool IsDAQRunning();
        bool changeIPAdress(Hbm.Api.Common.Entities.Device device, bool usesDHCP, string ipAdress, string subnetMask);
        void UpdateFirmware(string m_strImageFile, Hbm.Api.Common.Entities.Device apiDevice, bool allowFirmwareVersionDowngrade);
    }
}

/*
 * Wraps a scanned QuantumX device as an engine mainframe. Connect opens the device, builds one
 * recorder per connector, has each recorder fill its channels, and then registers the mainframe
 * with its monitor. Disconnect stops acquisition, drops the recorders, closes the device and
 * unregisters the mainframe. The connected flag is kept on the scanned mainframe object. The
 * monitor calls the internal acquisition methods, which pass straight on to each recorder in
 * order.
 */
using System;
using System.Collections.Generic;
using Perception.CommonApi.APIWrapper.Interfaces;
using PerceptionDriver;

using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// A connected QuantumX mainframe: one recorder per connector of the device, one channel per
    /// channel of the connector.
    /// </summary>
    public abstract class DrvQXMainframe : IDrvCtrlMainFrame
    {
        private readonly ConfigurationMonitorBase m_Monitor;
        private readonly DrvQXScannedMF m_ScannedMF;
        private readonly List<DrvRecorder> m_Recorders = new List<DrvRecorder>();

        protected DrvQXMainframe(ConfigurationMonitorBase monitor, DrvQXScannedMF scannedMF)
        {
            m_Monitor = monitor;
            m_ScannedMF = scannedMF;
        }

        public IQXDevice Device
        {
            // Null when the scanned device is no IQXDevice, in which case members that use Device
            // throw.
            get { return m_ScannedMF.Device as IQXDevice; }
        }

        public string UUID
        {
            get { return m_ScannedMF.UUID; }
        }

        public bool IsConnected
        {
            get { return m_ScannedMF.IsConnected; }
        }

        /// <summary>
        /// When the running recording started on this mainframe.
        /// </summary>
        public DateTime RecordingStartTime { get; internal set; }

        /// <summary>
        /// Throws the device's COMException when it cannot be connected.
        /// </summary>
        public void Connect()
        {
            // A second Connect does nothing, so the recorders are not rebuilt and the monitor
            // lists the mainframe only once.
            if (IsConnected)
            {
                return;
            }
            // The device is opened before the flag is set, so a throwing Connect leaves the
            // mainframe neither connected nor listed.
            Device.Connect();
            m_ScannedMF.IsConnected = true;
            m_Recorders.Clear();
            for (int i = 0; i < Device.Connectors.Count; i++)
            {
                DrvRecorder recorder = CreateRecorder(i);
                recorder.CreateChannels();
                m_Recorders.Add(recorder);
            }
            // The mainframe is registered only after all its recorders and channels exist.
            m_Monitor.AddConnectedMainframe(this);
        }

        public void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }
            // Acquisition is stopped while the recorders still exist, because clearing them first
            // would leave no channel to stop.
            StopAcquisition();
            m_Recorders.Clear();
            Device.Disconnect();
            m_ScannedMF.IsConnected = false;
            m_Monitor.RemoveConnectedMainframe(this);
        }

        protected virtual DrvRecorder CreateRecorder(int recorderIndex)
        {
            // Subclasses override this to supply their own recorder type.
            return new DrvQuantumRecorder_Generic(this, recorderIndex);
        }

        public int RecorderCount
        {
            get { return m_Recorders.Count; }
        }

        public object GetRecorder(int index)
        {
            // The index runs from 0 to RecorderCount - 1, and the list throws outside that range.
            // Before Connect there are no recorders.
            return m_Recorders[index];
        }

        /// <summary>
        /// The unit is reached over its IP address, by this user at this workstation.
        /// </summary>
        public void GetConnectionInfo(out PlazaConnectionType eProtocol, out string CommPath, out string UserName, out string WorkstationName)
        {
            // The protocol is always the enum's default value, whatever the unit.
            eProtocol = default(PlazaConnectionType);
            CommPath = m_ScannedMF.IPAddress;
            UserName = Environment.UserName;
            WorkstationName = Environment.MachineName;
        }

        internal void PrepareAcquisition()
        {
            foreach (DrvRecorder recorder in m_Recorders)
            {
                recorder.PrepareAcquisition();
            }
        }

        internal void StartAcquisitionTime()
        {
            foreach (DrvRecorder recorder in m_Recorders)
            {
                recorder.StartAcquisitionTime();
            }
        }

        internal void StopAcquisition()
        {
            foreach (DrvRecorder recorder in m_Recorders)
            {
                recorder.StopAcquisition();
            }
        }
    }
}

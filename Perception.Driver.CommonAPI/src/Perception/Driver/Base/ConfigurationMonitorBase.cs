/*
 * Holds the common part of a driver's mainframe monitor. Derived classes do the hardware work
 * through the abstract members, while this base raises the engine's events and keeps the list of
 * connected mainframes. DrvQXMainframe adds itself to that list on Connect and removes itself on
 * Disconnect. Each walk over the list works on a copy taken under a lock, so mainframes may
 * connect or disconnect while one runs. UpdateRecordingState moves the connected mainframes'
 * channels through acquisition in a fixed order around the derived class's two hooks, and Dispose
 * disconnects each connected mainframe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32;
using PerceptionDriver;

using Perception.Driver.CommonAPI;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A driver's watch over its mainframes: finds them, tells the engine about them through the
    /// events, keeps the connected ones and moves them through the recording states.
    /// </summary>
    public abstract class ConfigurationMonitorBase : IDisposable, IDrvConfigurationMonitor
    {
        private readonly string m_sDriverID;
        private readonly IDriverThreadFactory m_ThreadFactory;
        /// <summary>
        /// Used from several threads. Every access locks the list itself, and only
        /// AddConnectedMainframe and RemoveConnectedMainframe change it.
        /// </summary>
        private readonly List<DrvQXMainframe> m_ConnectedMainframes = new List<DrvQXMainframe>();

        protected ConfigurationMonitorBase(string driverID, IDriverThreadFactory threadFactory)
        {
            m_sDriverID = driverID;
            m_ThreadFactory = threadFactory;
            // A new monitor counts as not measuring, so its first UpdateRecordingState to any
            // other state is taken as a start.
            CurrentRecordingState = Recording_State.eMeasureInvalid;
        }

        /// <summary>
        /// These three events are raised only through the Fire methods below. A handler with no
        /// subscriber is simply skipped.
        /// </summary>
        public event Action<string, string> NewMainframe;
        public event Action<string, string> MainframeDisconnected;
        public event Action<string, string, string, string, int, bool> NetworkInformationChanged;

        public string DriverID
        {
            get { return m_sDriverID; }
        }

        protected IDriverThreadFactory ThreadFactory
        {
            get { return m_ThreadFactory; }
        }

        /// <summary>
        /// When set, every firmware counts as compatible.
        /// </summary>
        public bool AllowIncompatibleFirmware { get; set; }

        /// <summary>
        /// Changed only at the end of UpdateRecordingState, after both hooks ran, whatever they
        /// returned.
        /// </summary>
        public Recording_State CurrentRecordingState { get; private set; }

        public abstract ConnectionProtocolType ConnectionProtocol { get; set; }

        public abstract bool ConnectionInfoSupported { get; }

        public abstract void GetMainframeInformation(string XML, out string Address);
        public abstract bool CompatibleVersions(string NameOrAddress);
        public abstract void EnabledOfflineMode();
        public abstract void PollForMainframes();
        public abstract void Reboot(string NameOrAddress, string Password);
        public abstract void RequestConnectionStatus(string NameOrAddress, out string UserName, out string WorkstationName, out bool IsConnected);
        public abstract void RequestCurrentVersion(out int nMajorVersion, out int nMinorVersion, out int nBuidNumber);
        public abstract void RequestFirmwareVersion(string NameOrAddress, out int nMajorVersion, out int nMinorVersion, out int nBuidNumber);
        public abstract string RequestMainFrameInfo(string NameOrAddress, int NestingDepth);
        public abstract void RequestMainframeType(string NameOrAddress, out string Type);
        public abstract void GetCommunicationPort(string Name, out int Port);
        public abstract void GetMainframe(string argumentsXML, out PerceptionDriver.IDrvCtrlMainFrame mainframe);
        protected abstract PerceptionDriver.PlazaNetworkConfigResult ConfigureNetworkInternal(string UniqueIdentifier, PerceptionDriver.PlazaNetworkIDMethod AddressingMethode, string Address, string SubnetMask);
        public abstract void GetConnectionInfo(IWin32Window Parent, ref string ArgumentsXML, out bool Canceled);
        protected abstract PerceptionDriver.PlazaNetworkIDMethod[] GetSupportedNetworkAddressResolveMethods(string UniqueIdentifier);
        public abstract void PrepareData();
        protected abstract bool UpdateRecordingStateInternalPreMainframes(Recording_State newState);
        protected abstract bool UpdateRecordingStateInternalPostMainframes(Recording_State newState);
        protected abstract void EndMainframeIndentificationInternal(string UniqueIdentifier);
        protected abstract void StartMainframeIndentificationInternal(string UniqueIdentifier);
        protected abstract PerceptionDriver.PlazaIdentificationMethod CanIdentifyHardwareInternal();
        protected abstract void GetConnectionStatusInternal(string Identifier, out PerceptionDriver.PlazaCommunicationStatus Status);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disconnect also stops the mainframe's acquisition and takes it off the list.
                // Iterating a copy keeps that removal from disturbing the loop.
                foreach (DrvQXMainframe mf in ConnectedMainframes())
                {
                    mf.Disconnect();
                }
            }
        }

        /// <summary>
        /// Moves the connected mainframes to a new recording state. Leaving the invalid state, the
        /// channels join the acquisition before the driver starts it; entering it, they leave after
        /// the driver stopped it.
        /// </summary>
        public bool UpdateRecordingState(Recording_State newState)
        {
            // Example: eMeasureInvalid to eMeasureArmed sets bStart, and eMeasureRunning to
            // eMeasureInvalid sets bStop. eMeasureArmed to eMeasureRunning sets neither, so only
            // the two hooks run, and the same applies when the current state is set again.
            bool bStart = newState != Recording_State.eMeasureInvalid && CurrentRecordingState == Recording_State.eMeasureInvalid;
            bool bStop = newState == Recording_State.eMeasureInvalid && CurrentRecordingState != Recording_State.eMeasureInvalid;

            // The channels are prepared before the pre hook, so the derived driver starts its
            // acquisition with them already joined.
            if (bStart)
            {
                foreach (DrvQXMainframe mf in ConnectedMainframes())
                {
                    mf.PrepareAcquisition();
                }
            }

            bool bResult = UpdateRecordingStateInternalPreMainframes(newState);

            // This takes a fresh copy of the list. Start times are set after the pre hook ran, and
            // on a stop the channels leave only after the pre hook.
            foreach (DrvQXMainframe mf in ConnectedMainframes())
            {
                if (bStart)
                {
                    mf.StartAcquisitionTime();
                }
                else if (bStop)
                {
                    mf.StopAcquisition();
                }
            }

            // Both hooks always run. The result is true only when both returned true, and the new
            // state is stored even when the result is false.
            bResult &= UpdateRecordingStateInternalPostMainframes(newState);
            CurrentRecordingState = newState;
            return bResult;
        }

        public void StartMainframeIndentification(string UniqueIdentifier)
        {
            StartMainframeIndentificationInternal(UniqueIdentifier);
        }

        public void EndMainframeIndentification(string UniqueIdentifier)
        {
            EndMainframeIndentificationInternal(UniqueIdentifier);
        }

        public PlazaIdentificationMethod CanIdentifyHardware()
        {
            return CanIdentifyHardwareInternal();
        }

        public void GetConnectionStatus(string Identifier, out PlazaCommunicationStatus Status)
        {
            GetConnectionStatusInternal(Identifier, out Status);
        }

        public PlazaNetworkConfigResult ConfigureNetwork(string UniqueIdentifier, PlazaNetworkIDMethod AddressingMethode, string Address, string SubnetMask)
        {
            return ConfigureNetworkInternal(UniqueIdentifier, AddressingMethode, Address, SubnetMask);
        }

        public PlazaNetworkIDMethod[] GetNetworkAddressResolveMethods(string UniqueIdentifier)
        {
            return GetSupportedNetworkAddressResolveMethods(UniqueIdentifier);
        }

        protected void FireNewMainframe(string ConnectionXML, string Name)
        {
            // The delegate is copied first, so a subscriber removed on another thread cannot leave
            // a null to call between the check and the call.
            Action<string, string> handler = NewMainframe;
            if (handler != null)
            {
                handler(ConnectionXML, Name);
            }
        }

        protected void FireMainframeDisconnected(string ConnectionXML, string Name)
        {
            Action<string, string> handler = MainframeDisconnected;
            if (handler != null)
            {
                handler(ConnectionXML, Name);
            }
        }

        protected void FireNetworkInformationChanged(string Name, string ConnectionXML, string SubnetMask, string MACAddress, int SampleRate, bool TimeSync)
        {
            Action<string, string, string, string, int, bool> handler = NetworkInformationChanged;
            if (handler != null)
            {
                handler(Name, ConnectionXML, SubnetMask, MACAddress, SampleRate, TimeSync);
            }
        }

        internal void AddConnectedMainframe(DrvQXMainframe mainframe)
        {
            lock (m_ConnectedMainframes)
            {
                // A mainframe already listed is ignored, so a repeated add still leaves one entry.
                if (!m_ConnectedMainframes.Contains(mainframe))
                {
                    m_ConnectedMainframes.Add(mainframe);
                }
            }
        }

        internal void RemoveConnectedMainframe(DrvQXMainframe mainframe)
        {
            lock (m_ConnectedMainframes)
            {
                m_ConnectedMainframes.Remove(mainframe);
            }
        }

        protected List<DrvQXMainframe> ConnectedMainframes()
        {
            lock (m_ConnectedMainframes)
            {
                // Returns a snapshot made under the lock. Callers iterate it without holding the
                // lock, and later changes to the list do not show in it.
                return m_ConnectedMainframes.ToList();
            }
        }

        protected IDrvCtrlMainFrame GetConnectedMainframe(string uuid)
        {
            // Returns null when no connected mainframe has that UUID. The string comparison is
            // ordinal, so the case must match.
            return ConnectedMainframes().FirstOrDefault(mf => mf.UUID == uuid);
        }

        protected void SetMainframesRecordingTime(DateTime recordingStartTime)
        {
            // Only mainframes connected at this moment get the start time.
            foreach (DrvQXMainframe mf in ConnectedMainframes())
            {
                mf.RecordingStartTime = recordingStartTime;
            }
        }

        /// <summary>
        /// Several connected mainframes measure in step only when each takes part in a sync.
        /// </summary>
        protected void LogIfSyncStateNotSynchronized()
        {
            List<DrvQXMainframe> mainframes = ConnectedMainframes();
            // With one mainframe or none there is nothing to keep in step, so nothing is logged.
            if (mainframes.Count < 2)
            {
                return;
            }
            foreach (DrvQXMainframe mf in mainframes)
            {
                // One warning is logged for each mainframe whose sync mode is none, and the others
                // are left alone.
                if (mf.Device.SyncMode == ESyncModeType.PERC_SYNC_MODE_NONE)
                {
                    percLib32.PERC_LOG(string.Format("Mainframe {0} is not synchronized", mf.Device.Name), percLib32.PercLogCategory.plcWarning);
                }
            }
        }
    }
}

/*
 * Supplies a hardware provider with no hardware behind it, holding a set of demo channels for the
 * power wizard. The channels live in one observable collection that AddChannel and RemoveChannel
 * edit without duplicates, and the Channels property exposes it read-only. Only the serialization
 * constructor fills the set, with six voltage-and-current channels and two speed-and-torque
 * channels that share one owner instance; the public constructor leaves it empty. The formula
 * databases are null, the sample-rate lists are empty, and the trigger, initialize and name
 * methods do nothing. Disposing disposes each channel once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Empty type; GenerateDemoChannels passes one instance of it to all eight channels it creates.
    /// </summary>
    [ExcludeFromCodeCoverage]

    class DemoPowerWizardChannelOwner
    {
    }

    [Serializable]
    [ExcludeFromCodeCoverage]
    
    class DemoPowerWizardChannelProvider : IPWHardwareProvider, ISerializable, IDisposable
    {
        private ObservableCollection<IPWChannel> powerWizardChannels = new ObservableCollection<IPWChannel>();
        public DemoPowerWizardChannelProvider()
        {
        }

        /// <summary>
        /// Writes nothing, so a deserialized copy keeps no state and gets fresh demo channels from
        /// the serialization constructor.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        internal DemoPowerWizardChannelProvider(SerializationInfo info, StreamingContext context)
        {
            GenerateDemoChannels();
        }

        void IPWHardwareProvider.GenerateTrigger()
        {
        }

        void IPWHardwareProvider.Intialize()
        {
        }
        #region IPWHardwareProvider members

        /// <summary>
        /// Each read wraps the same backing collection, so channels added later through AddChannel
        /// show up in wrappers already handed out, and their change events are forwarded.
        /// </summary>
        ReadOnlyObservableCollection<IPWChannel> IPWHardwareProvider.Channels
        {
            get
            {
                return new ReadOnlyObservableCollection<IPWChannel> (powerWizardChannels);  
            }
        }

        string IPWHardwareProvider.Description
        {
            get
            {
                return "Demo power wizard channel provider";
            }
        }

        IPWFormulaDatabase IPWHardwareProvider.RealTimeFormulaDatabase
        {
            get { return null; }
        }

        IPWFormulaDatabase IPWHardwareProvider.PostProcessingFormulaDatabase
        {
            get { return null; }
        }

        PWAcquisitionState IPWHardwareProvider.AcquisitionState { get; set; }

        double IPWHardwareProvider.AcquisitionSampleRateFast { get; set; }

        /// <summary>
        /// Builds a new empty list on every read; the slow-rate list below does the same.
        /// </summary>
        IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesFast
        {
            get
            {
                return new List<double>();
            }
        }

        double IPWHardwareProvider.AcquisitionSampleRateSlow { get; set; }

        IReadOnlyList<double> IPWHardwareProvider.AvailableAcquisitionSampleRatesSlow
        {
            get { return new List<double>(); }
        }

        void IPWHardwareProvider.MakeValidName(ref string name)
        {  
        }

        bool IPWHardwareProvider.RealTimeFormulaDatabaseInitialized
        {
            get { return true; }
        }

        #endregion IPWHardwareProvider methods

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// disposedValue makes repeat calls do nothing. Channels are disposed only when disposing
        /// is true, which is what IDisposable.Dispose passes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (IDisposable channel in powerWizardChannels)
                    {
                        channel.Dispose();
                    }
                }
                disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion IDisposable Support

        public PWTemplateType TemplateType
        {
            get;
            set;
        }

        #region Internal methods
        /// <summary>
        /// Returns false and changes nothing when Contains finds the channel already present.
        /// </summary>
        internal bool AddChannel(IPWChannel channel)
        {
            if(!powerWizardChannels.Contains(channel))
            {
                powerWizardChannels.Add(channel);
                return true;
            }
            return false;
        }

        internal bool RemoveChannel(IPWChannel channel)
        {
            if (powerWizardChannels.Contains(channel))
            {
                powerWizardChannels.Remove(channel);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called from the serialization constructor; the return value of AddChannel is ignored
        /// here.
        /// </summary>
        internal void GenerateDemoChannels()
        {
            DemoPowerWizardChannelOwner owner = new DemoPowerWizardChannelOwner();
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            AddChannel(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            AddChannel(new DemoPowerWizardChannelDigitalSpeedAndTorque(owner, this));
            AddChannel(new DemoPowerWizardChannelDigitalSpeedAndTorque(owner, this));
        }
        #endregion Internal methods
    }
}

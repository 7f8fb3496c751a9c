/*
 * A cycle provider whose source is the reference-pulse channel of the first digital speed channel
 * in a chosen config setup. Assigning the setup swaps the change subscription from the old setup
 * info to the new one and then re-derives Source. Later Channels changes on that info re-derive it
 * again. Disposing detaches the handler, and deserialization restores the setup and re-attaches
 * it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.RTFormulaDatabase;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    [Serializable]
    class CycleEventConfigSetupReferencePulse : CycleEventBase, IPWCycleEventConfigSetup, ISerializable
    {
        /// <summary>
        /// This is the info object the handler is attached to, kept so that it can later be
        /// detached from exactly that object.
        /// </summary>
        IPWConfigSetupInfo _configSetupInfo;
        IPWConfigSetup _configSetup;

        public CycleEventConfigSetupReferencePulse(IPWCycleProviderManager parent, IPWCycleProviderInfo info) :
            base(parent, info)
        {
        }

        internal override void CleanupRTFDBFormulas()
        {
            base.CleanupRTFDBFormulas();
        }

        #region IPWCycleEventConfigSetup Members

        IPWConfigSetup IPWCycleEventConfigSetup.ConfigSetup
        {
            get { return _configSetup; }
            // The order matters: the subscription must move before GetSource runs, because
            // GetSource reads _configSetupInfo. Assigning the same setup again does nothing and
            // raises no notification, while assigning null leaves Source null.
            set
            {
                if (_configSetup != value)
                {
                    _configSetup = value;
                    SetConfigSetupInfo(_configSetup?.ConfigSetupInfo);
                    Source = GetSource();
                    NotifyPropertyChanged("ConfigSetup");
                }
            }
        }
        #endregion

        /// <summary>
        /// When disposing, the handler is detached so the setup info no longer references this
        /// object.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                SetConfigSetupInfo(null);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// The old info is unhooked before the field is replaced. Hook and unhook skip null because
        /// the is-pattern fails on null.
        /// </summary>
        void SetConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            UnhookConfigSetupInfo(_configSetupInfo);
            _configSetupInfo = configSetupInfo;
            HookConfigSetupInfo(_configSetupInfo);
        }

        IPWEventBitChannel GetSource()
        {
            // For channels [X, Y], where only Y is an IPWDigitalSpeedChannel, Y's
            // Ref_Pulse_Channel is returned (even if it is null) and later channels are not
            // examined. A null info or a null list gives null.
            IReadOnlyList<IPWChannel> channels = _configSetupInfo?.GetChannels(PWChannelType.DigitalSpeed);
            if (channels == null)
                return null;
            foreach (var channel in channels)
            {
                if (channel is IPWDigitalSpeedChannel digSpeedChannel)
                    return digSpeedChannel.Ref_Pulse_Channel;
            }
            return null;
        }

        void HookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            // An info that does not implement INotifyPropertyChanged is never watched, so Source
            // keeps the value computed at assignment.
            if (configSetupInfo is INotifyPropertyChanged inpc)
                inpc.PropertyChanged += OnConfigInfoSetupPropertyChanged;
        }

        void UnhookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            if (configSetupInfo is INotifyPropertyChanged inpc)
                inpc.PropertyChanged -= OnConfigInfoSetupPropertyChanged;
        }

        void OnConfigInfoSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only a change to the channel list can change the reference-pulse source, so
                // every other property is ignored.
                case nameof(IPWConfigSetupInfo.Channels):
                    Source = GetSource();
                    break;

                default:
                    break;
            }
        }

        #region Serialization
        /// <summary>
        /// Renaming this key stops previously saved setups from being read back.
        /// </summary>
        const string serConfigSetup = "CycleEventConfigSetupReferencePulse.ConfigSetup";
        protected CycleEventConfigSetupReferencePulse(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // The fields are set directly rather than through the setter, so Source is not
            // recomputed here and no notification is raised.
            _configSetup = info.GetValue<IPWConfigSetup>(serConfigSetup, null);
            _configSetupInfo = _configSetup?.ConfigSetupInfo;
            HookConfigSetupInfo(_configSetupInfo);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        /// <summary>
        /// The base data is written first, and then the setup is written under its own key.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(serConfigSetup, _configSetup);
        }
        #endregion
    }
}

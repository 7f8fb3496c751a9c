/*
 * Describes the channel-based cycle provider kind. It reports a localized name and description,
 * names CycleEventChannel as the type it produces, and builds new instances bound to the parent
 * manager it was given and to itself as their info.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using Perception.Core.Serialization;
using Perception.RTFormulaDatabase;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.CycleDetector;
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleEventChannelInfo : IPWCycleEventChannelInfo
    {
        /// <summary>
        /// The manager stored here is passed unchanged to every provider that CreateProvider
        /// builds.
        /// </summary>
        IPWCycleProviderManager _parent;

        public CycleEventChannelInfo(IPWCycleProviderManager parent)
        {
            _parent = parent;
        }
        #region IPWCycleInfo Members

        string IPWCycleProviderInfo.Name
        {
            get { return Resources.IDS_CYCLEEVENT_CHANNEL_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return Resources.IDS_CYCLEEVENT_CHANNEL_DISCRIPTION; }
        }

        /// <summary>
        /// Each call returns a new, independent CycleEventChannel, not a shared one; passing this
        /// links the provider back to the info object that made it.
        /// </summary>
        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            return new CycleEventChannel(_parent, this);
        }

        /// <summary>
        /// This gives the provider type without creating an instance, unlike CreateProvider.
        /// </summary>
        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleEventChannel); }
        }
        #endregion
    }
}

/*
 * Describes the linked cycle detector to a cycle provider manager: a localized name, a fixed
 * description, the provider type, and a factory for CycleDetectorLinked instances bound to that
 * manager.
 */
using System;
using Perception.PowerWizard.Interfaces; 
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleDetectorLinkedInfo : IPWCycleProviderLinkInfo
    {
        /// <summary>
        /// Set once in the constructor and passed to each provider this object creates.
        /// </summary>
        IPWCycleProviderManager _Parent;

        public CycleDetectorLinkedInfo(IPWCycleProviderManager parent)
        {
            _Parent = parent;
        }

        #region IPWCycleProviderInfo Members

        string IPWCycleProviderInfo.Name
        {
            get { return Resources.IDS_CYCLEDETECTOR_LINKED_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return "description of linked"; }
        }

        /// <summary>
        /// Each call builds a new provider; none is cached.
        /// </summary>
        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            return new CycleDetectorLinked(_Parent, this);
        }

        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleDetectorLinked); }
        }

        #endregion
    }
}

/*
 * A cycle provider whose source is a channel set from outside through the IPWCycleEventChannel
 * interface. It adds no state of its own; cleanup and serialization both pass straight to
 * CycleEventBase, so whatever the base stores is all that is saved and restored.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.RTFormulaDatabase;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    [Serializable]
    class CycleEventChannel : CycleEventBase, IPWCycleEventChannel, IPWCycleProvider, ISerializable
    {
        public CycleEventChannel(IPWCycleProviderManager parent, IPWCycleProviderInfo info) :
            base(parent, info)
        {
        }

        internal override void CleanupRTFDBFormulas()
        {
            base.CleanupRTFDBFormulas();
        }

        #region IPWCycleEventChannel Members

        /// <summary>
        /// The explicit implementation forwards both get and set to the base class's Source
        /// property, so a change made through the interface goes through the same path as a direct
        /// assignment.
        /// </summary>
        IPWChannel IPWCycleEventChannel.Source
        {
            get { return this.Source; }
            set { this.Source = value; }
        }

        #endregion

        #region Serialization
        /// <summary>
        /// This is the deserialization constructor that the ISerializable pattern calls; it only
        /// rebuilds base state because this class keeps no fields of its own.
        /// </summary>
        protected CycleEventChannel(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// This re-implements the interface member and routes it to the base GetObjectData, so the
        /// stream holds only the base data.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion
    }
}

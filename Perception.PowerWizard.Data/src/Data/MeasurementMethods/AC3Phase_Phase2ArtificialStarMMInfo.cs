/*
 * Describes the three-phase measurement method to the host and creates instances of it. It is
 * exported through MEF as an IPWMeasurementMethodInfo, supplies a resource-based name and
 * description, and holds no state, so its serialization members read and write nothing.
 */
using System;
using System.Runtime.Serialization;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Formula;
using System.ComponentModel.Composition;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Export lets the composition container discover this type among the available measurement
    /// methods.
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class AC3Phase_Phase2ArtificialStarMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        public AC3Phase_Phase2ArtificialStarMMInfo()
        {
        }

        string IPWMeasurementMethodInfo.Name => Resources.IDS_AC_3PHASE_PHASE2ARTIFICAL_STAR_NAME;

        string IPWMeasurementMethodInfo.Description => Resources.IDS_AC_3PHASE_PHASE2ARTIFICAL_STAR_DESC;

        /// <summary>
        /// Passes this info object as the new method's configuration info.
        /// </summary>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            return new AC3Phase_Phase2ArtificialStarMM(this, powerWizardChannelManager, parent);
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType => typeof(AC3Phase_Phase2ArtificialStarMM);

        /// <summary>
        ///   This ctor is required for deserializing the info objects.  
        /// </summary>
        internal AC3Phase_Phase2ArtificialStarMMInfo(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Writes nothing, matching the deserialization constructor, which reads nothing.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}

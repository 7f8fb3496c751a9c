/*
 * Registers this descriptor with MEF under the IPWMeasurementMethodInfo contract and acts as both
 * the label and the factory for AC3Phase_Phase2NeutralMM. The name and description come from the
 * resources, and MeasurementMethodType reports the concrete type. Because the class has no fields,
 * the serialization pair writes and reads nothing, and that is enough to round-trip the object.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Export(typeof(IPWMeasurementMethodInfo))]
    [Serializable]
    public sealed class AC3Phase_Phase2NeutralMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        public AC3Phase_Phase2NeutralMMInfo() { }

        #region IPWMeasurementMethodInfo Members

        string IPWMeasurementMethodInfo.Name
        {
            get { return Resources.IDS_AC_3PHASE_PHASE2NEUTRAL_NAME; }
        }

        string IPWMeasurementMethodInfo.Description
        {
            get { return Resources.IDS_AC_3PHASE_PHASE2NEUTRAL_DESC; }
        }

        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // Each call returns a new AC3Phase_Phase2NeutralMM that gets this descriptor as its
            // configInfo, together with the given hardware manager and measurement point.
            return new AC3Phase_Phase2NeutralMM(this, powerWizardChannelManager, parent);
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get { return typeof(AC3Phase_Phase2NeutralMM); }
        }

        #endregion

        #region ISerializable Members

        [ExcludeFromCodeCoverage]
        internal AC3Phase_Phase2NeutralMMInfo(SerializationInfo info, StreamingContext context)
        {

        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion
    }
}

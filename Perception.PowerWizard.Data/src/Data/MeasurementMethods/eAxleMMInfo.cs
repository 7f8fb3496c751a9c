/*
 * Describes the eAxle measurement method to the plug-in catalog. It supplies the localized name
 * and description, reports eAxleMM as the method type, and creates an eAxleMM bound to this info,
 * the hardware manager and the owning point. It holds no state, so serialization writes nothing
 * and reads nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Exported through MEF as the eAxle option: torque and speed of the left and right side.
    /// </summary>
    [Export(typeof(IPWMeasurementMethodInfo))]
    [Serializable]
    public sealed class eAxleMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        public eAxleMMInfo() { }

        #region IPWMeasurementMethodInfo Members

        string IPWMeasurementMethodInfo.Name
        {
            get { return Resources.IDS_EAXLE_NAME; }
        }

        string IPWMeasurementMethodInfo.Description
        {
            get { return Resources.IDS_EAXLE_DESC; }
        }

        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // Each call builds a new method instance and passes this info object to it.
            return new eAxleMM(this, powerWizardChannelManager, parent);
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get { return typeof(eAxleMM); }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// This is the deserialization constructor that ISerializable expects; there are no fields
        /// to restore.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal eAxleMMInfo(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// It writes nothing, which matches the empty deserialization constructor.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion
    }
}

/*
 * Offers the single-phase AC measurement method by creating the n-phase AC method with a phase
 * count of 1. It has no state, so serialization writes and reads nothing.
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
    /// Exported through MEF as the single-phase AC option: the n-phase AC method with one phase.
    /// </summary>
    [Export(typeof(IPWMeasurementMethodInfo))]
    [Serializable]
    public sealed class AC1PhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        /// <summary>
        /// MEF needs a public parameterless constructor to create the export.
        /// </summary>
        public AC1PhaseMMInfo() { }

        #region IPWMeasurementMethodInfo Members

        string IPWMeasurementMethodInfo.Name
        {
            get { return Resources.IDS_AC_1PHASE_NAME; }
        }

        string IPWMeasurementMethodInfo.Description
        {
            get { return Resources.IDS_AC_1PHASE_DESC; }
        }

        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // The last argument is the phase count. The created method also receives this info,
            // the hardware manager and the measurement point passed in.
            return new ACnPhaseMM(this, powerWizardChannelManager, parent, 1);
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            // Reports the n-phase type, because that is the type CreateMeasurementMethod actually
            // creates.
            get { return typeof(ACnPhaseMM); }
        }

        #endregion

        #region ISerializable Members

        [ExcludeFromCodeCoverage]
        internal AC1PhaseMMInfo(SerializationInfo info, StreamingContext context)
        {
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion
    }
}

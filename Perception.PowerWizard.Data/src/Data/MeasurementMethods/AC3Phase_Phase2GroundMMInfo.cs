/*
 * Describes one measurement method to the rest of the program by supplying a display name and
 * description from the resource strings, reporting the concrete method type, and building new
 * instances of that type. The Export attribute lets a MEF container that imports
 * IPWMeasurementMethodInfo find this class without a direct reference. The class has no fields, so
 * serialization stores and restores nothing.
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
    public sealed class AC3Phase_Phase2GroundMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        public AC3Phase_Phase2GroundMMInfo() { }

        #region IPWMeasurementMethodInfo Members

        string IPWMeasurementMethodInfo.Name
        {
            get { return Resources.IDS_AC_3PHASE_PHASE2GROUND_NAME; }
        }

        string IPWMeasurementMethodInfo.Description
        {
            get { return Resources.IDS_AC_3PHASE_PHASE2GROUND_DESC; }
        }

        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            // Passes itself in as the configuration info, so the new method keeps a link back to
            // the descriptor that created it.
            return new AC3Phase_Phase2GroundMM(this, powerWizardChannelManager, parent);
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get { return typeof(AC3Phase_Phase2GroundMM); }
        }

        #endregion

        #region ISerializable Members

        [ExcludeFromCodeCoverage]
        internal AC3Phase_Phase2GroundMMInfo(SerializationInfo info, StreamingContext context)
        {

        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion
    }
}

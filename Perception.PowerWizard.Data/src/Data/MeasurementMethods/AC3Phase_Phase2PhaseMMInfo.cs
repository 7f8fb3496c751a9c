/*
 * Describes the AC three-phase phase-to-phase measurement method to the host. The class is
 * exported through MEF as an IPWMeasurementMethodInfo, gives a localized name and description, and
 * builds AC3Phase_Phase2PhaseMM instances for a channel manager and a parent measurement point. It
 * holds no state, so serializing it writes nothing and deserializing it reads nothing.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Perception.Common;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.MeasurementMethods;
using System.ComponentModel.Composition;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Serializable]
    [Export( typeof( IPWMeasurementMethodInfo ) )]
    public sealed class AC3Phase_Phase2PhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
    {
        private const String serCycleProviders = "CycleProviderManager.CycleProviders";

        public AC3Phase_Phase2PhaseMMInfo()
        {
        }

        String IPWMeasurementMethodInfo.Name
        {
            get
            {
                return Resources.IDS_AC_3PHASE_PHASE2PHASE_NAME;
            }
        }

        String IPWMeasurementMethodInfo.Description
        {
            get
            {
                return Resources.IDS_AC_3PHASE_PHASE2PHASE_DESC;
            }
        }

        /// <summary>
        /// Each call builds a new method object and passes this descriptor in as its info, so every
        /// method created here refers back to the same descriptor instance.
        /// </summary>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod( IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent )
        {
            return (new AC3Phase_Phase2PhaseMM( this, powerWizardChannelManager, parent ) );
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get
            {
                return ( typeof( AC3Phase_Phase2PhaseMM ) );
            }
        }

        #region ISerializable.

        /// <summary>
        /// Reads nothing, so a deserialized descriptor matches one made by the public constructor;
        /// GetObjectData below writes nothing to match.
        /// </summary>
        internal AC3Phase_Phase2PhaseMMInfo( SerializationInfo info, StreamingContext context )
        {
        }
        void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
        {
        }

        #endregion
    }
}

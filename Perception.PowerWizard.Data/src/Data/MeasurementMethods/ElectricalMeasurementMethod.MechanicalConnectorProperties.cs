using System.Runtime.Serialization;
using Perception.PowerWizard.Interfaces;
using Perception.MU.Interfaces;
using Perception.MU.Calculations;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Base abstract class for electrical measurement methods
    /// </summary>
    abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod, IMUSettingsElectrical, IMUUserSettingsElectrical, IMUCommonUserSettings, IMUSettings
    {
        #region Nested Class: MechanicalConnectorProperties

        /// <summary>
        /// IMechanicalConnectorProperties implementation
        /// </summary>
        private partial class MechanicalConnectorProperties : IMechanicalConnectorProperties, ISerializable
        {
            #region ISerializable

            /// <summary>
            /// Writes the three settings under the ser* keys; the deserializing constructor must
            /// read the same keys with the same types, or saved settings will not load back.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // The connector is stored with its interface type, so a null connector is written
                // as null and the concrete point object must itself be serializable.
                info.AddValue(serConnector, _connector, typeof(IPWMeasurementPoint));
                info.AddValue(serPolePairs, _polePairs, typeof(int));
                info.AddValue(serOffAngle, _offsetAngle, typeof(double));
            }

            #endregion

            #region IMechanicalConnectorProperties Members

            /// <summary>
            /// Measurement point the mechanical connector is attached to.  May 
            /// be <c>null</c>.
            /// </summary>
            IPWMeasurementPoint IMechanicalConnectorProperties.MechanicalConnector
            {
                get { return _connector; }
                set
                {
                    // Compares by reference, not by equality, so assigning an equal but distinct
                    // point object still replaces the stored one.
                    if (ReferenceEquals(_connector, value)) return;
                    _connector = value;
                }
            }

            /// <summary>
            /// Number of rotor pole-pairs.
            /// </summary>
            int IMechanicalConnectorProperties.PolePairs
            {
                get { return _polePairs; }
                set
                {
                    if (_polePairs == value) return;
                    _polePairs = value;
                }
            }

            /// <summary>
            /// Time shift between the electrical calculated fundamental 
            /// frequency and the actual location of the rotor poles.
            /// </summary>
            double IMechanicalConnectorProperties.OffsetAngle
            {
                get { return _offsetAngle; }
                set
                {
                    // Exact floating-point comparison; any nonzero difference counts as a change,
                    // and assigning NaN always stores again since NaN never equals itself.
                    if (_offsetAngle == value) return;
                    _offsetAngle = value;
                }
            }

            #endregion
        }

        #endregion
    }
}

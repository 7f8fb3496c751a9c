using System;
using System.Runtime.Serialization;
using Perception.Core.Serialization;

namespace Perception.PowerWizard.Classic
{
    /// <summary>
    /// The classic eDrive setup as stored in the "eDriveSetup" workbench stream: its layout (mode)
    /// and its stages. It is its own serialization surrogate, so a stream written under another
    /// setup type is read into it.
    /// </summary>
    [Serializable]
    public class eDriveSetup : ISerializable, ISerializationSurrogate
    {
        /// <summary>
        /// These key names are the stream format: after renaming one, older streams read that
        /// entry's default.
        /// </summary>
        const string serMode = "eDriveSetup.Mode";
        const string serPower = "eDriveSetup.Power";
        const string serInverter = "eDriveSetup.Inverter";
        const string serMechanical = "eDriveSetup.Mechanical";

        public eDriveSetup()
        {
        }

        /// <summary>
        /// The deserialization constructor shares Read with the surrogate path, so both fill the
        /// setup the same way.
        /// </summary>
        protected eDriveSetup(SerializationInfo info, StreamingContext context)
        {
            Read(this, info);
        }

        public eDriveMode Mode { get; set; } = eDriveMode.DriveLine_2Recorders;

        public eDriveSetup_Power Power { get; set; }

        public eDriveSetup_Inverter Inverter { get; set; }

        public eDriveSetup_Mechanical Mechanical { get; set; }

        static void Read(eDriveSetup setup, SerializationInfo info)
        {
            // Mode is stored as an int; a missing entry falls back to DriveLine_2Recorders, the
            // same as the property default.
            setup.Mode = (eDriveMode)SerializationHelper.GetValue(info, serMode, (int)eDriveMode.DriveLine_2Recorders);
            // Stages missing from the stream are read as null.
            setup.Power = SerializationHelper.GetValue<eDriveSetup_Power>(info, serPower, null);
            setup.Inverter = SerializationHelper.GetValue<eDriveSetup_Inverter>(info, serInverter, null);
            setup.Mechanical = SerializationHelper.GetValue<eDriveSetup_Mechanical>(info, serMechanical, null);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serMode, (int)Mode);
            info.AddValue(serPower, Power, typeof(eDriveSetup_Power));
            info.AddValue(serInverter, Inverter, typeof(eDriveSetup_Inverter));
            info.AddValue(serMechanical, Mechanical, typeof(eDriveSetup_Mechanical));
        }

        /// <summary>
        /// When obj is not an eDriveSetup, the values of this instance are written instead.
        /// </summary>
        void ISerializationSurrogate.GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            (obj as eDriveSetup ?? this).GetObjectData(info, context);
        }

        object ISerializationSurrogate.SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // When obj is an eDriveSetup it is filled in place; otherwise a new setup is built,
            // and the formatter uses the returned object.
            var setup = obj as eDriveSetup ?? new eDriveSetup();
            Read(setup, info);
            return setup;
        }
    }
}

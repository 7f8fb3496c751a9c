/*
 * Exposes a spectral setup, a display setup and a layout through read-only properties, with no
 * setters. The public constructor stores neither of its arguments, so an instance built that way
 * returns null from all three properties. Only the deserialization constructor fills the fields,
 * reading each one by its string key from the serialization data.
 */
using System.Runtime.Serialization;
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;

namespace Perception.SpectralDisplay.Data.Model
{
    [System.Obsolete]
    public class PropertiesDataModel : PropertyChanged, ISpectralDisplayPropertiesModel, ISerializable
    {
        private readonly ISpectralDisplaySpectralSetup _spectralSetup;
        private readonly ISpectralDisplaySetup _displaySetup;
        private readonly ISpectralDisplayLayout _displayLayout;

        #region Constructors

        public PropertiesDataModel(ITimeReference timeReference, ILicenseProvider licenseProvider)
        {
        }

        #endregion

        #region Deserialization Ctor & ISerializable

        protected PropertiesDataModel(SerializationInfo info, StreamingContext context)
        {
            // Each read passes the field's current value as the fallback when the key is absent,
            // and that value is still null at this point.
            _displaySetup = SerializationHelper.GetValue(info, c_DisplaySetup, _displaySetup);
            _displayLayout = SerializationHelper.GetValue(info, c_DisplayLayout, _displayLayout);
            _spectralSetup = SerializationHelper.GetValue(info, c_SpectralSetup, _spectralSetup);
        }
        #endregion

        #region Serialization

        /// <summary>
        /// These keys must match the names used when the data was written, or the matching field
        /// stays null after deserialization.
        /// </summary>
        private const string c_DisplaySetup = "DisplaySetup";
        private const string c_DisplayLayout = "DisplayLayout";
        private const string c_SpectralSetup = "SpectralSetup";

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

        #region Public Properties

        public ISpectralDisplaySpectralSetup SpectralSetup
        {
            get { return _spectralSetup; }
        }

        public ISpectralDisplayLayout DisplayLayout
        {
            get { return _displayLayout; }
        }

        public ISpectralDisplaySetup DisplaySetup
        {
            get { return _displaySetup; }
        }

        #endregion
    }
}

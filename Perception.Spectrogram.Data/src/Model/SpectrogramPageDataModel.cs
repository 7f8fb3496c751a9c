/*
 * Extends the spectral page model so that a spectrogram setup stays with the page. The setup comes
 * in through the constructor or is read back from serialized data. It is written out under a fixed
 * key after the base state, and it is handed to every trace the page creates.
 */
using Perception.Core;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DataChannels;
using Perception.Interfaces.DataSource;
using Perception.Interfaces.SpectralDisplay;
using Perception.Interops;
using Perception.Serialization;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;
using System.Runtime.Serialization;

namespace Perception.Spectrogram.Data.Model
{
    public class SpectrogramPageDataModel : SpectralPageDataModel
    {
        private ISpectrogramSetup _spectrogramSetup;
        /// <summary>
        /// The deserializing constructor and GetObjectData must both use this key, or the setup is
        /// lost on reload.
        /// </summary>
        private const string c_SpectrogramSetup = "SpectrogramSetup";

        public SpectrogramPageDataModel(ISpectralDisplayLayout Layout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ISpectralFactory factory, ISpectrogramSetup spectrogramSetup) : base(Layout, spectralSetup, displaySetup, factory)
        {
            _spectrogramSetup = spectrogramSetup;
        }

        protected SpectrogramPageDataModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the setup stored under the same key, passing a null cast to ISpectrogramSetup
            // as the fallback argument.
            _spectrogramSetup = SerializationHelper.GetValue(info, c_SpectrogramSetup, (ISpectrogramSetup)null);
        }

        /// <summary>
        /// The base page state is written with the spectrogram setup, which the traces created after
        /// loading receive.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(c_SpectrogramSetup, _spectrogramSetup);
        }

        protected override IWPFBaseTrace CreateNewTrace(TimeView.DTrace trace)
        {
            // Each new trace receives the same setup instance held by the page, along with the
            // layout, spectral and display setups from the base class.
            return new SpectrogramTraceModel(trace, this, _displayLayout, _spectralSetup, _displaySetup, _factory, _spectrogramSetup);
        }
    }
}

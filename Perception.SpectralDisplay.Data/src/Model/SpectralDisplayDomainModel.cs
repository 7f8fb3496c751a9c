/*
 * Holds the cursors interactor, spectral setup, display setup and display layout for one spectral
 * display, and hands them out through read-only properties. The four references come either from
 * the constructor or, later, from InjectDependencies, which overwrites all four at once with no
 * null checks. The deserialization constructor and GetObjectData neither read nor write any
 * values. A deserialized instance therefore returns null from every property until
 * InjectDependencies is called. The class keeps no other state, and disposal only defers to the
 * base class.
 */
using System.Runtime.Serialization;
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.ViewModel;

namespace Perception.SpectralDisplay.Data.Model
{
    public class SpectralDisplayDomainModel : PropertyChanged, ISpectralDisplayDomainModel, ISerializable
    {
        /// <summary>
        /// These fields are protected, so derived models can read or replace them directly without
        /// going through InjectDependencies; the display setup stays private.
        /// </summary>
        protected ISpectralDisplaySpectralSetup _spectralSetup;
        private ISpectralDisplaySetup _displaySetup;
        protected ISpectralDisplayLayout _displayLayout;
        protected ICursorsInteractor _cursors;

        #region Constructors

        public SpectralDisplayDomainModel(ICursorsInteractor cursorsInteractor,
            ISpectralDisplaySpectralSetup spectralSetup,
            ISpectralDisplaySetup displaySetup,
            ISpectralDisplayLayout layout)
            : base()
        {
            _spectralSetup = spectralSetup;
            _displaySetup = displaySetup;
            _displayLayout = layout;
            _cursors = cursorsInteractor;
        }

        /// <summary>
        /// Replaces all four references together, so a caller that wants to change only one must
        /// pass the current values of the other three.
        /// </summary>
        public void InjectDependencies(ICursorsInteractor cursorsInteractor,
            ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ISpectralDisplayLayout layout)
        {
            _spectralSetup = spectralSetup;
            _displaySetup = displaySetup;
            _displayLayout = layout;
            _cursors = cursorsInteractor;
        }
        #endregion

        #region Destructor
        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }
        #endregion

        #region Deserialization Ctor & ISerializable

        /// <summary>
        /// No fields are restored here; the references stay null until InjectDependencies supplies
        /// them.
        /// </summary>
        protected SpectralDisplayDomainModel(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Virtual, so that derived models can add their own values; the base adds nothing to the
        /// serialization data.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

        #region Public Interface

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

        public ICursorsInteractor Cursors
        {
            get { return _cursors; }
        }

        #endregion
    }
}

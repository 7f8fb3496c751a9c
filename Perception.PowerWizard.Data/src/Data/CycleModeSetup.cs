/*
 * Shows the setup's acquisition cycle settings to callers by cycle provider identifier instead of
 * by provider object, and forwards reads and writes to the IPWSetup given at construction. When
 * the setup raises PropertyChanged, its changes are relayed under this class's property names, and
 * the handler stays attached until disposal. With no setup, reads give false, zero, null or no
 * providers, and writes are dropped.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Perception.Core.Property;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Data.CycleDetector;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// The acquisition's cycle setup as the acquisition screens see it: whether the recording
    /// counts cycles, which cycle provider counts them (by name) and how many.
    /// </summary>
    internal class CycleModeSetup : PropertyChanged, IPWCycleSetup, ICycleModeSetup
    {
        readonly IPWSetup _setup;

        public CycleModeSetup(IPWSetup setup)
        {
            _setup = setup;
            // Only a setup that implements INotifyPropertyChanged is followed; otherwise this
            // object raises no change events for setup changes.
            if (_setup is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged += OnSetupPropertyChanged;
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            // Detaches the same handler, so the setup's event no longer holds a reference to this
            // object.
            if (disposing && _setup is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged -= OnSetupPropertyChanged;
            }
            base.DisposeInternal(disposing);
        }

        void OnSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change to the setup's provider list affects both properties derived from
                // Providers, so both are raised.
                case "ExistingCycleProviders":
                    NotifyPropertyChanged(nameof(AvailableCycleProviders));
                    NotifyPropertyChanged(nameof(CycleSetupAvailable));
                    break;
                case "AcquisitionCycleProvider":
                    NotifyPropertyChanged(nameof(CycleProvider));
                    break;
                case "UseAcquisitionCycleSetup":
                    NotifyPropertyChanged(nameof(UseAcquisitionCycleSetup));
                    break;
                case "AcquisitionNrOfCycles":
                    NotifyPropertyChanged(nameof(AcquisitionNrOfCycles));
                    break;
            }
        }

        /// <summary>
        /// Only CycleProvider instances count, because the identifier comes from that type. A
        /// missing setup, manager or collection gives an empty sequence.
        /// </summary>
        IEnumerable<CycleProvider> Providers
        {
            get { return _setup?.CycleDetectorManager?.ExistingCycleProviders?.OfType<CycleProvider>() ?? Enumerable.Empty<CycleProvider>(); }
        }

        /// <summary>
        /// There is at least one cycle provider to count cycles with.
        /// </summary>
        public bool CycleSetupAvailable { get { return Providers.Any(); } }

        /// <summary>
        /// Returns a list copied at the time of the read, so later changes to the providers do not
        /// show in it.
        /// </summary>
        public IEnumerable<string> AvailableCycleProviders { get { return Providers.Select(p => p.Identifier).ToList(); } }

        /// <summary>
        /// The name of the cycle provider that counts the acquisition's cycles; an unknown name
        /// selects none.
        /// </summary>
        public string CycleProvider
        {
            // An acquisition provider that is not a CycleProvider reads as null, the same as
            // having none.
            get { return (_setup?.AcquisitionCycleProvider as CycleProvider)?.Identifier; }
            set
            {
                if (_setup != null)
                {
                    // Names are compared with string equality. If two providers share an
                    // identifier, the first one in the collection is chosen.
                    _setup.AcquisitionCycleProvider = Providers.FirstOrDefault(p => p.Identifier == value);
                }
            }
        }

        public bool UseAcquisitionCycleSetup
        {
            get { return _setup != null && _setup.UseAcquisitionCycleSetup; }
            set
            {
                if (_setup != null)
                {
                    _setup.UseAcquisitionCycleSetup = value;
                }
            }
        }

        public int AcquisitionNrOfCycles
        {
            get { return _setup?.AcquisitionNrOfCycles ?? 0; }
            set
            {
                if (_setup != null)
                {
                    _setup.AcquisitionNrOfCycles = value;
                }
            }
        }
    }
}

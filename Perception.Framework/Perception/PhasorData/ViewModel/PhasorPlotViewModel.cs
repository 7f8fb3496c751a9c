/*
 * Holds one diagram's phasor groups. AddGroup appends a new empty group and returns it for setup,
 * and Groups gives a read-only view of the live list.
 */
using System.Collections.ObjectModel;

namespace Perception.PhasorData.ViewModel
{
    /// <summary>One phasor diagram: its groups of phasors.</summary>
    public class PhasorPlotViewModel
    {
        private readonly ObservableCollection<PhasorGroupViewModel> _groups = new ObservableCollection<PhasorGroupViewModel>();

        public ReadOnlyObservableCollection<PhasorGroupViewModel> Groups
        {
            get { return new ReadOnlyObservableCollection<PhasorGroupViewModel>(_groups); }
        }

        public PhasorGroupViewModel AddGroup()
        {
            var group = new PhasorGroupViewModel();
            _groups.Add(group);
            return group;
        }
    }
}

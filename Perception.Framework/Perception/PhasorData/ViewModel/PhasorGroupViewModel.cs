using System.Collections.ObjectModel;
using Perception.PhasorData.Model;

namespace Perception.PhasorData.ViewModel
{
    /// <summary>Phasors drawn to one scale (e.g. the voltages of a plot).</summary>
    public class PhasorGroupViewModel
    {
        private readonly ObservableCollection<PhasorViewModel> _phasors = new ObservableCollection<PhasorViewModel>();

        public string Name { get; set; }

        public PhasorNormalization Normalization { get; set; }

        /// <summary>The magnitude drawn at full length when the normalization is Custom.</summary>
        public double NormalizationValue { get; set; }

        public ReadOnlyObservableCollection<PhasorViewModel> Phasors
        {
            get { return new ReadOnlyObservableCollection<PhasorViewModel>(_phasors); }
        }

        public PhasorViewModel AddPhasor()
        {
            var phasor = new PhasorViewModel();
            _phasors.Add(phasor);
            return phasor;
        }
    }
}

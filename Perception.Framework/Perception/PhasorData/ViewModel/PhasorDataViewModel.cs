/*
 * Holds a phasor display's plots in an observable list and one grid object created with the
 * display. Callers change the plots only through AddPlot and RemovePlot and read them through a
 * read-only view.
 */
using System.Collections.ObjectModel;

namespace Perception.PhasorData.ViewModel
{
    /// <summary>What a phasor display shows: its plots, from 0, and their grid.</summary>
    public class PhasorDataViewModel
    {
        private readonly ObservableCollection<PhasorPlotViewModel> _plots = new ObservableCollection<PhasorPlotViewModel>();

        public ReadOnlyObservableCollection<PhasorPlotViewModel> Plots
        {
            // A new wrapper is built on each read, but it views the same list, so change
            // notifications still reach bound views.
            get { return new ReadOnlyObservableCollection<PhasorPlotViewModel>(_plots); }
        }

        public PhasorGridViewModel Grid { get; } = new PhasorGridViewModel();

        public PhasorPlotViewModel AddPlot()
        {
            var plot = new PhasorPlotViewModel();
            _plots.Add(plot);
            return plot;
        }

        public void RemovePlot(PhasorPlotViewModel plot)
        {
            _plots.Remove(plot);
        }
    }
}

/*
 * Holds what a spectral display's properties window binds to: the selected tab index, the display
 * layout, the collection of linkable displays and four tab view models passed in untyped. The
 * constructor fixes everything except SelectedTab, which can be reassigned later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using ICommand = System.Windows.Input.ICommand;
using System.Windows.Media;
using Perception.Components;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using TimeView;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// The properties window of a spectral display: its tabs' view models and the selected tab.
    /// </summary>
    public class PropertiesViewModel : PropertyChanged, IPropertiesViewModel
    {
        public PropertiesViewModel(int selectedTab, ISpectralDisplayLayout displayLayout, ReadOnlyObservableCollection<IDisplayLinkSource> displays, object displaySetup, object spectralSetup, object frequencyScale, object levelScale)
        {
            SelectedTab = selectedTab;
            DisplayLayout = displayLayout;
            Displays = displays;
            // The tab order is set here: display setup first, then spectral setup, frequency scale
            // and level scale, so four entries even when an argument is null.
            Tabs = new[] { displaySetup, spectralSetup, frequencyScale, levelScale };
        }

        /// <summary>
        /// An auto-property, so assigning it raises no PropertyChanged and a bound view is not told
        /// of the change.
        /// </summary>
        public int SelectedTab { get; set; }

        public ISpectralDisplayLayout DisplayLayout { get; }

        public ReadOnlyObservableCollection<IDisplayLinkSource> Displays { get; }

        public IReadOnlyList<object> Tabs { get; }
    }
}

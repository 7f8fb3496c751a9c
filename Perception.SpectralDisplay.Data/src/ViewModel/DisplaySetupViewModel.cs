/*
 * Gathers the display setup, the layout and the collection of linkable display sources into one
 * object for the display tab to bind to. It adds no logic of its own, and each reference is fixed
 * at construction.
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
    /// The display tab of the properties window: the display setup and the displays it can be linked to.
    /// </summary>
    public class DisplaySetupViewModel : PropertyChanged
    {
        public DisplaySetupViewModel(ISpectralDisplaySetup displaySetup, ISpectralDisplayLayout displayLayout, ReadOnlyObservableCollection<IDisplayLinkSource> displays)
        {
            DisplaySetup = displaySetup;
            DisplayLayout = displayLayout;
            Displays = displays;
        }

        public ISpectralDisplaySetup DisplaySetup { get; }

        public ISpectralDisplayLayout DisplayLayout { get; }

        /// <summary>
        /// The read-only observable collection is kept as given, not copied, so the tab sees
        /// additions and removals made by its owner.
        /// </summary>
        public ReadOnlyObservableCollection<IDisplayLinkSource> Displays { get; }
    }
}

/*
 * Builds a zoomed plot from the same layout, setups and caption as its base, and stores the cursor
 * interactor, cursor container and dialog view models it is handed, without creating or owning any
 * of them. Unlike the review plot, it creates no data controller and disposes nothing of its own.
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

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// The zoomed line plot: a part of the review plot, sharing its cursors and dialogs.
    /// </summary>
    public class ZoomLinePlotViewModel : BaseLinePlotViewModel
    {
        public ZoomLinePlotViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ISplitCursorsInteractor cursors, ICursorsViewModelContainer cursorsViewModel, object visualization, IViewCaptionViewModel caption, CursorDialogViewModel cursorDialogViewModel, object windowSelectionDialogViewModel)
            : base(displayLayout, displaySetup, spectralSetup, caption)
        {
            // These are references to the objects passed in, not copies, so cursor changes made
            // through them show in every plot given the same instances.
            Cursors = cursors;
            CursorsViewModel = cursorsViewModel;
            CursorDialogViewModel = cursorDialogViewModel;
            WindowSelectionDialogViewModel = windowSelectionDialogViewModel;
        }

        public ISplitCursorsInteractor Cursors { get; }

        public ICursorsViewModelContainer CursorsViewModel { get; }
    }
}

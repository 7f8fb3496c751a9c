/*
 * Groups the child view models of one spectrogram display behind ISpectrogramViewModel: plot,
 * hovering band, caption, context menu, cursors and cursor dialog. It also derives grid placement
 * from the layout's display style. Missing cursor objects are replaced by null-object
 * implementations, so the Cursors and CursorDialogViewModel getters never return null. A
 * DisplayStyle change on the layout re-raises the row and column properties so bound grid
 * positions update.
 */
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data;
using System.ComponentModel;

namespace Perception.Spectrogram.Data.ViewModel
{
   public class SpectrogramViewModel : PropertyChanged, ISpectrogramViewModel
   {
      private readonly ISpectrogramPlotViewModel _SpectrogramPlotViewModel;
      private readonly IHoveringBand             _hoveringBand;
      private readonly ICursorsViewModelContainer  _cursors;
      private readonly ICursorDialogViewModel      _cursorDialogViewModel;
      private readonly ICaptionViewModel           _captionViewModel;
      private readonly IContextMenuViewModel       _contextMenu;
      private readonly ISpectrogramLayout          _displayLayout;

      /// <summary>
      /// Only the two cursor arguments are optional. The layout is hooked at once and stays hooked
      /// until disposal.
      /// </summary>
      public SpectrogramViewModel(ISpectrogramLayout displayLayout, ISpectrogramPlotViewModel SpectrogramPlotViewModel, IHoveringBand hoveringBand, ICaptionViewModel captionViewModel, IContextMenuViewModel contextMenu, ICursorsViewModelContainer cursors = null, ICursorDialogViewModel cursorDialogViewModel = null)
      {
         _displayLayout                = displayLayout;
         _SpectrogramPlotViewModel  = SpectrogramPlotViewModel;
         _hoveringBand                 = hoveringBand;
         _captionViewModel             = captionViewModel;
         _contextMenu                  = contextMenu;
         _cursors                      = cursors              ?? new NullCursorsViewModelContainer();
         _cursorDialogViewModel        = cursorDialogViewModel?? new NullCursorDialogViewModel();
         _displayLayout.               HookPropertyChanged(OnDisplayLayoutChanged);
      }
      /// <summary>
      /// Both placement values depend on DisplayStyle alone, so both are raised together whenever
      /// it changes.
      /// </summary>
      private void OnDisplayLayoutChanged(object sender, PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
            case PropertyName.DisplayStyle       :
               NotifyPropertyChanged(PropertyName.SpectrogramRow); 
               NotifyPropertyChanged(PropertyName.SpectrogramColumn); 
               break;

         }
      }

      /// <summary>
      /// Runs the base disposal first and then unhooks the layout, whatever the disposing flag
      /// says.
      /// </summary>
      protected override void DisposeInternal(bool disposing)
      {
         base.DisposeInternal(disposing);
         _displayLayout.UnhookPropertyChanged(OnDisplayLayoutChanged);
      }
      public ICaptionViewModel           CaptionViewModel           => _captionViewModel;
      public ISpectrogramPlotViewModel      SpectrogramPlotViewModel      => _SpectrogramPlotViewModel;
      public IHoveringBand                  HoveringBand                  => _hoveringBand;
      public ICursorsViewModelContainer     Cursors                       => _cursors;
      public ICursorDialogViewModel         CursorDialogViewModel         => _cursorDialogViewModel;
      public IContextMenuViewModel          ContextMenu                   => _contextMenu;

      /// <summary>
      /// Only DisplayStyle Both moves the spectrogram to row 2, and only FrequencySpectrum moves it
      /// to column 2; every other style gives 0 for each. For example, Both yields row 2 and column
      /// 0.
      /// </summary>
      public int SpectrogramRow    => _displayLayout.DisplayStyle == SpectrogramDisplayStyle.Both ? 2 : 0; 
      public int SpectrogramColumn => _displayLayout.DisplayStyle == SpectrogramDisplayStyle.FrequencySpectrum ? 2 : 0;
   }
}

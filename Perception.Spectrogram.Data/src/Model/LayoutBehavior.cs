/*
 * Tracks whether the spectral pane sits at the Top or the Bottom, and raises a change notification
 * when that choice changes. Two sources drive it: the layout's OngoingRecording property (true
 * gives Top, false gives Bottom) and ViewChangeRequest events from the review and live caption
 * models (LiveView gives Bottom, ReviewView gives Top), and whichever fires last wins. The
 * constructor or InjectDependencies subscribes to both sources, and DisposeInternal unsubscribes.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.Model
{
  public class LayoutBehavior : PropertyChanged, ILayoutBehavior, ISerializable
  {
    private IWPFBaselayout _layout;
    private IViewCaptionModel _reviewCaptionModel;
    private IViewCaptionModel _liveCaptionModel;
    /// <summary>
    /// Starts at Bottom. The constructor leaves it there; InjectDependencies derives it from
    /// OngoingRecording.
    /// </summary>
    private SpectralPaneView _spectralPaneView = SpectralPaneView.Bottom;

    public LayoutBehavior(IWPFBaselayout layout, IViewCaptionModel reviewCaptionModel, IViewCaptionModel liveCaptionModel)
    {
      _layout = layout;
      HookPropertyChanged(_layout, OnLayoutChanged);
      _reviewCaptionModel = reviewCaptionModel;
      _reviewCaptionModel.ViewChangeRequest += OnViewChangeRequest;
      _liveCaptionModel = liveCaptionModel;
      _liveCaptionModel.ViewChangeRequest += OnViewChangeRequest;
    }

    /// <summary>
    /// Subscribes like the constructor, then sets the pane from the layout's current state, e.g.
    /// OngoingRecording true gives Top; writing the field directly raises no notification.
    /// </summary>
    public void InjectDependencies(IWPFBaselayout layout, IViewCaptionModel captionModel, IViewCaptionModel liveCaptionModel)
    {
      _layout = layout;
      HookPropertyChanged(_layout, OnLayoutChanged);
      _reviewCaptionModel = captionModel;
      _reviewCaptionModel.ViewChangeRequest += OnViewChangeRequest;
      _liveCaptionModel = liveCaptionModel;
      _liveCaptionModel.ViewChangeRequest += OnViewChangeRequest;
      
      _spectralPaneView = _layout.OngoingRecording ? SpectralPaneView.Top : SpectralPaneView.Bottom;
    }

    protected override void DisposeInternal(bool disposing)
    {
      base.DisposeInternal(disposing);
      UnhookPropertyChanged(_layout, OnLayoutChanged);
      if (_reviewCaptionModel != null)
        _reviewCaptionModel.ViewChangeRequest -= OnViewChangeRequest;
      if (_liveCaptionModel != null)
        _liveCaptionModel.ViewChangeRequest -= OnViewChangeRequest;
    }

    /// <summary>
    /// Nothing is stored or restored, so a deserialized instance has no layout or caption models
    /// until InjectDependencies supplies them.
    /// </summary>
    protected LayoutBehavior(SerializationInfo info, StreamingContext context) { }
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) { }

    #region Event Handling
    /// <summary>
    /// Any other ViewType value leaves the pane where it is.
    /// </summary>
    private void OnViewChangeRequest(object sender, Components.ViewType e)
    {
      switch (e)
      {
        case Components.ViewType.LiveView:
          SpectralPaneView = SpectralPaneView.Bottom;
          break;
        case Components.ViewType.ReviewView:
          SpectralPaneView = SpectralPaneView.Top;
          break;
      }
    }

    private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // Changes to any other layout property are ignored.
        case nameof(IWPFBaselayout.OngoingRecording):
          SpectralPaneView = _layout.OngoingRecording ? SpectralPaneView.Top : SpectralPaneView.Bottom;
          break;
      }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Forwards to the private property, so writes through the interface also get the equality
    /// check and the notification.
    /// </summary>
    SpectralPaneView ILayoutBehavior.SpectralPaneView { get => SpectralPaneView; set => SpectralPaneView = value;}
    private SpectralPaneView SpectralPaneView
    {
      get => _spectralPaneView;
      set
      {
        // An unchanged value raises nothing; setting Top while already Top is a no-op.
        if (value == _spectralPaneView)
        {
          return;
        }

        _spectralPaneView = value;
        NotifyPropertyChanged(nameof(SpectralPaneView));
      }
    }
    #endregion
  }
}

/*
 * Wraps a spectrogram trace model for the view layer. It relays the model's data invalidation
 * event with the original sender and re-raises the FrameCollection and ReviewDataStartTime
 * notifications under the same names. Other interface members read straight from the model.
 * Fetching and caching frames runs the model's blocking calls on a background task, and disposing
 * detaches both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Perception.FFT;
using Perception.Interfaces.Components;
using Perception.Spectrogram.Data.Interfaces;
using Perception.Core.Property;

namespace Perception.Spectrogram.Data.ViewModel
{
   public class SpectrogramTraceViewModel : PropertyChanged, ISpectrogramTraceViewModel
   {
      private readonly ISpectrogramTrace _traceModel;

      /// <summary>
      /// Subscribes to the model immediately; both subscriptions stay until DisposeInternal removes
      /// them.
      /// </summary>
      public SpectrogramTraceViewModel(ISpectrogramTrace trace)
      {
         _traceModel = trace;
         _traceModel.DataInvalidated    += OnDataInvalidated;
         _traceModel.HookPropertyChanged(OnTraceModelChanged);
      }

      protected override void DisposeInternal(bool disposing)
      {
         if (disposing)
         {
            _traceModel.DataInvalidated   -= OnDataInvalidated;
            _traceModel.UnhookPropertyChanged(OnTraceModelChanged);
         }

         base.DisposeInternal(disposing);
      }

      private void OnTraceModelChanged(object sender, PropertyChangedEventArgs e)
      {
         switch(e.PropertyName)
         {
            case PropertyName.FrameCollection:
               NotifyPropertyChanged(PropertyName.FrameCollection);
               break;
            case PropertyName.ReviewDataStartTime:
               NotifyPropertyChanged(PropertyName.ReviewDataStartTime);
               break;
         }
      }

      /// <summary>
      /// Forwards the model's sender rather than this wrapper, so handlers see the trace model as
      /// the source.
      /// </summary>
      private void OnDataInvalidated(object sender, EventArgs e)
      {
         DataInvalidated?.Invoke(sender, e);
      }

      bool ISpectrogramTraceViewModel.IsActive => _traceModel.IsActive;
      double ISpectrogramTraceViewModel.ReviewDataStartTime => _traceModel.ReviewDataStartTime;
      public event EventHandler DataInvalidated;

      ISpectrogramTrace ISpectrogramTraceViewModel.TraceModel => _traceModel;
      IEnumerable<IFFTFrame> ISpectrogramTraceViewModel.FrameCollection => _traceModel.FrameCollection;
      /// <summary>
      /// Runs the model call on the default task scheduler. If ct is cancelled before the task
      /// starts, the task ends cancelled without calling the model; the same holds for
      /// GetDataAsync.
      /// </summary>
      Task<bool> ISpectrogramTraceViewModel.CacheDataAsync(SpectralRequestInfo requestInfo, CancellationToken ct)
      {
         return Task<bool>.Factory.StartNew(()=> _traceModel.CacheFrameCollection(requestInfo, ct), ct);
      }
      Task<bool> ISpectrogramTraceViewModel.GetDataAsync(SpectralRequestInfo requestInfo, CancellationToken ct)
      {
         return Task<bool>.Factory.StartNew(()=> _traceModel.GetFrameCollection(requestInfo, ct), ct);
      }

      /// <summary>
      /// Clears the loaded frames first and then the cache.
      /// </summary>
      void ISpectrogramTraceViewModel.ClearFrameCollectionAndCache()
      {
         _traceModel.ClearFrameCollection();
         _traceModel.ClearCache();
      }
   }
}

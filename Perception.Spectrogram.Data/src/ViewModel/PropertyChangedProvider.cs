/*
 * Keeps spectrogram view models in step with a collection of display traces and recomputes their
 * FFT frames through asynchronous data requests. Changes to the layout, spectral setup, Y scale,
 * active trace or acquisition state are routed to Recalculate, UpdateSpectrogramData or
 * UpdateReviewStartTime, each of which builds a SpectrogramDataRequest and starts it. At most one
 * request is held in _lastRequest, and its completed data is applied from OnRequestChanged.
 * SyncRoot guards the collection and request state. While recording, review updates run on worker
 * tasks that are counted, so the final recalculation after a stop waits until all of them finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Perception.Core.Binding;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.Spectrogram.Data.Interfaces;
using Perception.Spectrogram.Data.Model;
using Perception.FFT;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Win32;
using TaskExtension = Perception.Win32.TaskExtension;

namespace Perception.Spectrogram.Data.ViewModel
{
   /// <summary>
   /// Base type that raises PropertyChanged through an explicitly implemented event, so subscribers
   /// must go through the INotifyPropertyChanged interface.
   /// </summary>
   public class PropertyChangedProvider : INotifyPropertyChanged
   {
      #region INotifyPropertyChanged Implementation
      private event PropertyChangedEventHandler _propertyChanged;
      event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
      {
         add { _propertyChanged += value; }
         remove { _propertyChanged -= value; }
      }

      protected void NotifyPropertyChanged(PropertyChangedEventArgs e)
      {
         _propertyChanged?.Invoke(this, e);
      }
      /// <summary>
      /// Lets a derived class forward another object's notification with that object as the sender.
      /// </summary>
      protected void NotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         _propertyChanged?.Invoke(sender, e);
      }

      /// <summary>
      /// With no argument, CallerMemberName fills in the calling member's name, so a property
      /// setter can call this bare.
      /// </summary>
      protected void NotifyPropertyChanged([CallerMemberName] string name = null)
      {
         NotifyPropertyChanged(new PropertyChangedEventArgs(name));
      }

      /// <summary>
      /// Subscribes the handler only when the object is not null, so callers can pass fields that
      /// may not be set yet.
      /// </summary>
      protected static void HookPropertyChanged<T>(T obj, PropertyChangedEventHandler handler)
         where T : INotifyPropertyChanged
      {
         INotifyPropertyChanged o = obj;
         if (o != null)
         {
            o.PropertyChanged += handler;
         }
      }
      /// <summary>
      /// Mirror of HookPropertyChanged; a null object is ignored.
      /// </summary>
      protected static void UnhookPropertyChanged<T>(T obj, PropertyChangedEventHandler handler)
         where T : INotifyPropertyChanged
      {
         INotifyPropertyChanged o = obj;
         if (o != null)
         {
            o.PropertyChanged -= handler;
         }
      }
      #endregion

      public abstract class SpectrogramDataControllerBase : ConcurrentLinkedObservableCollection<IWPFBaseTrace, ISpectrogramTraceViewModel>
      {
         public abstract System.Collections.ObjectModel.ReadOnlyCollection<ISpectrogramTraceViewModel> GetReadOnlyCollection();
      }
      /// <summary>
      /// Wraps each display trace in a spectrogram view model and recomputes the active trace's
      /// frames whenever a setting that affects them changes.
      /// </summary>
      public class SpectrogramDisplayDataController : SpectrogramDataControllerBase
      {
         /// <summary>
         /// The only request in flight; CreateDataRequest refuses to build a new one while this is
         /// set.
         /// </summary>
         private IDataRequest _lastRequest;
         private ISpectrogramLayout _SpectrogramLayout;
         private ISpectralDisplaySpectralSetup _spectralSetup;
         private ISpectralDisplayYAxisSetup _YScale;
         private readonly IFilteringStrategy _frameSkippingStrategy;
         private CtrlAcquisitionState _acquisitionState;
         private readonly IAcquisitionSystem _acquisitionSystem;
         
         /// <summary>
         /// Counts review-update tasks started while recording; changed only through Interlocked.
         /// </summary>
         private int _pendingAsyncOperations = 0;
         /// <summary>
         /// Set when recording stops, and cleared once the final recalculation has run after the
         /// last pending task.
         /// </summary>
         private bool _recordingStopPending = false;
         private bool _isRecording = false;
         private bool _preventUpdates;

         #region Constructor
         public SpectrogramDisplayDataController(System.Collections.ObjectModel.ReadOnlyObservableCollection<IWPFBaseTrace> traces, ISpectralDisplayVisualizationViewModel viewmodel, IFilteringStrategy frameSkippingStrategy)
         {
            // Attach links the incoming traces into this collection before any handler is hooked
            // or request created.
            Attach(traces);
            // WPF takes the same SyncRoot lock when it reads this collection, so the collection
            // can be updated off the UI thread.
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(this, SyncRoot);

            // A layout that isn't an ISpectrogramLayout leaves this null, which
            // UpdateSpectrogramData checks for.
            _SpectrogramLayout = viewmodel.DisplayLayout as ISpectrogramLayout;
            _spectralSetup = viewmodel.SpectralSetup;
            _YScale = viewmodel.DisplaySetup.YScale;
            _frameSkippingStrategy = frameSkippingStrategy;
            _acquisitionSystem = CtrlAcquisitionSystemFactory.Create().AcquisitionSystem;
            _acquisitionSystem.PropertyChanged += AcquisitionSystem_PropertyChanged;

            HookPropertyChanged(_SpectrogramLayout, OnLayoutChanged);
            HookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);
            HookPropertyChanged(_YScale, OnYScaleChanged);

            // Hooking the active trace before the first update means later invalidations of that
            // trace trigger recalculation.
            HookActiveTrace();
            UpdateSpectrogramData();
         }

         protected override void Dispose(bool disposing)
         {
            if (disposing)
            {
               // Everything is unhooked under the lock so no handler can start a new request while
               // teardown is under way.
               lock (SyncRoot)
               {
                  ISpectrogramTraceViewModel activeTrace = GetActiveTrace();
                  if (activeTrace != null)
                  {
                     activeTrace.DataInvalidated -= ActiveTrace_DataInvalidated;
                  }

                  foreach (ISpectrogramTraceViewModel trace in this)
                  {
                     UnhookPropertyChanged(trace, OnTraceChanged);
                  }

                  UnhookPropertyChanged(_SpectrogramLayout, OnLayoutChanged);
                  _SpectrogramLayout = null;
                  UnhookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);
                  _spectralSetup = null;
                  UnhookPropertyChanged(_YScale, OnYScaleChanged);
                  _YScale = null;
                  _acquisitionSystem.PropertyChanged -= AcquisitionSystem_PropertyChanged;
                  DisposeLastRequest();
               }
            }
            base.Dispose(disposing);
         }
         #endregion

         #region PreventUpdates
         /// <summary>
         /// True if set locally or if the layout reports PreventUpdates; a null layout does not
         /// block updates.
         /// </summary>
         private bool PreventUpdates
         {
            get { return _preventUpdates || ((IWPFBaselayout)_SpectrogramLayout)?.PreventUpdates == true; }
            set { _preventUpdates = value; }
         }
         #endregion

         #region Methods
         public override System.Collections.ObjectModel.ReadOnlyCollection<ISpectrogramTraceViewModel> GetReadOnlyCollection()
         {
            // Returns a copy taken under the lock, so callers can iterate it while the live
            // collection changes.
            lock (SyncRoot)
            {
               var list = new List<ISpectrogramTraceViewModel>(this);
               return new System.Collections.ObjectModel.ReadOnlyCollection<ISpectrogramTraceViewModel>(list);
            }
         }

         /// <summary>
         /// A trace that isn't an ISpectrogramTrace is passed to the view model as null.
         /// </summary>
         protected override ISpectrogramTraceViewModel CreateLinkedItem(IWPFBaseTrace item)
         {
            return new SpectrogramTraceViewModel(item as ISpectrogramTrace);
         }
         #endregion

         private void AcquisitionSystem_PropertyChanged(object sender, PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               case nameof(_acquisitionSystem.AcquisitionState):
                  /*
                   * When a recording is stopped, we want recorded data asynchronously loaded 
                   * (to establish the drawing area) before final spectrogram calculation is done.
                   */
                  CtrlAcquisitionState flag = CtrlAcquisitionState.Recording;
                  // For example, if the stored state had the Recording flag and the new state
                  // lacks it, the first branch runs and a stop is marked pending.
                  bool isRecording = (_acquisitionState & flag) == flag;
                  bool isIdling = (_acquisitionSystem.AcquisitionState & flag) == flag;
                  if (isRecording && !isIdling)
                  {
                     _recordingStopPending = true;
                     _isRecording = false;
                     
                     // Only complete if no async operations are pending
                     if (_pendingAsyncOperations == 0)
                     {
                        CheckAndCompleteRecordingStop();
                     }
                  }
                  else if (!isRecording && isIdling)
                  {
                     _recordingStopPending = false;
                     _isRecording = true;
                  }
                  // The stored state is updated after the comparison, so the next notification is
                  // compared with this one.
                  _acquisitionState = _acquisitionSystem.AcquisitionState;
                  break;
            }
         }
         private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               // A new active trace gets its handlers rehooked and any in-flight request dropped,
               // and a new request is started without clearing cached frames, unlike Recalculate.
               case "ActiveTrace":
                  lock (SyncRoot)
                  {
                     HookActiveTrace();
                     DisposeLastRequest();
                     UpdateSpectrogramData();
                  }
                  break;
               case "PreventUpdates":
                  // Recalculate returns at once while updates are prevented, so only the change
                  // that lifts the block causes a rebuild.
                  Recalculate();
                  break;

               case "SweepID":
                  Recalculate();
                  break;
            }
         }

         /// <summary>
         /// Removes the handlers from every trace first so that only the current active trace stays
         /// subscribed and repeated calls do not subscribe it twice.
         /// </summary>
         private void HookActiveTrace()
         {
            foreach (ISpectrogramTraceViewModel trace in this)
            {
               UnhookPropertyChanged(trace, OnTraceChanged);
               if (trace != null)
               {
                  trace.DataInvalidated -= ActiveTrace_DataInvalidated;
               }
            }

            ISpectrogramTraceViewModel activeTrace = GetActiveTrace();
            if (activeTrace != null)
            {
               activeTrace.DataInvalidated += ActiveTrace_DataInvalidated;
            }

            // A null active trace is ignored by HookPropertyChanged.
            HookPropertyChanged(activeTrace, OnTraceChanged);
         }

         private void ActiveTrace_DataInvalidated(object sender, EventArgs e)
         {
            Recalculate();
         }

         private void OnTraceChanged(object sender, PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               case "ReviewDataStartTime":
                  // Only handled while recording; outside a recording, start-time changes are
                  // ignored here.
                  if (_isRecording)
                  {
                     double currentEnd;
                     double newEnd;
                     // The end points are read under the lock and passed by value, so the worker
                     // task works from consistent numbers.
                     lock (SyncRoot)
                     {
                        ISpectrogramTrace trace = ((IWPFBaselayout)_SpectrogramLayout).ActiveTrace as ISpectrogramTrace;
                        IEnumerable<IFFTFrame> frames = trace.FrameCollection;

                        // The last frame's end time is where computed data stops; with no frames,
                        // the layout's StartTimeLimit is used as the starting point.
                        if (frames != null && frames.Count() > 0)
                        {
                           currentEnd = frames.Last().EndTime;
                        }
                        else
                        {
                           currentEnd = _SpectrogramLayout.StartTimeLimit;
                        }

                        newEnd = trace.ReviewDataEndTime;
                     }

                     // Run async refresh
                     Interlocked.Increment(ref _pendingAsyncOperations);
                     Task.Run(() => TryUpdateReviewStartTimeAndCheckRecordingStop(currentEnd, newEnd));
                  }
                  break;
            }
         }

         /// <summary>
         /// Runs on a worker task; the decrement in finally lowers the count even if the update
         /// throws, and the task that brings it to zero completes a pending stop.
         /// </summary>
         private void TryUpdateReviewStartTimeAndCheckRecordingStop(double currentEnd, double newEnd)
         {
            try
            {
               TryUpdateReviewStartTime(currentEnd, newEnd);
            }
            finally
            {
               int remaining = Interlocked.Decrement(ref _pendingAsyncOperations);
               if (_recordingStopPending && remaining == 0)
               {
                  CheckAndCompleteRecordingStop();
               }
            }
         }

         /// <summary>
         /// Both the acquisition handler and worker tasks can call this, so the condition is
         /// checked again under the lock and the recalculation runs once.
         /// </summary>
         private void CheckAndCompleteRecordingStop()
         {
            lock (SyncRoot)
            {
               if (_recordingStopPending && _pendingAsyncOperations == 0)
               {
                  Recalculate();
                  _recordingStopPending = false;
               }
            }
         }

         /// <summary>
         /// If the lock is already held, the update is skipped rather than queued; a later
         /// start-time change will try again.
         /// </summary>
         public void TryUpdateReviewStartTime(double currentEnd, double newEnd)
         {
            if (System.Threading.Monitor.TryEnter(SyncRoot))
            {
               try
               {
                  UpdateReviewStartTime(currentEnd, newEnd);
               }
               finally
               {
                  System.Threading.Monitor.Exit(SyncRoot);
               }
            }
         }

         public void UpdateReviewStartTime(double currentEnd, double newEnd)
         {
            // Calculate the smallest New FFT time
            int sampleRate = (int)((IWPFBaselayout)_SpectrogramLayout).SampleRate;
            int samplesPerFrame = ((IWPFBaselayout)_SpectrogramLayout).FrameSize;
            double u32StrobePeriod_us = samplesPerFrame * (1.0 / sampleRate);
            double dOverlapping = _SpectrogramLayout.GetOverlap();

            double averagingStartTime = _spectralSetup.Averaging_StartTime;
            bool dataRequestInProgress = _lastRequest != null;

            if ((((IWPFBaselayout)_SpectrogramLayout).ActiveTrace is ISpectrogramTrace spectrogramTrace))
            {
               double resolution = _SpectrogramLayout.FrameDuration;

               double smallestNewFFTTime = 0.0;
               double cursorStart; // Cursor end equal to cursor start for non-averaging
               double cursorEnd;
               cursorStart = cursorEnd = 0.0f;

               // ManualFrameStart reports, through smallestNewFFTTime, how much new signal is
               // needed before another frame can be computed.
               spectrogramTrace.ManualFrameStart(ref cursorStart, ref cursorEnd, resolution, out smallestNewFFTTime, dOverlapping);

               if (dataRequestInProgress) return;  // Avoid recursive update when frames are recalculated.

               // Example: currentEnd 2.0 s, newEnd 2.3 s and smallestNewFFTTime 0.25 s give 0.3 >
               // 0.25, so a request from StartTimeLimit to 2.3 s is made; with newEnd 2.2 s
               // nothing is requested.
               bool rangeChanged = (newEnd - currentEnd) > smallestNewFFTTime;

               if (!rangeChanged) return;

               DisposeLastRequest();
               bool success = this.CreateDataRequest(_SpectrogramLayout.StartTimeLimit, newEnd, true);

               if (!success) return;

               _lastRequest.StartAsync();
               // Only when following the newest data without averaging is the view scrolled to
               // show the new frames.
               if (_SpectrogramLayout.TrackNewestData && !_spectralSetup.AveragingEnabled)
               {
                  // The layout handler is removed while DisplayedStartTime and the cursor are set
                  // here, so these changes are not handled by OnLayoutChanged.
                  UnhookPropertyChanged(_SpectrogramLayout, OnLayoutChanged);
                  _SpectrogramLayout.DisplayedStartTime = spectrogramTrace.DisplayedStartTime(currentEnd, averagingStartTime);
                  // Avoid drawn cursor disappear when new FFT is generated
                  ((IAveragingDisplayTimeReference)_SpectrogramLayout.TimeReference).RedrawCursor(currentEnd, averagingStartTime, newEnd, _SpectrogramLayout.CurrentCursorType);
                  HookPropertyChanged(_SpectrogramLayout, OnLayoutChanged);
               }
            }
         }

         /// <summary>
         /// Only the listed setup properties change how frames are computed; they trigger a full
         /// rebuild and all others are ignored.
         /// </summary>
         private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               case "SpectrumType":
               case "WindowType":
               case "FrequencyAttributtes":
               case "Averaging":
               case "AverageFrameCount":
               case "Averaging_Overlap":
                  Recalculate();
                  break;
            }
         }

         /// <summary>
         /// A new Y-axis style needs a full rebuild of the frames.
         /// </summary>
         private void OnYScaleChanged(object sender, PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               case "Style":
                  Recalculate();
                  break;
            }
         }

         /// <summary>
         /// Returns null for an empty collection, otherwise the first trace flagged active.
         /// </summary>
         protected ISpectrogramTraceViewModel GetActiveTrace()
         {
            if (Count == 0) return null;

            return this.Where(trace => trace.IsActive).First();
         }

         /// <summary>
         /// Order matters: the old request is dropped first, so its result cannot be applied to
         /// frames being cleared, and then new data covering the layout's data range is requested.
         /// </summary>
         protected void Recalculate()
         {
            lock (SyncRoot)
            {
               if (PreventUpdates) return;

               DisposeLastRequest();
               ClearFrameCollectionAndCache();
               UpdateSpectrogramData();
            }
         }
         /// <summary>
         /// Takes no lock itself; Recalculate and OnLayoutChanged call it while holding SyncRoot.
         /// </summary>
         private void UpdateSpectrogramData()
         {
            if (PreventUpdates) return;

            if (null == _SpectrogramLayout) return;

            var success = this.CreateDataRequest(_SpectrogramLayout.DataStartTime, _SpectrogramLayout.DataEndTime, false);
            if (!success) return;

            _lastRequest.StartAsync();
         }

         /// <summary>
         /// _lastRequest is read once outside the lock, then checked again inside it, so data from
         /// a request that has since been replaced is never applied.
         /// </summary>
         private void OnRequestChanged(object sender, PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               case nameof(IDataRequest.State):
                  var lastRequest = _lastRequest;
                  if (IsFinished(lastRequest))
                  {
                     lock (SyncRoot)
                     {
                        if (ReferenceEquals(lastRequest, _lastRequest))
                        {
                           // ApplyData runs for cancelled and failed requests as well as completed
                           // ones, since IsFinished counts all three.
                           lastRequest.ApplyData();
                           DisposeLastRequest();
                        }
                     }
                  }
                  break;
            }
         }
         /// <summary>
         /// A null request counts as not finished; an unexpected state logs a warning and is
         /// treated as still running.
         /// </summary>
         private bool IsFinished(IDataRequest lastRequest)
         {
            if (lastRequest == null) return false;

            switch (lastRequest.State)
            {
               case DataRequestState.Initialized:
               case DataRequestState.Loading:
                  return false;

               case DataRequestState.Cancelled:
               case DataRequestState.Completed:
               case DataRequestState.Error:
                  return true;

               default:
                  DiagnosticsLogger.AssertWarning(
                     false,
                     $"State value {lastRequest.State} not handled");
                  return false;
            }
         }
         /// <summary>
         /// Unhooks first so the disposed request raises no more state changes here; the local copy
         /// keeps the request for the background dispose after the field is cleared.
         /// </summary>
         private void DisposeLastRequest()
         {
            UnhookPropertyChanged(_lastRequest, OnRequestChanged);
            IDataRequest lastRequest = _lastRequest;
            TaskExtension.StartNewInMta(Task.Factory, () => lastRequest?.Dispose());
            _lastRequest = null;
         }

         /// <summary>
         /// Resets the frame-skipping strategy along with each trace's frames so that skipping
         /// starts again from the beginning.
         /// </summary>
         private void ClearFrameCollectionAndCache()
         {
            _frameSkippingStrategy.Reset();
            var list = GetReadOnlyCollection();
            foreach (var trace in list)
            {
               if (trace != null)
                  trace.ClearFrameCollectionAndCache();
            }
         }

         /// <summary>
         /// Returns false if a request is already held or there are no traces; callers then start
         /// nothing, which keeps only one request active.
         /// </summary>
         public bool CreateDataRequest(double signalStart, double signalEnd,
                                       bool isRecording)
         {
            if (_lastRequest != null) return false;

            if (Count == 0) return false;

            // The current frame size, spectrum, window, Y style and averaging settings are copied
            // into the request so later setting changes do not alter it.
            var rInfo = new SpectralRequestInfo(
               signalStart,
               signalEnd,
               _SpectrogramLayout.FrameSize,
               _spectralSetup.SpectrumType,
               _spectralSetup.WindowType,
               _YScale.Style,
               _spectralSetup.Averaging,
               _spectralSetup.Averaging_Overlap,
               isRecording);
            _lastRequest =
                new SpectrogramDataRequest(this, GetActiveTrace(), in rInfo);
            // The request is hooked so OnRequestChanged sees its state changes; StartAsync is left
            // to the caller.
            HookPropertyChanged(_lastRequest, OnRequestChanged);
            return true;
         }
      }
   }
}

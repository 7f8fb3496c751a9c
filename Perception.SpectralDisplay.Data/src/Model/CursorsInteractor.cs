/*
 * Keeps two ordered sets of spectral display cursors in step with the X and Y axis setups and with
 * the active trace. The public constructor, or InjectDependencies after the serialization
 * constructor, stores the cursor collections, the axis setups and a trace provider, then
 * subscribes to their PropertyChanged. DisposeInternal removes those same subscriptions. Fixed
 * axis limits flow through the MinimumX/MaximumX/MinimumY/MaximumY setters, which push bounds onto
 * cursors and clamp their values. When TrackingCursor is on, vertical cursor i is paired with
 * horizontal cursor i, and the horizontal value follows the trace amplitude at the vertical
 * cursor's frequency. Any cursor Value change is reported as a CursorDataInvalidated notification.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Perception.Components;
using Perception.Core.Serialization;
using Perception.Interfaces.Components;
using Perception.FFT;
using Perception.Core.Property;
using Perception.Interfaces;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Cursor interaction for the spectral display
    /// </summary>
    public class CursorsInteractor : PropertyChanged, ISerializable, ISplitCursorsInteractor
    {
        /// <summary>
        /// Vertical cursors start shown and horizontal cursors start hidden; the visibility setters
        /// push the flag onto every cursor in the matching collection.
        /// </summary>
        private bool _verticalCursorsVisible = true;
        /// <summary>
        /// Order matters here: the Get*Props and Get*Values methods read only indexes 0 and 1, and
        /// linking pairs vertical cursor i with horizontal cursor i.
        /// </summary>
        private ObservableCollection<ISpectralDisplayCursor> _horizontalCursors;
        private ObservableCollection<ISpectralDisplayCursor> _verticalCursors;
        private ISpectralDisplayXAxisSetup _xaxisSetup;
        private ISpectralDisplayYAxisSetup _yaxisSetup;
        /// <summary>
        /// Backing field of TrackingCursor; it is persisted under the LinkedCursors key.
        /// </summary>
        private bool _linkedCursors;
        /// <summary>
        /// These are the default limits before any axis setup reports fixed values. Y bounds apply
        /// to horizontal cursors and X bounds to vertical cursors. The defaults reach the cursors
        /// only when a setter receives a different value.
        /// </summary>
        private double _minimumY=-120d;
        private double _maximumY=20d;
        private double _minimumX = 1d;
        private double _maximumX = 10000d;

        private bool _horizontalCursorsVisible;
        private IActiveTraceProvider _activeTraceProvider;

        #region ISerialization
        /// <summary>
        /// These are serialization keys. The two visibility keys also serve as the property-changed
        /// names raised by the visibility setters.
        /// </summary>
        private const string c_HorizontalCursors = "HorizontalCursors";
        private const string c_VerticalCursors = "VerticalCursors";
        private const string c_LinkedCursors = "LinkedCursors";
        private const string c_HorizontalCursorsVisible = "HorizontalCursorsVisible";
        private const string c_VerticalCursorsVisible = "VerticalCursorsVisible";
        #endregion


        /// <summary>
        /// Used by the serialization constructor. The collections, setups and provider stay unset
        /// until InjectDependencies runs, so that call must come before any member that touches
        /// them.
        /// </summary>
        internal CursorsInteractor()
        {

        }

        /// <summary>
        /// Only the cursors present in the collections at this point get a handler. A cursor added
        /// later is not hooked by this class.
        /// </summary>
        public CursorsInteractor(ObservableCollection<ISpectralDisplayCursor> horizontalCursors, ObservableCollection<ISpectralDisplayCursor> verticalCursors, ISpectralDisplayYAxisSetup yaxisSetup, ISpectralDisplayXAxisSetup xaxisSetup, IActiveTraceProvider provider=null)
        {
            this._horizontalCursors = horizontalCursors;
            this._verticalCursors = verticalCursors;
            this._xaxisSetup = xaxisSetup;
            this._yaxisSetup = yaxisSetup;

            // A null provider is replaced by NullActiveTraceProvider, so the hook below and the
            // ActiveTrace reads in SynchronizeLinkedCursors need no null check.
            this._activeTraceProvider = provider ?? new NullActiveTraceProvider();

            foreach (var cursor in _verticalCursors)
            {
                HookPropertyChanged(cursor, OnVerticalCursorChanged);
            }
            foreach (var cursor in _horizontalCursors)
            {
                HookPropertyChanged(cursor, OnHorizontalCursorChanged);
            }

            HookPropertyChanged(_xaxisSetup, OnXScaleChanged);
            HookPropertyChanged(_yaxisSetup, OnYScaleChanged);
            HookPropertyChanged(_activeTraceProvider, OnActiveTraceProviderChanged);
            
        }

        /// <summary>
        /// Does the same wiring as the public constructor, for an instance built by the
        /// serialization constructor. Unlike the constructor, the provider argument has no default
        /// here.
        /// </summary>
        public void InjectDependencies(ObservableCollection<ISpectralDisplayCursor> horizontalCursors, ObservableCollection<ISpectralDisplayCursor> verticalCursors, ISpectralDisplayYAxisSetup yaxisSetup, ISpectralDisplayXAxisSetup xaxisSetup, IActiveTraceProvider provider)
        {
            this._horizontalCursors = horizontalCursors;
            this._verticalCursors = verticalCursors;
            this._xaxisSetup = xaxisSetup;
            this._yaxisSetup = yaxisSetup;

            this._activeTraceProvider = provider ?? new NullActiveTraceProvider();

            foreach (var cursor in _verticalCursors)
            {
                HookPropertyChanged(cursor, OnVerticalCursorChanged);
            }
            foreach (var cursor in _horizontalCursors)
            {
                HookPropertyChanged(cursor, OnHorizontalCursorChanged);
            }

            HookPropertyChanged(_xaxisSetup, OnXScaleChanged);
            HookPropertyChanged(_yaxisSetup, OnYScaleChanged);
            HookPropertyChanged(_activeTraceProvider, OnActiveTraceProviderChanged);
        }


        /// <summary>
        /// Unhooks the same handlers that construction or injection added, from the cursors
        /// currently in the collections, before base disposal.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            //...unhook the cursors and the axis setups
            foreach (var cursor in _verticalCursors)
            {
                UnhookPropertyChanged(cursor, OnVerticalCursorChanged);
            }
            foreach (var cursor in _horizontalCursors)
            {
                UnhookPropertyChanged(cursor, OnHorizontalCursorChanged);
            }

            UnhookPropertyChanged(_xaxisSetup, OnXScaleChanged);
            UnhookPropertyChanged(_yaxisSetup, OnYScaleChanged);
            UnhookPropertyChanged(_activeTraceProvider, OnActiveTraceProviderChanged);
            base.DisposeInternal(disposing);
        }



        #region ISerialization
        /// <summary>
        /// Reads only the three flags. Each call passes the field's initial value as its second
        /// argument: true for vertical visibility and false for the other two. Cursors, axes and
        /// provider must be supplied afterwards through InjectDependencies.
        /// </summary>
        public CursorsInteractor(SerializationInfo info, StreamingContext context) : this()
        {
            _horizontalCursorsVisible = info.GetValue(c_HorizontalCursorsVisible, this._horizontalCursorsVisible);
            _verticalCursorsVisible = info.GetValue(c_VerticalCursorsVisible, this._verticalCursorsVisible);
            _linkedCursors = info.GetValue(c_LinkedCursors, this._linkedCursors);
        }

        /// <summary>
        /// Writes the same three flags under the keys the serialization constructor reads. Cursor
        /// collections and axis setups are not persisted.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_HorizontalCursorsVisible, _horizontalCursorsVisible);
            info.AddValue(c_VerticalCursorsVisible, _verticalCursorsVisible);
            info.AddValue(c_LinkedCursors, _linkedCursors);
        }
        #endregion
        #region IWaveformInteractor
        /// <summary>
        /// Only the name of this property is used. Cursor Value changes raise PropertyChanged with
        /// this name as a signal, and the getter itself carries no data.
        /// </summary>
        object ICursorsInteractor.CursorDataInvalidated
        {
            get { return null; }
        }
        
        /// <summary>
        /// A null collection or one with fewer than two cursors yields zeros and transparent
        /// colors. Otherwise only cursors 0 and 1 are read, and any further cursors are ignored.
        /// </summary>
        void ICursorsInteractor.GetVerticalProps(out double cursor1Value, out Color color1, out double cursor2Value, out Color color2)
        {
            if (_verticalCursors == null || _verticalCursors.Count < 2)
            {
                cursor1Value = cursor2Value = 0;
                color1 = color2 = Colors.Transparent;
                return;
            }
            cursor1Value = _verticalCursors[0].Value;
            color1 = _verticalCursors[0].Color;
            cursor2Value = _verticalCursors[1].Value;
            color2 = _verticalCursors[1].Color;
        }

        void ICursorsInteractor.GetVerticalValues(out double cursor1Value, out double cursor2Value)
        {
            if (_verticalCursors == null || _verticalCursors.Count < 2)
            {
                cursor1Value = cursor2Value = 0;
                return;
            }
            cursor1Value = _verticalCursors[0].Value;
            cursor2Value = _verticalCursors[1].Value;
        }

        /// <summary>
        /// Follows the same rule as the vertical variant, applied to the horizontal collection.
        /// </summary>
        void ICursorsInteractor.GetHorizontalProps(out double cursor1Value, out Color color1, out double cursor2Value, out Color color2)
        {
            if (_horizontalCursors == null || _horizontalCursors.Count < 2)
            {
                cursor1Value = cursor2Value = 0;
                color1 = color2 = Colors.Transparent;
                return;
            }

            cursor1Value = _horizontalCursors[0].Value;
            color1 = _horizontalCursors[0].Color;
            cursor2Value = _horizontalCursors[1].Value;
            color2 = _horizontalCursors[1].Color;
        }

        void ICursorsInteractor.GetHorizontalValues(out double cursor1Value, out double cursor2Value)
        {
            if (_horizontalCursors == null || _horizontalCursors.Count < 2)
            {
                cursor1Value = cursor2Value = 0;
                return;
            }
            cursor1Value = _horizontalCursors[0].Value;
            cursor2Value = _horizontalCursors[1].Value;
        }

        public bool HorizontalCursorsVisible
        {
            get { return _horizontalCursorsVisible; }
            set
            {
                // Returning on an equal value avoids re-setting every cursor and sending a
                // redundant notification.
                if (this._horizontalCursorsVisible == value)
                {
                    return;
                }
                _horizontalCursorsVisible = value;
                // Every horizontal cursor takes the flag, so visibility set on a single cursor
                // elsewhere is overwritten on the next change.
                foreach (var cursor in this._horizontalCursors)
                {
                    cursor.Visible = value;
                }
                this.NotifyPropertyChanged(c_HorizontalCursorsVisible);
            }
        }

        public bool VerticalCursorsVisible
        {
            get { return _verticalCursorsVisible; }
            set
            {
                if (this._verticalCursorsVisible == value)
                {
                    return;
                }
                _verticalCursorsVisible = value;
                foreach (var cursor in this._verticalCursors)
                {
                    cursor.Visible = value;
                }
                this.NotifyPropertyChanged(c_VerticalCursorsVisible);
            }
        }

        /// <summary>
        /// A change is refused silently when the two collections differ in size, because linking
        /// pairs cursors by index. For example, with 2 vertical and 3 horizontal cursors the flag
        /// stays as it was.
        /// </summary>
        public bool TrackingCursor
        {
            get { return _linkedCursors; }
            set
            {
                if (this._linkedCursors == value)
                {
                    return;
                }

                if (_horizontalCursors.Count != _verticalCursors.Count)
                {
                    return;
                }
                // The field is set before SetLinkedCursors because that method reads
                // _linkedCursors, not its argument, to choose between link and unlink.
                // SynchronizeLinkedCursors also returns early unless the field is true.
                this._linkedCursors = value;
                SetLinkedCursors(value);
            }
        }

        /// <summary>
        /// Each horizontal cursor gets this as its Minimum, and any value below it is raised to it.
        /// For example, a new minimum of -100 moves a cursor at -110 to -100.
        /// </summary>
        double ICursorsInteractor.MinimumY
        {
            get
            {
                return _minimumY;
            }
            set
            {
                if (value == _minimumY)
                {
                    return;
                }
                _minimumY = value;
                foreach (var cursor in _horizontalCursors)
                {
                    cursor.Minimum = value;
                    // Raising a cursor's Value fires that cursor's PropertyChanged, which in turn
                    // raises CursorDataInvalidated through OnHorizontalCursorChanged.
                    if (cursor.Value < value)
                    {
                        cursor.Value = value;
                    }
                }
                this.NotifyPropertyChanged(nameof(ICursorsInteractor.MinimumY));
            }
        }
        double ICursorsInteractor.MaximumY
        {
            get
            {
                return _maximumY;
            }
            set
            {
                if (value == _maximumY)
                {
                    return;
                }
                _maximumY = value;
                foreach (var cursor in _horizontalCursors)
                {
                    cursor.Maximum = value;
                    if (cursor.Value > value)
                    {
                        cursor.Value = value;
                    }
                }
                this.NotifyPropertyChanged(nameof(ICursorsInteractor.MaximumY));
            }
        }
        /// <summary>
        /// X limits apply to vertical cursors. Clamping a vertical cursor here goes through
        /// OnVerticalCursorChanged, so a linked horizontal partner is resynchronized as well.
        /// </summary>
        double ICursorsInteractor.MinimumX
        {
            get
            {
                return _minimumX;
            }
            set
            {
                if (value == _minimumX)
                {
                    return;
                }
                _minimumX = value;
                foreach (var cursor in _verticalCursors)
                {
                    cursor.Minimum = value;
                    if (cursor.Value < value)
                    {
                        cursor.Value = value;
                    }
                }
                this.NotifyPropertyChanged(nameof(ICursorsInteractor.MinimumX));
            }
        }
        double ICursorsInteractor.MaximumX
        {
            get
            {
                return _maximumX;
            }
            set
            {
                if (value == _maximumX)
                {
                    return;
                }
                _maximumX = value;
                foreach (var cursor in _verticalCursors)
                {
                    cursor.Maximum = value;
                    if (cursor.Value > value)
                    {
                        cursor.Value = value;
                    }
                }
                this.NotifyPropertyChanged(nameof(ICursorsInteractor.MaximumX));
            }
        }
        
        void ICursorsInteractor.ClampCursorPosition()
        {
        }
        
        void ICursorsInteractor.SwapCursorValues()
        {
        }

        /// <summary>
        /// Routes Y axis property names through the interface setters so that clamping and
        /// notifications run. Style is cast to int and copied into every horizontal cursor's
        /// ScaleType, and other property names are ignored.
        /// </summary>
        private void OnYScaleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MaximumValueFixed":
                    ((ICursorsInteractor) this).MaximumY = _yaxisSetup.MaximumValueFixed;
                    break;
                case "MinimumValueFixed":
                    ((ICursorsInteractor) this).MinimumY = _yaxisSetup.MinimumValueFixed;
                    break;
                case "Style":
                    foreach (var cursor in _horizontalCursors)
                    {
                        cursor.ScaleType = (int)_yaxisSetup.Style;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only an ActiveTrace change is handled, because a new trace can give different amplitudes
        /// at the vertical cursors' frequencies.
        /// </summary>
        private void OnActiveTraceProviderChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ActiveTrace":
                    SynchronizeLinkedCursors();
                    break;
            }
        }

        private void OnVerticalCursorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Value":
                    // When linked, the horizontal partner may get a new Value whose change also
                    // raises the invalidation; it is raised here too in case the partner stays put.
                    if (_linkedCursors)
                    {
                        SynchronizeLinkedCursors();
                        NotifyPropertyChanged(nameof(ICursorsInteractor.CursorDataInvalidated));
                    }
                    else
                    {
                        NotifyPropertyChanged(nameof(ICursorsInteractor.CursorDataInvalidated));
                    }
                    break;
            }
        }
        
        private void OnHorizontalCursorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Value":
                    NotifyPropertyChanged(nameof(ICursorsInteractor.CursorDataInvalidated));
                    break;
            }
        }

        /// <summary>
        /// X axis counterpart of OnYScaleChanged: it reads the fixed frequency limits and applies
        /// Style to the vertical cursors.
        /// </summary>
        private void OnXScaleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MaximumFrequencyFixed":
                    ((ICursorsInteractor) this).MaximumX = _xaxisSetup.MaximumFrequencyFixed;
                    break;
                case "MinimumFrequencyFixed":
                    ((ICursorsInteractor) this).MinimumX = _xaxisSetup.MinimumFrequencyFixed;
                    break;
                case "Style":
                    foreach (var cursor in _verticalCursors)
                    {
                        cursor.ScaleType = (int)_xaxisSetup.Style;
                    }
                    break;
            }
        }
        private void SetLinkedCursors(bool value)
        {
            // Turning linking on forces both groups visible. Turning it off leaves visibility as
            // it is.
            if (value)
            {
                //show cursors if they are not showing already
                this.HorizontalCursorsVisible = this.VerticalCursorsVisible = true;
            }
            //link cursors or unlink the cursors
            for (int i = 0; i < _verticalCursors.Count; i++)
            {
                // The loop runs over the vertical collection. This method is reached only after
                // TrackingCursor has confirmed equal counts, so _horizontalCursors[i] is in range.
                // A null slot on either side leaves that pair unlinked.
                if (_verticalCursors[i] != null && _horizontalCursors[i] != null)
                {
                    if (_linkedCursors)
                    {
                        _verticalCursors[i].LinkedCursor = _horizontalCursors[i];
                        // The vertical cursor holds the pair reference that
                        // SynchronizeLinkedCursors follows; the horizontal cursor only gets a
                        // flag.
                        _horizontalCursors[i].Linked = true;
                    }
                    else
                    {
                        _verticalCursors[i].LinkedCursor = null;
                        _horizontalCursors[i].Linked = false;
                    }
                }
            }

            //if the linked cursor, reset the stored values of the linked cursors to fall on the traceline. Otherwise,
            //the cursors will jump until the first move causes the resync
            SynchronizeLinkedCursors();
        }

        /// <summary>
        /// Logic to adjust cursors that are linked to their paired cursor, if the trace moves
        /// </summary>
        public void SynchronizeLinkedCursors()
        {
            // Nothing moves while cursors are unlinked or while there is no active trace, so
            // horizontal cursors stay where they are.
            if (!_linkedCursors)
            {
                return;
            }

            var activeTrace = _activeTraceProvider.ActiveTrace;
            if (activeTrace == null)
            {
                return;
            }

            // Whether the frequency axis is linear is passed to the frame lookup together with the
            // vertical cursor's value.
            var inLinear = _xaxisSetup.Style == SpectralDisplayXAxisStyle.Linear;
            for (int i = 0; i < _verticalCursors.Count; i++)
            {
                var vertical = _verticalCursors[i];
                if (vertical == null)
                {
                    continue;
                }
                // The pairing is read from LinkedCursor rather than by index, so a vertical cursor
                // without a partner is skipped.
                var horizontal = vertical.LinkedCursor;
                if (horizontal == null)
                {
                    continue;
                }

                // NaN means no value. If there is no current frame, or the lookup gives NaN, the
                // horizontal cursor is not moved. For example, a vertical cursor at 1000 over a
                // frame reading -42 there sets its partner to -42.
                double intersection = double.NaN;
                IFFTFrame fft = activeTrace.CurrentFrame; 
                if(fft != null)
                { 
                    fft.GetValueAtFrequency(vertical.Value, out intersection, inLinear, false);
                }
                
                if (!double.IsNaN(intersection))
                {
                    // This assignment raises the horizontal cursor's Value change, which leads to
                    // a CursorDataInvalidated notification.
                    horizontal.Value = intersection;
                }
            }
        }
        #endregion
    }
}

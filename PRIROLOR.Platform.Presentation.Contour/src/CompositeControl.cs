/*
 * Base class for plot hosts whose parts come from a control template. Subclasses hand over those
 * parts through the abstract accessor methods, and the base uses them to show or collapse the
 * readout and its splitter when a readout flag changes or a build completes. Toggle commands bound
 * in the constructor flip the readout and legend flags. Cursor positions are copied to the
 * registered controls that have the same axis group. Passing a source to the constructor makes a
 * report copy, which finishes through FinalizeReportControl once it is loaded.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Base of the template-based plot hosts: finds the template parts through the *Core methods,
    /// shows and hides the readout and legends (through the toggle commands as well), shares
    /// selection, axes and cursor positions with the other controls of the same group, makes
    /// report copies and keeps the debug trace text.
    /// </summary>
    public abstract class CompositeControl : Control, IDisposable
    {
        /// <summary>
        /// Carries only the sender; BuildCompleted and BuildDestroyed both use it.
        /// </summary>
        public delegate void BuildCompletedEventHandler(object sender);

        public delegate void DataSelectionChangedEventHandler(object sender, DataSelectionChangedEventArgs e);

        public delegate void DataSelectionClickedEventHandler(object sender, DataSelectionClickedEventArgs e);

        /// <summary>
        /// Both readout flags share OnReadoutStateChanged; the legend flags below have no change
        /// callback here.
        /// </summary>
        public static readonly DependencyProperty IsReadoutEnabledProperty = DependencyProperty.Register("IsReadoutEnabled", typeof(bool), typeof(CompositeControl), new PropertyMetadata(true, OnReadoutStateChanged));

        public static readonly DependencyProperty IsReadoutVisibleProperty = DependencyProperty.Register("IsReadoutVisible", typeof(bool), typeof(CompositeControl), new PropertyMetadata(false, OnReadoutStateChanged));

        public static readonly DependencyProperty IsLegendsEnabledProperty = DependencyProperty.Register("IsLegendsEnabled", typeof(bool), typeof(CompositeControl), new PropertyMetadata(true));

        public static readonly DependencyProperty IsLegendsVisibleProperty = DependencyProperty.Register("IsLegendsVisible", typeof(bool), typeof(CompositeControl), new PropertyMetadata(true));

        /// <summary>
        /// Changing it calls StartDebug or StopDebug.
        /// </summary>
        public static readonly DependencyProperty IsDebugTraceVisibleProperty = DependencyProperty.Register("IsDebugTraceVisible", typeof(bool), typeof(CompositeControl), new PropertyMetadata(false, OnIsDebugTraceVisibleChanged));

        public static readonly DependencyProperty DebugTraceProperty = DependencyProperty.Register("DebugTrace", typeof(string), typeof(CompositeControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SharedSelectionGroupProperty = DependencyProperty.Register("SharedSelectionGroup", typeof(string), typeof(CompositeControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SharedAxisGroupProperty = DependencyProperty.Register("SharedAxisGroup", typeof(string), typeof(CompositeControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SingleTraceSelectionProperty = DependencyProperty.Register("SingleTraceSelection", typeof(SingleTraceSelection), typeof(CompositeControl), new PropertyMetadata(SingleTraceSelection.Default));

        /// <summary>
        /// With a source, the control is a report copy of it: it takes the source's settings, and
        /// FinalizeReportControl copies the rest once the copy is built.
        /// </summary>
        protected CompositeControl(CompositeControl source)
        {
            // Runs for every instance, report copies included, before the command bindings and
            // source settings.
            InstanceManager.GetInstanceIncrement(this);
            // These bindings handle the routed toggle commands that reach this control; each flips
            // one flag, and the two readout flags then go through OnReadoutStateChanged.
            this.CommandBindings.Add(new CommandBinding(Commands.ToggleReadoutVisible, (s, e) => this.IsReadoutVisible = !this.IsReadoutVisible));
            this.CommandBindings.Add(new CommandBinding(Commands.ToggleReadoutEnabled, (s, e) => this.IsReadoutEnabled = !this.IsReadoutEnabled));
            this.CommandBindings.Add(new CommandBinding(Commands.ToggleLegendsVisible, (s, e) => this.IsLegendsVisible = !this.IsLegendsVisible));
            this.CommandBindings.Add(new CommandBinding(Commands.ToggleLegendsEnabled, (s, e) => this.IsLegendsEnabled = !this.IsLegendsEnabled));
            // A plain control stops here; only report copies go on.
            if (source == null)
                return;

            // Setting these can fire OnReadoutStateChanged before any template is applied, which
            // is why OnSetReadoutVisible checks each part for null.
            this.IsReadoutEnabled = source.IsReadoutEnabled;
            this.IsReadoutVisible = source.IsReadoutVisible;
            this.IsLegendsEnabled = source.IsLegendsEnabled;
            this.IsLegendsVisible = source.IsLegendsVisible;
            this.SingleTraceSelection = source.SingleTraceSelection;
            // The copy binds to the source's data context object itself.
            this.DataContext = source.DataContext;
            // Finishing waits until the copy is loaded. Loaded can fire again when the copy is
            // re-added to a tree, which runs FinalizeReportControl again.
            this.Loaded += (s, e) => FinalizeReportControl(source);
        }

        protected CompositeControl()
            : this(null)
        {
        }

        public event BuildCompletedEventHandler BuildCompleted;

        public event BuildCompletedEventHandler BuildDestroyed;

        public event DataSelectionChangedEventHandler DataSelectionChanged;

        public event DataSelectionClickedEventHandler DataSelectionClicked;

        public bool IsReadoutEnabled
        {
            get { return (bool)GetValue(IsReadoutEnabledProperty); }
            set { SetValue(IsReadoutEnabledProperty, value); }
        }

        public bool IsReadoutVisible
        {
            get { return (bool)GetValue(IsReadoutVisibleProperty); }
            set { SetValue(IsReadoutVisibleProperty, value); }
        }

        /// <summary>
        /// True when the readout (or its maximized form) can be seen.
        /// </summary>
        public bool IsAnyReadoutVisible
        {
            // The readout must be enabled; then either the visible flag or an existing maximized
            // readout part counts. Enabled, not visible and with no maximized part gives false.
            get { return this.IsReadoutEnabled && (this.IsReadoutVisible || GetMaximizedReadoutCore() != null); }
        }

        public bool IsLegendsEnabled
        {
            get { return (bool)GetValue(IsLegendsEnabledProperty); }
            set { SetValue(IsLegendsEnabledProperty, value); }
        }

        public bool IsLegendsVisible
        {
            get { return (bool)GetValue(IsLegendsVisibleProperty); }
            set { SetValue(IsLegendsVisibleProperty, value); }
        }

        public bool IsDebugTraceVisible
        {
            get { return (bool)GetValue(IsDebugTraceVisibleProperty); }
            set { SetValue(IsDebugTraceVisibleProperty, value); }
        }

        public string DebugTrace
        {
            get { return (string)GetValue(DebugTraceProperty); }
            set { SetValue(DebugTraceProperty, value); }
        }

        /// <summary>
        /// Controls of the same non-empty group select the same data together.
        /// </summary>
        public string SharedSelectionGroup
        {
            get { return (string)GetValue(SharedSelectionGroupProperty); }
            set { SetValue(SharedSelectionGroupProperty, value); }
        }

        /// <summary>
        /// Controls of the same non-empty group share axis limits and cursor positions.
        /// </summary>
        public string SharedAxisGroup
        {
            get { return (string)GetValue(SharedAxisGroupProperty); }
            set { SetValue(SharedAxisGroupProperty, value); }
        }

        public SingleTraceSelection SingleTraceSelection
        {
            get { return (SingleTraceSelection)GetValue(SingleTraceSelectionProperty); }
            set { SetValue(SingleTraceSelectionProperty, value); }
        }

        public bool IsBuildCompleted
        {
            get { return GetBuildCompleted(); }
        }

        public static T FindFirstVisualChildOfType<T>(DependencyObject parent) where T : DependencyObject
        {
            return VisualFinder.FindFirstVisualChildOfType<T>(parent);
        }

        public DotsPerInch GetScreenDPI()
        {
            return Screen.GetScreenDPI(this);
        }

        /// <summary>
        /// Implementations return a copy made through the source constructor, as CompositeGraph
        /// does.
        /// </summary>
        public abstract CompositeControl CreateReportControl();

        /// <summary>
        /// Empty by default; runs on the copy's Loaded event with the source it was made from.
        /// </summary>
        protected virtual void FinalizeReportControl(CompositeControl sourceControl)
        {
        }

        public virtual IEnumerable<UIElement> GetAutomationElements()
        {
            return new UIElement[0];
        }

        /// <summary>
        /// Shows or hides the readout part of the template.
        /// </summary>
        protected virtual void OnSetReadoutVisible(bool visible)
        {
            // Collapsed rather than hidden, so the readout and splitter give up their layout
            // space; missing parts are skipped.
            var readout = GetReadoutCore();
            if (readout != null)
                readout.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            var splitter = GetReadoutSplitterCore();
            if (splitter != null)
                splitter.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// No-op by default; OnReadoutStateChanged calls it with a null cursor and dataChanged true
        /// whenever the readout becomes visible.
        /// </summary>
        internal virtual void FormatReadout(ICursor cursor, bool dataChanged = false)
        {
        }

        public virtual void SelectDataWithName(string name, bool select)
        {
        }

        /// <summary>
        /// Moves the cursor of the same name in the other controls of this control's axis group to
        /// this cursor's position.
        /// </summary>
        protected void SyncWithCursor(IPlotCursor cursor)
        {
            // An empty group means no sharing, and a null cursor is ignored.
            if (cursor == null || string.IsNullOrEmpty(this.SharedAxisGroup))
                return;

            // Cursors are matched by name in each control's cursor container; a control whose
            // container is null is skipped.
            foreach (var other in InstanceManager.GetRegisteredInstances<CompositeControl>(this).Where(x => x.SharedAxisGroup == this.SharedAxisGroup))
            {
                var container = other.GetCursorContainer();
                var source = cursor as IPointCursor;
                var target = container?.FindCursorWithName<IPointCursor>(cursor.Name);
                // Only point cursors are copied; if either side is another cursor kind, nothing
                // moves.
                if (source != null && target != null)
                    target.SetPoint(source.Point, container, false);
            }
        }

        protected void NotifyBuildCompleted()
        {
            // Readout visibility is applied before the subscribers run, so handlers see the final
            // readout state with the parts in place.
            OnSetReadoutVisible(this.IsAnyReadoutVisible);
            this.BuildCompleted?.Invoke(this);
        }

        protected void NotifyBuildDestroyed()
        {
            this.BuildDestroyed?.Invoke(this);
        }

        protected void NotifyDataSelectionChanged(DataSelectionChangedEventArgs e)
        {
            this.DataSelectionChanged?.Invoke(this, e);
        }

        protected void NotifyDataSelectionClicked(DataSelectionClickedEventArgs e)
        {
            this.DataSelectionClicked?.Invoke(this, e);
        }

        private static void OnReadoutStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The combined visibility is computed here instead of read from e.NewValue, because it
            // depends on both flags and on the maximized readout part.
            var control = (CompositeControl)d;
            bool visible = control.IsAnyReadoutVisible;
            control.OnSetReadoutVisible(visible);
            // The readout is only refreshed when it is being shown.
            if (visible)
                control.FormatReadout(null, true);
        }

        private static void OnIsDebugTraceVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (CompositeControl)d;
            // True starts the debug trace and false stops it; both hooks are empty in this class.
            if ((bool)e.NewValue)
                control.StartDebug();
            else
                control.StopDebug();
        }

        /// <summary>
        /// Part accessors that subclasses implement, usually by looking up named template parts;
        /// the readout, splitter and cursor container results are null-checked where this class
        /// uses them.
        /// </summary>
        protected abstract Grid GetReadoutSplitterGridCore();

        protected abstract Readout GetReadoutCore();

        protected abstract MaximizedReadout GetMaximizedReadoutCore();

        protected abstract Legends GetLegendsCore();

        protected abstract GridSplitter GetReadoutSplitterCore();

        protected abstract UIElement GetFocusElementCore();

        protected abstract FrameworkElement GetPixelElementCore();

        protected abstract bool GetBuildCompleted();

        protected abstract ICursorContainer GetCursorContainer();

        protected abstract IAxisMapping GetAxisMapping();

        protected virtual void StartDebug()
        {
        }

        protected virtual void StopDebug()
        {
        }

        /// <summary>
        /// Standard dispose pattern: the base Dispose(bool) does nothing, so subclasses release
        /// their resources there.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

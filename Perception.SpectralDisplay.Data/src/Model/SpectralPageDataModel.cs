/*
 * Represents one page of traces on a spectral display. It builds its traces through a spectral
 * factory and sends averaging operations to every trace on the page that is a SpectralTraceModel;
 * traces of any other type are skipped. The factory comes from the constructor, from the
 * serialized data under the "Factory" key, or, if still null, from the layout's Factory during
 * InjectDependencies. The setup model calls the internal methods to reset averages, clear caches
 * and change the averaging frame count across all pages. Two internal properties summarize the
 * time range that the page's spectral traces cover.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using TimeView;

namespace Perception.SpectralDisplay.Data.Model
{
    public class SpectralPageDataModel : BasePage
    {
        protected ISpectralDisplayLayout _displayLayout;
        protected ISpectralDisplaySpectralSetup _spectralSetup;
        protected ISpectralDisplaySetup _displaySetup;
        private const string c_Factory = "Factory";
        /// <summary>
        /// May be null; CreateNewTrace then returns null instead of a trace.
        /// </summary>
        protected ISpectralFactory _factory;

        #region Constructors

        public SpectralPageDataModel(ISpectralDisplayLayout Layout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ISpectralFactory factory)
            : base(Layout)
        {
            _factory = factory;
            _displayLayout = Layout;
            _spectralSetup = spectralSetup;
            _displaySetup = displaySetup;
        }

        /// <summary>
        /// used only for test stubs shouldn't be used or linked to display model
        /// </summary>
        public SpectralPageDataModel(ISpectralDisplayLayout Layout, bool isTest)
            : base(Layout, isTest)
        {
            // The factory and both setups stay null here, so this page creates no traces unless
            // InjectDependencies later supplies a layout that has a Factory.
            _displayLayout = Layout;
        }

        public void InjectDependencies(ISpectralDisplayLayout Layout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup)
        {
            _displayLayout = Layout;
            _spectralSetup = spectralSetup;
            _displaySetup = displaySetup;
            // A factory that is already set, from the constructor or from deserialization, is
            // kept; the layout's Factory is used only to fill a null one.
            if (_factory == null)
            {
                _factory = _displayLayout?.Factory;
            }
        }
        #endregion

        #region Destructor
        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }
        #endregion

        #region Deserialization Ctor & ISerializable

        protected SpectralPageDataModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A missing "Factory" entry gives a null factory, which InjectDependencies can still
            // fill from the layout.
            _factory = SerializationHelper.GetValue(info, c_Factory, (ISpectralFactory)null);
        }
        #endregion

        #region Serialization

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        

        {
            // The base writes its data first; the factory is then added under the same key that
            // the deserialization constructor reads.
            base.GetObjectData(info, context);
            info.AddValue(c_Factory, _factory);
        }
        #endregion

        /// <summary>
        /// Returns the earliest SignalStartTime among the spectral traces, or NaN when the page has
        /// none. A NaN start fails the comparison and is skipped unless it comes first. For
        /// example, traces starting at 2.0, NaN and 0.5 give 0.5.
        /// </summary>
        internal double StartTimeAllTraces
        {

            get
            {
                double Time = double.NaN;
                foreach (BaseTrace T in Traces)
                {
                    SpectralTraceModel trace = T as SpectralTraceModel;
                    if (trace != null)
                    {

                        if (double.IsNaN(Time) || trace.SignalStartTime < Time)
                        { Time = trace.SignalStartTime; }
                    }

                }
                return Time;
            }
        }

        /// <summary>
        /// Returns the latest SignalEndTime among the spectral traces, following the same rules as
        /// StartTimeAllTraces. For example, ends of 3.0 and 7.5 give 7.5, and a page with no
        /// spectral traces gives NaN.
        /// </summary>
        internal double EndTimeAllTraces
        {
            get
            {
                double Time = double.NaN;
                foreach (BaseTrace T in Traces)
                {
                    SpectralTraceModel trace = T as SpectralTraceModel;
                    if (trace != null)
                    {

                        if (double.IsNaN(Time) || trace.SignalEndTime > Time)
                        { Time = trace.SignalEndTime; }
                    }

                }
                return Time;
            }
        }

        public override void CleanUp()
        {
            // This local shadows the inherited Traces member for the rest of the method.
            ReadOnlyCollection<IWPFBaseTrace> Traces = GetTraces();

            foreach (BaseTrace BT in Traces)
            {
                SpectralTraceModel trace = BT as SpectralTraceModel;
                // Each spectral trace drops its averager; other trace types are left untouched.
                if (trace != null) trace.RemoveAverager();
            }
        }

        /// <summary>
        /// Called once for each page by the setup model whenever a spectral or averaging setting
        /// makes the accumulated averages stale.
        /// </summary>
        internal void ResetAverageAndClearCache()
        {
            ReadOnlyCollection<IWPFBaseTrace> Traces = GetTraces();
            foreach (BaseTrace BT in Traces)
            {
                SpectralTraceModel trace = BT as SpectralTraceModel;
                if (trace != null)
                {
                    // The average is reset before the cache is cleared, in the same order for
                    // every trace.
                    trace.ResetAverage();
                    trace.ClearCache();
                }
            }
        }

        internal void SubscriptionInformation(int requestedFrameSize, int actualFrameSize)
        {
            // The model is cast to LayoutDataModel, so any model attached to this page must be of
            // that type for the call to succeed.
            if (m_model != null)
                ((LayoutDataModel)m_model).SubscriptionInformation(requestedFrameSize, actualFrameSize);
        }

        /// <summary>
        /// The setup model calls this after storing its new frame count, so that every spectral
        /// trace on the page uses the same count.
        /// </summary>
        internal void SetAveragingFrameCount(int value)
        {
            ReadOnlyCollection<IWPFBaseTrace> Traces = GetTraces();
            foreach (BaseTrace BT in Traces)
            {
                SpectralTraceModel trace = BT as SpectralTraceModel;
                if (trace != null)
                {
                    trace.SetAveragingFrameCount(value);
                }
            }
        }

        protected override void SetActiveTraceAbstract(IWPFBaseTrace trace)
        {

        }

        protected override IWPFBaseTrace CreateNewTrace(DTrace trace)
        {
            // Each trace receives this page together with the layout and both setups, so it shares
            // the same setup objects as every other trace on the page.
            return _factory?.CreateSpectralTrace(trace, this, _displayLayout, _spectralSetup, _displaySetup);
        }

        protected override void InitializeAbstract()
        {

        }

        protected override void SynchWithPageAbstract()
        {

        }
    }
}

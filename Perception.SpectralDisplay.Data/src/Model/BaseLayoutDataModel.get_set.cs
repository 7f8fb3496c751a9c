using Perception.Common;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using TimeDisplayLib;
using TimeView;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Base layout to implement similar functionality for View Model. Needs to be implemented for ILO and DXF seperately.
    /// </summary>
    /// <seealso cref="Perception.Interfaces.IWPFBaselayout" />
    public abstract partial class BaseLayoutDataModel
    {
        #region Properties

        /// <summary>
        /// Subclasses supply the frame navigation and push each setting to their own display.
        /// </summary>
        public abstract double GetPreviousStartTime();
        public abstract void SetFramePrevious();
        public abstract void SetFrameHome(double start);
        internal abstract void SetFrameSizeAbstract(int value);
        protected abstract void SetLinkedDisplayAbstract(ITimeDisplay newValue);
        internal abstract void SetStartTimeAbstract(double StartTime);
        internal abstract void SetOngoingRecordingAbstract(bool ongoingrecording);
        internal abstract void SetTrackNewestDataAbstract(bool track);
        internal abstract void SetActivePageAbstract(BasePage page);
        internal abstract void SetHorDivisionsAbstract(int newValue);
        internal abstract void SetVerDivisionsAbstract(int newValue);

        /// <summary>
        /// Called only when the start time is unknown, with the active page's signal start time,
        /// which may be NaN.
        /// </summary>
        protected abstract void ResetStartTimeAbstract(double dStartTime);
        /// <summary>
        /// Updates the top of page if needed
        /// </summary>
        /// <param name="dStartTime"></param>
        /// <remarks>This functionality should be removed prefarbly</remarks>
        protected abstract void UpdateStartTimeAbstract(ref double dStartTime);
        #endregion

    }
}

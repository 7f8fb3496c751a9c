/*
 * Builds the harmonic-analysis component: a controller is made over the display model's layout and
 * a pool-entry provider, refreshed whenever the layout's traces change, and disposed with the
 * component before the base disposal runs.
 */
using System;
using Perception.HarmonicAnalysis.Data.Model;
using Perception.HarmonicAnalysis.Data.Model.Data;

namespace Perception.Components.HarmonicAnalysis
{
    /// <summary>The harmonic-analysis display component: its layout of traces and its setup.</summary>
    public class HarmonicAnalysisDisplay : LinkedSheetComponent, IHarmonicAnalysisDisplay
    {
        public HarmonicAnalysisDisplay()
        {
            // DisplayModel's initializer runs before this constructor body, so its layout already
            // exists when the controller is made.
            Controller = new HarmonicsDataController(DisplayModel.DisplayLayout, new PoolEntryProvider());
            DisplayModel.DisplayLayout.TracesChanged += (s, e) => Controller.Refresh();
        }

        public HarmonicAnalysisDisplay(string userName) : this()
        {
            UserName = userName;
        }

        public HADisplayModel DisplayModel { get; } = new HADisplayModel();

        /// <summary>Links the layout's traces to their data-pool entries.</summary>
        internal HarmonicsDataController Controller { get; }

        protected override void OnDisposed(object sender, EventArgs e)
        {
            Controller.Dispose();
            base.OnDisposed(sender, e);
        }
    }
}

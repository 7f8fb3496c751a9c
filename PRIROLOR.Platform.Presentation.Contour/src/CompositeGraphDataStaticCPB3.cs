/*
 * Static third-octave CPB spectrum that can be scrolled through the demo's multi-buffer spectra.
 * OnScroll moves index up or down by one, and Update loads the spectrum at that index. Update
 * replaces Data, or appends the new spectrum to the existing traces when keepExisting is set.
 */
using System.Collections.Generic;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticCPB3 : CompositeGraphData {

		/// <summary>
		/// Stays within 0..MultiBufferSpectrumCount-1 because of the clamps in UpdateInc and
		/// UpdateDec.
		/// </summary>
		private int index = 0;
		private bool keepExisting = false;

		private void UpdateInc(bool keepExisting) {
			this.index++;
			// This clamp stops at the last spectrum. With a count of 5, index 4 steps to 5 and is
			// set back to 4.
			if (this.index > DemoData.MultiBufferSpectrumCount - 1) {
				this.index = DemoData.MultiBufferSpectrumCount - 1;
			}
			this.keepExisting = keepExisting;
			this.Update();
		}
		private void UpdateDec(bool keepExisting) {
			this.index--;
			if (this.index < 0) {
				this.index = 0;
			}
			this.keepExisting = keepExisting;
			this.Update();
		}

		protected override ScrollResult OnScroll(int dir) {
			if (dir > 0) {
				this.UpdateInc(false);
			}
			else {
				this.UpdateDec(false);
			}
			// The same index is reported both as the position and as a unitless value.
			return new ScrollResult(this.index, ValueUnit.Create(this.index, string.Empty));
		}

		public CompositeGraphDataStaticCPB3() {
			this.HorizontalAxisLabel = "Hz";
			this.HorizontalAxisLimits = new OctaveAxisLimits(3 , 20, 10000);
			this.VerticalAxisLimits = new LogarithmicAxisLimits(0.002f, 4);
			this.VerticalAxisLabel = "Pa";
			this.Update();
		}

		public override void Update() {
			base.Update();
            float overload, overloadStartTime;
			var gdc = DemoDataFactory.CreateCPB3(this.index, out overload, out overloadStartTime);
			var pdc = GraphDataCollection.Create(gdc);
			// OnScroll passes false, so scrolling replaces the trace rather than adding to it.
			if (this.keepExisting) {
				var list = new List<IGraphData>();
				list.AddRange(this.Data);
				list.AddRange(pdc);
				this.Data = GraphDataCollection.Create(list);
			} else {
				this.Data = pdc;
			}
		}

		public override bool GetPreferredDefaultRenderStyle(out GraphRenderStyle renderStyle) {
			// Fast rendering
			renderStyle = GraphRenderStyle.Step;
			return true;
		}

	}

}

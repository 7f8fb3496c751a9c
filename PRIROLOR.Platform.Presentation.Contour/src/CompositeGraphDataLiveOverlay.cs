
/*
 * Animated trace demo on a 0–16000 Hz axis with logarithmic 0.002–4 levels. seed spans the contour
 * width.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataLiveOverlay : CompositeGraphDataLive {

		public CompositeGraphDataLiveOverlay() {
			this.HorizontalAxisLimits = new LinearAxisLimits(0, 16000);	
			this.HorizontalAxisLabel = "Hz";
			this.VerticalAxisLimits = new LogarithmicAxisLimits(0.002f, 4f);
			this.seed = 0;
			this.maxSeed = DemoData.ContourArrayWidth - 1;
			this.Update();
		}

		public override void Update() {
			base.Update();
			// This maps seed from the range 0..maxSeed onto 0..ContourArrayWidth-1 before it is
			// passed to CreateTrace. The duration output is discarded.
			int tr = (int)((DemoData.ContourArrayWidth - 1) * ((double)this.seed / this.maxSeed));
			float dur;
			this.Data = DemoDataFactory.CreateTrace(0, tr, out dur);
		}

	}
}


/*
 * Fixed trace display that is a sibling of the multi variant: it uses a 16 trace argument and
 * clears Overlays. Timer ticks leave Data unchanged because Update only calls the base.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticOverlay : CompositeGraphDataLive {

		public CompositeGraphDataStaticOverlay() {
			this.HorizontalAxisLimits = new LinearAxisLimits(0, 16000);	
			this.HorizontalAxisLabel = "Hz";
			this.VerticalAxisLimits = new LogarithmicAxisLimits(0.002f, 4f);
			float overload;
			this.Data = DemoDataFactory.CreateTrace(0, 16, out overload);
			this.Overlays = null;
			this.seed = 0;
			this.maxSeed = 10;
			this.Update();
		}

		public override void Update() {
			base.Update();
		}

		public override bool GetDebugInfo(out string info) {
			info = "static overlays";
			return true;
		}
	}
}


/*
 * Fixed multi-trace display. The timer from the live base still ticks, but Update only calls the
 * base, so Data set in the constructor never changes.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticMulti : CompositeGraphDataLive
	{

		public CompositeGraphDataStaticMulti(int traceCount) {
			this.HorizontalAxisLimits = new LinearAxisLimits(0, 16000);	
			this.HorizontalAxisLabel = "Hz";
			this.VerticalAxisLimits = new LogarithmicAxisLimits(0.002f, 4f);
			float overload;
			// CreateTrace is passed traceCount-1, so a traceCount of 5 passes 4.
			this.Data = DemoDataFactory.CreateTrace(0, traceCount-1, out overload);
			this.seed = 0;
			this.maxSeed = 10;
			this.Update();
		}

		public override void Update() {
			base.Update();
		}

		public override bool GetDebugInfo(out string info) {
			info = "static multi";
			return true;
		}
	}
}

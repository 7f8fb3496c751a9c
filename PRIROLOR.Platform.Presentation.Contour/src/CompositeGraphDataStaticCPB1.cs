
/*
 * Static one-octave CPB spectrum built once in the constructor. It uses an octave axis created
 * with 1, 1 and 13000, logarithmic 0.002–4 levels and bar rendering. The overload outputs of
 * CreateCPB1 are discarded.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticCPB1 : CompositeGraphData {

		public CompositeGraphDataStaticCPB1() {
			this.HorizontalAxisLabel = "Hz";
			this.HorizontalAxisLimits = new OctaveAxisLimits(1, 1, 13000);
			this.VerticalAxisLimits = new LogarithmicAxisLimits(0.002f, 4);
			this.Update();
		}
		public override void Update() {
			base.Update();
			float overload;
            float overloadStartTime;
			this.Data = GraphDataCollection.Create(DemoDataFactory.CreateCPB1(out overload, out overloadStartTime));
		}
		public override bool GetPreferredDefaultRenderStyle(out GraphRenderStyle renderStyle) {
			renderStyle = GraphRenderStyle.Bar;
			return true;
		}
	}
}

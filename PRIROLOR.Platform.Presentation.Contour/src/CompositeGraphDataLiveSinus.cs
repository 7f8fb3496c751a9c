
/*
 * Animated sine demo. Each Update rebuilds Data from CreateSinus with the current seed and
 * maxSeed, on a -1..1 vertical axis and a 0..400 horizontal axis.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataLiveSinus : CompositeGraphDataLive
	{

		public CompositeGraphDataLiveSinus() {
			this.VerticalAxisLimits = new LinearAxisLimits(-1f, 1f);
			this.HorizontalAxisLimits = new LinearAxisLimits(0f, 400f);
		}

		public override void Update() {
			base.Update();
			this.Data = GraphDataCollection.Create(DemoDataFactory.CreateSinus(0f, 1f, this.seed, this.maxSeed));
		}

	}

}

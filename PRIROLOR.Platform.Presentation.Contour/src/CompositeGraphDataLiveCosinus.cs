
/*
 * Animated cosine demo. Each Update rebuilds Data from CreateCosinus using the current seed and
 * maxSeed, on a bipolar vertical axis with limit 1.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataLiveCosinus : CompositeGraphDataLive
	{

		public CompositeGraphDataLiveCosinus() {
			this.VerticalAxisLimits = new BipolarAxisLimits(1);
		}

		public override void Update() {
			base.Update();
			this.Data = GraphDataCollection.Create(DemoDataFactory.CreateCosinus(0, 1, this.seed, this.maxSeed));
		}

	}

}

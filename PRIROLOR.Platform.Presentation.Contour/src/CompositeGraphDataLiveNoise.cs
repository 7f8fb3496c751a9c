
/*
 * Animated noise demo whose Update rebuilds Data from CreateNoise with the current seed and
 * maxSeed.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataLiveNoise : CompositeGraphDataLive
	{
		public override void Update() {
			base.Update();
			this.Data = GraphDataCollection.Create(DemoDataFactory.CreateNoise(0, 1, this.seed, this.maxSeed));
		}
	}
}

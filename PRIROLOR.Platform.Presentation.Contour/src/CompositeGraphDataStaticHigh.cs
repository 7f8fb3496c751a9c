
/*
 * Static demo showing a set of large random values from CreateHighRandom, with time labels, built
 * once at construction.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticHigh : CompositeGraphData {

		public CompositeGraphDataStaticHigh() {
			this.VerticalAxisLabel = "High values";
			this.HorizontalAxisLabel = "Time";
			this.Update();
		}

		public override void Update() {
			base.Update();
			this.Data = GraphDataCollection.Create(DemoDataFactory.CreateHighRandom());
		}

	}

}

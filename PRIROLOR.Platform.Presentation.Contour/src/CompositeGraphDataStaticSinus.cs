
/*
 * Static sine demo that calls CreateSinus with seed and maxSeed both fixed at 1 and labels the
 * axes for water level over time.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticSinus : CompositeGraphData
	{

		public CompositeGraphDataStaticSinus() {
			this.VerticalAxisLabel = "Water level";
			this.HorizontalAxisLabel = "Time";
			this.Update();
		}

		public override void Update() {
			base.Update();
            this.Data = GraphDataCollection.Create(DemoDataFactory.CreateSinus(0f, 1f, 1, 1));
		}

	}

}

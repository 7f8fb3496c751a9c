
/*
 * Static demo that loads its single data set from DemoDataFactory.FromFile once, at construction.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticFile : CompositeGraphData
	{

		public CompositeGraphDataStaticFile() {
			this.HorizontalAxisLabel = "File";
			this.Update();
		}

		public override void Update() {
			base.Update();
			this.Data = GraphDataCollection.Create(DemoDataFactory.FromFile());
		}

	}

}

using PRIROLOR.Platform.Commands.Settings;
using PRIROLOR.Platform.Graphs.Data;
using PRIROLOR.Platform.Graphs.Data.Transformation;
using PRIROLOR.Platform.WpfTools;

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
			// Loads its data through DemoDataFactory.FromFile on every Update.
			this.Data = GraphDataCollection.Create(DemoDataFactory.FromFile());
		}

	}

}

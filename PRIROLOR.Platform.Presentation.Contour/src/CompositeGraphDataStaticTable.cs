/*
 * Static curve over a non-uniform table axis. Update sets Data before it scales the vertical axis
 * to that data and builds the horizontal limits from the axis.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticTable : CompositeGraphData
	{
		public CompositeGraphDataStaticTable() {
			this.HorizontalAxisLabel = "Table";
			this.VerticalAxisLabel = "Level";
			this.Update();
		}
		public override bool GetPreferredDefaultRenderStyle(out GraphRenderStyle renderStyle) {
			renderStyle = GraphRenderStyle.Curve;
			return true;
		}

		public override void Update() {
			base.Update();
			// The x positions 1, 2, 3, 4, 7 pair one-to-one with the levels 1, 2, 3, 4, 6, so the
			// last step spans 3 units.
			IDataAxis ax = new TableDataAxis(new[] { 1f, 2, 3, 4, 7 });
			var dat = GraphDataFactory.Create("table axis", new[] { 1f, 2, 3, 4, 6 }, Guid.Empty, ax);
			this.Data = GraphDataCollection.Create(dat);
			// AutoScale reads the data just assigned, so this line must stay after the Data
			// assignment.
			this.VerticalAxisLimits = this.VerticalAxisLimits.AutoScale(this.Data, true);
			this.HorizontalAxisLimits = AxisLimits.CreateFromDataAxis(ax);
		}
	}
}

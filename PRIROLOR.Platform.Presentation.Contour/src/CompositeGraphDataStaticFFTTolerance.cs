/*
 * The FFT frame gets default logarithmic level limits, a warning and an info text. Each Update
 * rebuilds the two overlay traces against that frame's axis range.
 */
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Shows an FFT spectrum with an upper and lower frequency-dependent tolerance curve.
	/// </summary>
	public class CompositeGraphDataStaticFFTTolerance : CompositeGraphData {

		public CompositeGraphDataStaticFFTTolerance() {
			this.Update();
		}

		public override void Update() {
			base.Update();
			float overload, overloadStartTime;
			var gd = DemoDataFactory.CreateFFT(out overload, out overloadStartTime, 64);
			gd.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new LogarithmicAxisLimits());
			gd.PropertyMap.SetValue(PropertyMap.Warning, "Overload");
			gd.PropertyMap.SetValue(PropertyMap.Info, "00029-Frequency.txt");
			this.Data = GraphDataCollection.Create(gd);
			this.HorizontalAxisLabel = "[Hz]";

			// The five points are the axis minimum and quarters of the maximum. For a minimum of 0
			// and a maximum of 16000 they are 0, 4000, 8000, 12000 and 16000.
			DataAxis ax = new TableDataAxis(new float[] { gd.Axis.Minimum, gd.Axis.Maximum * 1 / 4, gd.Axis.Maximum * 2 / 4, gd.Axis.Maximum * 3 / 4, gd.Axis.Maximum * 4 / 4 });
			IGraphData upper = GraphDataFactory.Create(new float[] { 1, 2, 3, 2, 1 }, ToleranceGuid.Upper, ax);
			// The lower curve is the upper curve's 1, 2, 3, 2, 1 profile scaled by 1e-3, and it is
			// drawn in red to tell it apart.
			IGraphData lower = GraphDataFactory.Create(new float[] { 1 * 1e-3f, 2 * 1e-3f, 3 * 1e-3f, 2 * 1e-3f, 1 * 1e-3f }, ToleranceGuid.Lower, ax);
			lower.PropertyMap.SetValue(PropertyMap.OverlayColor, Colors.Red);

			// Add tolerance overlays
			this.Overlays = GraphDataCollection.Create(new[] { upper, lower });
		}

		protected override bool GetBuildMultiVerticalAxis() {
			return false;
		}

	}
}

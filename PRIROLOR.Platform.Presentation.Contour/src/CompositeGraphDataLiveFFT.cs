/*
 * Animated FFT demo. The constructor adds a scaling parameter of 10, sets a 0–16000 Hz axis, lets
 * seed span DemoData.ContourArrayWidth positions and builds the first frame. Curve style is
 * preferred.
 */
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataLiveFFT : CompositeGraphDataLive
	{

		public CompositeGraphDataLiveFFT() {
			this.Transformation.Add(new ScalingTransformParameters(10));
			this.live = true;
			this.HorizontalAxisLabel = "Hz";
			this.HorizontalAxisLimits = new LinearAxisLimits(0, 16000);
			this.seed = 0;
			this.maxSeed = DemoData.ContourArrayWidth - 1;
			this.Update();
		}

		public override void Update() {
			base.Update();
			// wasWarning is false when Data, its first item or the Warning value is null or empty,
			// as on the first Update.
			var wasWarning = !string.IsNullOrEmpty(this.Data?.FirstOrDefault()?.PropertyMap.GetValueOrNull<string>(PropertyMap.Warning));
			bool isOverload;
			var gd = DemoDataFactory.CreateFFTLive(this.seed, this.maxSeed, 0, 40, out isOverload);
			// The second argument is true only when the overload flag disagrees with the previous
			// frame's warning state, for example when there was no warning and isOverload is true.
			this.SetData(GraphDataCollection.Create(gd), (wasWarning != isOverload));
		}

		public override bool GetPreferredDefaultRenderStyle(out GraphRenderStyle renderStyle) {
			// Fast rendering
			renderStyle = GraphRenderStyle.Curve;
			return true;
		}

	}

}


/*
 * Static FFT demo showing one FFT frame twice, with a Pa unit, decibel level limits referenced to
 * 2e-5, an "Overload" warning and an info text, on several vertical axes. The constructor adds
 * HideTransformParameters, whose static constructor registers HideTransform. That transform drops
 * the first trace, so the pair shrinks to one visible trace.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositeGraphDataStaticFFT : CompositeGraphData
	{

		public CompositeGraphDataStaticFFT() {
			this.Transformation.Add(new HideTransformParameters());
			this.Update();
		}

		public override void Update() {
			base.Update();
			float overload, overloadStartTime;
            var gd = DemoDataFactory.CreateFFT(out overload, out overloadStartTime, 64);

			gd.PropertyMap.SetValue(PropertyMap.LevelUnit, "Pa");
			gd.PropertyMap.SetValue(PropertyMap.LevelAxisLimits, new DecibelAxisLimits(2e-5f));
			gd.PropertyMap.SetValue(PropertyMap.Warning, "Overload");
			gd.PropertyMap.SetValue(PropertyMap.Info, "00029-Frequency.txt");
			// The same graph data object fills both entries, so hiding the first trace leaves an
			// identical one.
			this.Data = GraphDataCollection.Create(new[] { gd, gd });
		}

		protected override bool GetBuildMultiVerticalAxis() {
			return true;
		}

		/// <summary>
		/// Simple transform to test that you can show/hide a trace
		/// </summary>
		private class HideTransform : GraphDataTransform {

			public static string InternalName = "HideTransform";

			public HideTransform() {
			}

			protected override string GetNameCore() {
				return InternalName;
			}

			/// <summary>
			/// Returns null for a null or empty pair, passes the data through unchanged when its
			/// first collection is empty, and otherwise returns a pair made of every item except
			/// the first.
			/// </summary>
			protected override IGraphDataCollectionPair TransformCore(IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage) {
				if (GraphDataCollectionPair.IsNullOrEmpty(data)) return null;
				if (data.First.IsEmpty) return data;
				var gdc = GraphDataCollection.Create(data.First.SkipFirst());
				return gdc.ToPair();
			}

		}

		/// <summary>
		/// Simple transform to test that you can show/hide a trace
		/// </summary>
		private class HideTransformParameters : TransformParameters {

			/// <summary>
			/// The static constructor runs before the first instance is created, so HideTransform
			/// is registered before the outer constructor adds these parameters.
			/// </summary>
			static HideTransformParameters() {
				// Register at classload
				Transformers.Register(new HideTransform());
			}

			public HideTransformParameters() : base(true) {
			}

			protected override string GetNameCore() {
				return HideTransform.InternalName;
			}

		}
	}
}


/*
 * Holds graph data with a complex-number display mode kept as a transformation parameter, which
 * starts as MagnitudePhase. ComplexMode reads and writes that parameter. When the transformation
 * reports a change to it, OnTransformChanged runs the OnComplexModeChanged hook, then raises
 * ComplexModeChanged, then raises the "ComplexMode" property notification. HasComplex defers to a
 * virtual that returns true unless overridden.
 */
namespace PRIROLOR.Platform.Presentation.Contour {
	public class CompositeGraphDataComplex : CompositeGraphData {
		
		public CompositeGraphDataComplex() {
			Transformation.Add(new ComplexModeTransformParameters(ComplexMode.MagnitudePhase)); 
		}

		public delegate void ComplexModeChangedEventHandler(object sender);
		public event ComplexModeChangedEventHandler ComplexModeChanged;
		private void NotifyComplexModeChanged() {
			if (this.ComplexModeChanged != null) this.ComplexModeChanged(this);
		}

		protected override void OnDispose() {
			base.OnDispose();
		}

		protected override void OnTransformChanged(TransformParameters param, string propertyName) {
			base.OnTransformChanged(param, propertyName);
			if (param.Name == ComplexModeTransform.InternalName) {
				this.OnComplexModeChanged();
				this.NotifyComplexModeChanged();
				this.NotifyPropertyChanged("ComplexMode");
			}
		}
		public ComplexMode ComplexMode {
			get {
				var param = Transformation.GetParameters<ComplexModeTransformParameters>("ComplexModeTransform");
				if (param != null) {
					return param.ComplexMode;
				} else {
					// This is reached only when no parameter is found under that name, since the
					// constructor registers MagnitudePhase.
					return ComplexMode.Magnitude;
				}
			}
			set {
				// The setter raises no event itself; notifications come only from
				// OnTransformChanged when the changed parameter's name matches.
				if (this.ComplexMode == value) return;
				var param = Transformation.GetParameters<ComplexModeTransformParameters>("ComplexModeTransform");
				if (param != null) {
					param.ComplexMode = value;
				}
			}
		}

		protected virtual void OnComplexModeChanged() { }

		protected override IPropertyMap CreateTransformationInfo() {
			return base.CreateTransformationInfo();
		}

		public bool HasComplex {
			get { return this.GetHasComplex(); }
		}
		protected virtual bool GetHasComplex() {
			return true;
		}

	}
}

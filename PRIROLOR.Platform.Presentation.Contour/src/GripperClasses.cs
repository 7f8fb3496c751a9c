using System;
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Scope, которая позволяет изменять выравнивание маркера на свое,
	/// а при освобожении вернуть как было
	/// </summary>
	public class GripperAlignmentScope :IDisposable{
		/// <summary>
		/// The old alignment is captured before the new one is set, so Dispose can restore it. A
		/// null gripper makes the scope do nothing.
		/// </summary>
		public GripperAlignmentScope(IGripper gripper, GripperAlignment alignment) {
			this.gripper = gripper;
			if( this.gripper != null ) {
				oldAlignment = this.gripper.Alignment ;
				this.gripper.Alignment  =alignment ;
			}
		}



		/// <summary>
		/// Repeated Dispose calls restore only once. The gripper reference is dropped after the
		/// first.
		/// </summary>
		public void Dispose() {
			if( disposed )
				return;
			if( gripper != null )
				gripper.Alignment = oldAlignment;
			gripper = null;
			disposed = true;
		}

		private IGripper gripper;
		private GripperAlignment oldAlignment;
		private bool disposed;
	}

	/// <summary>
	/// Плавающий gripper
	/// </summary>
	public class FloatingGripperAlignmentScope : GripperAlignmentScope
	{
		public FloatingGripperAlignmentScope(IGripper gripper)
			: base(gripper, GripperAlignment.Floating) {
		}
	}
}

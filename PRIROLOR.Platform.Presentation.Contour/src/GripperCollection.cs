/*
 * Wraps the FixedCollection base of grippers with shortcut constructors for one to three items, an
 * Empty factory and an emptiness check.
 */
using System.Collections.Generic;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class GripperCollection:FixedCollection<IGripper>
	{
		public GripperCollection(IEnumerable<IGripper> list)
			: base(list) {
		}


		public GripperCollection(IGripper gripper)
			: base(new IGripper[] { gripper }) {
		}

		public GripperCollection(IGripper gripper1,IGripper gripper2)
			: base(new IGripper[] { gripper1,gripper2 }) {
		}

		public GripperCollection(IGripper gripper1, IGripper gripper2,IGripper gripper3)
			: base(new IGripper[] { gripper1,gripper2,gripper3 }) {
		}

		/// <summary>
		/// Builds a new empty instance on every access.
		/// </summary>
		public static GripperCollection Empty {
			get { return new GripperCollection(new IGripper[] { }); }
		}

		public bool IsEmpty {
			get { return this.Any() == false; }
		}
	}
}

/*
 * Builds Gripper instances behind the IGripper interface; the shorter overloads fill the omitted
 * settings with fixed defaults: floating alignment, square shape, no color, id 0 and body hit
 * area.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public static class GripperFactory
	{
		public static IGripper Create(double x, double y)
		{
			// Id 0 is used whenever the caller gives no id, so several grippers made this way
			// share the same id.
			return new Gripper(x, y, GripperAlignment.Floating, GripperShape.Square, null, 0, GripperHitArea.Body);
		}

		public static IGripper Create(double x, double y, int id)
		{
			return new Gripper(x, y, GripperAlignment.Floating, GripperShape.Square, null, id, GripperHitArea.Body);
		}

		public static IGripper Create(double x, double y, GripperAlignment alignment, GripperShape shape, System.Windows.Media.Color? color, int id)
		{
			return new Gripper(x, y, alignment, shape, color, id, GripperHitArea.Body);
		}

		public static IGripper Create(double x, double y, GripperAlignment alignment, GripperShape shape, System.Windows.Media.Color? color, int id, GripperHitArea hitArea)
		{
			return new Gripper(x, y, alignment, shape, color, id, hitArea);
		}
	}
}

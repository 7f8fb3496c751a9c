/*
 * Builds a vertical bar from two square grippers at the same X, at heights y1 and y2, both fixed
 * vertical and linked as buddies; only the first uses the extended vertical hit area.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
	public class VerticalGripperSerie : GripperSerie
	{
		public VerticalGripperSerie(string name, double pos, double y1, double y2) : base(name, new Gripper(pos, y1), new Gripper(pos, y2))
		{
			this[0].Alignment = GripperAlignment.FixedVertical;
			this[0].Shape = GripperShape.Square;
			this[0].HitArea = GripperHitArea.ExtendVertical;

			this[0].IsVisible = true;

			this[1].Alignment = GripperAlignment.FixedVertical;
			this[1].Shape = GripperShape.Square;
			this[1].HitArea = GripperHitArea.Body;

			// buddy the 2 grippers
			this[0].Buddies = new GripperCollection(this[1]);
			this[1].Buddies = new GripperCollection(this[0]);
		}

		/// <summary>
		/// Spans the full normalized height, 0 to 1.
		/// </summary>
		public VerticalGripperSerie(string name, double pos) : this(name, pos, 0, 1)
		{
		}
	}
}

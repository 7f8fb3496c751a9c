/*
 * Represents one draggable marker whose position is stored as normalized x and y values and
 * converted to pixels on demand. The pixel helpers derive a fixed 10-by-10 box around the centre,
 * either clamped or checked against the bitmap size, and ContainsPoint widens that box according
 * to HitArea. Alignment decides which axis SetCenter and the Position setter may change. SetCenter
 * also moves the buddy grippers and notifies the owning series, while the Position setter does
 * neither.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
	internal class Gripper:IGripper
	{
		public Gripper(double x, double y, GripperAlignment alignment, GripperShape shape,  Color? color, int id,GripperHitArea hitArea) {
			this.id = id;
			this.x = x;
			this.y = y;
			this.alignment = alignment;
			this.shape = shape;
			this.hitArea = hitArea;
			this.color = color;
		}

		public Gripper()
			: this(0, 0, GripperAlignment.Floating, GripperShape.Square, null, 0, GripperHitArea.Body) {
		}

		public Gripper(double x, double y)
			: this(x, y, GripperAlignment.Floating, GripperShape.Square, null, 0, GripperHitArea.Body) {
		}



		/// <summary>
		/// ExtendHorizontal and ExtendVertical stretch the box over the full width or height. The
		/// Buddie variants take only the left or top edge from the first buddy, when it is a
		/// Gripper, so the box runs from the buddy's edge to this gripper's own right or bottom
		/// edge.
		/// </summary>
		public bool ContainsPoint(PixelPoint pixelPoint, PixelSize pixelSize) {
			int left = GetLeft(pixelSize.Width);
			if( hitArea == GripperHitArea.ExtendHorizontal )
				left = 0;
			if( hitArea == GripperHitArea.ExtendHorizontalBuddie && Buddies != null && !Buddies.IsEmpty ) {
				Gripper tmpGripper = Buddies[0] as Gripper;
				if( tmpGripper != null )
				left = tmpGripper.GetLeft(pixelSize.Width);
			}
			int top = GetTop(pixelSize.Height);
			if( hitArea == GripperHitArea.ExtendVertical )
				top = 0;
			if( hitArea == GripperHitArea.ExtendVerticalBuddie && buddies!=null && Buddies.Count > 0 ) {
				Gripper tmpGripper = Buddies[0] as Gripper;
				if( tmpGripper != null )
					top = tmpGripper.GetTop(pixelSize.Height);
			}

			int right = GetRight(pixelSize.Width);
			if( hitArea == GripperHitArea.ExtendHorizontal )
				right = pixelSize.Width - 1;
			int bottom = GetBottom(pixelSize.Height);
			if( hitArea == GripperHitArea.ExtendVertical )
				bottom = pixelSize.Height - 1;
			PixelRect rect = new PixelRect(left, top, right - left, bottom - top);

			return rect.Contains(pixelPoint);
		}

		public bool SetCenter(PixelPoint point, PixelSize size, IGripper buddy = null) {

			double oldX = x;
			double oldY = y;

			// Floating moves both axes, FixedVertical only x and FixedHorizontal only y. With a
			// width of 101, pixel column 50 gives x = 0.5; with a height of 101, row 25 gives y =
			// 1 - 0.25 = 0.75, because rows grow downward.
			if( Alignment == GripperAlignment.Floating ||
				 Alignment == GripperAlignment.FixedVertical )
				x =(double) point.X / (double)(size.Width - 1);

			if( Alignment == GripperAlignment.Floating ||
				 Alignment == GripperAlignment.FixedHorizontal )
				y =1 - (double)point.Y / (double)(size.Height - 1);

			// Only the outer call, made without a buddy, forwards the move. Each buddy receives
			// this gripper as its buddy argument, so it does not forward the move again.
			if( buddy == null && Buddies != null ) {
				foreach( Gripper g in Buddies ) {
					g.SetCenter(point, size, this);
				}
			}
			// Each gripper reports only its own change, so a buddy that moved notifies its own
			// owner series.
			bool changed = (oldX != x || oldY != y);
			if( changed && OwnerSerie != null )
				OwnerSerie.OnGripperPositionChanged(this);
			return changed;
		}

		public PixelPoint GetCenter(int pixelWidth, int pixelHeight) {
			int xx = Normalize.ToIndex(x, pixelWidth, RoundingDirection.Floor, false, 0);
			int yy = Normalize.ToIndex(y, pixelHeight, RoundingDirection.Floor,true,0 );

			if( xx < 0 )
				xx = 0;
			if( xx > pixelWidth - 1 )
				xx = pixelWidth - 1;
			if( yy < 0 )
				yy = 0;
			if( yy > pixelHeight - 1 )
				yy = pixelHeight - 1;

			return new PixelPoint(xx, yy);
		}

		/// <summary>
		/// Width / 2 is 5, so the left edge lies five pixels left of the centre index and is
		/// clamped to the bitmap; a centre at 3 gives 0.
		/// </summary>
		public int GetLeft(int pixelWidth) {
			int pos = Normalize.ToIndex(x, pixelWidth) - Width / 2;
			if( pos < 0 )
				pos = 0;
			if( pos > pixelWidth - 1 )
				pos = pixelWidth - 1;

			return pos;
		}

		/// <summary>
		/// Unlike GetLeft, this does not clamp. It fails with -1 when the centre index lies outside
		/// the bitmap, and also fails when the edge is negative, in which case left still holds
		/// that negative value.
		/// </summary>
		public bool TryGetLeft(int pixelWidth,out int left ) {
			left = -1;
			int centerXpos;
			if( TryGetCenterX(pixelWidth, out centerXpos) == false )
				return false;
			left = centerXpos - Width / 2;
			return left >=0;
		}

		public int GetRight(int pixelWidth) {
			int pos = Normalize.ToIndex(x, pixelWidth) + Width / 2;
			if( pos < 0 )
				pos = 0;
			if( pos > pixelWidth - 1 )
				pos = pixelWidth - 1;

			return pos;
		}

		/// <summary>
		/// Fails when the edge reaches past the last column, e.g. centre 97 in a width of 100 gives
		/// 102.
		/// </summary>
		public bool TryGetRight(int pixelWidth, out int right) {
			right = -1;
			int centerXpos;
			if( TryGetCenterX(pixelWidth, out centerXpos) == false )
				return false;
			right = centerXpos + Width / 2;
			return right<pixelWidth;
		}

		public int GetCenterX(int pixelWidth) {
			int pos = Normalize.ToIndex(x, pixelWidth);
			if( pos < 0 )
				pos = 0;
			if( pos > pixelWidth - 1 )
				pos = pixelWidth - 1;
			return pos;
		}

		public bool TryGetCenterX(int pixelWidth,out int centerX ) {
			centerX = Normalize.ToIndex(x, pixelWidth);
			return centerX>=0 && centerX<pixelWidth;
		}

		public int GetTop(int pixelHeight) {
			int pos =Normalize.ToIndex( y, pixelHeight, RoundingDirection.Floor, true,-1) - Height / 2;
			if( pos < 0 )
				pos = 0;
			if( pos > pixelHeight - 1 )
				pos = pixelHeight - 1;
			return pos;
		}

		/// <summary>
		/// A centre index of -1, the fallback value passed to ToIndex, means no valid row, and the
		/// method then fails with top left at -1.
		/// </summary>
		public bool TryGetTop(int pixelHeight, out int top) {
			top = -1;
			int centerYpos = Normalize.ToIndex(y, pixelHeight, RoundingDirection.Floor, true, -1);
			if( centerYpos == -1 )
				return false;
			top = centerYpos - Height / 2;
			return top >=0 && top<=pixelHeight-1;
		}

		/// <summary>
		/// Rounds the centre with Ceiling, where GetTop uses Floor.
		/// </summary>
		public int GetBottom(int pixelHeight) {
			int pos =Normalize.ToIndex(  y, pixelHeight, RoundingDirection.Ceiling, true,-1) + Height / 2;
			if( pos < 0 )
				pos = 0;
			if( pos > pixelHeight - 1 )
				pos = pixelHeight - 1;
			return pos;
		}

		public bool TryGetBottom(int pixelHeight, out int bottom) {
			bottom = -1;
			int centerYpos = Normalize.ToIndex(y, pixelHeight, RoundingDirection.Ceiling, true, -1);
			if( centerYpos == -1 )
				return false;

			bottom = centerYpos + Height / 2;
			return bottom >=0 && bottom<=pixelHeight-1;
		}

		public int GetCenterY(int pixelHeight) {
			int pos = Normalize.ToIndex(y, pixelHeight);
			if( pos < 0 )
				pos = 0;
			if( pos > pixelHeight - 1 )
				pos = pixelHeight - 1;
			return pos;
		}




		public int Id {
			get { return id; }
			internal set { id = value; }
		}

		protected int Width {
			get {
				return 10;
			}
		}

		protected int Height {
			get {
				return 10;
			}
		}

		public GripperSerie OwnerSerie {
			get { return ownerSerie; }
			internal set { ownerSerie = value; }
		}

		/// <summary>
		/// The setter returns early when the raw value matches, then clamps each coordinate to 0..1
		/// and applies the same alignment rules as SetCenter. Unlike SetCenter, it neither moves
		/// buddies nor notifies OwnerSerie.
		/// </summary>
		public Point Position {
			get { return new Point(x, y); }
			internal set {
				if( value.X == x && value.Y == y )
					return;
				Point val = new Point(value.X, value.Y);

				if( val.X < 0 )
					val.X = 0;
				if( val.Y < 0 )
					val.Y = 0;
				if( val.X > 1 )
					val.X = 1;
				if( val.Y > 1 )
					val.Y = 1;


				if( alignment == GripperAlignment.Floating ||
					 alignment == GripperAlignment.FixedHorizontal )
					y = val.Y;
				if( alignment == GripperAlignment.Floating ||
					 alignment == GripperAlignment.FixedVertical )
					x = val.X;
			}
		}

		public bool IsDragging {
			get { return isDragging; }
			internal set { isDragging = value; }
		}

		public bool IsVisible {
			get { return isVisible; }
			set { isVisible = value; }
		}

		public bool IsHitTestVisible {
			get { return isHitTestVisible; }
			set { isHitTestVisible = value; }
		}

		public Color? Color {
			get { return color; }
			set { color = value; }
		}

		public double Opasity {
			get { return opasity; }
			set {
				double op = value;
				if( op > 1 )
					op = 1;
				if( op < 0 )
					op = 0;
				opasity = op;
			}
		}

		/// <summary>
		/// Получить или задать расположение маркера
		/// </summary>
		public GripperAlignment Alignment {
			get { return alignment; }
			set { alignment = value; }
		}

		public GripperShape Shape {
			get { return shape; }
			set { shape = value; }
		}

		public GripperHitArea HitArea {
			get { return hitArea; }
			set { hitArea = value; }
		}


		public GripperCollection Buddies {
			get {
				return buddies;
			}
			set {
				buddies = value;
			}
		}



		/// <summary>
		/// Delegates to the graph's SetGripperPosition and returns false when no graph is given.
		/// </summary>
		public bool SetPosition(Point pos, Graph owner, bool notifyChange) {
			if( owner == null )
				return false;
			return owner.SetGripperPosition(this, pos, notifyChange);

		}



		/// <summary>
		/// Returns the stored normalized values; the axis mapping is not used here.
		/// </summary>
		public virtual Point GetPosition(IAxisMapping axisMapping) {
			return new Point(x, y);

		}


		private int id;
		protected double x;
		protected double y;
		private bool isVisible = true;
		private bool isHitTestVisible = true;
		private bool isDragging;
		private double opasity=0.7;
		private GripperAlignment alignment;
		private GripperShape shape;
		private GripperHitArea hitArea;
		private Color? color;
		private GripperCollection buddies;
		private GripperSerie ownerSerie;
	}
}

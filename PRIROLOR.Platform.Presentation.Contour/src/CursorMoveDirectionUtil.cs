/*
 * Small helpers for cursor move directions: they test whether a direction is vertical or
 * horizontal and return the opposite direction, either for any axis or for only one. Values that
 * are not affected pass through unchanged, so they are safe to apply to any direction. For
 * example, SwapIfVertical(Left) returns Left, while Swap(Left) returns Right.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class CursorMoveDirectionUtil
    {
        public static bool IsVertical(CursorMoveDirection direction)
        {
            return direction == CursorMoveDirection.Up || direction == CursorMoveDirection.Down;
        }

        public static bool IsHorizontal(CursorMoveDirection direction)
        {
            return direction == CursorMoveDirection.Left || direction == CursorMoveDirection.Right;
        }

        /// <summary>
        /// Returns the opposite direction; values other than the four arrows are returned as they
        /// are.
        /// </summary>
        public static CursorMoveDirection Swap(CursorMoveDirection direction)
        {
            switch (direction)
            {
                case CursorMoveDirection.Left:
                    return CursorMoveDirection.Right;

                case CursorMoveDirection.Right:
                    return CursorMoveDirection.Left;

                case CursorMoveDirection.Up:
                    return CursorMoveDirection.Down;

                case CursorMoveDirection.Down:
                    return CursorMoveDirection.Up;

                default: return direction;
            }
        }

        /// <summary>
        /// Flips only Up and Down; all other values are returned unchanged.
        /// </summary>
        public static CursorMoveDirection SwapIfVertical(CursorMoveDirection direction)
        {
            switch (direction)
            {
                case CursorMoveDirection.Up:
                    return CursorMoveDirection.Down;

                case CursorMoveDirection.Down:
                    return CursorMoveDirection.Up;

                default: return direction;
            }
        }

        /// <summary>
        /// Flips only Left and Right; all other values are returned unchanged.
        /// </summary>
        public static CursorMoveDirection SwapIfHorizontal(CursorMoveDirection direction)
        {
            switch (direction)
            {
                case CursorMoveDirection.Left:
                    return CursorMoveDirection.Right;

                case CursorMoveDirection.Right:
                    return CursorMoveDirection.Left;

                default: return direction;
            }
        }
    }
}

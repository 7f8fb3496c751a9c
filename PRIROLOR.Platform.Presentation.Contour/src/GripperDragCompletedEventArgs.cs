/*
 * Gripper drag-completed event data; gripper and pixel size go straight to GripperEventArgs.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class GripperDragCompletedEventArgs : GripperEventArgs
    {
        public GripperDragCompletedEventArgs(IGripper gripper, PixelSize pixelSize) : base(gripper, pixelSize)
        {
        }
    }
}

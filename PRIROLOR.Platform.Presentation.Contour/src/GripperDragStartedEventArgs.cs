/*
 * Gripper drag-started event data; adds no members and passes both arguments to GripperEventArgs.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class GripperDragStartedEventArgs : GripperEventArgs
    {
        public GripperDragStartedEventArgs(IGripper gripper, PixelSize pixelSize) : base(gripper, pixelSize)
        {
        }
    }
}

/*
 * Gripper position-change event data; its internal constructor lets only code in this assembly
 * create instances.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class GripperPositionChangedEventArgs : GripperEventArgs
    {
        internal GripperPositionChangedEventArgs(IGripper gripper, PixelSize pixelSize) : base(gripper, pixelSize)
        {
        }
    }
}

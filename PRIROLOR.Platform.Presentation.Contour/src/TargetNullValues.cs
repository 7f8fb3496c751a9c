/*
 * Fallback values whose properties call their factories anew on each read: a fixed axis data
 * collection and an empty AxisData.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class TargetNullValues
    {
        public static IAxisDataCollection AxisDataCollection => global::PRIROLOR.Platform.Presentation.Contour.AxisDataCollection.CreateFixed();
        public static AxisData AxisData => AxisData.Empty();
    }
}

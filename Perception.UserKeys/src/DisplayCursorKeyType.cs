/*
 * Lists the cursor readings a display cursor key can report; IDisplayCursorKeyButton and
 * IDisplayCursorKeyActionInfo both hold one of these values as CursorKeyType.
 */
namespace Perception.UserKeys
{
    // Active cursor option
    public enum DisplayCursorKeyType
    {
        X_Pos_Active_Cursor,
        Y_Pos_Active_Cursor,
        X_Pos_Cursor1,
        Y_Pos_Cursor1,
        X_Pos_Cursor2,
        Y_Pos_Cursor2,
        H_Cursor1_Value,
        H_Cursor2_Value,
        Slope_Cursor1_Value,
        Slope_Cursor2_Value,
        Slope_Cursor3_Value,
        X_Value_Crossing_Slope_1_2,
        Y_Value_Crossing_Slope_1_2,
        X_Value_Crossing_Slope_1_3,
        Y_Value_Crossing_Slope_1_3,
        X_Value_Crossing_Slope_2_3,
        Y_Value_Crossing_Slope_2_3
    }
}

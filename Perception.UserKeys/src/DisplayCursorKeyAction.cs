/*
 * Reads one cursor-derived value from a display and stores it, with its unit, as a named pool
 * value. DoKeyAction maps the chosen cursor type to a display data source name and reads the value
 * and unit through Helper.GetDisplayDSValue. For time-axis results it passes the value through
 * GetCorrectTime. It then writes the result through the PoolValuesManager of the UserKeyManager
 * singleton. The two mapping methods switch on the same cursor types and must agree on which ones
 * yield times.
 */
using System.Windows.Forms;

using Perception.Win32;
using Perception.Components;

using Perception.Controls;


namespace Perception.UserKeys
{
    public class DisplayCursorKeyAction : BaseKeyAction, IDisplayCursorKeyAction
    {
        public void DoKeyAction(DisplayCursorKeyActionInfo KeyActionInfo)
        {
            string sUnit;
            // The source name comes from the cursor type; unknown types fall back to the active
            // cursor's Y value.
            string sSourceName = GetWantedDisplayDatasource(KeyActionInfo);
            
            //get the wanted value
            double dValue = Helper.GetDisplayDSValue(KeyActionInfo.Display, sSourceName, out sUnit);

            //if wanted value is a x-Position, calculate trigger-offset if needed
            bool timeValue = WantedDisplayDatasourceIsTimeValue(KeyActionInfo);
            if (timeValue)
            {
                // Only X positions and slope-crossing times reach this step; Y and slope values
                // are stored unchanged regardless of UseRelativeTimeToTrigger.
                dValue = GetCorrectTime(dValue, KeyActionInfo.Display, KeyActionInfo.UseRelativeTimeToTrigger);
            }

            PoolValuesManager aManager = UserKeyManager.Instance.PoolValuesManager;
            // The pool value is named by the info's DatasourceName, and it carries the unit
            // returned by the display read.
            aManager.SetValue(KeyActionInfo.DatasourceName, dValue, sUnit);
        }

        /// <summary>
        /// Each cursor type maps to exactly one display data source name; for example,
        /// X_Value_Crossing_Slope_1_3 gives "SlopeCrossing1&amp;3.Time". Any unlisted value gives
        /// "ActiveCursor.YValue", the same as Y_Pos_Active_Cursor.
        /// </summary>
        private string GetWantedDisplayDatasource(DisplayCursorKeyActionInfo KeyActionInfo)
        {
            switch (KeyActionInfo.CursorKeyType)
            {
                case DisplayCursorKeyType.X_Pos_Active_Cursor:
                    return "ActiveCursor.XPosition";
                case DisplayCursorKeyType.X_Pos_Cursor1:
                    return "Cursor1.XPosition";
                case DisplayCursorKeyType.X_Pos_Cursor2:
                    return "Cursor2.XPosition";
                case DisplayCursorKeyType.Y_Pos_Active_Cursor:
                    return "ActiveCursor.YValue";
                case DisplayCursorKeyType.Y_Pos_Cursor1:
                    return "Cursor1.YValue";
                case DisplayCursorKeyType.Y_Pos_Cursor2:
                    return "Cursor2.YValue";
                case DisplayCursorKeyType.H_Cursor1_Value:
                    return "HorizontalCursor1.Value";
                case DisplayCursorKeyType.H_Cursor2_Value:
                    return "HorizontalCursor2.Value";
                case DisplayCursorKeyType.Slope_Cursor1_Value:
                    return "SlopeCursor1.Value";
                case DisplayCursorKeyType.Slope_Cursor2_Value:
                    return "SlopeCursor2.Value";
                case DisplayCursorKeyType.Slope_Cursor3_Value:
                    return "SlopeCursor3.Value";
                case DisplayCursorKeyType.X_Value_Crossing_Slope_1_2:
                    return "SlopeCrossing1&2.Time";
                case DisplayCursorKeyType.Y_Value_Crossing_Slope_1_2:
                    return "SlopeCrossing1&2.Value";
                case DisplayCursorKeyType.X_Value_Crossing_Slope_1_3:
                    return "SlopeCrossing1&3.Time";
                case DisplayCursorKeyType.Y_Value_Crossing_Slope_1_3:
                    return "SlopeCrossing1&3.Value";
                case DisplayCursorKeyType.X_Value_Crossing_Slope_2_3:
                    return "SlopeCrossing2&3.Time";
                case DisplayCursorKeyType.Y_Value_Crossing_Slope_2_3:
                    return "SlopeCrossing2&3.Value";
                default:
                    return "ActiveCursor.YValue";
            }            
        }

        /// <summary>
        /// True for exactly the six types whose source name ends in "XPosition" or ".Time";
        /// unlisted types return false, which matches their Y-value fallback.
        /// </summary>
        public bool WantedDisplayDatasourceIsTimeValue(DisplayCursorKeyActionInfo KeyActionInfo)
        {
            switch (KeyActionInfo.CursorKeyType)
            {
                case DisplayCursorKeyType.X_Pos_Active_Cursor:
                case DisplayCursorKeyType.X_Pos_Cursor1:
                case DisplayCursorKeyType.X_Pos_Cursor2:
                case DisplayCursorKeyType.X_Value_Crossing_Slope_1_2:
                case DisplayCursorKeyType.X_Value_Crossing_Slope_1_3:
                case DisplayCursorKeyType.X_Value_Crossing_Slope_2_3:
                    return true;
                default:
                    return false;
            }
        }
    }
}

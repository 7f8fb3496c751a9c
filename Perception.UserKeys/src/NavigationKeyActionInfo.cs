using Perception.Components;
using Perception.WavCalc;

namespace Perception.UserKeys
{
    /// <summary>One cursor navigation: the search, its direction, and the level or position it needs.</summary>
    public class NavigationKeyActionInfo
    {
        public navigationSearchAction NavigationAction { get; set; }
        public navigationKey NavigationKey { get; set; }
        public CrossingType LevelCrossingType { get; set; }
        public string LevelCrossingLevel { get; set; }
        /// <summary>A number, or the name of a pool variable holding it.</summary>
        public string Xposition { get; set; }
        public bool CenterDisplayOnCursor { get; set; }

        /// <summary>
        /// Moves the active cursor of the display; false when nothing is found, or (noNumber) when the level or position
        /// it needs is no number.
        /// </summary>
        internal bool Navigate(Display display, out bool noNumber)
        {
            double level = 0.0, position = 0.0;
            noNumber = (NavigationAction == navigationSearchAction.FindLevelCrossing && !GetNumber(LevelCrossingLevel, out level))
                || (NavigationKey == navigationKey.GotoXPosition && !GetNumber(Xposition, out position));
            return !noNumber && display.TimeDisplay.NavigateCursor((int)NavigationAction, (int)NavigationKey,
                level, (int)LevelCrossingType, position, CenterDisplayOnCursor);
        }

        /// <summary>A number, the name of a pool variable holding one, or a formula of them.</summary>
        private static bool GetNumber(string text, out double value)
        {
            value = double.NaN;
            string error;
            object obj = Helper.GetObjValue(text, out error);
            if (!(obj is double))
                return false;
            value = (double)obj;
            return !double.IsNaN(value);
        }
    }
}

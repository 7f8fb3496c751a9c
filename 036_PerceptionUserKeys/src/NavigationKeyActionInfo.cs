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
    }
}

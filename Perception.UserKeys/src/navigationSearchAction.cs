namespace Perception.UserKeys
{
    /// <summary>What a cursor navigation searches for (the display engine's search actions).</summary>
    public enum navigationSearchAction
    {
        None = 0,
        FindLocalMax = 1,
        FindLocalMin = 2,
        FindLevelCrossing = 3,
        Trigger = 4,
        Marker = 5,
        VoiceMark = 6,
    }
}
